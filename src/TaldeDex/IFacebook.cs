/*
 * Facebook login, publish permissions, leaderboard scores and profile pictures for the game.
 */
using UnityEngine;

namespace TaldeDex
{
	public interface IFacebook
	{
		bool IsLoggedIn();
		bool HavePublishPermissions();
		void AskPublishPermissions();
		void GetLeaderboardScores(int maxResults);
		Texture2D GetProfilePicture(string id);
	}
}
