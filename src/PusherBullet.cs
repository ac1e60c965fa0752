/*
 * On trigger contact, pushes every IPushable on the other collider along +Z by the pushback that
 * AvatarStats gives for the backpack avatar's kind. SetBackpack must be called first, because
 * backpack is used without a check.
 */
using UnityEngine;
using TaldeDex;

public class PusherBullet : MonoBehaviour, IBackpackUser
{
	private AvatarBackpack backpack;

	[GameDesignParam("FLOYDS", "", Help = "Push force of the bullet.")]
	[SerializeField] float pushDistance = 3f;

	public void SetBackpack(AvatarBackpack backpack)
	{
		this.backpack = backpack;
	}

	void OnTriggerEnter(Collider collider)
	{
		var pushables = collider.GetComponents<IPushable>();
		foreach (IPushable pushable in pushables)
		{
			pushable.Push(new Vector3(0, 0, 
				AvatarStats.GetInstance().GetPushback(this.backpack.avatar.floydKind)), true);
		}
	}
}
