/*
 * Wraps an IMobAdvancedMovement and loops through its stage list, warping time so each stage
 * advances the underlying path at its own rate. A timeMultiplier of 0 freezes movement for that
 * stage. GetAdjustedTime, which Path calls, also fires stage actions. While playing forward it
 * runs PlayForward for every stage reached since the last call. After a rewind event switches
 * direction, it runs PlayBackward instead. nextStage and forward carry this progress between
 * calls, and PoolStart resets them.
 */
using UnityEngine;

[RequireComponent(typeof(IMobAdvancedMovement))]
public class MobAdvancedMover : MonoBehaviour, IMobMovement, IPoolable
{
    public delegate void StageAction();

    [System.Serializable]
    public struct Stage
    {
        public float duration;
        public float timeMultiplier;
        public StageAction PlayForward, PlayBackward, Rewind;
    }

    [SerializeField] IMobAdvancedMovement selectedMovement;

    IMobAdvancedMovement movement;
    Stage[] stages;
    float cicleDuration;
    float adjustedCicleDuration;

    bool forward;
    int nextStage;

    void Awake()
    {
        EventDispatcher.onStartRewind += Rewind;
        if (selectedMovement != null)
        {
            movement = selectedMovement;
        }
        else
        {
            movement = GetComponent<IMobAdvancedMovement>();
        }
    }

    void Start()
    {
        stages = movement.GetStages();

        cicleDuration = 0f;
        adjustedCicleDuration = 0f;
        foreach (Stage stage in stages)
        {
            cicleDuration += stage.duration;
            adjustedCicleDuration += stage.duration * stage.timeMultiplier;
        }
    }

    void OnDestroy()
    {
        EventDispatcher.onStartRewind -= Rewind;
    }

    public void PoolStart(bool firstTime)
    {
        forward = true;
        nextStage = 0;
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy) { }

    public Vector3 Path(float time)
    {    
        return movement.Path(GetAdjustedTime(time));
    }

    public float GetAdjustedTime(float time)
    {
        // Example with durations 2 and 1 and multipliers 1 and 0, giving cicleDuration 3 and
        // adjustedCicleDuration 2. Time 7.5 gives 2 cycles, adjusted time 4 and local time 1.5 in
        // stage 0, so it returns 5.5. Time 8.5 lands in stage 1 and returns 6.
        int cicles = Mathf.FloorToInt(time / cicleDuration);
        float adjustedTime = cicles * adjustedCicleDuration;
        time = time - (cicles * cicleDuration);
        // Base for absolute stage indices. Stage numbers keep growing across cycles, so the action
        // range in TriggerActions can span a cycle boundary.
        int cicledStages = cicles * stages.Length;

        for (int i = 0; i < stages.Length; i++)
        {
            Stage stage = stages[i];
            
            if (time < stage.duration)
            {
                TriggerActions(i, cicledStages);
                nextStage = cicledStages + i + (forward ? 1 : -1);
                return adjustedTime + (time * stage.timeMultiplier);
            }
            else
            {
                time = time - stage.duration;
                adjustedTime = adjustedTime + stage.duration * stage.timeMultiplier;
            }
        }
        return adjustedTime;
    }

    void TriggerActions(int stage, int cicledStages)
    {
        if (forward)
        {
            // Fires every stage from nextStage up to the current one, so stages skipped by a large
            // time step still run PlayForward exactly once.
            for (int nextStageCicled = nextStage; nextStageCicled <= stage + cicledStages; nextStageCicled++)
            {
                Stage currentStage = stages[nextStageCicled % stages.Length];
                if (currentStage.PlayForward != null)
                {
                    currentStage.PlayForward.Invoke();
                }
            }
        }
        else
        {
            // Walks down to the current stage and never goes below index 0.
            for (int nextStageCicled = nextStage; nextStageCicled >= stage + cicledStages && nextStageCicled >= 0; nextStageCicled--)
            {
                Stage currentStage = stages[nextStageCicled % stages.Length];
                if (currentStage.PlayBackward != null)
                {
                    currentStage.PlayBackward.Invoke();
                }
            }
        }
    }

    public bool IsKilledHere(Vector3 position)
    {
        return movement.IsKilledHere(position);
    }

    void Rewind()
    {
        // nextStage pointed one past the current stage. Subtracting 2 makes backward playback
        // start just below the current stage.
        nextStage -= 2;
        forward = false;
    }
}
