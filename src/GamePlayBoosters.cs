using TaldeDex;

/// <summary>
/// The boosters of the current game (double coins, double time), bought in the store and kept
/// until the game ends. The features of the same names, once bought, keep them on for good.
/// </summary>
public class GamePlayBoosters : Singleton<GamePlayBoosters>
{
	private const string DOUBLE_COINS_FEATURE = "double_coins";
	private const string DOUBLE_TIME_FEATURE = "double_time";

	private bool doubleCoins;
	private bool doubleTime;

	protected override void Awake()
	{
		base.Awake();
		EventDispatcher.onGameOverToMainMenu += ResetBoosters;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventDispatcher.onGameOverToMainMenu -= ResetBoosters;
	}

	public static bool IsDoubleCoinsActive()
	{
		GamePlayBoosters boosters = GetInstance();
		return (boosters != null && boosters.doubleCoins) || Services.GetInstance().GetStore().IsFeatureActive(DOUBLE_COINS_FEATURE);
	}

	public static bool IsDoubleTimeActive()
	{
		GamePlayBoosters boosters = GetInstance();
		return (boosters != null && boosters.doubleTime) || Services.GetInstance().GetStore().IsFeatureActive(DOUBLE_TIME_FEATURE);
	}

	public void ActivateDoubleCoins()
	{
		doubleCoins = true;
	}

	public void ActivateDoubleTime()
	{
		doubleTime = true;
	}

	private void ResetBoosters()
	{
		doubleCoins = false;
		doubleTime = false;
	}
}
