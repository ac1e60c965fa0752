/*
 * Changes the global time scale when the Mob on this GameObject dies from damage, as chosen by
 * actionOnDeath; the death handler is subscribed on pool awake and removed on pool destroy.
 */
using UnityEngine;

[RequireComponent(typeof(Mob))]
public class AlterTimeOnDeath : MonoBehaviour, IPoolable
{
	public enum Behaviour
	{
		Stop,
		Start,
		StopForTime,
		Nothing
	}

	public Behaviour actionOnDeath = Behaviour.Nothing;
	/// <summary>
	/// Seconds passed to TimedStopTime; only StopForTime uses it.
	/// </summary>
	public float stopTime;

	TimeScaleHandler timeHandler;

	void Start ()
	{
		timeHandler = Singleton<TimeScaleHandler>.GetInstance();
	}

    public void PoolAwake(bool firstTime)
    {
        GetComponent<Mob>().onDie += DoAction;
    }

    public void PoolStart(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        GetComponent<Mob>().onDie -= DoAction;
    }

	void DoAction(Mob mob, bool killedByDamage)
	{
		// Deaths not caused by damage leave time untouched.
		if(!killedByDamage)
		{
			return;
		}

		switch(actionOnDeath)
		{
			case Behaviour.Nothing:
				break;
			case Behaviour.Start:
				timeHandler.StartTime();
				break;
			case Behaviour.Stop:
				timeHandler.StopTime();
				break;
			case Behaviour.StopForTime:
				timeHandler.TimedStopTime(stopTime);
				break;
		}
	}
}
