/*
 * Marks a spawn point inside an Area that keeps its offset from an anchor tile of the area's
 * Floor. In the editor, OnDrawGizmos snaps the dummy to a 4-unit grid and stores its offset from
 * the anchor in displacement. Start later rebuilds the position from the anchor plus that offset.
 * PoolStart creates the prefab at the dummy, lets every ISpawnerDummyModifier adjust it, and
 * removes the dummy unless keepDummy is set.
 */
using UnityEngine;

public class SpawnerDummy : MonoBehaviour, IPoolable
{
    public enum Anchor
    {
        TopLeft,
        TopMid,
        TopRight,
        CenterLeft,
        CenterMid,
        CenterRight,
        BotLeft,
        BotMid,
        BotRight
    }

    [SerializeField]
    private GameObject prefab = null;
    [SerializeField]
    private Anchor anchor = Anchor.TopLeft;
    [SerializeField]
    private bool snap = true;
    [SerializeField]
    private Vector3 displacement = Vector3.zero;
    [SerializeField]
    private bool keepDummy = false;

    private Vector3 anchorPosition;
    private GameObject spawn;

    private void OnDrawGizmos()
    {
        if (snap)
        {
            // Rounds each axis to the nearest multiple of 4, e.g. x = 5.9 becomes 4 and x = 6.1
            // becomes 8.
            transform.position = new Vector3
            (
                Mathf.Round(transform.position.x / 4.0f) * 4.0f,
                Mathf.Round(transform.position.y / 4.0f) * 4.0f,
                Mathf.Round(transform.position.z / 4.0f) * 4.0f
            );
        }
        Area area = GetComponentInParent<Area>();
        if (area)
        {
            Floor floor = area.GetComponentInChildren<Floor>();
            anchorPosition = GetAnchorPos(floor);

            // Stored so that Start can invert it: anchor plus displacement plus the floor's local
            // position gives back this local position.
            displacement = transform.localPosition - anchorPosition - floor.transform.localPosition;
        }

        Gizmos.color = Color.gray;
        Gizmos.DrawCube(transform.position + Vector3.up * 2.0f, new Vector3(3.0f, 4.0f, 3.0f));
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube(transform.position + Vector3.up * 2.5f, new Vector3(4.0f, 5.0f, 4.0f));
    }

    private void Start()
    {
        // Start assumes an Area parent with a Floor child and has no fallback.
        Floor floor = GetComponentInParent<Area>().GetComponentInChildren<Floor>();
        anchorPosition = GetAnchorPos(floor);

        transform.localPosition = anchorPosition + displacement + floor.transform.localPosition;
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolStart(bool firstTime)
    {
        if (prefab)
        {
            spawn = Pool.Instantiate(prefab, transform.position, transform.rotation);
            spawn.transform.SetParent(transform.parent);

            var modifiers = GetComponents<ISpawnerDummyModifier>();
            foreach (var modifier in modifiers)
            {
                modifier.ApplyModification(spawn);
            }
        }

        // Without keepDummy, the dummy is removed right after spawning and the spawned object
        // stays. With it, PoolOnDestroy takes the spawned object down with the dummy.
        if (!keepDummy) {
            Pool.Destroy(gameObject);
        }
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        if (keepDummy) {
            Pool.WeakDestroy(spawn);
        }
    }

    private Vector3 GetAnchorPos(Floor floor)
    {
        // Mid and centre indices round differently per case. With width 5 and height 7, TopMid
        // uses column 2 and CenterMid uses (2, 3), while CenterRight uses row 4 and CenterLeft
        // uses row 3.
        switch (anchor)
        {
            case Anchor.TopLeft:
                return floor.GetTilePosition(0, floor.height - 1);
            case Anchor.TopMid:
                return floor.GetTilePosition(Mathf.FloorToInt((floor.width - 1) * 0.5f), floor.height - 1);
            case Anchor.TopRight:
                return floor.GetTilePosition(floor.width - 1, floor.height - 1);
            case Anchor.CenterLeft:
                return floor.GetTilePosition(0, Mathf.FloorToInt(floor.height * 0.5f));
            case Anchor.CenterMid:
                return floor.GetTilePosition(Mathf.FloorToInt(floor.width * 0.5f), Mathf.FloorToInt(floor.height * 0.5f));
            case Anchor.CenterRight:
                return floor.GetTilePosition(floor.width - 1, Mathf.CeilToInt(floor.height * 0.5f));
            case Anchor.BotLeft:
                return floor.GetTilePosition(0, 0);
            case Anchor.BotMid:
                return floor.GetTilePosition(Mathf.FloorToInt(floor.width * 0.5f), 0);
            case Anchor.BotRight:
                return floor.GetTilePosition(floor.width - 1, 0);
        }
        return floor.GetTilePosition(0, 0);
    }
}
