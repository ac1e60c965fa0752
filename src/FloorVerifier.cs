/*
 * Each frame, kills the object through its killable component once it is no longer over a playable
 * floor, unless killWhenOffFloor is off.
 */
using UnityEngine;

[RequireComponent(typeof(IKillable))]
public class FloorVerifier : MonoBehaviour
{
    private Floor currentFloor;
    private LevelInfo levelInfo;

    [SerializeField]
    private bool killWhenOffFloor = true;

    void Start()
    {
        levelInfo = Singleton<LevelInfo>.GetInstance();
    }

    void Update()
    {
        if (killWhenOffFloor && !IsOnFloor())
        {
            GetComponent<IKillable>().Kill(false);
        }
    }

    public bool IsOnFloor()
    {
        // The cached floor is tried first. The level is queried again only when the position
        // leaves that floor's playable area, and a null answer means the object is off every
        // floor.
        if (currentFloor)
        {
            if (currentFloor.CalculatePlayableArea().Contains(transform.position))
            {
                return true;
            }
        }

        currentFloor = levelInfo.GetPlayableFloor(transform.position);
        return currentFloor != null;
    }
}
