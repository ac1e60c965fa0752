/*
 * Central static hub for game-wide events. Each event is a public static delegate field that
 * listeners join with += and leave with -=, paired with a static method that raises it by invoking
 * every subscriber. Most events are plain Action delegates that start as an empty anonymous
 * method, so raising one with no listeners does nothing instead of throwing. Four events (replay
 * start, rewind start and end, new level) use the nested HashedAction instead: a set of
 * parameterless callbacks that can be changed while it is being called. Raising is synchronous, so
 * every listener has returned before the raise method does.
 */
using UnityEngine;
using System;

public static class EventDispatcher
{
    /// <summary>
    /// Parameterless signature that HashedAction accepts; a method group converts to it implicitly,
    /// or it can be wrapped explicitly as new Callback(method).
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// Keeps callbacks in a HashSet, so each distinct delegate is held at most once: adding the
    /// same one twice leaves a single entry, which runs once per Call and is gone after one
    /// removal. While Call is iterating, changes go into the queues below and are applied after the
    /// loop ends.
    /// </summary>
    public class HashedAction
    {
        /// <summary>
        /// Delegates compare equal when they wrap the same method on the same target, so a freshly
        /// built delegate for a method already in the set counts as a duplicate and can be used to
        /// remove it.
        /// </summary>
        private System.Collections.Generic.HashSet<Callback> callbacks;
        /// <summary>
        /// Removal queue, filled only while Call is iterating; only the first callbacksToRemoveLast
        /// slots are meaningful.
        /// </summary>
        private Callback[] callbacksToRemove;
        /// <summary>
        /// Number of queued removals, which is also the index of the next free slot.
        /// </summary>
        private int        callbacksToRemoveLast;
        /// <summary>
        /// Addition queue, filled only while Call is iterating; only the first callbacksToAddLast
        /// slots are meaningful.
        /// </summary>
        private Callback[] callbacksToAdd;
        private int        callbacksToAddLast;
        /// <summary>
        /// True only while Call is inside its loop; both operators check it to choose between
        /// changing the set directly and queueing the change.
        /// </summary>
        private bool       calling;

        public HashedAction()
        {
            callbacks             = new System.Collections.Generic.HashSet<Callback>();
            // Both queues start with 100 slots, double when full and never shrink.
            callbacksToRemove     = new Callback[100];
            callbacksToAdd        = new Callback[100];
            callbacksToRemoveLast = 0;
            callbacksToAddLast    = 0;
            calling               = false;
        }

        /// <summary>
        /// Returns the same instance it was given, so x += cb assigns the field back to the same
        /// object rather than to a new one.
        /// </summary>
        public static HashedAction operator+(HashedAction action, Callback callback)
        {
            if (action.calling)
            {
                // We don't allow adding new elements to the Hashset while we are iterating over it
                // (otherwise the enumerator would become invalid).
                if (action.callbacksToAdd.Length <= action.callbacksToAddLast)
                {
                    // We're out of space in the queue, let's make it bigger.
                    System.Array.Resize(ref action.callbacksToAdd, action.callbacksToAdd.Length * 2);
                }
                // Example: with all 100 slots used, the 101st add during one Call resizes the
                // array to 200, stores the callback at index 100 and raises the count to 101.
                action.callbacksToAdd[action.callbacksToAddLast++] = callback;
            }
            else
            {
                // We're not iterating, add it directly.
                action.callbacks.Add(callback);
            }
            return action;
        }

        /// <summary>
        /// Mirror of operator+ for the removal queue. A callback removed during Call still runs in
        /// that Call if the loop has not reached it yet, because the set stays untouched until the
        /// loop ends.
        /// </summary>
        public static HashedAction operator-(HashedAction action, Callback callback)
        {
            if (action.calling)
            {
                // We don't allow removing elements from the Hashset while we are iterating over it
                // (otherwise the enumerator would become invalid).
                if (action.callbacksToRemove.Length <= action.callbacksToRemoveLast)
                {
                    // We're out of space in the queue, let's make it bigger.
                    System.Array.Resize(ref action.callbacksToRemove, action.callbacksToRemove.Length * 2);
                }
                action.callbacksToRemove[action.callbacksToRemoveLast++] = callback;
            }
            else
            {
                // We're not iterating, remove it directly.
                action.callbacks.Remove(callback);
            }
            return action;
        }

