/*
 * Shows one mission in the pause screen: the localized description with its variables filled in, a
 * progress bar set from the normalized progress, and either the in-progress or the completed panel
 * with a "progress / final" label.
 */
using TaldeDex;
using System;
using UnityEngine;
using UnityEngine.UI;
public class MissionInPauseScreen : MonoBehaviour
{
	[SerializeField]
	private GameObject inProgressRoot;

	[SerializeField]
	private GameObject completedRoot;

	[Space]
	[SerializeField]
	private Image progressBar;

	[SerializeField]
	private Text descriptionLabel;

	[SerializeField]
	private Text progressLabel;

	private Mission mission;

	private string PROGRESS_FORMAT = "{0} / {1}";

	public void SetUp(Mission mission)
	{
		this.mission = mission;
		string text = Services.GetInstance().GetI18NSupport().LocalizeString(mission.DescriptionId);
		text = mission.AddVariables(text);
		descriptionLabel.text = text;
		progressBar.fillAmount = mission.NormalizedProgress;
		if (mission != null)
		{
			// SetActive is called only when the state actually changes.
			if (inProgressRoot.activeSelf != !mission.Completed)
			{
				inProgressRoot.SetActive(!mission.Completed);
			}
			if (completedRoot.activeSelf != mission.Completed)
			{
				completedRoot.SetActive(mission.Completed);
			}
			progressLabel.text = string.Format(PROGRESS_FORMAT, mission.Progress, mission.Final);
		}
	}

	public Mission GetMission()
	{
		return mission;
	}
}
