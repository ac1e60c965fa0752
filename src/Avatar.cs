using System.Collections.Generic;
using UnityEngine;
using TaldeDex;

/// <summary>
/// The player's character. Its states run on three layers side by side (Move, Shoot, Life): every
/// frame the current state of each layer is updated, and a state that is done switches its layer to
/// the next one. Input, or the recorder for a ghost, reaches the states through Move, Shoot, Power,
/// Die and the like; the movement itself is left to the AvatarMover on the same object. While
/// rewinding, the same calls run the states backwards.
/// </summary>
public class Avatar : MonoBehaviour, IWakeable, IDamageReceptor
{
	public enum StateLayer { Move, Shoot, Life }

	/// <summary>
	/// InputControlled is the player's avatar; RecorderControlled is a ghost replaying an earlier run.
	/// </summary>
	public enum ControlState { None, InputControlled, RecorderControlled }

	/// <summary>
	/// The shoot state the avatar fires with.
	/// </summary>
	public enum ShootKind { Single, Multi, Continuous, MultiWithReload }

	[GameDesignParam("FLOYDS", "", Help = "Alpha of the ghost floyds and of their bullets.")]
	private static float alphaLevel = 0.5f;

	[GameDesignParam("FLOYDS", "", Help = "Invincibility time after a teleport.")]
	public static float postTeleportInvencibility = 1f;

	static Avatar()
	{
		RemoteGameDesign.ProcessStaticParams(typeof(Avatar));
	}

	/// <summary>
	/// Every avatar in the scene, ghosts included, in spawn order.
	/// </summary>
	private static List<Avatar> avatars = new List<Avatar>();

	[SerializeField]
	private ShootKind shootKind = ShootKind.Single;
	/// <summary>
	/// Handed to the mover: units per second of a move.
	/// </summary>
	[SerializeField]
	private float moveSpeed = 20f;
	[SerializeField]
	private float suckedSpeed = 20f;
	[SerializeField]
	private float suckedDelay = 0.5f;
	[SerializeField]
	private GameObject dashFxPrefab;
	[SerializeField]
	private GameObject moveFxPrefab;

	[HideInInspector]
	public AvatarSpawner.FloydKind floydKind;

	private ControlState controlState = ControlState.None;
	private AvatarMover mover;
	private List<AvatarBaseState> states;
	/// <summary>
	/// Time.time until which damage is ignored; infinity while the invincibility has no end.
	/// </summary>
	private float invincibleUntil;

	#region States
	public AvatarMoveIdleState moveIdleState { get; private set; }
	public AvatarMoveState moveState { get; private set; }
	public AvatarSuckedState suckedState { get; private set; }
	public AvatarTeleportingState teleportingState { get; private set; }
	public AvatarShootIdleState shootIdleState { get; private set; }
	public AvatarShootState shootState { get; private set; }
	public AvatarPowerState powerState { get; private set; }
	public AvatarLifeIdleState lifeIdleState { get; private set; }
	public AvatarDyingState dyingState { get; private set; }
	public AvatarDeathState deathState { get; private set; }

	public AvatarBaseState MoveLayerState { get; private set; }
	public AvatarBaseState ShootLayerState { get; private set; }
	public AvatarBaseState LifeLayerState { get; private set; }
	#endregion

	public bool isPlayerControlled
	{
		get { return controlState == ControlState.InputControlled; }
	}

	public bool isRecorderControlled
	{
		get { return controlState == ControlState.RecorderControlled; }
	}

	/// <summary>
	/// Alive while the Life layer rests; dying and dead avatars are not.
	/// </summary>
	public bool isAlive
	{
		get { return LifeLayerState is AvatarLifeIdleState; }
	}

	public bool isRewinding
	{
		get { return Rewinder.isRewinding; }
	}

	/// <summary>
	/// Analytics label of the floyd, lower case as GamePlayAnalytics counts them ("base", "tank"...).
	/// </summary>
	public string FloydType
	{
		get { return floydKind.ToString().ToLower(); }
	}

	#region Statics
	/// <summary>
	/// The avatar the player controls, or null when there is none.
	/// </summary>
	public static Avatar GetInputControlledAvatar()
	{
		for (int i = 0; i < avatars.Count; i++)
		{
			if (avatars[i].isPlayerControlled)
			{
				return avatars[i];
			}
		}
		return null;
	}

	public static Avatar[] GetAvatars()
	{
		return avatars.ToArray();
	}

	public static float GetAlphaLevel()
	{
		return alphaLevel;
	}
	#endregion

	void Awake()
	{
		avatars.Add(this);
		mover = GetComponent<AvatarMover>();
		mover.moveSpeed = moveSpeed;

		// The move state itself comes from the mover's Start through SetMoveState.
		moveIdleState = new AvatarMoveIdleState(this);
		suckedState = new AvatarSuckedState(this);
		teleportingState = new AvatarTeleportingState(this);
		shootIdleState = new AvatarShootIdleState(this);
		shootState = CreateShootState();
		powerState = new AvatarPowerState(this);
		lifeIdleState = new AvatarLifeIdleState(this);
		dyingState = new AvatarDyingState(this);
		deathState = new AvatarDeathState(this);

		states = new List<AvatarBaseState>
		{
			moveIdleState, suckedState, teleportingState,
			shootIdleState, shootState, powerState,
			lifeIdleState, dyingState, deathState
		};

		MoveLayerState = moveIdleState;
		ShootLayerState = shootIdleState;
		LifeLayerState = lifeIdleState;
		MoveLayerState.Start(true);
		ShootLayerState.Start(true);
		LifeLayerState.Start(true);
	}

