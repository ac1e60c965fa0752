using UnityEngine;

public class TweenScale : Tween
{
    /// <summary>
    /// From scale.
    /// </summary>
    public Vector3 from;
    /// <summary>
    /// To scale.
    /// </summary>
    public Vector3 to;
    /// <summary>
    /// The transform cache
    /// </summary>
    private Transform myTransform;
    
    /// <summary>
    /// Called every frame the tween should continue.
    /// </summary>
    /// <param name="t">The time elapsed [0,1]</param>
    public override void OnUpdate(float t)
    {
        if (myTransform == null) myTransform = transform;
        // The lerp is unclamped, so a t outside 0 to 1 overshoots past from or to.
        transform.localScale = Vector3.LerpUnclamped(from, to, t);
    }
}
