using System;
using UnityEngine;
using TaldeDex;

/// <summary>
/// Decides which promotion to show when its situation runs. Given counts, bought counts, the active
/// type and the next allowed time are saved under SAVE_KEY.
/// </summary>
public class PromotionsManager : Singleton<PromotionsManager>, ISituationListener
{
    private const SituationManager.Situations MAIN_MENU_SITUATION = SituationManager.Situations.MainMenu;
	private const string TUTO_CHECKPOINT = "MainTutoCompleted";

	public Promotion[] allPromotions;


	[HideInInspector]
	private Promotion currentPromotion;

	/// <summary>
	/// A save stored under any other version is dropped and replaced by a fresh memento.
	/// </summary>
	private const int SAVE_VERSION = 2;
	public const string SAVE_KEY = "PROMOTIONMANAGER";

	[Serializable]
	public class Memento
	{
        public Promotion.PromotionType activePromotion = Promotion.PromotionType.None;
        public DateTime nextPromotionTime;
		public SerializableDictionary<Promotion.PromotionType, int> givenPromotions = new SerializableDictionary<Promotion.PromotionType, int>();
		public SerializableDictionary<Promotion.PromotionType, int> boughtPromotions = new SerializableDictionary<Promotion.PromotionType, int>();

		public bool stickerPastedAfterTutorial;
    }

	private Memento _memento;
	/// <summary>
	/// The memento is loaded from storage on the first read, and every later access reuses it.
	/// </summary>
	private Memento memento
	{
		get {
			if(_memento == null)
				LoadMementoFromStorage();
			return _memento;
		}
	}

