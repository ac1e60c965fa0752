/*
 * Pauses the DeathTimer singleton while this object lives and resumes it when the object is
 * destroyed or returned to the pool. The paused flag pairs each pause with one resume across both
 * Unity and pool lifecycle calls.
 */
using UnityEngine;

public class PauseDeathTimerDuringLife : MonoBehaviour, IPoolable
{
    private bool paused;

	// Use this for initialization
	void Start ()
    {
        // Prevents a second pause when both Start and PoolStart run for the same life.
        if (paused)
            return;
        paused = true;
        Singleton<DeathTimer>.GetInstance().PauseTimer();
	}

    private void OnDestroy()
    {
        if (!paused)
            return;
        paused = false;
        Singleton<DeathTimer>.GetInstance().ResumeTimer();
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolStart(bool firstTime)
    {
        Start();
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        OnDestroy();
    }
}
