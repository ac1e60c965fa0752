using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// One progress step per coin purchase paid in plutonium (gems); the amount of coins bought is
/// ignored, and gem purchases do not count.
/// </summary>
public class MOC_TradePlutoniumForCoins : MissionObjectiveChecker {

	private const string COINS = "coins";

	public override void Ini(Mission mission) {
		EventDispatcher.onPurchasedCurrency += onPurchasedCurrency;
	}

	public override void End() {
		EventDispatcher.onPurchasedCurrency -= onPurchasedCurrency;
	}

	public override void Update() { }

	private void onPurchasedCurrency(string gainType, int gainCount)
	{
		if (onProgressIncrement != null && gainType == COINS)
		{
			onProgressIncrement();
		}
	}
}
