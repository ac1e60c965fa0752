/*
 * Opens and closes a portal through animator triggers, with matching sound events and toggling of
 * any DamageAvatar on the same object. The activated flag makes Activate and Deactivate act only
 * on a change of state. Clear runs on PoolStart and returns the animator to its reset state. The
 * animator is fetched in PoolAwake.
 */
using UnityEngine;

public class PortalAnimator : MonoBehaviour, ISpawnerAnimator, IPoolable
{
	static int resetHash = Animator.StringToHash("Reset");
	static int openHash = Animator.StringToHash("Open");
	static int closeHash = Animator.StringToHash("Close");

    // Sfx Events
    private const string PORTAL_OPEN_SFX_EVENT = "env_portal_open";
    private const string PORTAL_CLOSE_SFX_EVENT = "env_portal_close";

	Animator animator;
	bool activated;

	public void PoolStart(bool firstTime) 
	{
		Clear();
	}

	public void PoolAwake(bool firstTime) 
	{
		animator = GetComponentInChildren<Animator>();
	}

	public void PoolOnDestroy(bool realDestroy) 
	{
		
	}

	#region ISpawnerAnimator

	public void Activate()
	{
		// Repeated Activate calls do nothing until Deactivate or Clear runs.
		if (activated) return;

		animator.ResetTrigger(resetHash);
		animator.ResetTrigger(closeHash);
		animator.SetTrigger(openHash);
		WwiseEventManager.SendSFXEvent(PORTAL_OPEN_SFX_EVENT, gameObject, true);
		SetDamageAvatar(true);

		activated = true;
	}

	public void Deactivate()
	{
		if (!activated) return;
		// Cleared before the initialization check, so a later Activate works even if no close
		// trigger could be sent.
		activated = false;

		if (animator.isInitialized)
		{
			animator.ResetTrigger(resetHash);
			animator.ResetTrigger(openHash);
			animator.SetTrigger(closeHash);
			WwiseEventManager.SendSFXEvent(PORTAL_CLOSE_SFX_EVENT, gameObject, true);
			SetDamageAvatar(false);
		}
	}

	public void Clear()
	{
		if (animator != null && animator.isInitialized)
		{
			animator.ResetTrigger(closeHash);
			animator.ResetTrigger(openHash);
			animator.SetTrigger(resetHash);
		}

		activated = false;
	}
	#endregion

	/// <summary>
	/// Turns damage on while the portal is open and off on close; objects without a DamageAvatar
	/// are left as they are.
	/// </summary>
	private void SetDamageAvatar(bool enabled)
	{
		DamageAvatar damageAvatar = GetComponent<DamageAvatar>();
		if(damageAvatar != null)
		{
			damageAvatar.DamageEnabled = enabled;
		}
	}
}
