/*
 * On finish, reports that count coins were gained through EventDispatcher, ignoring the finisher
 * argument.
 */
using UnityEngine;

public class AddCoinsFinisher : MonoBehaviour, IFinisher
{
	public int count;

	public void Finish(GameObject finisher = null)
	{
		EventDispatcher.CoinGained(count, true);
	}
}
