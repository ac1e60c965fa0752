/*
 * Moves a mob on a curve in the x-z plane, built by averaging sine terms whose frequency and phase
 * come from xParams and yParams; the y result is used as z. The curve grows from the origin to
 * full size over timeUntilCenter.
 */
using UnityEngine;

public class FourierMovement : MonoBehaviour, IMobMovement
{
    public float width;
    public float height;
    public float speed;
    [SerializeField]
    private float timeUntilCenter;
    public Vector2 centerDisplacement;
    
    public Vector2[] xParams;
    public Vector2[] yParams;

    public bool useZLimint = true;

    public Vector3 Path(float time)
    {
        // This weight is 1 at time zero, falls to 0 at timeUntilCenter and stays there. With
        // timeUntilCenter 2 and time 1, the curve is drawn at half size.
        float weightOnCenter = Mathf.Clamp01((timeUntilCenter - time) / timeUntilCenter);

        float x = 0;
        float y = 0;

        foreach (var param in xParams)
        {
            // Dividing by the term count keeps the sum between -1 and 1, so the later scaling
            // spans width and height.
            x += Mathf.Sin(time * speed * param.x + param.y) / xParams.Length;
        }

        foreach (var param in yParams)
        {
            y += Mathf.Sin(time * speed * param.x + param.y) / yParams.Length;
        }

        x = (x * width / 2 + centerDisplacement.x) * (1 - weightOnCenter);
        y = (y * height / 2 + centerDisplacement.y) * (1 - weightOnCenter);

        return new Vector3(x, 0, y);
    }

    public bool IsKilledHere(Vector3 position)
    {
        // With useZLimint off, this movement never reports a kill.
        return useZLimint ? position.z < 0 : false;
    }
}
