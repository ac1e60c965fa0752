/*
 * Moves the object each frame along direction at speed in local space, using scaled or unscaled
 * time. It can pick a new random unit direction each time the pool starts it.
 */
using UnityEngine;

public class MoveGameObject : MonoBehaviour, IPoolable
{
    public float speed;
    public Vector3 direction;
    [SerializeField]
    private bool randomDirection;
    public bool unscaledTime;

    public void PoolStart(bool firstTime)
    {
        if (randomDirection)
        {
            direction = Random.onUnitSphere;
        }
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Distance is direction times speed times frame time: speed 2 over a 0.5 s frame moves 1
        // unit. Direction is not normalized, so its length scales the speed.
        transform.localPosition += direction * speed * (unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
    }
}
