using System;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;

/// <summary>
/// Keeps one active mission per difficulty, picked from allMissions, and runs their checkers. The
/// active missions with their progress, and how many times each mission was collected, are saved
/// under SAVE_KEY. The manager lives across scenes, so missions go on counting in the album.
/// </summary>
public class MissionManager : Singleton<MissionManager>
{
	public const string SAVE_KEY = "MISSIONMANAGER";
	private const int SAVE_VERSION = 1;

	/// <summary>
	/// One slot per MissionDifficulty.
	/// </summary>
	private const int SLOTS = 3;

	[Serializable]
	public class SavedMission
	{
		/// <summary>
		/// Empty when the slot has no mission.
		/// </summary>
		public string missionId = string.Empty;
		public int iteration;
		public int progress;
	}

	[Serializable]
	public class Memento
	{
		/// <summary>
		/// Indexed by (int)MissionDifficulty.
		/// </summary>
		public SavedMission[] activeMissions = new SavedMission[] { new SavedMission(), new SavedMission(), new SavedMission() };

		/// <summary>
		/// Times each mission id was collected. A mission is picked again at this iteration, so its
		/// goal grows each time.
		/// </summary>
		public SerializableDictionary<string, int> iterations = new SerializableDictionary<string, int>();
	}

	[SerializeField]
	private ScriptableMission[] allMissions;

	private Memento _memento;
	private Memento memento
	{
		get
		{
			if (_memento == null)
			{
				InitializeMementoFromStorage();
			}
			return _memento;
		}
	}

	/// <summary>
	/// Indexed by (int)MissionDifficulty; an entry is null when no mission of that difficulty is
	/// available. Built on first use.
	/// </summary>
	private Mission[] activeMissions;

