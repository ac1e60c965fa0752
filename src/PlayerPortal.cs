/*
 * Opens a portal once every ActivableObject in the enclosing Area is active, then teleports the
 * player-controlled avatar to the Area's PlayerPortalEnd. PoolStart resolves the activables and
 * the end portal from the Area parent, and Update polls the activables each frame. The first
 * opening in a pool cycle stops time, disables player input and starts a widescreen sequence; its
 * callbacks restore time and input. EventDispatcher subscriptions, made in PoolAwake and removed
 * in PoolOnDestroy, block teleports while rewinding and close the portal on rewind end or restart.
 */
using UnityEngine;
using System.Collections;

public class PlayerPortal : MonoBehaviour, IPoolable
{
	#region Constants

	private const string PUZZLE_SOLVED_SFX_EVENT = "puzzle_solved";
	
	#endregion
	
	#region Inspector

	[SerializeField] private float teleportSpeed;
	[SerializeField] private float wideScreenTime;
	[SerializeField] private float sfxDelay;
	
	#endregion

	#region Attributes
	
	private Transform destination;
	private PlayerInput playerInput;
	private PlayerPortalEnd portalEnd;
	private PortalAnimator portalAnimator;
	private ActivableObject[] activables;
	private TimeScaleHandler timeHandler;
	private WidescreenBorders animationBorders;

	private bool active;
	private bool animationPlayed;
	private bool forward;

	/// <summary>
	/// Static, so the "Avatars" layer lookup happens once for all portals.
	/// </summary>
	private static int avatarsLayer = 0;
	
	private static bool layerInitialized = false;
	
	#endregion

	#region Initialization

	private void Awake()
	{
		portalAnimator = GetComponentInChildren<PortalAnimator>();
		animationBorders = FindObjectOfType<WidescreenBorders>();
		timeHandler = Singleton<TimeScaleHandler>.GetInstance();
		if(!layerInitialized) { avatarsLayer = LayerMask.NameToLayer("Avatars"); layerInitialized = true; }
		
		active = false;
		forward = true;
	}

	#endregion
	
	#region Pooling

	public void PoolAwake(bool firstTime)
	{
		EventDispatcher.onStartRewind += Rewind;
		EventDispatcher.onEndRewind += RewindEnd;
		EventDispatcher.onRestart += RewindEnd;
		EventDispatcher.onStartReplay += Replay;
	}
	
	public void PoolStart(bool firstTime)
	{
		forward = true;
		// Reset here so each pool cycle plays the opening sequence once; RewindEnd leaves it set,
		// so reopening after a rewind skips it.
		animationPlayed = false; 
		
		activables = GetComponentInParent<Area>().GetComponentsInChildren<ActivableObject>();
		portalEnd = GetComponentInParent<Area>().GetComponentInChildren<PlayerPortalEnd>();
		destination = portalEnd.transform;
		
		SetActiveState(false);
		portalAnimator.Clear();
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
		active = false;
		EventDispatcher.onStartRewind -= Rewind;
		EventDispatcher.onEndRewind -= RewindEnd;
		EventDispatcher.onRestart -= RewindEnd;
		EventDispatcher.onStartReplay -= Replay;
	}

	#endregion

	#region Rewind

	private void Replay()
	{
		forward = true;
	}
	
	private void Rewind()
	{
		forward = false;
	}

	private void RewindEnd()
	{
		this.active = false;
		SetActiveState(false);	
	}
	
	#endregion
	
	#region Behaviour
	
	private void Update()
	{
		int activablesCount = 0;
		for(int i = 0; i < activables.Length; i++)
		{
			if(activables[i].active)
			{
				activablesCount++;
			}
		}
		
		// An Area with no activables satisfies 0 == 0, so its portal opens on the first Update.
		if(!active && activablesCount == activables.Length)
		{
			active = true;
			SetActiveState(true);
			EventDispatcher.OpenedPortal();
			
			for(int i = 0; i < activables.Length; i++)
			{
				activables[i].Lock();
			}
		}
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(!forward) { return; }
		
		// The teleported avatar is the input-controlled one. Setting incomingAvatar lets the end
		// portal play its animation when that avatar arrives.
		if(collider.gameObject.layer == avatarsLayer && collider.GetComponent<Avatar>().isPlayerControlled)
		{
			portalEnd.incomingAvatar = Avatar.GetInputControlledAvatar().transform;
			Avatar.GetInputControlledAvatar().Teleport(destination.position, teleportSpeed, 0.0f);
		}
	}
	
	#endregion
	
	#region Graphics

	private void SetActiveState(bool state)
	{
		
		// The collider follows the state, so OnTriggerEnter can only fire while the portal is
		// open.
		GetComponent<Collider>().enabled = state;
		
		if(state)
		{
			if(!animationPlayed)
			{
				animationPlayed = true;
				
				timeHandler.StopTime();
				// Kept in a field so DeactivateZeldaMoment re-enables the same PlayerInput
				// component.
				playerInput = Avatar.GetInputControlledAvatar().GetComponent<PlayerInput>();
				playerInput.enabled = false;
				
				// ZeldaMoment is passed as the callback, and it chains into DeactivateZeldaMoment,
				// which restarts time.
				animationBorders.ActivateWidescreen(ZeldaMoment, wideScreenTime);
				StartCoroutine(PlayPuzzleSolvedSFX());
			}
			portalAnimator.Activate();
		}
		else
		{
			portalAnimator.Deactivate();
		}
	}
	
	private void ZeldaMoment()
	{
		animationBorders.DeactivateWidescreen(DeactivateZeldaMoment, 0.0f);
	}
	
	private void DeactivateZeldaMoment()
	{
		timeHandler.StartTime();
		playerInput.enabled = this.enabled;
	}

	private IEnumerator PlayPuzzleSolvedSFX()
	{
		// The wait goes through CoroutineUtil.WaitForRealSeconds, because StopTime was called just
		// before this coroutine started.
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(sfxDelay));
		WwiseEventManager.SendSFXEvent(PUZZLE_SOLVED_SFX_EVENT, gameObject, true);
	}
	
	#endregion
}
