/*
 * Base mission asset: subclasses create the checker, and the base works out goals that grow per
 * iteration and whether the needed stickers are completed.
 */
using UnityEngine;

public abstract class ScriptableMission : ScriptableObject
{
	public abstract MissionObjectiveChecker CreateChecker();
	public MissionDifficulty MissionDifficulty;
	public string MissionId = string.Empty;
	public string DescriptionId = string.Empty;
	[Space, SerializeField] protected int baseGoal = 1;
	[SerializeField] protected int maxGoal = -1;
	[SerializeField] protected MetaSticker[] stickersNeeded;
	[SerializeField] protected int iterationIncrement;

	public virtual int GetCurrentGoal(int iteration)
	{
		// E.g. baseGoal 1, iterationIncrement 2 and iteration 3 give 7.
		return baseGoal + (iterationIncrement * iteration);
	}

	public virtual bool IsValidIteration(int iteration)
	{
		if (iteration == 0)
		{
			return true;
		}

		// Iteration 0 is always valid; with the default maxGoal -1 and positive goals, no later
		// one is.
		return GetCurrentGoal(iteration) <= maxGoal;
	}

	public virtual bool IsAvailableMission()
	{
		bool stickerAreCompleted = true;
		// A null list means no stickers are needed and the mission is available.
		if(stickersNeeded != null)
		{
			for(int i = 0; i < stickersNeeded.Length; i++)
			{
				if(!stickersNeeded[i].IsCompleted())
				{
					stickerAreCompleted = false;
					break;
				}
			}
		}
		return stickerAreCompleted;
	}

	public MetaSticker[] GetNeededStickers()
	{
		return stickersNeeded;
	}
};
