/*
 * Reshapes motion along the base line path by passing it a curve-evaluated weight instead of raw
 * time.
 */
using UnityEngine;

public class AnimatedLineMovement : LineMovement
{
    [SerializeField]
    private AnimationCurve positionOverTime = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField]
    private float duration = 1;
    
    public override Vector3 Path(float time)
    {
        // With the default linear curve and duration 1, time 0.5 gives weight 0.5.
        float weight = positionOverTime.Evaluate(time / duration);
        return base.Path(weight);
    }
}
