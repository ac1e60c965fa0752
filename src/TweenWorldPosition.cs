using UnityEngine;

public class TweenWorldPosition : Tween
{
    /// <summary>
    /// From position.
    /// </summary>
    public Vector3 from;
    /// <summary>
    /// To position.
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
        // This sets the world position, so parent movement does not shift the path.
        myTransform.position = Vector3.Lerp(from, to, t);
    }
}
