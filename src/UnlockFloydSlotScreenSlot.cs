/*
 * Slot marker whose Lock sets a locked flag and fires the Lock trigger; Unlock fires the Unlock
 * trigger and clears the flag only if locked, returning whether it did, so repeat unlocks do
 * nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class UnlockFloydSlotScreenSlot : MonoBehaviour
{
	private static int lockHash = Animator.StringToHash("Lock");
	private static int unlockHash = Animator.StringToHash("Unlock");

	private bool locked;
	private Animator animator;

	public void Lock()
	{
		locked = true;

		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}
		animator.SetTrigger(lockHash);
	}

	public bool Unlock()
	{
		if (locked)
		{
			if (animator == null)
			{
				animator = GetComponent<Animator>();
			}
			animator.SetTrigger(unlockHash);
			locked = false;
			return true;
		}

		return false;
	}
}
