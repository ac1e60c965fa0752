/*
 * Tracks, in a memento kept in persistent storage, how many referral credits and invited-player
 * packs have been turned into packs. At the main menu, once the main tutorial is done, new
 * BranchReceiver credits open the viral pack screen and then the share game screen before control
 * is handed back; otherwise control returns at once and the listener unregisters. Pack counts come
 * from ShareGameScreen's rank table, and ViralPackScreen reports use back through the consume
 * methods.
 */
using System;
using UnityEngine;
using TaldeDex;

public class ViralPackSituationMng : Singleton<ViralPackSituationMng>, ISituationListener
{
	#region Memento
	const int SAVE_VERSION = 1;
    public const string SAVE_KEY = "VIRALPACKS";
    private Memento _memento;
	private Memento memento
	{
		get
		{
			if (_memento == null)
			{
				LoadMementoFromStorage();
			}
			return _memento;
		}
	}
	
	private void LoadMementoFromStorage()
	{
		IPersistentStorage storage = TaldeDex.Services.GetInstance().GetPersistentStorage();
        
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			_memento = storage.Load<Memento>(SAVE_KEY, false);
		}
		else
		{
			_memento = new Memento();
			storage.Register(SAVE_KEY, memento, SAVE_VERSION, false);
		}
	}
	
	[System.Serializable]
	public class Memento
	{
		public int consumedCredits;
		public int consumedInvitedVPacks;
	}
	#endregion
	[GameDesignParam("SHAREGAME", Help = "")]
	public static int INVITED_VIRAL_PACKS = 1;
	
	private const int PRIORITY = 20;
    private const SituationManager.Situations SITUATION = SituationManager.Situations.MainMenu;

	private static readonly int haveInvitedPacksHash = Animator.StringToHash("HaveInvitedPacks");
	
	/// <summary>
	/// Held from Run until the share screen closes, so the situation stays open while both screens
	/// show.
	/// </summary>
	private Action<SituationManager.Situations, ISituationListener> situationMngCallback;

	static ViralPackSituationMng()
	{
		TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(ViralPackSituationMng));
	}

	void Start()
	{
		if (BranchReceiver.GetInstance() != null)
		{
			Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.MainMenu, this);

			BranchReceiver.GetInstance().RefreshCredits();
		
			// The tutorial flag is set only for an invited player who still has invited packs
			// left.
			bool wasInvited = BranchReceiver.GetInstance().WasInvited() && HaveInvitedViralPacksToOpen();
			Singleton<TutorialManager>.GetInstance().SetPermanentBool(haveInvitedPacksHash, wasInvited);
		}
	}

	int ISituationListener.GetPriority()
	{
		return PRIORITY;
	}

	void ISituationListener.Run(SituationManager.Situations situation, Action<SituationManager.Situations, ISituationListener> callback)
	{
		if (!Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted"))
		{
			// Passes control on without unregistering, so this listener stays registered for the
			// main menu.
			callback(situation, this);
			return;
		}

		// This listener is registered only when Start found a BranchReceiver instance.
		var credits = BranchReceiver.GetInstance().GetCredits();
		bool check = credits > memento.consumedCredits;

		if (check)
		{
			situationMngCallback = callback;
			var packs = CalculateNumberOfPacks(memento.consumedCredits, credits);
			Singleton<UIWidgetMaker>.GetInstance().MakeViralPackScreen(packs, OnViralPackScreenClosed);
		}
		else
		{
			callback(situation, this);
			Singleton<SituationManager>.GetInstance().UnregisterListener(situation, this);
		}
	}

	private void OnViralPackScreenClosed()
	{
		Singleton<UIWidgetMaker>.GetInstance().MakeShareGameScreen(OnShareGameScreenClosed);
	}

	private void OnShareGameScreenClosed()
	{
		situationMngCallback(SituationManager.Situations.MainMenu, this);
		
		Singleton<SituationManager>.GetInstance().UnregisterListener(SituationManager.Situations.MainMenu, this);
	}

	public void ConsumeViralPack()
	{
		if (BranchReceiver.GetInstance() == null)
		{
			return;
		}

		var credits = BranchReceiver.GetInstance().GetCredits();
		// Keeps consumedCredits from going above the credit total.
		if (memento.consumedCredits + 1 <= credits)
		{
			memento.consumedCredits++;
		}
	}

	/// <summary>
	/// Each credit is worth packs equal to the rank at that friend count: from 2 to 5 credits the
	/// ranks are 1, 2, 2, giving 5 packs; no new credits give 0.
	/// </summary>
	private int CalculateNumberOfPacks(int iniCredits, int endCredits)
	{
		var memLv = 0;
		var packs = 0;
		for (int i = iniCredits; i < endCredits; ++i)
		{
			memLv = ShareGameScreen.GetLvlRank(i);
			packs += ShareGameScreen.GetPacksCount(memLv);
		}

		return packs;
	}

	private bool HaveInvitedViralPacksToOpen()
	{
		return memento.consumedInvitedVPacks < INVITED_VIRAL_PACKS;
	}

	public void GiveInvitedViralPacks()
	{
		var packs = INVITED_VIRAL_PACKS - memento.consumedInvitedVPacks;
		Singleton<UIWidgetMaker>.GetInstance().MakeInvitedViralPackScreen(packs, () =>
		{
			Singleton<UIWidgetMaker>.GetInstance().MakeShareGameScreen();
		});
	}

	public void ConsumeInvitedViralPacks()
	{
		// Marks all invited packs used at once, so HaveInvitedViralPacksToOpen returns false
		// afterwards.
		memento.consumedInvitedVPacks = INVITED_VIRAL_PACKS;
	}
}
