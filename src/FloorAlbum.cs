/*
 * Describes a grid of floor tiles and maps a column and row to a tile's local position, centred
 * across the columns.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FloorAlbum : MonoBehaviour
{
    [SerializeField] int columns = 1;
	[SerializeField] int rows = 1;
	[SerializeField] float tileWidth = 4;
	[SerializeField] float tileHeight = 4;
	float tileThickness = 0.1f;

    [SerializeField] Vector2 offset;
    [SerializeField] GameObject tileObj;

    public bool Recalculate;

    public int width { get { return columns; } }
    public int height { get { return rows; } }
    public Vector2 tileSize { get { return new Vector2(tileWidth, tileHeight); } }

    public Vector3 GetTilePosition(int column, int row)
    {
        // Integer division centres the columns: with 5 columns and tileWidth 4, column 0 maps to
        // -2, giving x -8, with y at -0.05.
        Vector3 index = new Vector3(column - columns / 2, -0.5f, row);
        return new Vector3(tileWidth * index.x, tileThickness * index.y, tileHeight * index.z);
    }
}
