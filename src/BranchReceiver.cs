/*
 * Wraps the Branch SDK session: once all services report ready it starts a session, records
 * whether a first launch came through a deep link, and sends a device-based identity. Invite
 * status and the device identifier live in a Memento. The Memento is loaded lazily from persistent
 * storage under SAVE_KEY, or created and registered when no entry with a matching version exists.
 * Sharing and reward loading forward to Branch and relay results through callbacks held in fields
 * that are cleared after each call.
 */
using Int32 = System.Int32;
using String = System.String;
using Object = System.Object;
using Console = System.Console;
using SystemInfo = UnityEngine.SystemInfo;
using System.Collections.Generic;
using IEnumerator = System.Collections.IEnumerator;
using Log = TaldeDex.Log;
using Services = TaldeDex.Services;
using IPersistentStorage = TaldeDex.IPersistentStorage;

#region Services_FullInit_Specific

public class BranchReceiver : Singleton<BranchReceiver>
{
	[System.Serializable]
	public class Memento
	{
		public bool wasInvited;
		public String deviceUniqueIdentifier = String.Empty;
	}

	#region static constants
	const string SHARING_LINK = "SHARING_LINK";

	const Int32 SAVE_VERSION = 1;
	public const string SAVE_KEY = "BRANCHSERVICE";
	#endregion

	#region internal state fields
	/// <summary>
	/// True only when the memento was created in this session because storage had no entry under
	/// SAVE_KEY or one with another version; InitCallback uses it so only such launches are marked
	/// invited.
	/// </summary>
	bool firstMemento = false;

	#region saved fields
	Memento _memento = null;
	#endregion
	#endregion

	public BranchReceiver()
	{
	}

	public bool isReady { get; private set; }
	public String initError { get; private set; }

	string sharingText
	{
		get
		{
			// Falls back to the raw key until full init is ready, so localization is never
			// requested before the service is available.
			if (Services.FullInitReady())
				return Services.GetInstance().GetI18NSupport().LocalizeString(SHARING_LINK);
			else
				return SHARING_LINK;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Only the object that is the singleton's instance is kept across scene loads.
		if (this == instance)
			DontDestroyOnLoad(gameObject);
	}

	#region InitMethods
	IEnumerator DelayedStart()
	{
		// Polls once per frame until every service is ready, then re-enters Start, which now takes
		// the session branch.
		while (!Services.GetInstance().AllInitReady)
		{
			yield return null;
		}
		Start();
	}

	void Start()
	{
		if (Services.GetInstance().AllInitReady)
		{
			initError = null;
			// Reset before initSession so callers polling isReady see the session as pending until
			// InitCallback runs.
			isReady = false;
			Branch.initSession(InitCallback);
		}
		else
		{
			// If we're not done initializing, retry.
			StartCoroutine(DelayedStart());
		}
	}
	#endregion

	#region Invite methods
	public bool WasInvited()
	{
		return memento.wasInvited;
	}
	#endregion

	#region Storage
	Memento memento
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

	void LoadMementoFromStorage()
	{
		IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
		// A stored entry with another version is treated as absent, giving a fresh memento with
		// wasInvited false.
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			_memento = storage.Load<Memento>(SAVE_KEY, false);
		}
		else
		{
			_memento = new Memento();
			firstMemento = true;
			// _memento is already set here, so reading memento registers the new object without
			// loading again.
			storage.Register(SAVE_KEY, memento, SAVE_VERSION, false);
		}
	}
	#endregion

	#region Delegate methods
	void InitCallback(BranchUniversalObject buo, BranchLinkProperties linkProps, string error)
	{
		if (error != null)
		{
			Console.WriteLine("Error : " + error);
		}
		else if (linkProps.controlParams.Count > 0)
		{
			// Non-empty control params mean the session opened from a link; combined with a fresh
			// memento this marks the user as invited.
			Console.WriteLine("Deeplink params : " + buo.ToJsonString() + linkProps.ToJsonString());

			// Mark first launches as "invited"
			if (memento != null && firstMemento)
			{
				memento.wasInvited = true;
			}
		}
		// Set on both success and error, so isReady alone does not mean success; callers need to
		// check initError.
		initError = error;
		isReady = true;

		//Send user ID
		string userId = GetUserId();
		Branch.setIdentity(userId);
	}

	string GetUserId()
	{
		String id = String.Empty;

		// The first identifier read is stored in the memento, and later calls return that stored
		// value.
		if (String.IsNullOrEmpty(memento.deviceUniqueIdentifier))
			memento.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		id = memento.deviceUniqueIdentifier;

		return id;
	}

	public delegate void shareLinkDelegate(String error);
	shareLinkDelegate shareCallback	= null;
	public void ShareLink(shareLinkDelegate callback)
	{
		BranchUniversalObject buo = new BranchUniversalObject();
		{
			buo.contentIndexMode = ContentIndexMode.PRIVATE;
			buo.canonicalIdentifier = String.Empty;
			buo.title = String.Empty;
		}
		BranchLinkProperties linkProperties = new BranchLinkProperties();

		// Only one share callback is held; calling ShareLink again before the result arrives
		// replaces it.
		shareCallback = callback;
		Branch.shareLink(buo, linkProperties, sharingText, ShareLinkCallback);
	}
	void ShareLinkCallback(Dictionary<String, Object> parameters, string error)
	{
		// On success the parameters are read by the keys "sharedLink" and "sharedChannel".
		if (error != null)
			Log.e("Branch.shareLink failed: " + error);
		else if (parameters != null)
			Log.d("Branch.shareLink: " + parameters["sharedLink"].ToString() + " " + parameters["sharedChannel"].ToString());

		if (shareCallback != null)
		{
			shareCallback(error);
		}
		// Cleared after invoking so each registered callback fires at most once.
		shareCallback = null;
	}

	public delegate void loadRewardDelegate(bool changed, String error);
	loadRewardDelegate refreshCreditsCallback = null;
	public void RefreshCredits()
	{
		Branch.loadRewards(LoadRewardCallback);
	}
	void LoadRewardCallback(bool changed, string error)
	{
		if (error != null)
			Log.e("Branch.loadRewards failed: " + error );
		else
			Log.d("Branch.loadRewards: changed={0} credits={1}", changed, GetCredits());

		if (refreshCreditsCallback != null)
		{
			refreshCreditsCallback(changed, error);
		}
		refreshCreditsCallback = null;
	}
	#endregion
	public int GetCredits()
	{
		int credits = Branch.getCredits();
		return credits;
	}
}
#endregion
