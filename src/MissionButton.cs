/*
 * Mission button that shows a badge with the number of completed active missions. The count is
 * taken on the first frame and again whenever a mission is completed or collected. Collecting a
 * mission also fires a tutorial trigger, and pressing the button logs an analytics event and opens
 * the missions screen.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;
public class MissionButton : MonoBehaviour
{
	private const string FORMAT = "0";

	[SerializeField]
	private GameObject tagGO;

	[SerializeField]
	private Text tagLabel;

	private Animator animator;

	private int onMissionCollectedHash = Animator.StringToHash("OnMissionCollected");

	/// <summary>
	/// The first count waits for the first Update, which comes after Start has subscribed to the
	/// events.
	/// </summary>
	private bool firstUpdate = true;

	private void Start()
	{
		animator = GetComponent<Animator>();
		EventDispatcher.onMissionCompleted += OnMissionCompletedOrCollected;
		EventDispatcher.onMissionCollected += OnMissionCompletedOrCollected;
		EventDispatcher.onMissionCollected += OnMissionCollected;
	}

	private void Update()
	{
		if (firstUpdate)
		{
			firstUpdate = false;
			CheckForCompletedMissions();
		}
	}

	private void OnDestroy()
	{
		EventDispatcher.onMissionCompleted -= OnMissionCompletedOrCollected;
		EventDispatcher.onMissionCollected -= OnMissionCompletedOrCollected;
		EventDispatcher.onMissionCollected -= OnMissionCollected;
	}

	private void OnMissionCompletedOrCollected(Mission mission)
	{
		CheckForCompletedMissions();
	}

	private void OnMissionCollected(Mission mission)
	{
		// The tutorial manager may be absent, so the trigger is sent only when an instance exists.
		if (Singleton<TutorialManager>.GetInstance() != null)
		{
			Singleton<TutorialManager>.GetInstance().SetTrigger(onMissionCollectedHash);
		}
	}

	private void CheckForCompletedMissions()
	{
		Mission[] activeMissions = Singleton<MissionManager>.GetInstance().GetActiveMissions();
		int num = 0;
		for (int i = 0; i < activeMissions.Length; i++)
		{
			if (activeMissions[i].Completed)
			{
				num++;
			}
		}
		// The badge is hidden at zero; for example, two completed missions show the tag with "2".
		tagGO.SetActive(num > 0);
		tagLabel.text = num.ToString("0");
	}

	public void OpenMissionsScreen()
	{
		Services.GetInstance().GetAnalytics().SendEvent("Missions", "MissionsClicked", "MissionsClicked", 0L);
		Singleton<UIWidgetMaker>.GetInstance().MakeMissionsScreen();
	}
}
