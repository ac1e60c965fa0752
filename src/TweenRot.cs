using UnityEngine;

public class TweenRot : Tween
{
    /// <summary>
    /// The selected cord
    /// </summary>
    public enum Cord { X, Y, Z, }
    /// <summary>
    /// The selected movement cord
    /// </summary>
    public Cord SelectedCord;
    /// <summary>
    /// The angle to move.
    /// </summary>
    public float angle;
    /// <summary>
    /// From angle.
    /// </summary>
    private float from;
    /// <summary>
    /// To angle.
    /// </summary>
    private float to;
    
    /// <summary>
    /// Actions to perform at initialization
    /// </summary>
    protected override void Initialize()
    {
        // Euler angles read back as 0 to 360, so a start of -30 is read as 330.
        switch (SelectedCord)
        {
            case Cord.X: from = transform.rotation.eulerAngles.x; break;
            case Cord.Y: from = transform.rotation.eulerAngles.y; break;
            case Cord.Z: from = transform.rotation.eulerAngles.z; break;
        }
        to = from + angle;
    }
    
    /// <summary>
    /// Called every frame the tween should continue.
    /// </summary>
    /// <param name="t">The time elapsed [0,1]</param>
    public override void OnUpdate(float t)
    {
        Vector3 rot = transform.eulerAngles;
        switch (SelectedCord)
        {
            // Lerp follows the configured angle directly, so an angle beyond 180 degrees turns the
            // full way. For example, from 0 with angle 270 it turns 270.
            case Cord.X: transform.eulerAngles = new Vector3(Mathf.Lerp(from, to, t), rot.y, rot.z); break;
            case Cord.Y: transform.eulerAngles = new Vector3(rot.x, Mathf.Lerp(from, to, t), rot.z); break;
            case Cord.Z: transform.eulerAngles = new Vector3(rot.x, rot.y, Mathf.Lerp(from, to, t)); break;
        }
    }
    
    /// <summary>
    /// Actions to perform when asked to play
    /// </summary>
    public override void Play()
    {
        // The start is re-read on every Play, so each play rotates by angle from the current
        // rotation.
        Initialize();
        base.Play();
    }
}
