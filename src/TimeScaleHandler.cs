/*
 * Central owner of Time.timeScale: scripts request a scale, a slow pace or a stop here instead of
 * writing the scale themselves. Stops are counted, and while any stop is active, requested scales
 * are kept in stoppedTimeScale and applied only when the last stop is released. Slow pacing is
 * tracked by a flag and reported through OnSlowPaced and OnNormalPaced, and stops through
 * OnTimeStopped and OnTimeStarted. It also serves as the platform's pause and resume handler,
 * which additionally suspends audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;

public class TimeScaleHandler : Singleton<TimeScaleHandler>
{
    /// <summary>
    /// Scale to restore when the last stop is released; while stopped, every scale request is
    /// written here.
    /// </summary>
    private float stoppedTimeScale = 1f;
    private bool slowPacing = false;
    /// <summary>
    /// Nesting count of StopTime calls; time runs only while it is 0.
    /// </summary>
    private int stops = 0;
    private EveryplayManager everyplayManager;
    private float stopTimeLeft;

    private Coroutine slowPaceCoroutine;

    /// <summary>
    /// Each event starts as an empty delegate, so it can be invoked without subscribers.
    /// </summary>
    public System.Action<float> OnSlowPaced = (a) => { };
    public System.Action OnNormalPaced = () => { };

    public System.Action OnTimeStopped = () => { };
    public System.Action OnTimeStarted = () => { };

    protected override void Awake()
    {
        base.Awake();
        stopTimeLeft = 0;
        Time.timeScale = 1;

        // Platform pause and resume go through the counted stop, so they nest correctly with
        // in-game stops.
        Services.GetInstance().SetPauseGame(SystemStopTime);
        Services.GetInstance().SetResumeGame(SystemStartTime);
    }

    private void Start()
    {
        everyplayManager = Singleton<EveryplayManager>.GetInstance();
    }

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
        Time.timeScale = 1; //Force a timeScale backup just in case.
		// Installs no-op handlers so the service does not call into a destroyed handler.
		Services.GetInstance ().SetPauseGame (()=> { });
        Services.GetInstance().SetResumeGame(() => { });
	}

    //General methods

    public void SetTimeScale( float scale )
    {
        // A direct scale cancels any timed slow pace, so that it does not later reset the new
        // scale to 1.
        if (slowPaceCoroutine != null)
        {
            StopCoroutine(slowPaceCoroutine);
            slowPaceCoroutine = null;
        }
        // Listeners are told that slow pacing ended, because the explicit scale replaces it.
        if ( slowPacing )
        {
            slowPacing = false;
            OnNormalPaced();
        }
        // While stopped, the scale is stored and applied on the final StartTime. E.g. with two
        // stops, SetTimeScale(0.4) and two StartTime calls: the first returns early, the second
        // sets 0.4.
        if ( stops > 0 )
        {
            stoppedTimeScale = scale;
        }
        else
        {
            Time.timeScale = scale;
        }
    }

    //Slow pacing related methods

    public void SlowPace( float scale , float time )
    {
        SlowPace(scale);
        // The timed coroutine waits in scaled seconds, so at scale 0.4 a time of 2 lasts 5 real
        // seconds before NormalPace runs.
        slowPaceCoroutine = StartCoroutine(SlowPaceCoroutine(time));
    }

    public void SlowPace( float scale )
    {
        if (slowPaceCoroutine != null)
        {
            StopCoroutine(slowPaceCoroutine);      
        }
        if ( stops > 0 )
        {
            stoppedTimeScale = scale;
        }
        else
        {
            Time.timeScale = scale;
        }
        slowPacing = true;
        OnSlowPaced(scale);
    }

    private IEnumerator SlowPaceCoroutine( float time )
    {
        // Scaled wait: it stays paused while time is stopped.
        yield return new WaitForSeconds(time);
        NormalPace();
        slowPaceCoroutine = null;
    }

    public void NormalPace()
    {
        if ( stops > 0 )
        {
            stoppedTimeScale = 1f;
        }
        else
        {
            Time.timeScale = 1f;
        }
        if( slowPacing )
        {
            slowPacing = false;
            OnNormalPaced();
        }
    }

    //Stop time related methods

    public void StopTime()
    {
        // Only the first nested stop saves the scale and freezes time; later calls just add to the
        // count.
        stops++;
        if ( stops > 1 )
        {
            return;   
        }
        // Stores the running scale, e.g. a slow pace of 0.4, so that StartTime restores 0.4 and
        // not 1.
        stoppedTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        OnTimeStopped();
    }

    public void StartTime()
    {
        stops--;
        // The count is kept at 0 or more.
        stops = stops < 0 ? 0 : stops;
        if ( stops > 0 )
        {
            return;
        }
        Time.timeScale = stoppedTimeScale;
        OnTimeStarted();
    }

    public void TimedStopTime( float time )
    {
        bool StopTimeAlive = stopTimeLeft > 0;
        // A running stop has its remaining time replaced, not added to; e.g. 0.2 and then, 0.05 s
        // later, 0.1 gives 0.15 s in total and a single StopTime/StartTime pair.
        stopTimeLeft = time;
        if ( !StopTimeAlive )
        {
            StartCoroutine(StopForAWhile());
        }
    }

    private IEnumerator StopForAWhile()
    {
        StopTime();
        while ( stopTimeLeft > 0 )
        {
            yield return null;
            // Unscaled time is needed because the time scale is 0 during the stop.
            stopTimeLeft -= Time.unscaledDeltaTime;
        }
        StartTime();
    }

    //Get Methods

    public bool IsSlowPacing()
    {
        return slowPacing;
    }

    public bool IsTimeStopped()
    {
        return stops > 0;
    }

    public void SystemStopTime()
    {
        StopTime();//Calling normal StopTime method.
        if (QualitySelector.IsHD() && everyplayManager != null)
        {
            everyplayManager.PauseRecording();
        }
        // Both the Wwise engine and Unity's audio listener are paused, so neither plays during a
        // system pause.
        AkSoundEngine.Suspend(true);
        AudioListener.pause = true;
    }
    public void SystemStartTime()
    {
        StartTime();//Calling normal StartTime method.
        if( QualitySelector.IsHD() && everyplayManager != null )
        {
            everyplayManager.ResumeRecording();
        }
        AkSoundEngine.WakeupFromSuspend();
        AudioListener.pause = false;
    }
}
