/*
 * Declares a round-limited timer contract. Rounds are consumed and counted from free and inventory
 * sources. The timer can be paused and resumed, and may be locked behind an unlock SKU or rented.
 */
using System;

namespace TaldeDex
{
	public interface IGameTimer
	{
		void ConsumeRound();

		bool IsWaitting();
		TimeSpan RemainingTime();
		float RemainingTimePercent();

		int RemainingRounds();
		int MaxRounds(bool ignoreInventory = false);

		void Pause();
		void Resume();

		bool IsActive();

		bool IsLocked();

		string GetUnlockSku();

		int GetFreeRounds();
		int GetInventoryRounds();
		bool HaveRounds();

		string GetRentSku();
		bool IsRented();
		TimeSpan RentExpireTime();
		TimeSpan RentTime();

		int GetUnlockInRentOff();

		bool IsFreeSample();

		float GetPriceFactor();
	}
}
