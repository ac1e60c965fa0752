/*
 * Sends the trigger names in enterTriggers or exitTriggers, hashed with Animator.StringToHash, to
 * TutorialManager when an avatar enters or leaves this trigger collider.
 */
using UnityEngine;

public class FloorTutorialSimpleTrigger : MonoBehaviour
{
	[SerializeField]
	private string[] enterTriggers;
	[SerializeField]
	private string[] exitTriggers;
 
	void OnTriggerEnter(Collider avColl)
	{
		Avatar avatar = avColl.GetComponent<Avatar>();
		// The check passes for a live, player-controlled avatar; any other collider is ignored.
		if(avatar != null && avatar == avatar.isPlayerControlled && avatar.isAlive)
		{
			// A null array sends nothing.
			if(enterTriggers != null)
			{
				for(int i = 0; i < enterTriggers.Length; ++i)
				{
					TutorialManager.GetInstance().SetTrigger( Animator.StringToHash(enterTriggers[i]));
				}
			}
		}
	}

	void OnTriggerExit(Collider avColl)
	{
		Avatar avatar = avColl.GetComponent<Avatar>();
		if(avatar != null && avatar == avatar.isPlayerControlled && avatar.isAlive)
		{
			if(exitTriggers != null)
			{
				for(int i = 0; i < exitTriggers.Length; ++i)
				{
					TutorialManager.GetInstance().SetTrigger( Animator.StringToHash(exitTriggers[i]));
				}
			}
		}
	}

}