        /// <summary>
        /// Invokes every callback in the set once, in the HashSet's enumeration order, which is
        /// unspecified. It then applies queued adds first and queued removals second, so a callback
        /// both added and removed during one Call ends up absent. A callback added during a Call
        /// first runs on the next Call.
        /// </summary>
        public void Call()
        {
            UnityException exceptionIfOneOccurs = null;

            // Checked before calling is set, so the outer call's state is not disturbed. If the
            // callback does not catch this exception, the outer Call's catch stores it, skips the
            // remaining callbacks, applies the queues and rethrows it.
            if (this.calling)
            {
                // Sorry no recursive calls.
                throw new UnityException("Recusive calls to HashedAction not supported");
            }

            try {
                // Mark this hashset in calling mode.
                this.calling = true;

                // The operators keep the set unchanged during this loop because modifying a
                // HashSet while enumerating it makes the enumerator throw
                // InvalidOperationException.
                foreach (Callback callback in this.callbacks)
                {
                    callback();
                }
            }
            catch (UnityException e)
            {
                // Only UnityException is held back: the loop stops at the first one, later
                // callbacks are skipped, and the queues below are still applied before it is
                // rethrown. Any other exception type leaves after the finally block, so the queues
                // stay filled until the end of a later Call.
                exceptionIfOneOccurs = e;
            }
            finally
            {
                // Cleared in finally so that any exception still returns the set to normal mode;
                // otherwise every later += and -= would be queued and every Call would throw as
                // recursive.
                this.calling = false;
            }

            // Add the callbacks queued into the hashset
            for (int i = 0 ; i < callbacksToAddLast ; i++)
            {
                this.callbacks.Add(this.callbacksToAdd[i]);
            }
            // Resetting the count is enough to empty the queue; the array keeps its size and its
            // old references.
            this.callbacksToAddLast = 0;

            // Remove the callbacks queued for removal from the Hashset
            for (int i = 0 ; i < callbacksToRemoveLast ; i++)
            {
                this.callbacks.Remove(this.callbacksToRemove[i]);
            }
            this.callbacksToRemoveLast = 0;

            // Rethrown only after the queued changes are applied, so the set is up to date even
            // when a callback failed.
            if (exceptionIfOneOccurs != null)
                throw exceptionIfOneOccurs;
        }
    }

    #region Player

    /// <summary>
    /// Because the initial empty anonymous method has no other reference, subscribers cannot remove
    /// it with -=, and the field stays non-null unless it is assigned directly. If a subscriber
    /// throws, the later subscribers in the chain do not run and the exception reaches the caller
    /// of the raise method.
    /// </summary>
    public static Action onPlayerStartsFalling = delegate {};
    public static void PlayerStartsFalling()
    {
        onPlayerStartsFalling();
    }

    public static Action onPlayerDie = delegate {};
    public static void PlayerDie()
    {
        onPlayerDie();
    }

    public static Action onPlayerFirstMove = delegate {};
    public static void PlayerFirstMove()
    {
        onPlayerFirstMove();
    }
    
    public static Action onPlayerMoveForward = delegate {};
    public static void PlayerMoveForward()
    {
        onPlayerMoveForward();
    }
    
    public static Action onPlayerMoveBack = delegate {};
    public static void PlayerMoveBack()
    {
        onPlayerMoveBack();
    }
    
    public static Action onPlayerMoveRight = delegate {};
    public static void PlayerMoveRight()
    {
        onPlayerMoveRight();
    }
    
    public static Action onPlayerMoveLeft = delegate {};
    public static void PlayerMoveLeft()
    {
        onPlayerMoveLeft();
    }

    public static Action<int> onPlayerGainedXp = delegate {};
    public static void PlayerGainedXp(int exp)
    {
        onPlayerGainedXp(exp);
    }

    #endregion

    #region Mobs

    public static Action<Mob> onMobSpawn = delegate {};
    public static void MobSpawn(Mob mob)
    {
        onMobSpawn(mob);
    }

    public static Action<IWakeable> onWakeableSleeps = delegate {};
    public static void WakeableSleeps(IWakeable wakeable)
    {
        onWakeableSleeps(wakeable);
    }

    /// <summary>
    /// A HashedAction rather than an Action, so listeners may subscribe or unsubscribe from inside
    /// their own handler; raising it again from inside a handler throws.
    /// </summary>
    public static HashedAction onStartReplay = new HashedAction();
    public static void StartReplay()
    {
        onStartReplay.Call();
    }



    public static Action onGameOver = delegate {};
    public static void GameOver()
    {
        onGameOver();
    }

