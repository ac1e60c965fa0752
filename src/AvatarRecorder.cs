using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records what the player's avatar does, stamped with the time since the replay started. The
/// states register one action to redo at each Begin and one to redo at each End. When a rewind
/// starts, the End actions reached so far are run backwards as the clock goes back, so the avatar
/// undoes its run. When the next replay starts, a ghost (recorder-controlled) goes back to where it
/// started and runs its Begin actions forward at their times.
/// </summary>
public class AvatarRecorder : MonoBehaviour
{
	public enum ActionClass { Begin, End }

	private enum Mode { Idle, Recording, Replaying, Rewinding }

	private struct RecordedAction
	{
		public float time;
		public System.Action action;
		public ActionClass actionClass;
	}

	private Avatar avatar;
	private List<RecordedAction> actions = new List<RecordedAction>();
	private Mode mode = Mode.Idle;
	/// <summary>
	/// Seconds since the replay started. It stops while this component is disabled.
	/// </summary>
	private float time;
	/// <summary>
	/// Replaying: the next action to reach. Rewinding: the last action not yet undone.
	/// </summary>
	private int cursor;
	private Vector3 startPosition;

	void Awake()
	{
		avatar = GetComponent<Avatar>();

		EventDispatcher.onStartReplay += OnStartReplay;
		EventDispatcher.onStartRewind += OnStartRewind;
		EventDispatcher.onEndRewind += OnEndRewind;
	}

	void OnDestroy()
	{
		EventDispatcher.onStartReplay -= OnStartReplay;
		EventDispatcher.onStartRewind -= OnStartRewind;
		EventDispatcher.onEndRewind -= OnEndRewind;
	}

	void Update()
	{
		switch (mode)
		{
		case Mode.Recording:
			time += Time.deltaTime;
			break;

		case Mode.Replaying:
			time += Time.deltaTime;
			while (mode == Mode.Replaying && cursor < actions.Count && actions[cursor].time <= time)
			{
				RecordedAction recorded = actions[cursor];
				cursor++;
				if (recorded.actionClass == ActionClass.Begin)
				{
					recorded.action();
				}
			}
			break;

		case Mode.Rewinding:
			time -= Time.deltaTime;
			// Newest first, so each End action undoes what came after the ones still waiting.
			while (mode == Mode.Rewinding && cursor >= 0 && actions[cursor].time >= time)
			{
				RecordedAction recorded = actions[cursor];
				cursor--;
				if (recorded.actionClass == ActionClass.End)
				{
					recorded.action();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Only the player's avatar records, and only while playing forward.
	/// </summary>
	public bool IsRecordingBegins()
	{
		return mode == Mode.Recording && avatar.isPlayerControlled && !avatar.isRewinding;
	}

	public bool IsRecordingEnds()
	{
		return mode == Mode.Recording && avatar.isPlayerControlled && !avatar.isRewinding;
	}

	/// <summary>
	/// Stores action at the current time, if this avatar is recording. fromOutside marks an action
	/// registered by another object (a drop) rather than by the avatar's states; it is recorded and
	/// replayed the same way.
	/// </summary>
	public void RegisterAction(System.Action action, ActionClass actionClass, bool fromOutside = false)
	{
		if (actionClass == ActionClass.Begin ? !IsRecordingBegins() : !IsRecordingEnds())
		{
			return;
		}

		RecordedAction recorded = new RecordedAction();
		recorded.time = time;
		recorded.action = action;
		recorded.actionClass = actionClass;
		actions.Add(recorded);
	}

	private void OnStartReplay()
	{
		time = 0f;
		cursor = 0;

		if (avatar.isPlayerControlled)
		{
			mode = Mode.Recording;
			actions.Clear();
			startPosition = transform.position;
		}
		else if (avatar.isRecorderControlled)
		{
			mode = Mode.Replaying;
			ResetAvatar();
		}
		else
		{
			mode = Mode.Idle;
		}
	}

	/// <summary>
	/// Puts a ghost back where its run started, with every layer resting.
	/// </summary>
	private void ResetAvatar()
	{
		transform.position = startPosition;

		if (avatar.MoveLayerState != avatar.moveIdleState)
		{
			avatar.SwitchState(Avatar.StateLayer.Move, avatar.moveIdleState, true);
		}
		if (avatar.ShootLayerState != avatar.shootIdleState)
		{
			avatar.SwitchState(Avatar.StateLayer.Shoot, avatar.shootIdleState, true);
		}
		if (avatar.LifeLayerState != avatar.lifeIdleState)
		{
			avatar.SwitchState(Avatar.StateLayer.Life, avatar.lifeIdleState, true);
		}
	}

	private void OnStartRewind()
	{
		// While recording every action has been reached; while replaying, those before the cursor.
		cursor = (mode == Mode.Replaying ? cursor : actions.Count) - 1;
		if (mode == Mode.Idle)
		{
			cursor = -1;
		}
		mode = Mode.Rewinding;
	}

	private void OnEndRewind()
	{
		mode = Mode.Idle;
	}
}
