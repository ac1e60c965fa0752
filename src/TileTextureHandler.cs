/*
 * Broadcasts one shared color to every live tile: SetTileColor stores it and invokes a static
 * delegate that each instance joins in Start.
 */
using UnityEngine;

public class TileTextureHandler : MonoBehaviour {

    /// <summary>
    /// Starts as an empty action so SetTileColor can invoke it before any tile has subscribed.
    /// </summary>
    private static System.Action setColor = () => { };
    private static Color selectedColor;

    public static void SetTileColor(Color color)
    {
        selectedColor = color;
        setColor();
    }

    private SpriteRenderer spriteRenderer;

	// Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        RefreshColor();
        setColor += RefreshColor;
    }

    void OnDestroy()
    {
        setColor -= RefreshColor;
    }
	
    private void RefreshColor()
    {
        spriteRenderer.color = selectedColor;
    }
}