    public static HashedAction onEndRewind = new HashedAction();
    public static void EndRewind()
    {
        onEndRewind.Call();
    }

    public static HashedAction onStartRewind = new HashedAction();
    public static void StartRewind()
    {
        onStartRewind.Call();
    }

    #endregion

    #region Avatar 

    public static Action<Followable> onNewFollowableObject = delegate {};
    public static void NewFollowableObject(Followable followable)
    {
        onNewFollowableObject(followable);
    }
    
    public static Action<Avatar> onNewControlledAvatar = delegate {};
    public static void NewControlledAvatar(Avatar avatar)
    {
        onNewControlledAvatar(avatar);
    }
    #endregion 

    #region Game

    public static Action<int, bool> onCoinGained = delegate {};
	/// <summary>
	/// update defaults to false and is passed to listeners unchanged.
	/// </summary>
	public static void CoinGained(int value, bool update = false)
    {
        onCoinGained(value, update);
    }

	public static Action<int, string, bool> onGemGifted = delegate {};
	public static void GemGifted(int value, string location, bool update = false)
    {
        onGemGifted(value, location, update);
    }

    public static Action<int> onScoreGained = delegate {};
    public static void ScoreGained(int score)
    {
        onScoreGained(score);
    }
    
    public static Action<int> onMultiplierGained = delegate {};
    public static void MultiplierGained(int amount)
    {
        onMultiplierGained(amount);
    }

    public static Action<int> onMultiplierApplied = delegate {};
    public static void MultiplierApplied(int multiplier)
    {
        onMultiplierApplied(multiplier);
    }
    
    public static Action<Area> onPlayerEnteredBossArea = delegate {};
    public static void PlayerEnteredBossArea(Area area)
    {
        onPlayerEnteredBossArea(area);
    }
    
    public static Action<GameObject> onBossDie = delegate {};
    public static void BossDie(GameObject go)
    {
        onBossDie(go);
    }
    
    public static HashedAction onNewLevel = new HashedAction();
    public static void NewLevel()
    {
        onNewLevel.Call();
    }
    
    public static Action onEndBallKilled = delegate {};
    public static void EndBallKilled()
    {
        onEndBallKilled();
    }

    public static Action onBonusEnter = delegate {};
    public static void BonusEnter()
    {
        onBonusEnter();
    }
    
    public static Action onAvatarSelected = delegate {};
    public static void AvatarSelected()
    {
        onAvatarSelected();
    }

    public static Action<BonusSwitch.ExitState, float> onBonusExit = delegate {};
    /// <summary>
    /// precision defaults to 0 for callers that only report the exit state.
    /// </summary>
    public static void BonusExit(BonusSwitch.ExitState state, float precision = 0)
    {
        onBonusExit(state, precision);
    }

    public static Action onGameOverToMainMenu = delegate {};
    public static void GameOverToMainMenu()
    {
        onGameOverToMainMenu();
    }

    #endregion


    #region Misc

    public static Action onRestart = delegate {};
    public static void Restart()
    {
        onRestart();
    }
    
    public static Action onCurrencyBought = delegate {};
    public static void CurrencyBought()
    {
        onCurrencyBought();
    }
    
    public static Action<string, int> onPurchasedCurrency = delegate {};
    public static void PurchasedCurrency(string gainType, int gainCount)
    {
        onPurchasedCurrency(gainType, gainCount);
    }

    public static Action<bool> onSpaceTimeyDie = delegate {};
    public static void SpaceTimeyDie(bool cought)
    {
        onSpaceTimeyDie(cought);
    }
    
    public static Action<EveryplayManager.Metadata> onShowScoreDone = delegate {};
    public static void ShowScoreDone(EveryplayManager.Metadata metadata)
    {
        onShowScoreDone(metadata);
    }

    public static Action<GameObject> onEnemySpawned = delegate {};
    public static void EnemySpawned(GameObject enemy)
    {
        // Shootable listeners run after all onEnemySpawned listeners, and not at all if one of
        // those throws. A caller that also raises ShootableSpawned for the same object notifies
        // shootable listeners twice.
        onEnemySpawned(enemy);
        // BIG HACK TO GET SHOOTABLE SPAWN EVENT
        onShootableSpawned(enemy);
    }

