using UnityEngine;

/// <summary>
/// Score Drops for enemies located on the boss room.
/// </summary>
public class BossScoreDrop : ScoreDrop
{
	protected override void CalculateScore()
	{
		// Outside boss levels the base score rules apply unchanged.
		if(!Singleton<LevelInfo>.GetInstance().IsBossLevel())
		{
			base.CalculateScore();
			return;
		}

		// Multiplier is the boss number plus one, never below 1: score 100 with boss number 2
		// gives 300.
		int bossRoomLevel = Singleton<LevelInfo>.GetInstance().GetBossNumberByType() + 1;		// At this moment only 1 type of boss per level
		if(bossRoomLevel < 1)
			bossRoomLevel = 1;

		finalScore = score * bossRoomLevel;
		// Zero or negative results give no event and no score text.
		if(finalScore > 0)
		{
			EventDispatcher.ScoreGained(finalScore);
			StartCoroutine(BuildScore(finalScore.ToString(), 1f));
		}
	}
}
