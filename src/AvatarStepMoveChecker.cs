/*
 * Validates a fixed-distance step before it starts by shortening the requested translation.
 * Obstacles are handled first: the move is cut to the nearest Impenetrable on the obstacles layer
 * and backed off by one 4-unit step, or bent by the target floor's redirector. The result is then
 * walked back 4 units at a time until it lands on a floor rect that does not cross into or out of
 * a closed floor, again applying redirections. A final raycast cancels any redirected move that
 * passes an obstacle.
 */
using UnityEngine;

public class AvatarStepMoveChecker : MonoBehaviour, IMoveChecker {

	private LevelInfo levelInfo;

	static int obstaclesLayer = 0;
	static bool initializedObstaclesLayerLayer = false;
    private const float DISTANCE_REDUCTION = 4f;

    private void Awake() {
		if (!initializedObstaclesLayerLayer) {
			// Resolves the layer index by name so raycasts can mask with 1 << obstaclesLayer.
			obstaclesLayer = LayerMask.NameToLayer("Obstacles");
		}
		levelInfo = Singleton< LevelInfo >.GetInstance();
	}

    public Vector3 ValidMove(Vector3 origin, Vector3 translation)
    {
        // Order matters: the area pass works on the translation already shortened by the obstacle
        // pass.
        translation = ValidMoveObstacles(origin, translation);
        translation = ValidMoveAreas(origin, translation);
        return translation;
    }


    #region Valid Positioning
    /// <summary>
    /// Validates the move area.
    /// </summary>
    /// <returns>A valid translation to keep the object over a Floor</returns>
    private Vector3 ValidMoveAreas(Vector3 origin, Vector3 translation)
    {
        Floor firstFloor = levelInfo.GetPlayableFloor(origin);
        Vector3 movementDirection = translation.normalized;
        Vector3 redirection = Vector3.zero;
        bool foundRedir = false;

        // Each pass either shortens by 4 units along the original direction, adds a redirection,
        // or breaks once the target is on an open floor rect; an 8-unit move with no floor at
        // either 8 or 4 units ends at zero.
        while (translation != Vector3.zero)
        {
            Floor targetFloor;
            Rect targetRect;
            levelInfo.GetPlayableFloorRect(origin + translation, out targetFloor, out targetRect);
            redirection = targetFloor != null && targetFloor.redirector != null ?
                targetFloor.redirector.GetRedirection(origin, origin + translation) :
                    Vector3.zero;

            foundRedir |= redirection != Vector3.zero;

            // A zero-size rect means no floor at the target; moving between different floors is
            // rejected when either of them is closed.
            if (targetRect.size == Vector2.zero || ((firstFloor != targetFloor) && (firstFloor.isClosed || targetFloor.isClosed)))
            {
                if (DISTANCE_REDUCTION < translation.magnitude)
                {
                    translation = translation - ((movementDirection) * DISTANCE_REDUCTION);
                }
                else
                {
                    translation = Vector3.zero;
                }
            }
            else if (redirection != Vector3.zero)
            {
                translation += redirection;
            }
            else
            {
                break; //Left Floor (IPs)
            }

        }

        // Any redirection applied in the loop sends the final path through an obstacle raycast,
        // and a hit cancels the whole move.
        if (foundRedir)
        {
            Ray newRay = new Ray(origin, translation);
            if (Physics.Raycast(newRay, translation.magnitude, 1 << obstaclesLayer))
            {
                translation = Vector3.zero;
            }
        }

        return translation;
    }

    /// <summary>
    /// Validates the obstacles on move.
    /// </summary>
    /// <returns></returns>
    private Vector3 ValidMoveObstacles(Vector3 origin, Vector3 translation)
    {
        // Draws the requested path in red for half a second in the Scene view.
        Debug.DrawLine(origin, origin + translation, Color.red, .5f);

        Floor targetFloor;
        Rect targetRect;

        Vector3 movementDirection = translation.normalized;
        Impenetrable nearImpenetrable = null;
        float distanceImps = 0;
        CheckClosestImpenetrable(origin, translation, out nearImpenetrable, out distanceImps);

        if (nearImpenetrable != null)
        {
            // Distance is measured to the obstacle's transform position, not the hit point, so the
            // move is first clamped to the obstacle's center.
            translation = movementDirection * distanceImps;
            levelInfo.GetPlayableFloorRect(origin + translation, out targetFloor, out targetRect);
            Vector3 redirection = targetFloor != null && targetFloor.redirector != null ?
                targetFloor.redirector.GetRedirection(origin, origin + translation) :
                    Vector3.zero;

            if (redirection == Vector3.zero)
            {
                // Right after the clamp the magnitude equals distanceImps, so this branch runs
                // whenever there is no redirection: an obstacle 8 units away leaves a 4-unit move,
                // and one 4 units away leaves none.
                if (translation.magnitude >= distanceImps || Mathf.Approximately(translation.magnitude, distanceImps))
                {
                    if (DISTANCE_REDUCTION < translation.magnitude)
                    {
                        translation = translation - ((movementDirection) * DISTANCE_REDUCTION);
                    }
                    else
                    {
                        translation = Vector3.zero;
                    }
                }

            }
            else
            {
                // With a redirection, the move goes to the obstacle center and then along the
                // redirection, without the 4-unit back-off.
                translation = movementDirection * distanceImps;
                translation += redirection;
            }
        }


        return translation;
    }

    /// <summary>
    /// Check closest possible collision on curreint movement translation.
    /// </summary>
    /// <returns>The impenetrable found on movement.</returns>
    private void CheckClosestImpenetrable(Vector3 origin, Vector3 translation, out Impenetrable nearImpenetrable, out float lastDistance)
    {
        Ray testPath = new Ray(origin, translation);
        // Hits are limited to the obstacles layer and to the translation's length.
        RaycastHit[] hits = Physics.RaycastAll(testPath, translation.magnitude, 1 << obstaclesLayer);
        Collider own = GetComponent<Collider>();
        nearImpenetrable = null;
        lastDistance = 0;
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider == own)
            {
                continue;
            }
            Impenetrable collided = hit.collider.GetComponent<Impenetrable>();
            if (collided != null)
            {
                // Outputs null and 0 when no Impenetrable is hit; among several, the one whose
                // transform is nearest the origin wins.
                float distance = Vector3.Distance(collided.transform.position, origin);
                if (nearImpenetrable == null || lastDistance > distance)
                {
                    lastDistance = distance;
                    nearImpenetrable = collided;
                }
            }
        }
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
