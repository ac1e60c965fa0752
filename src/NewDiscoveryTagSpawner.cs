/*
 * Shows a tag on a pooled object while its sticker group is a new discovery, and removes it once
 * the group no longer is. Start spawns the tag if needed and subscribes to player death and end
 * ball kill, the moments at which CheckDisableTag re-checks the status. Unity runs Start and
 * OnDestroy only once per component, so the IPoolable hooks call them again on pooled reuse and on
 * return to the pool.
 */
using UnityEngine;

public class NewDiscoveryTagSpawner : MonoBehaviour, IPoolable
{
    [SerializeField] private GameObject newTagPrefab;
    [SerializeField] private StickerGroup stickerGroup;

    [SerializeField] private Vector3 offset = Vector3.zero;

    GameObject newTag;
    SpriteRenderer artRenderer;

    void Start()
    {
        bool isNew = Discoveries.Instance.IsNewDiscovery(stickerGroup.GetID());

        if (!isNew)
        {
            enabled = false;
            return;
        }

        artRenderer = GetComponentInChildren<SpriteRenderer>();

        SpawnTag();

        EventDispatcher.onPlayerDie += CheckDisableTag;
        EventDispatcher.onEndBallKilled += CheckDisableTag;
    }

    void OnDestroy()
    {
        DestroyTag();

        EventDispatcher.onPlayerDie -= CheckDisableTag;
        EventDispatcher.onEndBallKilled -= CheckDisableTag;
    }

    void Update()
    {
        if (newTag != null)
        {
            // The tag is spawned at this object's position and then moved to its art-based point
            // every frame.
            newTag.transform.position = GetTagPosition();
        }
    }

    void CheckDisableTag()
    {
        bool isNew = Discoveries.Instance.IsNewDiscovery(stickerGroup.GetID());

        if(!isNew)
        {
            DestroyTag();

            // Unsubscribes once the group is no longer new, so later events do nothing.
            EventDispatcher.onPlayerDie -= CheckDisableTag;
            EventDispatcher.onEndBallKilled -= CheckDisableTag;

            enabled = false;
        }
    }

    void SpawnTag()
    {
        DestroyTag();

        newTag = Instantiate(newTagPrefab);
        newTag.transform.position = transform.position;
        newTag.transform.rotation = transform.rotation;
        newTag.transform.SetParent(this.transform);
    }

    void DestroyTag()
    {
        if (newTag != null && !newTag.Equals(null))
        {
            newTag.transform.SetParent(null);
            Pool.Destroy(newTag);
        }
        newTag = null;
    }

    #region IPoolable implementation

    void IPoolable.PoolAwake(bool firstTime) {}

    void IPoolable.PoolStart(bool firstTime)
    {
        // Only reuses re-run Start; the first start is left to Unity's own Start call.
        if (!firstTime)
        {
            Start();
        }
    }

    void IPoolable.PoolOnDestroy(bool realDestroy)
    {
        // A real destroy is skipped here because Unity calls OnDestroy itself then.
        if (!realDestroy)
        {
            OnDestroy();
        }
    }

    #endregion

    Vector3 GetTagPosition()
    {
        Vector3 tagPoint = transform.position;

        if (artRenderer != null)
        {
            Bounds b = artRenderer.bounds;
            tagPoint = b.center;
            tagPoint.x += b.size.x / 3f;
            tagPoint.y += b.size.y / 3f;
        }

        return tagPoint + offset;
    }

    void OnDrawGizmosSelected()
    {
        artRenderer = GetComponentInChildren<SpriteRenderer>();
        Vector3 tagPoint = GetTagPosition();

        Gizmos.color = Color.red;
        Gizmos.DrawCube(tagPoint, new Vector3(3f, 1f, 1f) * 3f);
    }
}
