/*
 * A free-run drop. Its pooled start records a run on AvatarSpawner.lastFloydSelection, and its
 * CanDrop applies remote design parameters before deferring to the level's LevelCap.
 */
using UnityEngine;
using TaldeDex;

public class FreeRun : MonoBehaviour, IPoolable, ICanDrop
{
    const string TIMER_ID_ROOT = "awake_";
    
    public void PoolStart(bool firstTime)
    {
        AvatarSpawner.lastFloydSelection.AddRun();
    }
    
    public void PoolAwake(bool firstTime)
    {
        
    }
    
    public void PoolOnDestroy(bool realDestroy)
    {
        
    }
    
    public bool CanDrop()
    {
        RemoteGameDesign.ProcessInstanceParams(this);
        bool canDrop = CheckLvlCap();
        return canDrop;
    }
    
    bool CheckLvlCap()
    {
        // ConsumeFreeRun is called on every check, so each CanDrop call reaches the level cap
        // again.
        LevelCap sL = Singleton<LevelInfo>.GetInstance().GetLevel().GetComponent<LevelCap>();
        return sL.ConsumeFreeRun();
    }
}
