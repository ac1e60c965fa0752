/*
 * Fills the parent score list with Facebook leaderboard scores. While logged in it shows a loading
 * indicator and requests 5 scores, both at start and after each account update. Only results
 * carrying the Facebook leaderboard id are added, and their arrival hides the indicator.
 */
using TaldeDex;
using System.Collections.Generic;
using UnityEngine;
public class LeaderboardTabFB : MonoBehaviour
{
	[SerializeField]
	private GameObject loading;

	private Services services;

	private IFacebook facebook;

	private void Awake()
	{
		services = Services.GetInstance();
	}

	private void Start()
	{
		facebook = services.GetFacebook();
		loading.SetActive(facebook.IsLoggedIn());
		PlatformServices.OnFacebookAccountUpdate += OnFacebookAccountUpdate;
		PlatformServices.OnLeaderboardScores += OnLeaderboardScores;
		if (facebook.IsLoggedIn())
		{
			facebook.GetLeaderboardScores(5);
		}
	}

	private void OnDestroy()
	{
		PlatformServices.OnFacebookAccountUpdate -= OnFacebookAccountUpdate;
		PlatformServices.OnLeaderboardScores -= OnLeaderboardScores;
	}

	private void OnFacebookAccountUpdate()
	{
		// The loading object may already be destroyed when the event arrives, so Unity's null
		// check guards it.
		if ((bool)loading)
		{
			loading.SetActive(facebook.IsLoggedIn());
		}
		if (facebook.IsLoggedIn())
		{
			facebook.GetLeaderboardScores(5);
		}
	}

	private void OnLeaderboardScores(string leaderboard, List<PlayerScore> scores)
	{
		// Score results for every leaderboard arrive through the same event, so results for other
		// ids are ignored here.
		if (string.Equals(leaderboard, "leaderboard.facebook"))
		{
			ScoreList componentInParent = GetComponentInParent<ScoreList>();
			if ((bool)loading)
			{
				loading.SetActive(false);
			}
			if ((bool)componentInParent)
			{
				componentInParent.AddRange(scores.ToArray());
			}
		}
	}
}
