/*
 * Moves an object by an offset over time along an animation curve. Each frame it adds only the
 * change since the last frame, so other motion on the object is kept. Play starts a run from Start
 * or from the pool, and Stop and Finish halt it. Returning to the pool puts the object back at the
 * position Play saved.
 */
using UnityEngine;

public class SimpleMoveItem : MonoBehaviour, IPoolable, IFinisher {



	private bool playing = false;

	public Vector3 movement = Vector3.zero;
	private Vector3 workingMovement = Vector3.zero;
	public bool randomizeMovement = false;
    public float delay = 0;

	public float duration = 1f;
	public bool local = true;
	public AnimationCurve moveCurve;

	private float timer;
	private Vector3 originalPos;

	private Vector3 lastPos = Vector3.zero;


	private void Start(){
		if(!playing){
			Play ();
		}
	}

	public void Play(){
		if(playing){
			return;
		}

		originalPos = transform.localPosition;

		playing = true;
		timer = 0;
		lastPos = Vector3.zero;

		// With local set, movement is measured along the object's own axes as they are at the
		// moment Play runs.
		workingMovement = local?(transform.right*movement.x + transform.up*movement.y + transform.forward*movement.z):(workingMovement = movement);

		if(randomizeMovement){
			// Each axis becomes a random value between its negative and positive size. For
			// example, an x of 2 becomes some value from -2 to 2.
			workingMovement.x = Random.Range(-workingMovement.x, workingMovement.x);
			workingMovement.y = Random.Range(-workingMovement.y, workingMovement.y);
			workingMovement.z = Random.Range(-workingMovement.z, workingMovement.z);
		}

		// A zero or negative duration applies the curve's end value at once, and the next
		// LateUpdate clears playing.
		if(duration <= 0){
			transform.localPosition += workingMovement*moveCurve.Evaluate(1);
		}
	}

	public void Stop(){
		if(playing){
			playing = false;
		}
	}

	public bool IsPlaying(){
		return playing;
	}

	private void LateUpdate()
	{
		if(playing){
			//if the movement is time based (duration)
			if(duration > 0){
				timer += Time.deltaTime;



				if(timer > delay)
				{
					Vector3 treatedMovement = workingMovement*moveCurve.Evaluate((timer-delay) / duration);
					Vector3 deltaMovement = treatedMovement - lastPos;
					transform.localPosition += deltaMovement;
					lastPos = treatedMovement;
					// A non-looping curve ends once the curve time passes duration, while a
					// looping one keeps going until Stop.
					if(moveCurve.postWrapMode!=WrapMode.Loop && timer-delay > duration)
						playing = false;
				}
			} else {
				playing = false;
			}
		}
	}

    #region IPoolable implementation

    public void PoolAwake(bool firstTime) {

    }

    public void PoolStart(bool firstTime) {
	    if(!playing)
		    Play();
	}

    public void PoolOnDestroy(bool realDestroy) {
        Stop();
        transform.localPosition = originalPos;
    }
	
	/// <summary>
	/// Pauses the movable
	/// </summary>
	/// <param name="finisher">unused parameter - needed for IFinisher interface</param>
	public void Finish(GameObject finisher = null){
		Stop ();
	}

    #endregion
}
