// Stands in for the Unity engine: UnityEngine.Renderer. Nothing is drawn; it keeps its materials,
// sorting and on/off state, and reports world bounds from the transform.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material m_Material;
		[SerializeField] private int m_SortingLayerID;
		[SerializeField] private int m_SortingOrder;

		// The per-renderer copy made the first time `material` is read (a clone makes its own).
		[System.NonSerialized] private Material instance;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set
			{
				m_Material = value;
				instance = null;
			}
		}

		// The renderer's own copy of its material: changing it leaves the shared asset alone.
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = m_Material != null ? new Material(m_Material) : new Material();
					instance.name = (m_Material != null ? m_Material.name : "Default-Material") + " (Instance)";
					m_Material = instance;
				}
				return instance;
			}
			set
			{
				m_Material = value;
				instance = value;
			}
		}

		public int sortingLayerID
		{
			get { return m_SortingLayerID; }
			set { m_SortingLayerID = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		// The world axis-aligned box around the local bounds.
		public Bounds bounds
		{
			get
			{
				Bounds local = localBounds;
				Vector3 c = local.center, e = local.extents;
				Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
				Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3(
						c.x + ((i & 1) == 0 ? -e.x : e.x),
						c.y + ((i & 2) == 0 ? -e.y : e.y),
						c.z + ((i & 4) == 0 ? -e.z : e.z));
					Vector3 p = transform.TransformPoint(corner);
					min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
					max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// Bounds in local space of what is drawn; a renderer with no mesh draws a point.
		internal virtual Bounds localBounds
		{
			get { return new Bounds(Vector3.zero, Vector3.zero); }
		}
	}
}
