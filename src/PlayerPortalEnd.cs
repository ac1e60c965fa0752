/*
 * Plays the exit-portal animation when the avatar PlayerPortal is teleporting comes within 25
 * units, then deactivates it 0.5 seconds later. PlayerPortal sets incomingAvatar; it is cleared
 * here on arrival or on rewind, so each teleport triggers the animation at most once.
 */
using UnityEngine;
using System.Collections;

public class PlayerPortalEnd : MonoBehaviour, IPoolable
{
	#region Attributes
	
	private PortalAnimator portalAnimator;
	public Transform incomingAvatar;

	private const float PORTAL_LIFE_TIME = 0.5f;
	/// <summary>
	/// Stored squared (625) so Update can compare it with SqrMagnitude without a square root.
	/// </summary>
	private const float AVATAR_SQR_DISTANCE = 25.0f * 25.0f;
	
	#endregion

	#region Initialization

	private void Awake()
	{
		portalAnimator = GetComponentInChildren<PortalAnimator>();
		EventDispatcher.onStartRewind += Rewind;
		EventDispatcher.onStartReplay += Replay;
	}
	
	private void OnDestroy()
	{
		EventDispatcher.onStartRewind -= Rewind;
		EventDispatcher.onStartReplay -= Replay;
	}
	
	#endregion
	
	#region Pooling
	
	public void PoolStart(bool firstTime)
	{
		portalAnimator.Clear();
	}
	
	public void PoolAwake(bool firstTime)
	{
		
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
		
	}
	
	#endregion
	
	#region Behaviour
	
	private void Replay()
	{
	}
	
	private void Rewind()
	{
		incomingAvatar = null;
	}
	
	private void Update()
	{
		if(incomingAvatar != null && Vector3.SqrMagnitude(incomingAvatar.position - transform.position) < AVATAR_SQR_DISTANCE)
		{
			portalAnimator.Activate();
			StartCoroutine(DisablePortal(PORTAL_LIFE_TIME));
			incomingAvatar = null;
		}
	}
	
	private IEnumerator DisablePortal(float delay)
	{
		// Scaled time, so this delay stretches or pauses with Time.timeScale.
		yield return new WaitForSeconds(delay);
		portalAnimator.Deactivate();
	}
	
	private void SetActiveState(bool state)
	{	
		
		if(state)
		{
			portalAnimator.Activate();
		}
		else
		{
			portalAnimator.Deactivate();
		}
	}

	#endregion
}
