/*
 * Tints the sprite with a random RGB color, each channel drawn between minColor and maxColor. This
 * happens once at Start and again each time the pool starts the object.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RandomSpriteColor : MonoBehaviour, IPoolable
{
    [SerializeField]
    private Vector3 minColor;
    [SerializeField]
    private Vector3 maxColor;

    private SpriteRenderer spriteRenderer;

    // Use this for initialization
    void Start ()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // x, y and z map to red, green and blue, and alpha stays 1. With min (0,0,0) and max
        // (1,0.5,0), red falls in 0–1, green in 0–0.5 and there is no blue.
        spriteRenderer.color = new Color(Random.Range(minColor.x, maxColor.x), Random.Range(minColor.y, maxColor.y), Random.Range(minColor.z, maxColor.z));
    }

    public void PoolStart(bool firstTime)
    {
        // Relies on Start having cached spriteRenderer before the first PoolStart.
        spriteRenderer.color = new Color(Random.Range(minColor.x, maxColor.x), Random.Range(minColor.y, maxColor.y), Random.Range(minColor.z, maxColor.z));
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }
}
