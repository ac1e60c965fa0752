using UnityEngine;

/// <summary>
/// Singleton class that will provide position (multiples values could be added in the future).
/// that's how I manging certain visibility, like in the FloatigLabels.
/// </summary>
public class AlbumScrollVertical : Singleton<AlbumScrollVertical>
{
    /// <summary>
    /// Read from the transform on every call. Nothing is cached.
    /// </summary>
    public float GetVerticalPosition()
    {
        return transform.position.y;
    }

}