    public static Action<GameObject> onEnemyKilled = delegate {};
    public static void EnemyKilled(GameObject enemy)
    {
        // Same pairing as EnemySpawned: shootable-destroyed listeners get the same object after
        // the enemy-killed listeners.
        onEnemyKilled(enemy);
        // BIG HACK TO GET SHOOTABLE DESTROY EVENT
        onShootableDestroyed(enemy);
    }

    public static Action<AvatarSpawner.FloydKind, string> onWakeUpFloyd = delegate {};
    public static void WakeUpFloyd(AvatarSpawner.FloydKind kind, string currency)
    {
        onWakeUpFloyd(kind, currency);
    }

    public static Action<AvatarSpawner.FloydKind, string> onUnlockFloyd = delegate {};
    public static void UnlockFloyd(AvatarSpawner.FloydKind kind, string currency)
    {
        onUnlockFloyd(kind, currency);
    }

    public static Action<StickerPack[], bool> onStickerPacksGained = delegate {};
    /// <summary>
    /// giveXp defaults to true when the caller omits it.
    /// </summary>
    public static void GainedStickerPacks(StickerPack[] packs, bool giveXp = true)
    {
        onStickerPacksGained(packs, giveXp);
    }

    public static Action<string, GameObject> onPopupOpen = delegate {};
    public static void PopupOpen(string screenName, GameObject screen)
    {
        onPopupOpen(screenName, screen);
    }

    public static Action<string, GameObject> onPopupClose = delegate {};
    public static void PopupClose(string screenName, GameObject screen)
    {
        onPopupClose(screenName, screen);
    }

    public static Action onAllPopupClosed = delegate {};
    public static void AllPopupClosed()
    {
        onAllPopupClosed();
    }

    public static Action<int> onDeathTimerCritical = delegate {};
    public static void DeathTimerCritical(int remaining)
    {
        onDeathTimerCritical(remaining);
    }

    public static Action onEndBallSwitchDown = delegate {};
    public static void EndBallSwitchDown()
    {
        onEndBallSwitchDown();
    }

    public static Action onEndBallSwitchUp = delegate {};
    public static void EndBallSwitchUp()
    {
        onEndBallSwitchUp();
    }

    public static Action<int> onLevelGenerated = delegate {};
    public static void LevelGenerated(int levelType)
    {
        onLevelGenerated(levelType);
    }

    public static Action onGameStateReset = delegate {};
    public static void GameStateReset()
    {
        onGameStateReset();
    }

    #endregion
    #region FlashUnlockables
	public static Action onSelectorAnimationCompleted = delegate {};
	public static void SelectorAnimationCompleted()
	{
		onSelectorAnimationCompleted();
	}
    #endregion
    #region Game state

    public static Action onOpenPause = delegate {};
    public static void OpenPause()
    {
        onOpenPause();
    }

    public static Action onClosePause = delegate {};
    public static void ClosePause()
    {
        onClosePause();
    }

    #endregion
    #region Achievements

    public static Action<string> onKilledForAchievement = delegate {};
    public static void KilledForAchievement(string id)
    {
        onKilledForAchievement(id);
    }

    #endregion

    #region Floyds Stuff
    public static Action onNewFloydAvailable = delegate {};
    public static void NewFloydAvailable()
    {
        onNewFloydAvailable();
    }

    #endregion

    #region Shootables

    /// <summary>
    /// Raised both through ShootableSpawned and from EnemySpawned, with the enemy object as the
    /// argument.
    /// </summary>
    public static Action<GameObject> onShootableSpawned = delegate {};
    public static void ShootableSpawned(GameObject shootable)
    {
        onShootableSpawned(shootable);
    }

    public static Action<GameObject> onShootableDestroyed = delegate {};
    public static void ShootableDestroyed(GameObject shootable)
    {
        onShootableDestroyed(shootable);
    }

    #endregion

    #region Everyplay

     public static Action onEveryPlayUsed = delegate {};
    public static void EveryPlayUsed()
    {
        onEveryPlayUsed();
    }

    #endregion

    #region Album Stuff
    public static Action<Sticker,bool> onStickerPasted = delegate {};
    public static void StickerPasted(Sticker sticker,bool first)
    {
        onStickerPasted(sticker, first);
    }
	
	public static Action<StickerPack.PackType> onCreatedStickerPack = delegate {};
	public static void CreatedStickerPack(StickerPack.PackType type)
	{
		onCreatedStickerPack(type);
	}
	#endregion
    #region End generated levels
	
