/*
 * Counts gem and free-run uses for one instance against static caps, which the static constructor
 * lets remote game-design parameters overwrite before the class is first used.
 */
using UnityEngine;
using TaldeDex;

public class LevelCap : MonoBehaviour
{
    [GameDesignParam("LEVEL", Help = "Override gems cap.")]
    static int gemsCap = 7;
    [GameDesignParam("LEVEL", Help = "Override free runs.")]
    static int freeRunsCap = 1;

    int gemsAmount;
    int freeRunsAmount;

    static LevelCap()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(LevelCap));
    }

    public bool ConsumeGem()
    {
        // With the default cap of 7, the first seven calls count up and return true, and every
        // later call returns false; nothing in this class resets the counts.
        if (gemsAmount < gemsCap)
        {
            ++gemsAmount;
            return true;
        }
        return false;
    }

    public bool ConsumeFreeRun()
    {
        if (freeRunsAmount < freeRunsCap)
        {
            ++freeRunsAmount;
            return true;
        }
        return false;
    }
}
