/*
 * Plain data record for one generated level: flags, counts, lengths and probabilities, plus the
 * area queues the level draws from. ContainStickers asks each queue in turn whether it holds the
 * given sticker ids.
 */
using UnityEngine;

public class LevelStats
{
    public bool isBossLevel;
    public bool isTutorialLevel;
    public bool isMiniBossLevel;
    public bool isElevatorPresent;
    public bool isStickerPresent;

    public int levelNbr;
    public int liquidAmount;
    public int liquidGap;
    public int levelTime;
    public bool winOnLose;
    public GameObject[] miniBossAreas;

    public AreasQueue sticker;
    public AreasQueue puzzles;
    public AreasQueue bonus;
    public AreasQueue easyEnemies;
    public AreasQueue mediumEnemies;
    public AreasQueue hardEnemies;
    public AreasQueue liquids;

    public float levelInitialLength;
    public float finalLength;
    public float hardEnemyLength;
    public float mediumEnemyLength;
    public float easyEnemyLength;
    public float stickerProbability;
    public float enemyProbability;
    public float puzzleProbability;

    /// <summary>
    /// Checks sticker, puzzles and bonus, then easy, medium and hard enemies, then liquids. It
    /// skips null queues and stops at the first that reports a match; with every queue null it
    /// returns false. What counts as a match is decided by AreasQueue.ContainStickers.
    /// </summary>
    public bool ContainStickers(string[] stickersId)
    {
        if (sticker != null && sticker.ContainStickers(stickersId))
        {
            return true;
        }

        if (puzzles != null && puzzles.ContainStickers(stickersId))
        {
            return true;
        }

        if (bonus != null && bonus.ContainStickers(stickersId))
        {
            return true;
        }

        if (easyEnemies != null && easyEnemies.ContainStickers(stickersId))
        {
            return true;
        }

        if (mediumEnemies != null && mediumEnemies.ContainStickers(stickersId))
        {
            return true;
        }

        if (hardEnemies != null && hardEnemies.ContainStickers(stickersId))
        {
            return true;
        }

        if (liquids != null && liquids.ContainStickers(stickersId))
        {
            return true;
        }

        return false;
    }
}
