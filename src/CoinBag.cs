/*
 * Tracks and displays the player's coins as a stored balance read from the store plus the coins
 * gained since the last save. Gameplay events add to the unsaved part, doubled while the
 * double-coins booster is active. The end of a rewind, a new level and explicit save requests push
 * that part into the store, and a restart discards it. Purchases and spending reload the stored
 * part. The latest instance is exposed statically.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class CoinBag : MonoBehaviour
{
    private const string COIN_TYPE = "coins";
    private const string LOCATION = "level_collect";
    private const string FEATURE = "double_coins";

	public Transform iconTransform;

	private IStore store;

    [SerializeField] private Text label;
	
	private int invisibleCoins = 0;
	private int savedCoins = 0;
	/// <summary>
	/// Coins gained since the last save. SaveCoinsToStore adds them to the store and zeroes them; a
	/// restart discards them.
	/// </summary>
	private ProtectedInt unsavedCoins;
	private bool doubleCoins = false;
	/// <summary>
	/// Last total written to the label; the value -1 forces the first UpdateCoins to write.
	/// </summary>
	private int lastCoins = -1;

    private int coins
	{
		get
		{
			return savedCoins + (int) unsavedCoins;
		}
	}

	public static CoinBag CurrentCoinBag { get; private set; }

	void Awake()
	{
        unsavedCoins = new ProtectedInt();
        CurrentCoinBag = this;
		EventDispatcher.onCoinGained += OnCoinGained;
		EventDispatcher.onStartReplay += Replay;
		EventDispatcher.onEndRewind += SaveCoinsToStore;
        EventDispatcher.onRestart += UpdateCoinsRestart;
        EventDispatcher.onNewLevel += SaveCoinsToStore;
		EventDispatcher.onCurrencyBought += UpdateCoinsFromStore;
		EventDispatcher.onCurrencySpent += UpdateCoinsFromStore;
		EventDispatcher.onSaveCurrency += SaveCoinsToStore;
	}

	void Start()
	{
        store = Services.GetInstance().GetStore();

        doubleCoins = GamePlayBoosters.IsDoubleCoinsActive();
		
		Replay();
	}

	void OnDestroy()
	{
		// Clears the static reference only if a newer bag has not already replaced it.
		if (CurrentCoinBag == this)
		{
			CurrentCoinBag = null;
		}

		EventDispatcher.onCoinGained -= OnCoinGained;
		EventDispatcher.onStartReplay -= Replay;
		EventDispatcher.onEndRewind -= SaveCoinsToStore;
		EventDispatcher.onRestart -= UpdateCoinsRestart;
		EventDispatcher.onNewLevel -= SaveCoinsToStore;
		EventDispatcher.onCurrencyBought -= UpdateCoinsFromStore;
		EventDispatcher.onCurrencySpent -= UpdateCoinsFromStore;
		EventDispatcher.onSaveCurrency -= SaveCoinsToStore;
	}
	
	void Replay()
	{
		doubleCoins = GamePlayBoosters.IsDoubleCoinsActive();

		UpdateCoinsFromStore();
	}
	
	void UpdateCoins()
	{
		if (coins != lastCoins)
		{
			label.text = coins.ToString();
			lastCoins = coins;
		}
	}

    public void ShowCoinsMinusQuantity(int quantity)
    {
        // Sets the label directly without touching lastCoins, so the text stays until the total
        // differs from the last value UpdateCoins wrote.
        if(label != null && label.text != null)
        {
            label.text = (coins - quantity).ToString();
        }
    }

    void OnCoinGained(int value, bool update)
    {
		// With double coins active, a gain of 5 adds 10.
		unsavedCoins = (int)unsavedCoins + (doubleCoins ? value * 2 : value);

        if(update)
		{
			UpdateCoins();
		}
    }

    void UpdateCoinsRestart()
    {
        // Drops unsaved gains and rereads the stored balance.
        unsavedCoins = 0;
        savedCoins = store.GetVCCount(COIN_TYPE);

        UpdateCoins();
    }

    public void SaveCoinsToStore()
    {
        store.AddVC(COIN_TYPE, (int)unsavedCoins, LOCATION);
		unsavedCoins = 0;

		UpdateCoinsFromStore();
    }

	public void UpdateCoinsFromStore()
	{
        savedCoins = store.GetVCCount(COIN_TYPE);

		UpdateCoins();
	}

    public int GetCoins()
    {
        return coins;
    }

	public Vector3 GetCoinsFinalPos()
	{
		return iconTransform.position;
	}
}
