/*
 * A sticker asset that also carries a timer identifier, which is empty unless set.
 */
using UnityEngine;

[CreateAssetMenu]
public class FloydSticker : Sticker
{
	[SerializeField]
	private string timerId = string.Empty;
	
	public string GetTimerId()
	{
		return timerId;
	}
}
