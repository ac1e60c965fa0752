/*
 * Accepts or rejects a whole step instead of shortening it, and a rejected step returns zero. The
 * straight translation is tried first with floor redirectors applied. If it fails, two sidesteps
 * of 4 units across the move direction are tried, and floors with a redirector are refused for
 * them. A candidate passes when its target has a playable floor, any redirection leads again to a
 * valid floor, and no Impenetrable on the obstacles layer lies on the straight path from the
 * origin.
 */
using UnityEngine;

/// <summary>
/// Second Step-Move Validator that considers corners as possible tiles.
/// </summary>
public class AvatarStepMoveCheckerV2 : MonoBehaviour, IMoveChecker
{

    private LevelInfo levelInfo;

    static int obstaclesLayer = 0;
    static bool initializedObstaclesLayerLayer = false;
    private const float DISTANCE_REDUCTION = 4f;
    private Collider ownCollider;

    private void Awake()
    {
        if (!initializedObstaclesLayerLayer)
        {
            obstaclesLayer = LayerMask.NameToLayer("Obstacles");
        }
        levelInfo = Singleton<LevelInfo>.GetInstance();
        // Cached so raycasts along the path can skip the avatar's own collider.
        ownCollider = GetComponent<Collider>();
    }

    public Vector3 ValidMove(Vector3 origin, Vector3 translation)
    {
        if (ValidArea(origin, ref translation))
        {
            return translation;
        }
        return Vector3.zero;
    }


    #region Valid Positioning

    private bool ValidArea(Vector3 origin, ref Vector3 translation)
    {
        // A zero step needs no checks and is accepted as is.
        if (translation == Vector3.zero)
        {
            return true;
        }

        Vector3 alternative = translation;

        if (ValidFloor(origin, ref alternative, true))
        {
            translation = alternative;
            return true;
        }

        // Mostly horizontal moves (ties included) try forward, then back: a move of (4,0,0) is
        // tried as (4,0,4), then (4,0,-4).
        if (Mathf.Abs(translation.x) >= Mathf.Abs(translation.z))
        {
            alternative = translation + (Vector3.forward * 4);
            if (ValidFloor(origin, ref alternative, false))
            {
                translation = alternative;
                return true;
            }
            alternative = translation + (Vector3.back * 4);
            if (ValidFloor(origin, ref alternative, false))
            {
                translation = alternative;
                return true;
            }
        }
        else
        {
            // Mathf.Sign returns 1 for zero, so direction is -1 for origin.x >= 0 and the first
            // sidestep goes toward negative x: (0,0,4) from x = 10 tries (-4,0,4), then (4,0,4).
            float direction = Mathf.Sign(origin.x) * -1;
            alternative = translation + (Vector3.right * direction * 4);
            if (ValidFloor(origin, ref alternative, false))
            {
                translation = alternative;
                return true;
            }

            alternative = translation + (Vector3.left * direction * 4);
            if (ValidFloor(origin, ref alternative, false))
            {
                translation = alternative;
                return true;
            }
        }

        return false;
    }


    private bool ValidFloor(Vector3 origin, ref Vector3 translation, bool useRedirector)
    {
        // The ref translation is only changed when the candidate passes, so a failed attempt
        // leaves the caller's vector intact for the next alternative.
        Floor targetFloor = levelInfo.GetPlayableFloor(origin + translation);
        if (targetFloor != null)
        {
            return ValidRedirectors(origin, ref translation, targetFloor, useRedirector);
        }
        return false;
    }

    private bool ValidRedirectors(Vector3 origin, ref Vector3 translation, Floor targetFloor, bool useRedirector)
    {
        if( targetFloor == null )
        {
            targetFloor = levelInfo.GetPlayableFloor(origin + translation);
        }

        Vector3 alternative = translation;

        if (targetFloor.redirector != null)
        {
            // Sidestep candidates pass useRedirector false, so any floor with a redirector rejects
            // them even if its redirection would be zero.
            if (!useRedirector)
            {
                return false;
            }
            Vector3 redirection = targetFloor.redirector.GetRedirection(origin, origin + alternative);
            if(redirection != Vector3.zero)
            {
                alternative = alternative + redirection;
                // The redirected target is validated recursively with the same flag, so chained
                // redirectors are followed until one yields zero or the floor check fails.
                if(ValidFloor(origin, ref alternative, useRedirector))
                {
                    translation = alternative;
                    return true;
                }
                return false;
            }
        }

        return ValidObstacles(origin, ref translation);
    }

    /// <summary>
    /// Validates the obstacles on move.
    /// </summary>
    /// <returns></returns>
    private bool ValidObstacles(Vector3 origin, ref Vector3 translation)
    {
        Ray testPath = new Ray(origin, translation);
        // Unlike the first step checker, any Impenetrable hit rejects the move outright rather
        // than shortening it.
        RaycastHit[] hits = Physics.RaycastAll(testPath, translation.magnitude, 1 << obstaclesLayer);
        foreach (RaycastHit hit in hits)
        {
            if(hit.collider == ownCollider)
            {
                continue;
            }
            Impenetrable collided = hit.collider.GetComponent<Impenetrable>();
            if (collided != null)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    public void OnObstacleHit(GameObject obstacle)
    {

    }

    public bool IsInvulnerableOnMove()
    {
        return false;
    }
}