	public static Action<GameObject> onKilledMiniBossSpawner = delegate {};
	public static void KilledMiniBossSpawner(GameObject go)
	{
		onKilledMiniBossSpawner(go);
	}
	#endregion
    #region Achievements
	public static Action<string> onKilledWithChargedShot = delegate {};
	public static void KilledWithChargedShot(string id)
	{
		onKilledWithChargedShot(id);
	}
	#endregion
	#region Warp Zone Portal
	public static Action onOpenedPortal = delegate {};
	public static void OpenedPortal()
	{
		onOpenedPortal();
	}
	#endregion
	#region FlashShoot
	public static Action<bool> onShootPowerShot = delegate {};
	public static void ShootPowerShot(bool fullCharge)
	{
		onShootPowerShot(fullCharge);
	}
	#endregion
	#region Ranking
	public static Action<string> onLevelQualified = delegate {};
	public static void LevelQualified(string rank)
	{
		onLevelQualified(rank);
	}
	#endregion
	#region Counting Combo
	public static Action<int> onComboReached = delegate {};
	public static void ComboReached(int combo)
	{
		onComboReached(combo);
	}
	#endregion
	#region Tickers
	public static Action onCurrencySpent = delegate {};
	public static void CurrencySpent()
	{
		onCurrencySpent();
	}
	#endregion
    #region Magic Scenes

     public static Action<string> onChangeScene = delegate {};
    public static void ChangeScene(string scene)
    {
        onChangeScene(scene);
    }
    #endregion
	#region Quests
	
	public static Action onSaveCurrency = delegate{};
	public static void SaveCurrency()
	{
		onSaveCurrency();
	}
	#endregion

    #region PHONE MISSIONS
    public static Action<Mission> onMissionCompleted = delegate {};
    public static void MissionCompleted(Mission mission)
    {
        onMissionCompleted(mission);
    }

     public static Action<Sticker> onStickerGained = delegate {};
    public static void StickerGained(Sticker sticker)
    {
        onStickerGained(sticker);
    }

    public static Action<Mission> onMissionCollected = delegate {};
    public static void MissionCollected(Mission mission)
    {
        onMissionCollected(mission);
    }

    public static Action onShowingMissionsBlister = delegate {};
    public static void ShowingMissionsBlister()
    {
        onShowingMissionsBlister();
    }

    public static Action onClosedMissionsBlister = delegate {};
    public static void ClosedMissionsBlister()
    {
        onClosedMissionsBlister();
    }
    #endregion

    #region Album

    public static Action onAlbumScene = delegate {};
    public static void AlbumSceneLoaded()
    {
        onAlbumScene();
    }

    public static Action onPackScreenOpen = delegate {};
    public static void PackScreenOpen()
    {
        onPackScreenOpen();
    }

    public static Action onPackScreenClose = delegate {};
    public static void PackScreenClose()
    {
        onPackScreenClose();
    }
    #endregion

    #region Shop

    public static Action<Promotion> onPromoActivated = delegate {};
    public static void PromoActivated(Promotion promo)
    {
        onPromoActivated(promo);
    }

    public static Action<Promotion> onPromoBought = delegate {};
    public static void PromoBought(Promotion promo)
    {
        onPromoBought(promo);
    }

    public static Action<int> onUnlockFloydSlot = delegate {};
    public static void UnlockFloydSlot(int amount)
    {
        onUnlockFloydSlot(amount);
    }

    public static Action onUnlockFreePack = delegate {};
    public static void UnlockFreePack()
    {
        onUnlockFreePack();
    }

    #endregion

    public static Action<int> onNewWorldDiscovered = delegate {};
    public static void NewWorldDiscovered(int world)
    {
        onNewWorldDiscovered(world);
    }

	public static Action onMainTutorialEnded = delegate{};
	public static void MainTutorialEnded()
	{
		onMainTutorialEnded();
	}

	// Listened to by BuyExtraTime and XpBarVisibilityLogic; no game code raises them.
	public static Action onNoMoreDeathTimerCritical = delegate{};
	/// <summary>
	/// Declared two per statement; like the others they start as empty delegates, and none of them
	/// has a raise method here, so raising one means invoking the field itself.
	/// </summary>
	public static Action onShowingPromo = delegate{}, onClosingPromo = delegate{};
	public static Action onShowingMap = delegate{}, onClosingMap = delegate{};
	public static Action onShowingDailyReward = delegate{}, onClosingDailyReward = delegate{};
	public static Action onShowingViral = delegate{}, onClosingViral = delegate{};
}
