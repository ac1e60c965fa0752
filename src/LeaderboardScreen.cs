/*
 * Opens a leaderboard screen: on Start it builds a score list from the widget maker under
 * scoreListParent, points the back key at its own Destroy, shows gameplay stats in a scrolling
 * label and hides the XP bar. Destroy clears the list, restores the previous back action and
 * returns the screen to the pool; OnDestroy then returns the score list to the pool and shows the
 * XP bar again.
 */
using TaldeDex;
using System;
using UnityEngine;
using UnityEngine.UI;
public class LeaderboardScreen : MonoBehaviour
{
	private const string UI_BLIP = "ui_blip";

	private const string UI_BLOP = "ui_blop";

	private GameObject scoreListGO;

	private ScoreList scoreList;

	[SerializeField]
	private Transform scoreListParent;

	private Text statsLabel;

	private bool xpBarShown;

	private Services services;

	/// <summary>
	/// Back-key action in effect before this screen opened, put back by Destroy.
	/// </summary>
	private Action prevBackAction;

	public ScoreList ScoreList
	{
		get
		{
			if ((bool)scoreListGO)
			{
				return scoreListGO.GetComponent<ScoreList>();
			}
			return null;
		}
	}

	private void Start()
	{
		services = Services.GetInstance();
		scoreListGO = Singleton<UIWidgetMaker>.GetInstance().MakeScoreList();
		RectTransform component = scoreListGO.GetComponent<RectTransform>();
		component.SetParent(scoreListParent);
		component.localScale = Vector3.one;
		// With zero size delta and position, the list's rect matches its anchors inside the
		// parent.
		component.sizeDelta = Vector2.zero;
		component.anchoredPosition = Vector2.zero;
		prevBackAction = services.GetBackKeyAction();
		services.SetBackKeyAction(Destroy);
		scoreList = scoreListGO.GetComponent<ScoreList>();
		statsLabel = ScoreList.marquesineLabel;
		GenerateStats();
		PlayerExp instance = Singleton<PlayerExp>.GetInstance();
		// Remembered so OnDestroy can restore the bar's visibility.
		xpBarShown = instance.IsVisible();
		instance.Show(false);
		WwiseEventManager.SendSFXEvent(UI_BLIP, base.gameObject, false);
	}

	private void OnDestroy()
	{
		Pool.Destroy(scoreListGO);
		PlayerExp instance = Singleton<PlayerExp>.GetInstance();
		instance.Show(true);
		instance.Show(xpBarShown);
	}

	public void Destroy()
	{
		scoreList.Clear();
		services.SetBackKeyAction(prevBackAction);
		WwiseEventManager.SendSFXEvent(UI_BLOP, base.gameObject, false);
		Pool.Destroy(base.gameObject);
	}

	private void GenerateStats()
	{
		string leaderboardStats = Singleton<GamePlayStats>.GetInstance().GetLeaderboardStats();
		statsLabel.text = leaderboardStats;
		statsLabel.GetComponentInParent<TextMarquesine>().DoMarquesine();
	}
}
