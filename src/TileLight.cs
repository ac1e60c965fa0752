/*
 * Switches a sprite's alpha fully on or off to show a tile light, starting off once Start has
 * found the renderer.
 */
using UnityEngine;

public class TileLight : MonoBehaviour {

    private SpriteRenderer lightRenderer;
    private float intensity = 0f;

	// Use this for initialization
	void Start () {
        lightRenderer = GetComponent<SpriteRenderer>();
        LightDown();
	}

    public void LightUp()
    {
        intensity = 1.0f;
        SetAlpha(intensity);
    }

    public void LightDown()
    {
        intensity = 0f;
        SetAlpha(intensity);
    }

    private void SetAlpha(float alpha)
    {
        // Before Start the renderer is unset, so only the intensity field changes.
        if (lightRenderer == null)
        {
            return;
        }

        Color color = lightRenderer.color;
        color.a = alpha;
        lightRenderer.color = color;
    }
}