	void InitializeMementoFromStorage()
	{
		IPersistentStorage persistentStorage = Services.GetInstance().GetPersistentStorage();
		// A save of another version is dropped, and the missions are picked again.
		if (persistentStorage.HasKey(SAVE_KEY) && persistentStorage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			_memento = persistentStorage.Load<Memento>(SAVE_KEY);
		}
		else
		{
			_memento = new Memento();
			persistentStorage.Register<Memento>(SAVE_KEY, _memento, SAVE_VERSION);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Only the surviving instance persists across scenes.
		if (Singleton<MissionManager>.GetInstance() == this)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start()
	{
		StartMissions();
		// The cloud copy taken, the saved missions are the cloud's: they start again from them.
		PlatformServices.OnGameWillRestart += RestartMissions;
	}

	private void RestartMissions()
	{
		EndMissions();
		activeMissions = null;
		StartMissions();
	}

	void Update()
	{
		for (int i = 0; i < SLOTS; i++)
		{
			if (activeMissions[i] != null)
			{
				activeMissions[i].Update();
			}
		}
	}

	/// <summary>
	/// The checkers listen to static events, so they are ended with the manager.
	/// </summary>
	protected override void OnDestroy()
	{
		PlatformServices.OnGameWillRestart -= RestartMissions;
		EndMissions();
		base.OnDestroy();
	}

	private void EndMissions()
	{
		if (activeMissions != null)
		{
			for (int i = 0; i < SLOTS; i++)
			{
				if (activeMissions[i] != null)
				{
					activeMissions[i].End();
				}
			}
		}
	}

	/// <summary>
	/// Resumes the saved missions. A slot whose saved mission is empty or no longer in allMissions
	/// gets a new one.
	/// </summary>
	private void StartMissions()
	{
		if (activeMissions != null)
		{
			return;
		}

		activeMissions = new Mission[SLOTS];
		for (int i = 0; i < SLOTS; i++)
		{
			SavedMission saved = memento.activeMissions[i];
			ScriptableMission scriptable = FindMission(saved.missionId);
			if (scriptable != null && (int)scriptable.MissionDifficulty == i)
			{
				activeMissions[i] = new Mission(scriptable, saved);
			}
			else
			{
				activeMissions[i] = StartNewMission((MissionDifficulty)i, string.Empty);
			}
		}
	}

	/// <summary>
	/// Returns the active missions in difficulty order, leaving out empty slots.
	/// </summary>
	public Mission[] GetActiveMissions()
	{
		StartMissions();
		List<Mission> missions = new List<Mission>();
		for (int i = 0; i < SLOTS; i++)
		{
			if (activeMissions[i] != null)
			{
				missions.Add(activeMissions[i]);
			}
		}
		return missions.ToArray();
	}

	/// <summary>
	/// A mission can be skipped while it is not completed and another mission of its difficulty
	/// can take its place.
	/// </summary>
	public bool CanSkipMission(Mission mission)
	{
		return !mission.Completed && GetCandidates(mission.Difficulty, mission.MissionId).Count > 0;
	}

	/// <summary>
	/// Replaces the mission with another of its difficulty, starting from zero. The skipped mission
	/// keeps its iteration.
	/// </summary>
	public Mission SkipMission(Mission mission)
	{
		return ReplaceMission(mission);
	}

	/// <summary>
	/// Pays the reward product of the mission's difficulty, raises its iteration, replaces it and
	/// raises MissionCollected. Returns the replacement, which may be null when no mission of that
	/// difficulty is left.
	/// </summary>
	public Mission ColletReward(Mission mission)
	{
		Services.GetInstance().GetStore().StartPurchase(mission.GetRewardSku());
		// The currency bags read the new amount from the store.
		EventDispatcher.CurrencyBought();

		memento.iterations[mission.MissionId] = GetIteration(mission.MissionId) + 1;
		Mission newMission = ReplaceMission(mission);

		EventDispatcher.MissionCollected(mission);
		return newMission;
	}

	/// <summary>
	/// True when some mission needs this group completed before it can be picked.
	/// </summary>
	public bool IsUnlockedMissionWithGroup(StickerGroup group)
	{
		for (int i = 0; i < allMissions.Length; i++)
		{
			MetaSticker[] neededStickers = allMissions[i].GetNeededStickers();
			if (neededStickers == null)
			{
				continue;
			}
			for (int j = 0; j < neededStickers.Length; j++)
			{
				if (neededStickers[j] == group)
				{
					return true;
				}
			}
		}
		return false;
	}

	private Mission ReplaceMission(Mission mission)
	{
		mission.End();
		int slot = (int)mission.Difficulty;
		activeMissions[slot] = StartNewMission(mission.Difficulty, mission.MissionId);
		return activeMissions[slot];
	}

	/// <summary>
	/// Picks at random among the candidates other than excludedId, or the excluded one itself when
	/// it is the only one left. The slot's saved state starts over.
	/// </summary>
	private Mission StartNewMission(MissionDifficulty difficulty, string excludedId)
	{
		SavedMission saved = new SavedMission();
		memento.activeMissions[(int)difficulty] = saved;

		List<ScriptableMission> candidates = GetCandidates(difficulty, excludedId);
		if (candidates.Count == 0)
		{
			candidates = GetCandidates(difficulty, null);
		}
		if (candidates.Count == 0)
		{
			return null;
		}

		ScriptableMission scriptable = candidates[UnityEngine.Random.Range(0, candidates.Count)];
		saved.missionId = scriptable.MissionId;
		saved.iteration = GetIteration(scriptable.MissionId);
		return new Mission(scriptable, saved);
	}

	/// <summary>
	/// Missions of the difficulty whose needed stickers are completed and whose next iteration is
	/// still valid.
	/// </summary>
	private List<ScriptableMission> GetCandidates(MissionDifficulty difficulty, string excludedId)
	{
		List<ScriptableMission> candidates = new List<ScriptableMission>();
		for (int i = 0; i < allMissions.Length; i++)
		{
			ScriptableMission scriptable = allMissions[i];
			if (scriptable.MissionDifficulty == difficulty
				&& scriptable.MissionId != excludedId
				&& scriptable.IsAvailableMission()
				&& scriptable.IsValidIteration(GetIteration(scriptable.MissionId)))
			{
				candidates.Add(scriptable);
			}
		}
		return candidates;
	}

	private ScriptableMission FindMission(string missionId)
	{
		for (int i = 0; i < allMissions.Length; i++)
		{
			if (allMissions[i].MissionId == missionId)
			{
				return allMissions[i];
			}
		}
		return null;
	}

	private int GetIteration(string missionId)
	{
		int iteration;
		if (memento.iterations.TryGetValue(missionId, out iteration))
		{
			return iteration;
		}
		return 0;
	}
}
