using UnityEngine;

public class TweenPos : Tween
{
    /// <summary>
    /// The selected cord
    /// </summary>
    public enum Cord {X, Y, Z}
    /// <summary>
    /// The selected cord
    /// </summary>
    public Cord SelectedCord;
    /// <summary>
    /// The distance to move
    /// </summary>
    public float distance;
    
    /// <summary>
    /// The from distance
    /// </summary>
    float from;
    /// <summary>
    /// The to distance
    /// </summary>
    float to;
    
    /// <summary>
    /// Initializes the tween
    /// </summary>
    protected override void Initialize()
    {
        switch (SelectedCord)
        {
            case Cord.X: from = transform.localPosition.x; break;
            case Cord.Y: from = transform.localPosition.y; break;
            case Cord.Z: from = transform.localPosition.z; break;
        }
        // The end value is fixed once from the start value, so the move is relative. For example,
        // starting at x = 2 with distance 3 tweens from 2 to 5.
        to = from + distance;
    }
    
    /// <summary>
    /// Called every frame the tween is played
    /// </summary>
    /// <param name="t">The time elapsed [0,1]</param> 
    public override void OnUpdate(float t)
    {
        // Only the selected axis is rewritten. The other two axes keep whatever value they have
        // this frame.
        Vector3 pos = transform.localPosition;
        switch (SelectedCord)
        {
            case Cord.X: transform.localPosition = new Vector3(Mathf.Lerp(from, to, t), pos.y, pos.z); break;
            case Cord.Y: transform.localPosition = new Vector3(pos.x, Mathf.Lerp(from, to, t), pos.z); break;
            case Cord.Z: transform.localPosition = new Vector3(pos.x, pos.y, Mathf.Lerp(from, to, t)); break;
        }
    }
}
