/*
 * Tracks gems as a store-backed saved count plus an unsaved ProtectedInt for gems gifted during
 * play, and shows their sum on a label. The instance that ran Awake most recently is exposed as
 * CurrentGemBag. Gifts add to the unsaved part. End of rewind, a new level and save-currency push
 * the unsaved gems into the store with GiftVC. Restart discards them, while purchase, spend and
 * replay re-read the store. The label is rewritten only when the sum differs from the last value
 * written.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using TaldeDex;
using UnityEngine.UI;

public class GemBag : MonoBehaviour 
{
	public static GemBag CurrentGemBag
	{
		get;
		private set;
	}

	public Transform iconTransform;
	[SerializeField] private Text label;

	private const string GEM_TYPE = "gems";
	private const string LOCATION = "level_collect";

	private IStore store;
	private int savedGems;
	private ProtectedInt unsavedGems;
	/// <summary>
	/// The displayed total, for example 40 saved plus 5 unsaved gives 45.
	/// </summary>
	private int gems { get { return savedGems + (int)unsavedGems; } }
	/// <summary>
	/// -1 makes the first UpdateGems always write the label.
	/// </summary>
	private int lastgems = -1;

	void Awake()
	{
		CurrentGemBag = this;
		unsavedGems = new ProtectedInt();

		EventDispatcher.onGemGifted += OnGemGifted;
		EventDispatcher.onStartReplay += Replay;
		EventDispatcher.onEndRewind += SaveGemsToStore;
		EventDispatcher.onRestart += UpdateGemsRestart;
		EventDispatcher.onNewLevel += SaveGemsToStore;
		EventDispatcher.onCurrencyBought += UpdateGemsFromStore;
		EventDispatcher.onCurrencySpent += UpdateGemsFromStore;
		EventDispatcher.onSaveCurrency += SaveGemsToStore;
	}

	void Start()
	{
		store = TaldeDex.Services.GetInstance().GetStore();
		Replay();
	}

	void OnDestroy()
	{
		// Cleared only if no newer instance has already replaced this one.
		if (CurrentGemBag == this)
		{
			CurrentGemBag = null;
		}

		EventDispatcher.onGemGifted -= OnGemGifted;
		EventDispatcher.onStartReplay -= Replay;
		EventDispatcher.onEndRewind -= SaveGemsToStore;
		EventDispatcher.onRestart -= UpdateGemsRestart;
		EventDispatcher.onNewLevel -= SaveGemsToStore;
		EventDispatcher.onCurrencyBought -= UpdateGemsFromStore;
		EventDispatcher.onCurrencySpent -= UpdateGemsFromStore;
		EventDispatcher.onSaveCurrency -= SaveGemsToStore;
	}

	private void Replay()
	{
		UpdateGemsFromStore();
	}

	private void UpdateGems()
	{
		if(gems != lastgems)
		{
			if(label != null && label.text != null) label.text = gems.ToString();
			lastgems = gems;
		}
	}

	public void ShowGemsMinusQuantity(int quantity)
	{
		// lastgems is not changed here, so UpdateGems rewrites the label only once the total
		// differs from the last value it wrote.
		if(label != null && label.text != null) label.text = (gems - quantity).ToString();
	}

	private void OnGemGifted(int amount, string location, bool update)
	{
		// With update false, the new gems reach the label only at the next refresh.
		unsavedGems += amount;
		if (update)
		{
			UpdateGemsFromStore();
		}
	}

	private void UpdateGemsRestart()
	{
		// Gems gifted since the last save are dropped, and the store count becomes the whole
		// total.
		unsavedGems = 0;
		savedGems = store.GetVCCount(GEM_TYPE);
		UpdateGems();
	}

	public void SaveGemsToStore()
	{
		// Moves the unsaved gems into the store, then re-reads it: 40 saved plus 5 unsaved becomes
		// 45 saved and 0 unsaved, and the total is unchanged.
		store.GiftVC(GEM_TYPE, unsavedGems, LOCATION);
		unsavedGems = 0;
		UpdateGemsFromStore();
	}

	public void UpdateGemsFromStore()
	{
		savedGems = store.GetVCCount(GEM_TYPE);
		UpdateGems();
	}

	public int GetGemsFromStore()
	{
		if (store != null)
		{
			return store.GetVCCount(GEM_TYPE);
		}
		// -1 means the store has not been fetched yet, which happens in Start.
		return -1;
	}

	public int GetGems()
	{
		return gems;
	}

	public Vector3 GetGemsFinalPos()
	{
		return iconTransform.position;
	}
}
