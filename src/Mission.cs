/// <summary>
/// A ScriptableMission running at one iteration. Its progress is kept in the MissionManager's
/// saved state, and its checker adds one step per unit of the objective until Final is reached.
/// Once completed it stays so, ignoring further steps, until its reward is collected.
/// </summary>
public class Mission
{
	private const string REWARD_SKU_PREFIX = "reward";

	private ScriptableMission scriptable;
	private MissionManager.SavedMission saved;
	private MissionObjectiveChecker checker;

	/// <summary>
	/// Final is set before the checker's Ini, because some checkers read it there.
	/// </summary>
	public Mission(ScriptableMission scriptable, MissionManager.SavedMission saved)
	{
		this.scriptable = scriptable;
		this.saved = saved;
		Final = scriptable.GetCurrentGoal(saved.iteration);

		checker = scriptable.CreateChecker();
		checker.onProgressIncrement = IncrementProgress;
		checker.Ini(this);
	}

	public string MissionId
	{
		get { return scriptable.MissionId; }
	}

	public string DescriptionId
	{
		get { return scriptable.DescriptionId; }
	}

	public MissionDifficulty Difficulty
	{
		get { return scriptable.MissionDifficulty; }
	}

	public int Final { get; private set; }

	public int Progress
	{
		get { return saved.progress; }
	}

	public float NormalizedProgress
	{
		get { return (float)Progress / Final; }
	}

	public bool Completed
	{
		get { return Progress >= Final; }
	}

	/// <summary>
	/// The reward product of this difficulty, e.g. the StoreParams field "rewardEasy".
	/// </summary>
	public string GetRewardSku()
	{
		return StoreParams.GetSKU(REWARD_SKU_PREFIX + Difficulty.ToString());
	}

	/// <summary>
	/// The localized description gets the goal in its {0} placeholder, e.g. "Take {0} steps" gives
	/// "Take 50 steps".
	/// </summary>
	public string AddVariables(string localized)
	{
		return string.Format(localized, Final);
	}

	public void Update()
	{
		checker.Update();
	}

	/// <summary>
	/// Unsubscribes the checker; the mission counts nothing afterwards.
	/// </summary>
	public void End()
	{
		checker.End();
	}

	private void IncrementProgress()
	{
		if (!Completed)
		{
			saved.progress++;
			if (Completed)
			{
				EventDispatcher.MissionCompleted(this);
			}
		}
	}
}
