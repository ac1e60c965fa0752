/*
 * Fades a scrollbar's CanvasGroup in while its value keeps changing and out once it stops. Update
 * samples the value every 0.2 seconds of unscaled time: a change larger than sensibility starts
 * Show, and no change starts Hide. The showing, hiding and interruptHide flags keep the two
 * coroutines from running over each other.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public class AutoHideScrollbar : MonoBehaviour {

	[SerializeField]
	[Range(0.01f, 5.0f)]
	private float appearDuration = 0.01f;

	[SerializeField]
	[Range(0.3f, 5.0f)]
	private float showDuration = 0.3f;

	[SerializeField]
	[Range(0.01f, 5.0f)]
	private float hideDuration = 0.01f;


	[SerializeField]
	[Range(0, 1)]
	private float sensibility = 0.001f;

	[SerializeField]
	private Scrollbar scrollBar;

	private float lastCheck;
	private float lastValue;

	private bool showing = false;
	private bool hiding = false;
	private bool interruptHide = false;

	private CanvasGroup cg;

	void Start(){
		cg = GetComponent<CanvasGroup>();
		lastCheck = Time.unscaledTime;
		lastValue = scrollBar.value;
	}

	void Update(){
		// check distance since last check
		if( (lastCheck + 0.2f) < Time.unscaledTime ) {
			// check changes
			if( Mathf.Abs(scrollBar.value - lastValue) > sensibility ) {
                ValueChanged();
            } else { // no changes
                if( !hiding && cg.alpha > 0.001f )
                    StartCoroutine(Hide());
            }
			// Both fields are refreshed after every sample, so each change is measured against the
			// previous sample, not against the value when the bar was last shown.
			lastValue = scrollBar.value;
			lastCheck = Time.unscaledTime;
		}
	}

	private void ValueChanged() {
		// if not visible yet and not showing
        if( cg.alpha < 0.999f && !showing ) {
			// Raising this flag makes a running Hide stop at its current alpha. Hide then lowers
			// the flag itself, while Show lerps alpha up from zero.
			interruptHide = true;
            StartCoroutine(Show());
        }
	}

	private IEnumerator Show() {
		showing = true;
		float time = 0.0f;
		while ( cg.alpha < 1.0f ) {
			time += Time.unscaledDeltaTime;
			cg.alpha = Mathf.Lerp(0.0f, 1.0f, time / appearDuration);
			yield return null;
		}
		cg.alpha = 1.0f;

		time = 0; 
		// While this hold runs, showing stays true, so new changes start no second Show.
		while ( time < showDuration ) {
			time += Time.unscaledDeltaTime;
			yield return null;
		}

		showing = false;
	}

	private IEnumerator Hide() {
		hiding = true;
		float time = 0.0f;
		while ( cg.alpha > 0.0f ) {
			// val changed before it finished showing
            if( !interruptHide ) {
                time += Time.unscaledDeltaTime;
                cg.alpha = Mathf.Lerp(1.0f, 0.0f, time / hideDuration);
                yield return null;
            } else {
                break;
            }
		}
        
        if( !interruptHide )
            cg.alpha = 0.0f;
        else
            interruptHide = false;
			
		hiding = false;
	}

}
