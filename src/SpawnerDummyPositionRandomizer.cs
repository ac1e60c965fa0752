/*
 * Shifts a spawned object by a random x/z offset. It can then clamp the object to the bounds of
 * the Floor in its parent Area and snap it to that floor's tile grid.
 */
using UnityEngine;

public class SpawnerDummyPositionRandomizer : MonoBehaviour, ISpawnerDummyModifier
{
    [SerializeField]
    private Vector2 xMinMax;
    [SerializeField]
    private Vector2 zMinMax;
    [SerializeField]
    private bool limitByFloor;
    [SerializeField]
    private bool respectTiles;


    public void ApplyModification(GameObject spawnedObject)
    {
        Floor floor = null;
        if (limitByFloor || respectTiles)
        {
            // The floor is looked up only when one of the options needs it. It expects a parent
            // Area with a Floor child.
            floor = GetComponentInParent<Area>().GetComponentInChildren<Floor>();
        }
        // Example: xMinMax (-2, 2) and zMinMax (0, 1) move the object up to 2 units sideways and
        // up to 1 unit forward. y never changes.
        Vector3 randomOffset = Vector3.right * Random.Range(xMinMax.x, xMinMax.y) + Vector3.forward * Random.Range(zMinMax.x, zMinMax.y);

        spawnedObject.transform.position += randomOffset;

        if (limitByFloor)
        {
            Vector3 finalPosition = spawnedObject.transform.position;
            // Tile positions are local to the floor, so the floor's world position is added. The
            // clamp runs between the first and last tile positions.
            Vector3 firstTilePosition = floor.GetTilePosition(0, 0) + floor.transform.position;
            Vector3 lastTilePosition = floor.GetTilePosition(floor.width - 1, floor.height - 1) + floor.transform.position;
            finalPosition.x = Mathf.Clamp(finalPosition.x, firstTilePosition.x, lastTilePosition.x);
            finalPosition.z = Mathf.Clamp(finalPosition.z, firstTilePosition.z, lastTilePosition.z);

            spawnedObject.transform.position = finalPosition;
        }

        if (respectTiles)
        {
            // Snaps to the nearest multiple of the tile size counted from the world origin, so x
            // 3.4 with a tile width of 2 becomes 4. tileSize.y is the step used for z.
            float finalX = Mathf.Round(spawnedObject.transform.position.x / floor.tileSize.x) * floor.tileSize.x;
            float finalY = spawnedObject.transform.position.y;
            float finalZ = Mathf.Round(spawnedObject.transform.position.z / floor.tileSize.y) * floor.tileSize.y;

            spawnedObject.transform.position = new Vector3(finalX, finalY, finalZ);
        }
    }
}
