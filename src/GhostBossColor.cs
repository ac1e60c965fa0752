/*
 * Tints a boss's shared sprite material according to the boss count the level reports for its
 * type, either by picking from a color list or by rotating the hue. This runs on both first start
 * and pool reuse.
 */
using UnityEngine;
using TaldeDex;

[RequireComponent(typeof(SpriteRenderer))]
public class GhostBossColor : MonoBehaviour, IPoolable
{
    /// <summary>
    /// Shared across instances; holds the last color chosen by any of them.
    /// </summary>
    private static Color bossColor = Color.white;

    [SerializeField]
    private bool useColors = true;
    [SerializeField]
    private Color[] colors;
    [SerializeField]
    private bool useHueShift;
    
    [GameDesignParam("MOBS", Help = "Hue shift of the color by spawn number.")]
    private static float hueShiftByBossNumber = 60f;

    public void PoolAwake(bool firstTime) { }

    void Start()
    {
        SetColor();
    }

    public void PoolStart(bool firstTime)
    {
        SetColor();
    }

    public void PoolOnDestroy(bool realDestroy) { }

    private void SetColor()
    {
        int spawnNumber = Singleton<LevelInfo>.GetInstance().GetBossNumberByType();
        // sharedMaterial is Unity's shared material, so these writes affect every renderer that
        // uses it.
        Material m = GetComponent<SpriteRenderer>().sharedMaterial;
        // Defaults are written first so a disabled option leaves no tint from an earlier call.
        m.SetColor("_Color", Color.white);
        m.SetFloat("_HueShift", 0);

        if (useColors)
        {
            // The spawn number wraps around the list, so with three colors, spawn number 3 reuses
            // the first color.
            bossColor = colors[spawnNumber % colors.Length];
            m.SetColor("_Color", bossColor);
        }

        if (useHueShift)
        {
            float hue = spawnNumber * hueShiftByBossNumber;
            // Keeps the fractional part of hue over 360, wrapping it into 0 to 360. Spawn number 7
            // at 60 degrees gives 420, which is stored as 60.
            hue = (hue / 360 - Mathf.Floor(hue / 360)) * 360;
            m.SetFloat("_HueShift", hue);
        }

        GetComponent<SpriteRenderer>().sharedMaterial = m;
    }
}