	private AvatarShootState CreateShootState()
	{
		switch (shootKind)
		{
		case ShootKind.Multi:
			return new AvatarMultiShootState(this);
		case ShootKind.Continuous:
			return new AvatarContinuousShootState(this);
		case ShootKind.MultiWithReload:
			return new AvatarMultiShootWithReloadState(this);
		default:
			return new AvatarSingleShootState(this);
		}
	}

	void Update()
	{
		MoveLayerState.BaseUpdate();
		ShootLayerState.BaseUpdate();
		LifeLayerState.BaseUpdate();
	}

	void OnDestroy()
	{
		avatars.Remove(this);

		// Every state subscribed to the rewind in its constructor.
		for (int i = 0; i < states.Count; i++)
		{
			states[i].OnDestroy();
		}
	}

	#region States control
	/// <summary>
	/// Stops the layer's current state and starts next in the given direction.
	/// </summary>
	public void SwitchState(StateLayer layer, AvatarBaseState next, bool forward)
	{
		switch (layer)
		{
		case StateLayer.Move:
			MoveLayerState.Stop();
			MoveLayerState = next;
			break;
		case StateLayer.Shoot:
			ShootLayerState.Stop();
			ShootLayerState = next;
			break;
		case StateLayer.Life:
			LifeLayerState.Stop();
			LifeLayerState = next;
			break;
		}
		next.Start(forward);
	}

	/// <summary>
	/// Called by the mover, which decides the kind of move (step or sonic).
	/// </summary>
	public void SetMoveState(AvatarMoveState state)
	{
		moveState = state;
		states.Add(state);
	}

	/// <summary>
	/// Ghosts are drawn with the ghost alpha. Becoming input controlled announces the avatar as the
	/// new controlled one.
	/// </summary>
	public void SetControlState(ControlState state)
	{
		if (controlState == state)
		{
			return;
		}
		controlState = state;

		float alpha = state == ControlState.RecorderControlled ? alphaLevel : 1f;
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>(true))
		{
			Color color = sprite.color;
			color.a = alpha;
			sprite.color = color;
		}

		if (state == ControlState.InputControlled)
		{
			EventDispatcher.NewControlledAvatar(this);
		}
	}
	#endregion

	#region Movement
	public void Move(Vector2 moveInput, bool longMove = false)
	{
		mover.Move(moveInput, longMove);
	}

	public void ForceMove(Vector3 translation, float speed)
	{
		mover.ForceMove(translation, speed);
	}

	public void EndMove()
	{
		mover.EndMove();
	}

	public void BeSucked(Vector3 destination, bool useDelay)
	{
		mover.BeSucked(destination, useDelay);
	}

	public void Teleport(Vector3 destination, float speed, float cooldown = 0)
	{
		mover.Teleport(destination, speed, cooldown);
	}

	public float GetSuckedSpeed()
	{
		return suckedSpeed;
	}

	public float GetSuckedDelay()
	{
		return suckedDelay;
	}

	public void DashFX(Vector3 delta)
	{
		if (dashFxPrefab)
		{
			Pool.Instantiate(dashFxPrefab, transform.position, delta == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(delta));
		}
	}

	public void GenerateMoveFX()
	{
		if (moveFxPrefab)
		{
			Pool.Instantiate(moveFxPrefab, transform.position, Quaternion.identity);
		}
	}
	#endregion

	#region Shooting
	/// <summary>
	/// Starts shooting from shoot idle; a rewind always goes through.
	/// </summary>
	public void Shoot(float pressure)
	{
		if (!isRewinding && (!isAlive || !(ShootLayerState is AvatarShootIdleState)))
		{
			return;
		}
		shootState.pressure = pressure;
		SwitchState(StateLayer.Shoot, shootState, !isRewinding);
	}

	public void EndShoot()
	{
		shootState.endShoot = true;
	}

	/// <summary>
	/// Starts charging a power shot, interrupting a normal shot.
	/// </summary>
	public void Power()
	{
		if (!isRewinding && (!isAlive || ShootLayerState == powerState))
		{
			return;
		}
		SwitchState(StateLayer.Shoot, powerState, !isRewinding);
	}

	/// <summary>
	/// Releases the charge. result is used only by avatars not under player control: 0 kills the
	/// avatar, 1 fires the full power shot and 2 the half one.
	/// </summary>
	public void EndPower(int result)
	{
		powerState.endPower = true;
		powerState.forcePowerResult = result;
	}
	#endregion

	#region Life
	/// <summary>
	/// Forward, a living avatar starts dying (a rewind always goes through). Backward, a dead avatar
	/// comes back to life through the dying state played in reverse.
	/// </summary>
	public void Die(bool forward, GameObject killer = null)
	{
		if (forward ? (!isRewinding && !isAlive) : !(LifeLayerState is AvatarDeathState))
		{
			return;
		}
		SwitchState(StateLayer.Life, dyingState, forward);
	}

	/// <summary>
	/// Ignores damage for the given seconds; a negative value until the next call.
	/// </summary>
	public void SetInvincibility(float seconds)
	{
		invincibleUntil = seconds < 0f ? float.PositiveInfinity : Time.time + seconds;
	}

	public void OnDamage(float damage, GameObject dealer)
	{
		// Any damage kills, except while invincible or rewinding.
		if (isRewinding || Time.time < invincibleUntil)
		{
			return;
		}
		Die(true, dealer);
	}

	/// <summary>
	/// A ghost that died while replaying sleeps until the rewind reaches its death, then revives.
	/// </summary>
	public void WakeUp()
	{
		Die(false);
	}

	public bool IsDisposable()
	{
		return false;
	}
	#endregion
}
