using System;

namespace TaldeDex.Internal
{
	/// <summary>
	/// A floyd's or a feature's rounds. A consumed round comes back after cooldown seconds, one
	/// at a time, counted from the saved clock, so rounds also come back while the game is closed.
	/// The timer is kept in the store's memento: the public fields are its saved state, and
	/// UpdateConfig replaces the configuration part of a loaded timer.
	/// A timer is active once its feature is active, it was unlocked (its unlock sku bought), or it
	/// was given as a free sample. A free sample locks when its last round is used.
	/// </summary>
	[Serializable]
	public class GameTimer : IGameTimer, IRemoteConfigReceiver
	{
		// configuration
		public int cooldown;
		public int rounds;
		public string unlockSku = string.Empty;
		public string feature = string.Empty;
		public string rentSku = string.Empty;
		public int rentTime;
		public int unlockInRentOff;
		public string inventoryRoundsSku = string.Empty;

		// state
		public int remainingRounds;
		public int freeRounds;
		/// <summary>
		/// Start of the cooldown of the next round, in ticks of the saved clock.
		/// </summary>
		public long cooldownStartTicks;
		public long rentExpireTicks;
		public bool freeSample;
		public bool unlocked;
		public bool locked;
		public bool wasAllConsumed;

		// Not saved: a pause lasts while a run is played, and disabling is redone by the store's
		// setup on every start.
		private Store store;
		private bool paused;
		private long pausedAtTicks;
		private bool disabled;

		public GameTimer()
		{
		}

		public GameTimer(string id, int cooldown, int rounds, string unlockSku, string feature,
							string rentSku, int rentTime, string unlockInRentSku, int unlockInRentOff, string inventoryRoundsSku)
		{
			UpdateConfig(id, cooldown, rounds, unlockSku, feature, rentSku, rentTime, unlockInRentSku, unlockInRentOff, inventoryRoundsSku);

			// A new timer starts full.
			remainingRounds = rounds;
			cooldownStartTicks = NowTicks();
		}

		public void UpdateConfig(string id, int cooldown, int rounds, string unlockSku, string feature,
									string rentSku, int rentTime, string unlockInRentSku, int unlockInRentOff, string inventoryRoundsSku)
		{
			this.cooldown = cooldown;
			this.rounds = rounds;
			this.unlockSku = unlockSku;
			this.feature = feature;
			this.rentSku = rentSku;
			this.rentTime = rentTime;
			this.unlockInRentOff = unlockInRentOff;
			this.inventoryRoundsSku = inventoryRoundsSku;
		}

		public void SetStore(Store store)
		{
			this.store = store;
		}

		static long NowTicks()
		{
			return TimeKeeper.Now().Ticks;
		}

		/// <summary>
		/// The clock the cooldown runs on: it stands still while the timer is paused.
		/// </summary>
		long ClockTicks()
		{
			return paused ? pausedAtTicks : NowTicks();
		}

		/// <summary>
		/// Gives back the rounds whose cooldown has passed. For example, with a 60 s cooldown, 2 of 3
		/// rounds and the cooldown started 130 s ago, the timer is full again.
		/// </summary>
		public void UpdateTimer()
		{
			int max = MaxRounds(false);
			if (remainingRounds >= max)
			{
				remainingRounds = max;
				return;
			}

			if (paused || disabled)
				return;

			long cooldownTicks = (long)cooldown * TimeSpan.TicksPerSecond;
			if (cooldownTicks <= 0)
			{
				remainingRounds = max;
				return;
			}

			long now = NowTicks();
			while (remainingRounds < max && now - cooldownStartTicks >= cooldownTicks)
			{
				remainingRounds++;
				cooldownStartTicks += cooldownTicks;
			}
		}

		#region IGameTimer

		public void ConsumeRound()
		{
			UpdateTimer();

			// A rented timer is used freely until the rent expires.
			if (IsRented() || remainingRounds <= 0)
				return;

			// The cooldown starts with the first round taken from a full timer.
			if (remainingRounds >= MaxRounds(false))
				cooldownStartTicks = ClockTicks();

			remainingRounds--;

			// Free rounds are used first and don't come back.
			if (freeRounds > 0)
				freeRounds--;

			if (remainingRounds == 0)
			{
				wasAllConsumed = true;

				if (IsFreeSample())
				{
					locked = true;
					store.OnGameTimerLocked();
				}
			}
		}

		public bool IsWaitting()
		{
			UpdateTimer();
			return !disabled && remainingRounds < MaxRounds(false);
		}

		/// <summary>
		/// Time until the next round comes back; zero when the timer is full.
		/// </summary>
		public TimeSpan RemainingTime()
		{
			if (!IsWaitting())
				return TimeSpan.Zero;

			long cooldownTicks = (long)cooldown * TimeSpan.TicksPerSecond;
			return TimeSpan.FromTicks(cooldownStartTicks + cooldownTicks - ClockTicks());
		}

