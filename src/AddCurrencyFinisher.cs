/*
 * On finish, grants count of the chosen currency: gems through GemGifted along with location,
 * coins through CoinGained.
 */
using UnityEngine;

public class AddCurrencyFinisher : MonoBehaviour, IFinisher
{
	public int count;
	public string location;
	public UiCurrencyItemsController.CurrencyType type;
	public void Finish(GameObject finisher = null)
	{
		// Currency types not listed here grant nothing.
		switch(type)
        {
			case UiCurrencyItemsController.CurrencyType.Gems:
				EventDispatcher.GemGifted(count, this.location, true);
				break;
			case UiCurrencyItemsController.CurrencyType.Coins:
				EventDispatcher.CoinGained(count, true);
				break;
		}
	}
}
