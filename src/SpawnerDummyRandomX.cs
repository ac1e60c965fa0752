/*
 * Works like SpawnerDummy except that the spawned prefab is shifted by a random x offset. In the
 * editor the dummy snaps to a 4-unit grid and records its offset from an anchor tile of the parent
 * Area's Floor. Start restores the position from that anchor, so the dummy follows floor size
 * changes. PoolStart creates the prefab near the dummy, applies every ISpawnerDummyModifier, and
 * removes the dummy unless keepDummy is set.
 */
using UnityEngine;

public class SpawnerDummyRandomX : MonoBehaviour, IPoolable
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
            // Rounds each axis to the nearest multiple of 4, e.g. z = 13 becomes 12 and z = 15
            // becomes 16.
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

            // Recomputed on every gizmo draw while the dummy sits under an Area. Start relies on
            // this saved value.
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
        Floor floor = GetComponentInParent<Area>().GetComponentInChildren<Floor>();
        anchorPosition = GetAnchorPos(floor);

        // Needs an Area parent with a Floor child, like the editor path, but without its null
        // check.
        transform.localPosition = anchorPosition + displacement + floor.transform.localPosition;
    }

    public void PoolAwake(bool firstTime)
    {
    }

    public void PoolStart(bool firstTime)
    {
        if (prefab)
        {
            // A new world-space x offset between -10 and 10 is drawn on every PoolStart, up to 2.5
            // grid steps of 4 either side. The dummy's own position is left unchanged.
            float randomOffset = Random.Range(-10f, 10f);
            spawn = Pool.Instantiate(prefab, transform.position + new Vector3(randomOffset,0,0), transform.rotation);
            spawn.transform.SetParent(transform.parent);

            var modifiers = GetComponents<ISpawnerDummyModifier>();
            foreach (var modifier in modifiers)
            {
                modifier.ApplyModification(spawn);
            }
        }

        // Removing the dummy here leaves the spawned object alive. keepDummy instead ties its
        // removal to the dummy's PoolOnDestroy.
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
        // With width 6 and height 4, TopMid picks column 2 but CenterMid and BotMid pick column 3.
        // CenterLeft uses row 2 and CenterRight uses row 2 as well.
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
