/*
 * Declares the game-facing analytics contract: entering screens, level start, achievement and
 * failure with scores, categorized events, left-handed mode, quality events and custom dimensions.
 */
namespace TaldeDex
{
	public interface IAnalytics
	{
		// Screens
		void EnterScreen(string name);

		// Levels
		void LevelStarted(int level);

		void LevelAchieved(int level, int score, bool isTutorial = false);

		void LevelFailed(int level, int score);

		// Generic events
		void SendEvent(string category, string action, string label, long value = 0);

		void SetLeftHanded(bool active);

		void SendQualityEvent(string eventName);

		void SendCustomDimension(int index, string name, string value);
	}
}
