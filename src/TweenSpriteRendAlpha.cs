using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class TweenSpriteRendAlpha : Tween
{
    /// <summary>
    /// The from alpha vale
    /// </summary>
    public float from;
    /// <summary>
    /// The to alpha value
    /// </summary>
    public float to;
    /// <summary>
    /// The sprite renderer
    /// </summary>
    private SpriteRenderer sr;

    /// <summary>
    /// Awake this instance and cache components.
    /// </summary>
    private void Awake()
    {
        // RequireComponent keeps the renderer present, so OnUpdate assumes sr is set. It depends
        // on Awake having run first.
        sr = GetComponent<SpriteRenderer>();
    }
    
    /// <summary>
    /// Called every frame the tween should continue.
    /// </summary>
    /// <param name="t">The time elapsed [0,1]</param>
    public override void OnUpdate(float t)
    {
        Color c = sr.color;
        // Only alpha is tweened. The RGB values already on the renderer are kept.
        c.a = Mathf.Lerp(from, to, t);
        sr.color = c;
    }
}
