using UnityEngine;

public class TweenUIPosition : Tween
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
    /// The rect transform cache
    /// </summary>
    private RectTransform myTransform;
    
    /// <summary>
    /// Called every frame the tween should continue.
    /// </summary>
    /// <param name="t">The time elapsed [0,1]</param>
    public override void OnUpdate(float t)
    {
        if (myTransform == null) myTransform = GetComponent<RectTransform>();
        // Anchored position is relative to the anchors, not to world space.
        myTransform.anchoredPosition3D = Vector3.Lerp(from, to, t);
    }
}
