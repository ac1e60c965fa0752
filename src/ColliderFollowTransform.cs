/*
 * Keeps a BoxCollider's center at a fixed world offset from followTarget, even when this transform
 * doesn't move with it. Start picks the collider and offset, and LateUpdate rewrites the center
 * every frame.
 */
using UnityEngine;

public class ColliderFollowTransform : MonoBehaviour {
    [SerializeField]
    Transform followTarget;
    [SerializeField]
    bool useCustomOffset;
    [SerializeField]
    Vector3 customOffset;
    [SerializeField]
    BoxCollider customCollider;

    Vector3 offset;
    BoxCollider targetCollider;

    void Start()
    {
        if(customCollider != null)
        {
            targetCollider = customCollider;
        }
        else
        {
            targetCollider = GetComponent<BoxCollider>();
        }
        if(useCustomOffset)
        {
            offset = customOffset;
        }
        else
        {
            // The default offset is the current gap between the collider center and the target: on
            // x, position 0, center 1 and target 3 give -2.
            offset = transform.position + targetCollider.center - followTarget.position;
        }
    }

	void LateUpdate () {
        targetCollider.center = followTarget.position + offset - transform.position;
	}
}
