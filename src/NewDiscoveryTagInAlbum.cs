/*
 * Marks an album entry whose sticker group is still a new discovery with a tag and a particle
 * effect. Start takes the group from the inspector or from the sticker in a child
 * AlbumStickerSlot, and disables itself if none is found. If Discoveries reports the group as new,
 * it spawns the markers, and it then subscribes to the album's paste-completed event. Each
 * completed paste of a sticker from the same group re-checks the status and respawns the markers.
 * OnDestroy removes both markers and the subscription.
 */
using UnityEngine;

public class NewDiscoveryTagInAlbum : MonoBehaviour
{
    [SerializeField] private StickerGroup stickerGroup;
    [Space]
    [SerializeField] private GameObject newTagPrefab;
    [SerializeField] private GameObject particlePrefab;

    [SerializeField] private Vector3 offset = Vector3.zero;
    [SerializeField] private Vector3 particleOffset = Vector3.zero;
    [SerializeField] private float particleEmissionRadius = 8f;

    GameObject newTag;
    GameObject particles;
    SpriteRenderer artRenderer;

    void Start()
    {
        if (stickerGroup == null)
        {
            AlbumStickerSlot slot = GetComponentInChildren<AlbumStickerSlot>();
            if (slot != null && slot.GetSticker() != null && slot.GetSticker().group != null)
            {
                stickerGroup = slot.GetSticker().group;
            }
        }

        if (stickerGroup == null)
        {
            enabled = false;
            return;
        }

        artRenderer = GetComponentInChildren<SpriteRenderer>();

        bool isNew = Discoveries.Instance.IsNewDiscovery(stickerGroup.GetID());

        if(isNew)
        {
            SpawnTag();
            SpawnParticles();
        }

        // The subscription comes after the early return, so a disabled instance never listens, and
        // the removal in OnDestroy then does nothing.
        Album.onPasteFlowCompleted += OnPasteStickerFlowCompleted;
    }

    void OnDestroy()
    {
        DestroyTag();
        DestroyParticles();

        Album.onPasteFlowCompleted -= OnPasteStickerFlowCompleted;
    }

    void SpawnTag()
    {
        // Any existing tag is removed first, so at most one exists.
        DestroyTag();

        newTag = Instantiate(newTagPrefab);
        newTag.transform.position = GetTagPosition();
        newTag.transform.rotation = transform.rotation;
        newTag.transform.SetParent(this.transform);
    }

    void DestroyTag()
    {
        // Equals(null) also catches a tag whose native object is already destroyed.
        if (newTag != null && !newTag.Equals(null))
        {
            newTag.transform.SetParent(null);
            Pool.Destroy(newTag);
        }
        newTag = null;
    }

    void SpawnParticles()
    {
        DestroyParticles();

        particles = Instantiate(particlePrefab);
        particles.transform.SetParent(this.transform);
        particles.transform.localPosition = particleOffset;
        ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();
        var shapeModule = particleSystem.shape;
        // The emission shape radius is set per instance from particleEmissionRadius.
        shapeModule.radius = particleEmissionRadius;
    }

    void DestroyParticles()
    {
        if (particles != null && !particles.Equals(null))
        {
            particles.transform.SetParent(null);
            Pool.Destroy(particles);
        }
        particles = null;
    }

    Vector3 GetTagPosition()
    {
        Vector3 tagPoint = transform.position;

        if (artRenderer != null)
        {
            Bounds b = artRenderer.bounds;
            tagPoint = b.center;
            // Places the tag a third of the sprite size right of and above its centre: a sprite
            // centred at (0, 0) with size (6, 3) gives (2, 1), and then offset is added.
            tagPoint.x += b.size.x / 3f;
            tagPoint.y += b.size.y / 3f;
        }

        return tagPoint + offset;
    }

    void OnPasteStickerFlowCompleted(Sticker sticker)
    {
        if (sticker != null
        && sticker.group != null
        && sticker.group == stickerGroup)
        {
            bool isNew = Discoveries.Instance.IsNewDiscovery(stickerGroup.GetID());
            if (isNew) SpawnTag();
            if (isNew) SpawnParticles();
        }
    }

    void OnDrawGizmosSelected()
    {
        // Looked up here because Start doesn't run in the editor, so the gizmo shows where the tag
        // would go.
        artRenderer = GetComponentInChildren<SpriteRenderer>();
        Vector3 tagPoint = GetTagPosition();

        Gizmos.color = Color.red;
        Gizmos.DrawCube(tagPoint, new Vector3(3f, 1f, 1f) * 3f);
    }
}
