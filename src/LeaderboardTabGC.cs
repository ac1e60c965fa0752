/*
 * Game-services counterpart of the Facebook tab. While signed in it shows a loading indicator and
 * requests 5 scores, both at start and after each account update. Scores for the main leaderboard
 * id are appended to the parent ScoreList and hide the indicator.
 */
using TaldeDex;
using System.Collections.Generic;
using UnityEngine;
public class LeaderboardTabGC : MonoBehaviour
{
	[SerializeField]
	private GameObject loading;

	private Services services;

	private IGameServices gameServices;

	private void Awake()
	{
		services = Services.GetInstance();
		// Looked up in Awake so that Start and the event handlers share one reference.
		gameServices = services.GetGameServices();
	}

	private void Start()
	{
		loading.SetActive(gameServices.IsSignedIn());
		PlatformServices.OnGameServicesAccountUpdate += OnGamecenterAccountUpdate;
		PlatformServices.OnLeaderboardScores += OnLeaderboardScores;
		if (gameServices.IsSignedIn())
		{
			gameServices.GetLeaderboardScores(5);
		}
	}

	private void OnDestroy()
	{
		PlatformServices.OnGameServicesAccountUpdate -= OnGamecenterAccountUpdate;
		PlatformServices.OnLeaderboardScores -= OnLeaderboardScores;
	}

	private void OnGamecenterAccountUpdate()
	{
		if ((bool)loading)
		{
			loading.SetActive(gameServices.IsSignedIn());
		}
		if (gameServices.IsSignedIn())
		{
			gameServices.GetLeaderboardScores(5);
		}
	}

	private void OnLeaderboardScores(string leaderboard, List<PlayerScore> scores)
	{
		// Other leaderboards arrive through the same event; only this id feeds the list.
		if (string.Equals(leaderboard, "floyd.leaderboard.main"))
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
