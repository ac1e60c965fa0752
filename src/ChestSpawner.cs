/*
 * Places a chest marker relative to a corner, edge or center tile of its area's floor. When taken
 * from the pool, it swaps itself for the chest prefab that matches the current level's boss. In
 * the editor, OnDrawGizmos snaps the marker to a 4-unit grid and records its offset from the
 * chosen anchor tile. At runtime, Start rebuilds the position from that anchor and offset, so the
 * chest follows the anchor if the floor's size or position changes.
 */
using UnityEngine;

public class ChestSpawner : MonoBehaviour, IPoolable
{
    [SerializeField]
    private GameObject ghoulChestPrefab;
    [SerializeField]
    private GameObject galaxyChestPrefab;
    [SerializeField]
    private GameObject blobChestPrefab;
    [SerializeField]
    private GameObject bearChestPrefab;

	[SerializeField]
	private Anchor anchor;

	/// <summary>
	/// Offset from the anchor tile plus the floor's local position; OnDrawGizmos writes it and
	/// Start reads it.
	/// </summary>
	[SerializeField]
	private Vector3 displacement;

	[SerializeField]
	private bool snap = true;

	private Vector3 anchorPosition;

	GameObject spawn;

	void OnDrawGizmos()
	{
		if(snap)
		{
			// Rounds each axis to the nearest multiple of 4, e.g. x 5.1 becomes 4 and x 6.2
			// becomes 8.
			transform.position = new Vector3(Mathf.Round(transform.position.x / 4) * 4, Mathf.Round(transform.position.y / 4) * 4, Mathf.Round(transform.position.z / 4) * 4);
		}

		Area area = GetComponentInParent<Area>();
		if(area)
		{
			Floor floor = area.GetComponentInChildren<Floor>();
			anchorPosition = GetAnchorPos(floor);
			// Inverse of the formula in Start, so the saved offset reproduces the current
			// position.
			displacement = transform.localPosition - anchorPosition - floor.transform.localPosition;
		}

		Gizmos.color = Color.gray;
		Gizmos.DrawCube(transform.position + Vector3.up * 2, new Vector3(3, 4, 3));
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube(transform.position + Vector3.up * 2.5f, new Vector3(4, 5, 4));
	}

	void Start()
	{
		Floor floor = GetComponentInParent<Area>().GetComponentInChildren<Floor>();
		anchorPosition = GetAnchorPos(floor);
		transform.localPosition = anchorPosition + displacement + floor.transform.localPosition;
	}

	#region IPoolable

	public void PoolAwake(bool firstTime)
	{

	}

	public void PoolStart(bool firstTime)
	{
		var chest = this.GetChest();
        if (chest)
        {
            // Spawns the chest at the marker's pose under the marker's parent, then returns the
            // marker itself to the pool.
            spawn = Pool.Instantiate(chest, transform.position, transform.rotation);
			spawn.transform.SetParent(transform.parent);
		}

		Pool.Destroy(gameObject);
	}

	public void PoolOnDestroy(bool realDestroy)
	{

	}
    #endregion

    private GameObject GetChest()
    {
        switch (Singleton<LevelInfo>.GetInstance().GetBossName())
        {
            case "BOSS_GHOUL":
                return ghoulChestPrefab;
            case "BOSS_BLOB":
                return blobChestPrefab;
            case "BOSS_BEAR":
                return bearChestPrefab;
            case "BOSS_GALAXY":
                return galaxyChestPrefab;
            // Unrecognized boss names fall back to the ghoul chest.
            default:
                return ghoulChestPrefab;
        }
    }

	/// <summary>
	/// Maps the anchor to a tile on the floor grid: with width 5 and height 4, TopMid gives column
	/// floor(4 * 0.5) = 2 and row 3. Center rows round down for CenterLeft and CenterMid but up for
	/// CenterRight, so height 5 gives row 2 versus row 3.
	/// </summary>
	private Vector3 GetAnchorPos(Floor floor)
	{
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

			default:
				return floor.GetTilePosition(0, 0);
		}
	}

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
}
