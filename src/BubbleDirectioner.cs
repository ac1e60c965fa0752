/*
 * When a bubble receives its backpack, the current time is stored as the last bubble time. If the
 * previous bubble came less than maxGapTime earlier, this bubble is turned to defaultDirection
 * plus a random x offset between minX and maxX. With maxGapTime 0.5, a previous bubble at 10.0 and
 * this one at 10.3 triggers it.
 */
using UnityEngine;

[RequireComponent(typeof(IDirectionable))]
public class BubbleDirectioner : MonoBehaviour, IBackpackUser {

	[SerializeField]
	private float maxGapTime;
	
	[SerializeField]
	private Vector3 defaultDirection;
	
	[SerializeField]
	private float minX;
	
	[SerializeField]
	private float maxX;
	
	public void SetBackpack(AvatarBackpack backpack)
	{
		float? lastTime = backpack.GetValue<float>(AvatarBackpack.Key.LastBubbleTime);
		
		backpack.Set(AvatarBackpack.Key.LastBubbleTime, Time.time);
		
		//If the previous bubble is younger than maxGapTime; rerotate the bubbles
		if (lastTime.HasValue && (lastTime.Value + maxGapTime > Time.time))
		{
			GetComponent<IDirectionable>().SetDirection(defaultDirection + (Vector3.right) * Random.Range(minX, maxX));
		}
	}
}
