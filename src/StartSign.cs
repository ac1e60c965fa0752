/*
 * World-space start sign with two text lines that shows localized "move" hints on replay start and
 * "shoot" hints when the end ball switches down. It is hidden by falling, the first move, or the
 * end ball being killed or switching up. Labels take the colour manager's last colour. The shown
 * flag makes showing and hiding each run at most once until the other happens.
 */
using UnityEngine;
using System.Collections;
using TaldeDex;

public class StartSign : MonoBehaviour {
	[SerializeField] private TextMesh firstLabel;
	[SerializeField] private TextMesh secondLabel;

	[SerializeField] private string moveFirstText;
	[SerializeField] private string moveSecondText;
	[SerializeField] private string shootFirstText;
	[SerializeField] private string shootSecondText;

	[SerializeField] private Color color;
	private ColorManager skyboxRandomizer;

	private static int showHash = Animator.StringToHash("Show");
	private static int hideHash = Animator.StringToHash("Hide");
	private Animator animator;

	bool shown;

	void Awake(){
		skyboxRandomizer = FindObjectOfType<ColorManager>();
		animator = GetComponent<Animator>();

		shown = false;
	}

	void Start(){
		EventDispatcher.onStartReplay += ShowMove;
		EventDispatcher.onEndBallSwitchDown += ShowShoot;
		EventDispatcher.onPlayerStartsFalling += Hide;
		EventDispatcher.onPlayerFirstMove += Hide;
		EventDispatcher.onEndBallKilled += Hide;
		EventDispatcher.onEndBallSwitchUp += Hide;
	}

	void OnDestroy(){
		EventDispatcher.onStartReplay -= ShowMove;
		EventDispatcher.onEndBallSwitchDown -= ShowShoot;
		EventDispatcher.onPlayerStartsFalling -= Hide;
		EventDispatcher.onPlayerFirstMove -= Hide;
		EventDispatcher.onEndBallKilled -= Hide;
		EventDispatcher.onEndBallSwitchUp -= Hide;
	}

	void ShowMove(){
		// The second label copies the first's colour so both lines always match.
		firstLabel.color = skyboxRandomizer.GetLastColor();
		secondLabel.color = firstLabel.color;

		firstLabel.text = Services.GetInstance().GetI18NSupport().LocalizeString(moveFirstText);
		secondLabel.text = Services.GetInstance().GetI18NSupport().LocalizeString(moveSecondText);

		// The coroutine is started only while the parent object is itself active.
		if(transform.parent.gameObject.activeSelf)
			StartCoroutine(Show());
	}

	void ShowShoot(){
		firstLabel.color = skyboxRandomizer.GetLastColor();
		secondLabel.color = firstLabel.color;

		firstLabel.text = Services.GetInstance().GetI18NSupport().LocalizeString(shootFirstText);
		secondLabel.text = Services.GetInstance().GetI18NSupport().LocalizeString(shootSecondText);

		if(transform.parent.gameObject.activeSelf)
		StartCoroutine(Show());
	}

	/// <summary>
	/// If the sign is already shown nothing happens; otherwise the Show trigger fires at the end of
	/// the frame and the flag is set.
	/// </summary>
	IEnumerator Show(){
		if(shown){
			yield break;
		}
		yield return new WaitForEndOfFrame();
		animator.SetTrigger(showHash);
		shown = true;
	}

	void Hide(){
		// Hiding a sign that is not shown is ignored, so repeated hide events do not queue extra
		// Hide triggers.
		if(!shown){
			return;
		}
		animator.SetTrigger(hideHash);
		shown = false;
	}
}
