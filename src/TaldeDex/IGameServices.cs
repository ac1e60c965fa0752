namespace TaldeDex
{
	/// <summary>
	/// Platform game services (sign-in, leaderboards, achievements). Leaderboard results arrive
	/// through PlatformServices.OnLeaderboardScores.
	/// </summary>
	public interface IGameServices
	{
		void AutoSignIn();
		bool IsSignedIn();
		void SignIn();
		void SignOut();
		void GetLeaderboardScores(int maxResults);
		void ShowLeaderboard();
		void ShowAchievements();
	}
}
