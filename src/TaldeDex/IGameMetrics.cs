/*
 * Declares read access to player metrics such as play time, spending, best level and score, and
 * social and notification state, plus setters for unlocked features and sticker counts.
 */
using System;

namespace TaldeDex
{
	public interface IGameMetrics {
		// Timers
		TimeSpan GetPlayTime();

		double GetTotalSpent();

		string GetMaxLevelReached();

		int GetMaxScoreAchieved();

		string GetSpenderProfile();

		bool IsLeftHanded();

		int GetFeaturesBought();

		void SetFeaturesUnlocked(string str);

		void SetPastedStickers(int amount);

		void SetRepeatedStickers(int amount);

		int GetFacebookFriends();

		bool AreNotificationsActive();

		string GetFeaturesUnlocked();

		bool IsFacebookLogin();

		bool IsFirstPlay();

		int GetIntVariable(string name);
	}
}
