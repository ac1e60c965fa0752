using System;

namespace TaldeDex.Internal
{
	/// <summary>
	/// Player metrics gathered from analytics (play time, spend, best level and score, handedness)
	/// plus named int variables, kept in storage under their own key.
	/// </summary>
	public class GameMetrics : IGameMetrics
	{
		[Serializable]
		public class Memento
		{
			public GameplayTime playTime = new GameplayTime();
			public double totalSpent = 0;
			public int maxLevelReached = 0;
			public int maxScoreAchieved = 0;
			public bool leftHanded = false;
			public int featuresBought = 0;
			public string featuresUnlocked = string.Empty;
			public SerializableDictionary<string, int> variables = new SerializableDictionary<string, int>();
		}

		const int SAVE_VERSION = 1;
		const string SAVE_KEY = "GAMEMETRICS";

		Memento memento;
		bool firstPlay;

		public GameMetrics(IPersistentStorage storage)
		{
			// No saved metrics means this is the first session on this install.
			firstPlay = !storage.HasKey(SAVE_KEY);
			if (!firstPlay && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
			{
				memento = storage.Load<Memento>(SAVE_KEY, false);
			}
			else
			{
				memento = new Memento();
				storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
			}
		}

		// Recorded by Analytics
		public void AddPurchase(double price, string itemType)
		{
			memento.totalSpent += price;
			if (itemType == "feature")
				memento.featuresBought++;
		}

		public void LevelAchieved(int level, int score)
		{
			if (level > memento.maxLevelReached)
				memento.maxLevelReached = level;
			ScoreAchieved(score);
		}

		public void ScoreAchieved(int score)
		{
			if (score > memento.maxScoreAchieved)
				memento.maxScoreAchieved = score;
		}

		public void SetLeftHanded(bool active)
		{
			memento.leftHanded = active;
		}

		// IGameMetrics
		public TimeSpan GetPlayTime()
		{
			return memento.playTime.GetElapsedTime();
		}

		public double GetTotalSpent()
		{
			return memento.totalSpent;
		}

		public string GetMaxLevelReached()
		{
			return memento.maxLevelReached.ToString();
		}

		public int GetMaxScoreAchieved()
		{
			return memento.maxScoreAchieved;
		}

		/// <summary>
		/// A bucket by total spent.
		/// </summary>
		public string GetSpenderProfile()
		{
			if (memento.totalSpent <= 0)
				return "NonSpender";
			if (memento.totalSpent < 5)
				return "Minnow";
			if (memento.totalSpent < 20)
				return "Dolphin";
			return "Whale";
		}

		public bool IsLeftHanded()
		{
			return memento.leftHanded;
		}

		public int GetFeaturesBought()
		{
			return memento.featuresBought;
		}

		public void SetFeaturesUnlocked(string str)
		{
			memento.featuresUnlocked = str;
		}

		public string GetFeaturesUnlocked()
		{
			return memento.featuresUnlocked;
		}

		public void SetPastedStickers(int amount)
		{
			SetVariable("PastedStickers", amount);
		}

		public void SetRepeatedStickers(int amount)
		{
			SetVariable("RepeatedStickers", amount);
		}

		/// <summary>
		/// The Facebook friends known to the game; IFacebook offers no friend list, so none.
		/// </summary>
		public int GetFacebookFriends()
		{
			return 0;
		}

		public bool AreNotificationsActive()
		{
			return Services.GetInstance().GetStore().IsNotificationsEnabled();
		}

		public bool IsFacebookLogin()
		{
			return Services.GetInstance().GetFacebook().IsLoggedIn();
		}

		public bool IsFirstPlay()
		{
			return firstPlay;
		}

		public void SetVariable(string name, int value)
		{
			memento.variables[name] = value;
		}

		/// <summary>
		/// 0 for a variable never set.
		/// </summary>
		public int GetIntVariable(string name)
		{
			int value;
			memento.variables.TryGetValue(name, out value);
			return value;
		}
	}
}