		public float RemainingTimePercent()
		{
			if (cooldown <= 0)
				return 0f;

			return (float)(RemainingTime().TotalSeconds / cooldown);
		}

		public int RemainingRounds()
		{
			UpdateTimer();
			return remainingRounds;
		}

		public int MaxRounds(bool ignoreInventory = false)
		{
			int max = rounds + freeRounds;
			if (!ignoreInventory)
				max += GetInventoryRounds();
			return max;
		}

		public void Pause()
		{
			if (paused)
				return;

			UpdateTimer();
			pausedAtTicks = NowTicks();
			paused = true;
		}

		public void Resume()
		{
			if (!paused)
				return;

			// The paused time is not counted in the cooldown.
			cooldownStartTicks += NowTicks() - pausedAtTicks;
			paused = false;
		}

		public bool IsActive()
		{
			return unlocked || freeSample || IsFeatureActive();
		}

		public bool IsLocked()
		{
			return locked && !IsRented();
		}

		public string GetUnlockSku()
		{
			return unlockSku;
		}

		public int GetFreeRounds()
		{
			return freeRounds;
		}

		/// <summary>
		/// Extra rounds bought as inventory items of inventoryRoundsSku.
		/// </summary>
		public int GetInventoryRounds()
		{
			if (string.IsNullOrEmpty(inventoryRoundsSku))
				return 0;

			return store.CountInventory(inventoryRoundsSku);
		}

		public bool HaveRounds()
		{
			return RemainingRounds() > 0 || IsRented();
		}

		public string GetRentSku()
		{
			return rentSku;
		}

		public bool IsRented()
		{
			return NowTicks() < rentExpireTicks;
		}

		public TimeSpan RentExpireTime()
		{
			if (!IsRented())
				return TimeSpan.Zero;

			return TimeSpan.FromTicks(rentExpireTicks - NowTicks());
		}

		public TimeSpan RentTime()
		{
			return TimeSpan.FromSeconds(rentTime);
		}

		public int GetUnlockInRentOff()
		{
			return unlockInRentOff;
		}

		public bool IsFreeSample()
		{
			return freeSample && !unlocked && !IsFeatureActive();
		}

		/// <summary>
		/// The share of the cooldown still to wait, from 1 just after a round was taken down to 0 when
		/// it comes back. A skip of the wait is priced by it.
		/// </summary>
		public float GetPriceFactor()
		{
			return RemainingTimePercent();
		}

		#endregion

		bool IsFeatureActive()
		{
			return !string.IsNullOrEmpty(feature) && store.IsFeatureActive(feature);
		}

		/// <summary>
		/// The unlock sku was bought (or the unlock was forced): the timer is active for good and no
		/// longer locks.
		/// </summary>
		public void Unlocked(bool resetTimer = true)
		{
			unlocked = true;
			locked = false;

			if (resetTimer)
				Reset();
		}

		public void ActivateFreeSample()
		{
			freeSample = true;
			locked = false;
		}

		public bool WasAllConsumed()
		{
			return wasAllConsumed;
		}

		public void ResetWasAllConsumed()
		{
			wasAllConsumed = false;
		}

		public void AddFreeRound()
		{
			freeRounds++;
			remainingRounds++;
		}

		/// <summary>
		/// Fills the timer, so it no longer waits.
		/// </summary>
		public void Reset()
		{
			remainingRounds = MaxRounds(false);
			cooldownStartTicks = ClockTicks();
		}

		/// <summary>
		/// Rounds no longer come back with time; the store gives them back by Reset.
		/// </summary>
		public void Disable()
		{
			disabled = true;
		}

		public int SecondsTillFull()
		{
			if (!IsWaitting())
				return 0;

			int missing = MaxRounds(false) - remainingRounds;
			return (int)RemainingTime().TotalSeconds + (missing - 1) * cooldown;
		}

		public void Rent()
		{
			rentExpireTicks = NowTicks() + (long)rentTime * TimeSpan.TicksPerSecond;
		}

		public void ResetRent()
		{
			rentExpireTicks = 0;
		}

		public bool UpdateParamFromRemote(string[] path, int idx, object value)
		{
			switch (path[idx])
			{
			case "cooldown": cooldown = (int)(long)value; break;
			case "rounds":
				// A full timer stays full when its rounds change.
				bool wasFull = RemainingRounds() >= MaxRounds(false);
				rounds = (int)(long)value;
				if (wasFull)
					remainingRounds = MaxRounds(false);
				break;
			case "rent_time": rentTime = (int)(long)value; break;
			default: return false;
			}
			return true;
		}
	}
}
