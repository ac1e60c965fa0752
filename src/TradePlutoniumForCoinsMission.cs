/*
 * Mission asset that creates a fresh MOC_TradePlutoniumForCoins checker for each call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TradePlutoniumForCoinsMission", menuName = "Mission/TradePlutoniumForCoinsMission")]
public class TradePlutoniumForCoinsMission : ScriptableMission
{
	public override MissionObjectiveChecker CreateChecker()
	{
		return new MOC_TradePlutoniumForCoins();
	}
};