	/// <summary>
	/// A fresh memento gets a 0 given and bought count for each distinct type in allPromotions.
	/// Lookups index these dictionaries directly, so every type in use must already be a key. A
	/// loaded save is not topped up with new types.
	/// </summary>
	void LoadMementoFromStorage()
	{
		IPersistentStorage persistentStorage = Services.GetInstance().GetPersistentStorage();
        if (persistentStorage.HasKey(SAVE_KEY) && persistentStorage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
        {
			_memento = persistentStorage.Load<Memento>(SAVE_KEY, localOnly: false);
        } else
        {
			_memento = new Memento();
			for (int i = 0; i < allPromotions.Length; i++)
            {
				if (!_memento.givenPromotions.ContainsKey(allPromotions[i].GetPromotionType()))
                {
					_memento.givenPromotions.Add(allPromotions[i].GetPromotionType(), 0);
					_memento.boughtPromotions.Add(allPromotions[i].GetPromotionType(), 0);
				}
            }

			persistentStorage.Register<Memento>(SAVE_KEY, _memento, version: SAVE_VERSION, localOnly: false);
        }
    }

	/// <summary>
	/// This is static, so it outlives a manager instance within the process. It limits the
	/// None-situation reminder to once per promotion type per session.
	/// </summary>
	private static Promotion.PromotionType promotionOfTheSession = Promotion.PromotionType.None;

	private bool initialized;

	int SITUATION_PRIORITY = 10;

	[GameDesignParam("STORE", "", Help = "Promotion cooldown")]
	[SerializeField] int secondsCooldown = 60 * 60 * 24;	// Tiempo que tiene que pasar hasta que el pack pueda salir nuevamente.

	/// <summary>
	/// Every path hands control back through callback exactly once, either directly or when the
	/// promotion screen closes. Before the tutorial checkpoint, no promotion logic runs.
	/// </summary>
	public void Run(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback)
	{
		if (!initialized)
		{
			Init();
		}
		if (TutorialManager.GetInstance().WasItReachedCheckpoint(TUTO_CHECKPOINT))
		{
			CheckCurrentPromotionStatus();
			bool showPromo = this.FindNewPromo(situation, callback);
			if (!showPromo)
			{
				if (currentPromotion != null)
				{
					this.RememberCurrentPromotion(situation, callback);
				}
				else
				{
					callback(situation, this);
				}
			}
		} else
        {
			callback(situation, this);
		}
	}

	public int GetPriority() 
	{
		return SITUATION_PRIORITY;
	}

	private void Init()
	{
        if (initialized)
        {
			return;
        }
		initialized = true;
		CheckCurrentPromotionStatus();
	}

	/// <summary>
	/// In the None situation, the reminder shows only once per type per session. In the Album
	/// situation, it shows every time. Both require a ready store with real products; every other
	/// case returns straight away.
	/// </summary>
	private void RememberCurrentPromotion(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback)
	{
		IStore store = Services.GetInstance().GetStore();
		bool googleVersion = store.IsReady() && store.HaveRealStoreProducts();
		bool playerScreen = false;
		switch(situation)
		{
			case SituationManager.Situations.None:
				if(promotionOfTheSession != currentPromotion.GetPromotionType())
				{
					promotionOfTheSession = currentPromotion.GetPromotionType();
					playerScreen = true;
				}
				break;
			case SituationManager.Situations.Album:
				playerScreen = true;
				break;
		}

		if(playerScreen && googleVersion)
		{
			UIWidgetMaker.instance.MakePromotionScreen(currentPromotion, PromotionScreen.Source.Reminder, () => 
			{
				if(callback != null)
				{
					callback(situation, this);
				}
			});
		} else
        {
			callback(situation, this);
		}
	}

	/// <summary>
	/// This throws if the promotion's type is missing from the given counts.
	/// </summary>
	public bool WasPromotionGiven(Promotion promo)
    {
		if (!initialized)
		{
			Init();
		}
		return memento.givenPromotions[promo.GetPromotionType()] > 0;
	}

	/// <summary>
	/// Returns the first promotion of that type, or null when none matches.
	/// </summary>
	Promotion FindPromotionOfType(Promotion.PromotionType type)
    {
		for (int i = 0; i < allPromotions.Length; i++)
		{
			if (allPromotions[i].GetPromotionType() == type) return allPromotions[i];
		}
		return null;
	}

	void Start()
	{
		// Esto es para que se tome el saveado luego de que esta el manager de tutorial y de mundos.
		if(!initialized)
		{
			Init();
        }

		EventDispatcher.onStickerGained += OnStickerGained;
		EventDispatcher.onStickerPasted += OnStickerPasted;
		SituationManager.GetInstance().RegisterListener(SituationManager.Situations.MainMenu, this);
	}

	/// <summary>
	/// A null callback is allowed here, because the screen-close handler checks for it.
	/// </summary>
	private void ForcePromotion(Promotion forcedPromo)
    {
		currentPromotion = forcedPromo;
		this.ActivateCurrentPromotion(MAIN_MENU_SITUATION, null);
	}

	/// <summary>
	/// Only floyd stickers re-run the status check, since the bundles are gated on the locked floyd
	/// count.
	/// </summary>
	void OnStickerGained(Sticker sticker)
	{
		if(!initialized)
		{
			Init();
        }
		if (sticker.GetStickerType() == Sticker.Type.FLOYD)
		{
			this.CheckCurrentPromotionStatus();
		}
	}

	public bool DidPasteStickerAfterTuto()
    {
		if (!initialized)
		{
			Init();
		}
		return memento.stickerPastedAfterTutorial;
    }
  
	/// <summary>
	/// The flag is only ever set to true, and only once the tutorial checkpoint has been reached.
	/// </summary>
	void OnStickerPasted(Sticker sticker, bool firstTimePasted)
    {
		if (!initialized)
		{
			Init();
		}

		if (TutorialManager.GetInstance().WasItReachedCheckpoint(TUTO_CHECKPOINT))
		{
			  this.memento.stickerPastedAfterTutorial = true;
		}

	}

	/// <summary>
	/// When no type is stored as active, this returns early and leaves currentPromotion untouched.
	/// An active promotion is kept only while it can still be active and its timer is waiting.
	/// </summary>
	private void CheckCurrentPromotionStatus()
	{
		// Busco la promocion activa para ver si todavia esta en gracia
		Promotion promo = this.FindPromotionOfType(memento.activePromotion);
		if(promo == null)
        {
            return;
        }
		if (promo.CanStillBeActive())
		{
			IGameTimer timer = promo.GetTimer();

			if (!timer.IsWaitting())
			{
				this.RemoveCurrentPromotion();
			}
			else
			{
				currentPromotion = promo;
			}
		} else
        {
			this.RemoveCurrentPromotion();
		}
	}

	/// <summary>
	/// Clearing the session type lets the next promotion be reminded again this session.
	/// </summary>
	void RemoveCurrentPromotion()
	{
		currentPromotion = null;
		memento.activePromotion = Promotion.PromotionType.None;
		PromotionsManager.promotionOfTheSession = Promotion.PromotionType.None;
	}

	void ChoosePromotion()
	{
		// Si llego aca significa que no tengo n promocion activa. Debo fijarme si puede salir alguna.
		currentPromotion = this.CheckPromotions();
	}

	/// <summary>
	/// Skips promotions that cannot be activated, and one-time promotions already given. Because
	/// &amp;&amp; binds tighter than ||, the one-time check needs both parts. Picks the least-given
	/// candidate and breaks ties by higher priority. For example, given 2 with priority 5 loses to
	/// given 1 with priority 1. Remaining ties keep the earlier entry.
	/// </summary>
	Promotion CheckPromotions()
	{
		/*
		 * Caso en que puede aprecer una promocion:
		 * - Tiene una promo:
		 *		1.1) - No estaba activa y paso el tiempo de cooldown
		 *		1.2) - Estaba activa, pasó el tiempo de activacion pero todavia esta en lista. (no hace nada)
		 *		1.3) - La promo actual es nula, por lo tanto hago el sorteo
		 *				Retornar si existe una promocion en estado de espera.
		 */
		int valSelection = -1;
		int valPriority = -1;
		Promotion promotionChosen = null;
		for (int i = 0; i < allPromotions.Length; i++)
		{
			if (memento.givenPromotions[allPromotions[i].GetPromotionType()] > 0 && allPromotions[i].IsOneTimePromotion() || !allPromotions[i].CanBeActivated())
			{
				continue;
			}
			int actualVal = memento.givenPromotions[allPromotions[i].GetPromotionType()];
			int priority = allPromotions[i].GetPriority();
			if (promotionChosen == null ||  actualVal < valSelection || ( actualVal == valSelection && priority > valPriority ))
            {
				valSelection = actualVal;
				valPriority = priority;
				promotionChosen = allPromotions[i];
            }
		}
		return promotionChosen;
	}

	/// <summary>
	/// Finds the new promo. It returns a promo that can be activated.
	/// </summary>
	/// <returns><c>true</c>, if new promo should be activated, <c>false</c> otherwise.</returns>
	/// <param name="situation">Situation.</param>
	/// <param name="callback">Callback.</param>
    bool FindNewPromo(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback)
	{
		/*
		 * Caso en que puede aprecer una promocion:
		 * - Tiene una promo:
		 *		1.1) - No estaba activa y paso el tiempo de cooldown
		 *		1.2) - Estaba activa, pasó el tiempo de activacion pero todavia esta en lista. (no hace nada)
		 *		1.3) - La promo actual es nula, por lo tanto hago el sorteo
		 *				Retornar si existe una promocion en estado de espera.
		 */
		IStore store = Services.GetInstance().GetStore();
		// A new promotion is only considered when none is active, the current time is strictly
		// past nextPromotionTime, and the store is ready with real products.
		if (memento.activePromotion == Promotion.PromotionType.None)
		{
			// Esta inactiva, sino que pase el tiempo?
			if (TimeKeeper.Now().CompareTo(memento.nextPromotionTime) > 0 && store.IsReady() && store.HaveRealStoreProducts())
			{
				//Muestro promocion porque se activo.
				ChoosePromotion();
				// ChoosePromotion has already overwritten currentPromotion at this point, even if
				// the situation checks below show nothing.
				if (currentPromotion != null)
				{
					// Both the current situation and the promotion's own situation must be Album
					// or None.
					if (situation == SituationManager.Situations.Album || situation == SituationManager.Situations.None)
					{
						if (currentPromotion.GetPromoSituation() == SituationManager.Situations.Album || currentPromotion.GetPromoSituation() == SituationManager.Situations.None)
						{
							ActivateCurrentPromotion(situation, callback);
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	public Promotion GetCurrentPromotion()
	{
		if (!initialized)
		{
			Init();
		}
		return currentPromotion;
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(SituationManager.GetInstance() != null)
		{
			SituationManager.GetInstance().UnregisterListener(SituationManager.Situations.MainMenu, this);
		}
		EventDispatcher.onStickerPasted -= OnStickerPasted;
		EventDispatcher.onStickerGained -= OnStickerGained;
    }


    /// <summary>
    /// The next promotion may appear after the time left on this promotion's timer plus the
    /// cooldown. For example, 2 h left with 86400 s of cooldown gives 26 h from now. The remaining
    /// time is read after ActivatePromotion, and its milliseconds are dropped.
    /// </summary>
    void ActivateCurrentPromotion(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback)
    {
		currentPromotion.ActivatePromotion();

		System.TimeSpan promotionTime = currentPromotion.GetTimer().RemainingTime();
		DateTime resultTime = TimeKeeper.Now();
		resultTime = resultTime.Add(new TimeSpan(promotionTime.Days, promotionTime.Hours, promotionTime.Minutes, promotionTime.Seconds + this.secondsCooldown));
		memento.nextPromotionTime = resultTime;
		memento.activePromotion = currentPromotion.GetPromotionType();
		// The type was just stored as active, so this increments its given count.
		memento.givenPromotions[memento.activePromotion] += 1;
		// Setting the session type stops a None-situation reminder from repeating this session.
		promotionOfTheSession = currentPromotion.GetPromotionType();

		UIWidgetMaker.instance.MakePromotionScreen(currentPromotion, PromotionScreen.Source.Activation, () =>
		{
			if (callback != null)
			{
				callback(situation, this);
			}

		});
	}

    /// <summary>
    /// The active type is cleared, but nextPromotionTime is not changed. The bought count is what
    /// stops BundleA and BundleB from being offered again.
    /// </summary>
    public void BoughtPromotion(Promotion promo)
    {
		if (!initialized)
		{
			Init();
		}
		EventDispatcher.PromoBought(promo);
		memento.boughtPromotions[promo.GetPromotionType()] += 1;
		memento.activePromotion = Promotion.PromotionType.None;
		currentPromotion = null;
        
    }

	public bool WasPromotionBought(Promotion promo)
    {
		if (!initialized)
		{
			Init();
		}
		return memento.boughtPromotions[promo.GetPromotionType()] > 0;
	}

    /// <summary>
    /// Resets each promotion's timer first, then deletes the saved key.
    /// </summary>
    public void ResetGame(IPersistentStorage storage)
	{
		if (!initialized)
		{
			Init();
		}
		for (int i = 0; i < allPromotions.Length; i++)
		{
			allPromotions[i].GameReset();
		}
		storage.DeleteKey(SAVE_KEY);
	}
}
