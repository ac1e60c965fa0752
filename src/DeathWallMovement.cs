/*
 * Moves a wall along a fixed direction at 5 units per second. A time value drives it, running
 * forward in play and backward during rewinds. Each frame it writes the wall's z to the _Wall
 * property of the tile materials. Replay places the wall relative to the initial floor and caps
 * its z short of the last floor. Rewind end puts it back at its start, and game over destroys it.
 * Restart does both.
 */
using UnityEngine;

public class DeathWallMovement : MonoBehaviour
{
    const float moveSpeed = 5f;
    const float startingDelay = 10f;

    public Vector3 direction;
    public Vector3 startPosition;

    public Material[] tileMaterials;

    LevelInfo levelInfo;

    Vector3 displacement;

    float t = 0f, maxZ;

    // Use this for initialization
    void Start()
    {
        // The start sits 10 seconds of travel behind the floor: 10 x 5 = 50 units back.
        displacement = Vector3.back * startingDelay * moveSpeed;
        transform.position = displacement;

        levelInfo = Singleton<LevelInfo>.GetInstance();
        startPosition = transform.position;
        direction.Normalize();
        EventDispatcher.onStartReplay += StartReplay;
        EventDispatcher.onEndRewind += EndRewind;
        EventDispatcher.onRestart += EndRewind;
        EventDispatcher.onGameOver += GameOver; ;
        EventDispatcher.onRestart += GameOver; ;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (Material m in tileMaterials)
        {
            m.SetFloat("_Wall", transform.position.z);
        }

        if (!Rewinder.isRewinding)
        {
            t += Time.deltaTime;
        }
        else
        {
            t -= Time.deltaTime;
        }
        // Clamping keeps a long rewind from carrying the wall behind its start position.
        t = Mathf.Clamp(t, 0, Mathf.Infinity);
        Vector3 pos = Path(t);
        if (pos.z > maxZ)
        {
            // Example: a last floor at z 100 with 4-unit tiles gives maxZ 92, so the wall stops
            // there.
            pos.z = maxZ;
        }
        transform.position = pos;
    }

    public Vector3 Path(float time)
    {
        float current = time * moveSpeed;
        return startPosition + current * direction;
    }

    void OnDestroy()
    {
        foreach (Material m in tileMaterials)
        {
            m.SetFloat("_Wall", -50f);
        }
        EventDispatcher.onStartReplay -= StartReplay;
        EventDispatcher.onRestart -= EndRewind;
        EventDispatcher.onEndRewind -= EndRewind;
        EventDispatcher.onGameOver -= GameOver; ;
        EventDispatcher.onRestart -= GameOver; ;
    }

    void StartReplay()
    {
        Floor floor = levelInfo.GetLastFloor();
        if (floor)
        {
            maxZ = floor.transform.position.z - floor.tileSize.y * 2;
        }
        else
        {
            maxZ = Mathf.Infinity;
        }
        startPosition = levelInfo.GetInitialFloor().transform.position + displacement;
        t = 0f;
        enabled = true;
    }

    void EndRewind()
    {
        transform.position = startPosition;
        t = 0f;
        enabled = false;
    }

    void GameOver()
    {
        Destroy(gameObject);
    }
}
