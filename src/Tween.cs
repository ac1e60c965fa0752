/*
 * Base for pooled, time-driven animations, whose subclasses apply a curve-shaped value through
 * OnUpdate. Update advances a timer after an optional delay in simple, loop or ping-pong mode.
 * Play starts it, and Stop ends it and runs an optional finish callback. The pool hooks and
 * OnDisable reset it to a start or end state.
 */
using System;
using UnityEngine;

public abstract class Tween : MonoBehaviour, IPoolable {
	
	public float duration = 1.0f;
	public bool ignoreTimeScale;
	public bool playOnStart;
	public LoopType loopType;
	public AnimationCurve curve = new AnimationCurve(
		new Keyframe(0.0f, 0.0f, 1.0f, 1.0f), 
		new Keyframe(1.0f, 1.0f, 1.0f, 1.0f));
	public ResetType resetOnDisable = ResetType.None;
	
	public float delay = 0.0f;
	
	public enum LoopType {
		Simple,
		Loop,
		PingPong
	}
	
	public enum ResetType {
		ResetToStart,
		ResetToEnd,
		Reset,
		None
	}
	
	private Action finishingAction;
	
	private float timer = 0;
	private bool playing;
	private bool paused;
	
	private float currentDelay = 0.0f;

	private void Start() {
		if(playOnStart && !playing) {
        	Play();
		}
	}

	public void PoolAwake(bool firstTime) {
        
    }

    public void PoolStart(bool firstTime) {
        Initialize();
		Clear();
		OnUpdate(0.0f);
		
		currentDelay = delay;
		
		if(playOnStart && !playing) {
        	Play();
		}
    }

    public void PoolOnDestroy(bool realDestroy) {
        if(playing) {
        	Stop();
		}

		Clear();
		OnUpdate(0.0f);
    }
	
	private void OnEnable () {
		Initialize();
	}
	
	private void OnDisable() {
		if(resetOnDisable != ResetType.None) {
			Clear();
			if(resetOnDisable == ResetType.ResetToEnd) {
				OnUpdate(1.0f);
			} else if(resetOnDisable == ResetType.ResetToStart) {
				OnUpdate(0.0f);
			}
		}
	}
	
	void Update() {
		if (playing && !paused) {
			float deltaTime = ignoreTimeScale? Time.unscaledDeltaTime: Time.deltaTime;
			
			// While currentDelay is not negative a frame only counts it down: delay 0.5 with 0.2 s
			// frames spends three frames (0.3, 0.1, -0.1) before the timer moves.
			if(currentDelay >= 0.0f) {
				currentDelay -= deltaTime;
			} else {
				timer += deltaTime;
			}
			
			switch (loopType) {
			case LoopType.Simple:
			    if (timer >= duration) {
			        timer = duration;
			        OnUpdate(curve.Evaluate(1.0f));
			        Stop();
			    } else {
			        OnUpdate(curve.Evaluate(timer / duration));
			    }
			    break;
			    
			case LoopType.Loop:
			    if (timer >= duration) 
			        timer -= duration;
			    OnUpdate(curve.Evaluate(timer / duration));
			    break;

			case LoopType.PingPong:
			    // PingPong folds the timer back and forth: with duration 2, a timer of 3 gives 1,
			    // so t is 0.5 on the way back.
			    OnUpdate(curve.Evaluate(Mathf.PingPong(timer, duration) / duration));
			    break;
		  }
		}		
	}

	public abstract void OnUpdate(float t);

	public virtual void Play() {
		// A zero or negative duration jumps straight to the end state without playing or calling
		// the finish action.
		if(duration <= 0.0f) {
			OnUpdate(1.0f);
		} else {
			OnUpdate(0.0f);
			Clear();
			playing = true;
		}
	}

	public void Pause(bool paused) {
		this.paused = paused;
	}

	public void Stop() {
		playing = false;
		// The finish action runs on every Stop, including the one from PoolOnDestroy, not only
		// when a simple tween completes.
		if(finishingAction != null) {
			finishingAction();
		}
		Clear();
	}
	
	public void Clear() {
		timer = 0.0f;
		paused = false;
	}

	public void SetFinishActionFinish(Action finish) {
		finishingAction = finish;
	}
	
	protected virtual void Initialize() {
		
	}
}
