// Stands in for the Unity engine: UnityEngine.Sprite (a rectangle of a texture).
namespace UnityEngine
{
	public class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;
		private Vector2 m_Pivot;
		private float m_PixelsPerUnit;

		private Sprite()
		{
		}

		// pivot is relative to the rect: (0.5, 0.5) is its centre.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture;
			s.m_Rect = rect;
			s.m_Pivot = pivot;
			s.m_PixelsPerUnit = pixelsPerUnit;
			return s;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		internal float pixelsPerUnit { get { return m_PixelsPerUnit; } }

		// Local bounds in world units, around the pivot.
		public Bounds bounds
		{
			get
			{
				Vector2 size = m_Rect.size / m_PixelsPerUnit;
				Vector3 center = new Vector3(size.x * (0.5f - m_Pivot.x), size.y * (0.5f - m_Pivot.y), 0f);
				return new Bounds(center, new Vector3(size.x, size.y, 0f));
			}
		}
	}
}
