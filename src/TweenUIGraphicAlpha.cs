using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class TweenUIGraphicAlpha : Tween
{
    /// <summary>
    /// The from alpha value
    /// </summary>
    public float from;
    /// <summary>
    /// The to alpha value
    /// </summary>
    public float to;
    /// <summary>
    /// The graphic
    /// </summary>
    private Graphic graphic;

    /// <summary>
    /// Awake this instance and cache components
    /// </summary>
    private void Awake()
    {
        // RequireComponent guarantees a Graphic, so graphic is set once Awake has run.
        graphic = GetComponent<Graphic>();
    }

    /// <summary>
    /// Called every frame the tween should continue.
    /// </summary>
    /// <param name="t">The time elapsed [0,1]</param>
    public override void OnUpdate(float t)
    {
        Color c = graphic.color;
        // Only alpha changes. For example, from 1 to 0 at t = 0.25 gives alpha 0.75.
        c.a = Mathf.Lerp(from, to, t);
        graphic.color = c;
    }
}
