using System.Collections.Generic;
using UnityEngine;

namespace TaldeDex
{
	public interface IFacebook
	{
		void Login();
		bool IsLoggedIn();
		void Logout();
		string GetUserId();
		string GetUserData();
		bool HavePublishPermissions();
		void AskPublishPermissions();
		void SubmitScore(int score);
		void GetLeaderboardScores(int maxResults);
		IEnumerable<string> GetPermissions();
		Texture2D GetProfilePicture(string id);
		void SetDefaultProfilePicture(Texture2D tex);
	}
}
