/*
 * Runs the tutorial as an Animator state machine on a singleton object that survives scene loads,
 * and saves which checkpoints were reached. Other components push triggers, string-encoded
 * integers and booleans into the animator through it, and it remembers the triggers and integers
 * so ResetAllTriggers can undo them. Checkpoints live in a Memento that is loaded lazily from
 * persistent storage and saved on each new checkpoint. At Start, saved checkpoints are replayed as
 * animator booleans and the animator jumps to the last one reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
	[Serializable]
	public class Memento
	{
		public List<string> checkPoints = new List<string>();
	}

	private const string DEACTIVATED = "Deactivated";

	private const string WAITING_FOR_START = "WaitingForStart";

	public bool startDeactivated;

	private Animator animator;

	private static int replaySuportedHash = Animator.StringToHash("ReplaySuported");

	public static string SAVE_KEY = "TUTORIAL";

	private const int SAVE_VERSION = 0;

	private Memento _memento;

	private List<int> triggersToReset = new List<int>();

	private List<int> integersToReset = new List<int>();

	public Action<string> onCheckpointReached = delegate
	{
	};

	/// <summary>
	/// True only when the HD quality setting is on and recording is supported; it is pushed once
	/// into the ReplaySuported bool at Start.
	/// </summary>
	private bool replaySuported
	{
		get
		{
			return QualitySelector.IsHD() && Everyplay.IsRecordingSupported();
		}
	}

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
	/// Stored data is reused only when the key exists with version 0; otherwise a fresh, empty
	/// Memento is registered under the same key so later SaveAll calls write it.
	/// </summary>
	private void InitializeMementoFromStorage()
	{
		TaldeDex.IPersistentStorage persistentStorage = TaldeDex.Services.GetInstance().GetPersistentStorage();
		if (persistentStorage.HasKey(SAVE_KEY) && persistentStorage.GetKeyVersion(SAVE_KEY) == 0)
		{
			_memento = persistentStorage.Load<Memento>(SAVE_KEY, false);
			return;
		}
		_memento = new Memento();
		persistentStorage.Register(SAVE_KEY, _memento, 0, false);
	}

	protected override void Awake()
	{
		base.Awake();
		if (Singleton<TutorialManager>.GetInstance() == this)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			animator = GetComponent<Animator>();
			if (startDeactivated)
			{
				DeactivateTutorial();
			}
		}
	}

	private void Start()
	{
		SetPermanentBool(replaySuportedHash, replaySuported);
		LoadCheckpoint();
	}

	public int GetState()
	{
		return animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
	}

	public void ResetAllTriggers()
	{
		foreach (int triggerHash in triggersToReset)
		{
			animator.ResetTrigger(triggerHash);
		}
		triggersToReset.Clear();
		// Integers are reset to -1 because Encode never returns a negative number, so -1 cannot
		// match any encoded string.
		foreach (int integerHash in integersToReset)
		{
			animator.SetInteger(integerHash, -1);
		}
		integersToReset.Clear();
	}

	public void SetString(int strHash, string str)
	{
		if (!integersToReset.Contains(strHash))
		{
			integersToReset.Add(strHash);
		}
		animator.SetInteger(strHash, Encode(str));
	}

	public void SetTrigger(int triggerHash)
	{
		if (!triggersToReset.Contains(triggerHash))
		{
			triggersToReset.Add(triggerHash);
		}
		animator.SetTrigger(triggerHash);
	}

	public void SetPermanentBool(int hash, bool val)
	{
		animator.SetBool(hash, val);
	}

	/// <summary>
	/// Once the Deactivated marker is in the list, every checkpoint counts as reached.
	/// </summary>
	public bool WasItReachedCheckpoint(string checkpoint)
	{
		if (memento.checkPoints.Contains(DEACTIVATED))
		{
			return true;
		}
		return memento.checkPoints.Contains(checkpoint);
	}

	public void ReachCheckpoint(string checkpoint)
	{
		if (!memento.checkPoints.Contains(checkpoint))
		{
			memento.checkPoints.Add(checkpoint);
			TaldeDex.Services.GetInstance().GetPersistentStorage().SaveAll();
		}
		// Only the first parameter with the checkpoint's exact name is set; a checkpoint with no
		// matching parameter is still saved and reported.
		AnimatorControllerParameter[] parameters = animator.parameters;
		foreach (AnimatorControllerParameter animatorControllerParameter in parameters)
		{
			if (animatorControllerParameter.name == checkpoint)
			{
				animator.SetBool(animatorControllerParameter.nameHash, true);
				break;
			}
		}
		onCheckpointReached(checkpoint);
	}

	private void LoadCheckpoint()
	{
		if (memento != null && memento.checkPoints != null && memento.checkPoints.Count != 0)
		{
			AnimatorControllerParameter[] parameters = animator.parameters;
			foreach (AnimatorControllerParameter animatorControllerParameter in parameters)
			{
				if (memento.checkPoints.Contains(animatorControllerParameter.name))
				{
					animator.SetBool(animatorControllerParameter.nameHash, true);
				}
			}
			// The list keeps insertion order, so its last entry is the newest checkpoint; SetState
			// plays that state, whose OnStateEnter calls ReachCheckpoint again without adding a
			// duplicate.
			string checkpoint = memento.checkPoints[memento.checkPoints.Count - 1];
			TutorialCheckpointState[] behaviours = animator.GetBehaviours<TutorialCheckpointState>();
			for (int j = 0; j < behaviours.Length; j++)
			{
				if (behaviours[j].checkpoint == checkpoint)
				{
					behaviours[j].SetState(animator);
					break;
				}
			}
		}
	}

	public void RestartTutorial()
	{
		memento.checkPoints.Clear();
		if (startDeactivated)
		{
			DeactivateTutorial();
		}
		else
		{
			animator.Play(WAITING_FOR_START);
		}
		UnityEngine.Object.Destroy(base.gameObject);
		Singleton<TutorialManager>.instance = null;
	}

	public void DestroyTutorial()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		Singleton<TutorialManager>.instance = null;
	}

	private void DeactivateTutorial()
	{
		if (!memento.checkPoints.Contains(DEACTIVATED))
		{
			memento.checkPoints.Add(DEACTIVATED);
		}
		animator.Play(DEACTIVATED);
	}

	/// <summary>
	/// Shifting right by 8 keeps the sign but caps the magnitude at 2^23, so negating cannot
	/// overflow: an int.MinValue hash becomes -8388608 and then 8388608. Results therefore lie
	/// between 0 and 8388608.
	/// </summary>
	private int Encode(string str)
	{
		int hash = 0;
		hash = str.GetHashCode() >> 8;
		return (hash >= 0) ? hash : (hash * -1);
	}
}
