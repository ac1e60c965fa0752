using UnityEngine;
using TaldeDex;
public class Floor : MonoBehaviour, IPoolable
{
    /// <summary>
    /// Static params are processed once, before the type is first used.
    /// </summary>
    static Floor(){
        RemoteGameDesign.ProcessStaticParams(typeof(Floor));
    }

    #region swing_mechanics_beta

    public IFloorRedirector redirector { get; private set; }

    #endregion

	/// <summary>
	/// Returns the width of the floor (in suit Tiles)
	/// </summary>

	public int width{
        get { return columns; }
	}

	/// <summary>
	/// Returns the height of the floor (in suit Tiles)
	/// </summary>
	public int height{
        get { return rows; }
	}

	/// <summary>
	/// Returns the size of each tile unit in the floor
	/// </summary>
	public Vector2 tileSize{
        get { return new Vector2(tileWidth, tileHeight); }
	}

    void Awake(){
        redirector = GetComponent<IFloorRedirector>();
        // Tiles and collider are built once per instance, not again on pool reuse.
        CreateTiles();
        CreateCollider();
    }

    public void PoolAwake(bool firstTime)
    {
        // Clears the cache on pool reuse, so a static floor recomputes its area.
        cachedPlayableArea = new Rect();
    }

    public void PoolStart(bool firstTime)
    {
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    }

    void CreateCollider(){
        BoxCollider collider = gameObject.AddComponent<BoxCollider>();
        // Trigger covers all tiles. Example: 5 rows of height 4 gives depth 20 centred at z 8, so
        // z runs from -2 to 18, half a tile past the row centres 0 and 16.
        collider.size = new Vector3(width * tileWidth, 10, height * tileHeight);
        collider.center = new Vector3(0,5,(height-1) * tileHeight/2);
        collider.isTrigger = true;
    }

    void CreateTiles(){
        if(tileObj == null)
            return;
        for(int row = 0; row < rows; row++){
            for(int column = 0; column < columns; column++){
                CreateTile(column, row);
            }
        }
    }

    void CreateTile(int column, int row){
        GameObject tile   = Pool.Instantiate(tileObj);
        tile.transform.SetParent(transform);
        // All three axes scale by tileWidth.
        tile.transform.localScale = new Vector3(tileWidth,tileWidth,tileWidth);
        // offset shifts only the tile objects; GetTilePosition and GetTileCoord ignore it.
        tile.transform.localPosition = GetTilePosition(column, row) - new Vector3(offset.x * tileWidth,0,offset.y * tileHeight);
    }

    // Returns the bounds of the playable area as an abstract rect, with origin
    // in world coordinates.
    public Rect CalculatePlayableArea(){
        // An empty Rect marks "not computed", so an area equal to it is recomputed on every call.
        if(!isStatic || cachedPlayableArea == new Rect()){
            // Half a tile left of and below the centre of tile (0,0).
            Vector3 bottomLeft = transform.position + GetTilePosition(0, 0) - new Vector3(tileWidth / 2 , 0, tileHeight / 2);
            Vector2 size = (Vector2.right * (float)columns * tileWidth + Vector2.up * (float)rows * tileHeight);
            cachedPlayableArea = new Rect(new Vector2(bottomLeft.x, bottomLeft.z), size);
        }
        return cachedPlayableArea;
    }

    // Returns the position of a tile relative to this floor (local position)
    public Vector3 GetTilePosition(int column, int row){
        // Columns are centred with integer division. With 5 columns, 0..4 map to -2..2; with 4
        // columns, 0..3 map to -2..1. Tiles sit half their thickness below the floor.
        var size = new Vector3(column - (int)(columns / 2), -0.5f, row);
        return new Vector3(tileWidth * size.x, tileThickness * size.y, tileHeight * size.z);
    }

    // Returns somehow relative coordenates in the floor for a given absolute position.
    public Vector2 GetTileCoord(Vector3 position){
        // Inverse of GetTilePosition for a floor-local position. Example: columns 5, tileWidth 4,
        // x = -8 gives column 0. Mathf.Round sends halves to the even number.
        return new Vector2(Mathf.Round(position.x / tileWidth + columns / 2), Mathf.Round(position.z / tileHeight));
    }

    // Returns the tile light for the tile at the specified position. If no tile
    // is found at that position, it returns null.
    public TileLight GetTileLight(Vector3 position)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            TileLight tile = transform.GetChild(i).GetComponent<TileLight>();
            // if it is a valid tile
            if (tile != null)
            {
                // get the planar coordinates of the tile
                Rect tileBounds = new Rect(tile.transform.position.x - tileWidth / 2, tile.transform.position.z - tileHeight / 2, tileWidth, tileHeight);
                // get the planar coordinate of the position
                Vector2 point = new Vector2(position.x, position.z);
                // check if the point is inside the tile
                if (tileBounds.Contains(point))
                {
                    return tile;
                }
            }
        }
        return null;
    }

    public bool IsOnFloor(Vector3 position)
    {
        return CalculatePlayableArea().Contains(new Vector2(position.x, position.z));
    }

    [SerializeField]
    private string floorId;
    
    [SerializeField]
    private int columns;
    [SerializeField]
    private int rows;
    [SerializeField]
    private Vector2 offset;
    [SerializeField]
    private float tileWidth;
    [SerializeField]
    private float tileHeight;
    [SerializeField]
    private GameObject tileObj;

    private float tileThickness = 0.1f;

	// When this variable is set to false, the value in playableArea
	// is not cached. This is really important for implementing things such as
	// trapdoors, since the playable area will change as the floor's tiles
	// disappear and reappear.
    [HideInInspector]
    public bool isStatic = true;
    [HideInInspector]
    /// <summary>
    /// This variable is set to True when the floor the close event has been launched.
    /// </summary>
    public bool isClosed = false;

    private Rect cachedPlayableArea;
}
