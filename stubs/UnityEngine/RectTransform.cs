// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.RectTransform, the transform of UI objects. It keeps Unity's data (anchors, pivot,
// anchored position, size delta); its rectangle comes from the size delta, the anchors and the
// parent's rectangle, and its local position from the anchored position, as in Unity.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 m_AnchoredPosition = Vector2.zero;
		private float m_LocalZ;
		private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		public Vector2 anchorMin
		{
			get { EnsureAlive(); return m_AnchorMin; }
			set { EnsureAlive(); m_AnchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { EnsureAlive(); return m_AnchorMax; }
			set { EnsureAlive(); m_AnchorMax = value; }
		}

		public Vector2 anchoredPosition
		{
			get { EnsureAlive(); return m_AnchoredPosition; }
			set { EnsureAlive(); m_AnchoredPosition = value; }
		}

		public Vector3 anchoredPosition3D
		{
			get { EnsureAlive(); return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalZ); }
			set { EnsureAlive(); m_AnchoredPosition = new Vector2(value.x, value.y); m_LocalZ = value.z; }
		}

		public Vector2 sizeDelta
		{
			get { EnsureAlive(); return m_SizeDelta; }
			set { EnsureAlive(); m_SizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { EnsureAlive(); return m_Pivot; }
			set { EnsureAlive(); m_Pivot = value; }
		}

		public Vector2 offsetMin
		{
			get
			{
				EnsureAlive();
				return m_AnchoredPosition - Scale(m_SizeDelta, m_Pivot);
			}
			set
			{
				EnsureAlive();
				Vector2 offset = value - (m_AnchoredPosition - Scale(m_SizeDelta, m_Pivot));
				m_SizeDelta -= offset;
				m_AnchoredPosition += Scale(offset, Vector2.one - m_Pivot);
			}
		}

		public Vector2 offsetMax
		{
			get
			{
				EnsureAlive();
				return m_AnchoredPosition + Scale(m_SizeDelta, Vector2.one - m_Pivot);
			}
			set
			{
				EnsureAlive();
				Vector2 offset = value - (m_AnchoredPosition + Scale(m_SizeDelta, Vector2.one - m_Pivot));
				m_SizeDelta += offset;
				m_AnchoredPosition += Scale(offset, m_Pivot);
			}
		}

		public Rect rect
		{
			get { EnsureAlive(); return LocalRect; }
		}

		private Rect LocalRect
		{
			get
			{
				Rect parentRect = ParentRect;
				float width = m_SizeDelta.x + parentRect.width * (m_AnchorMax.x - m_AnchorMin.x);
				float height = m_SizeDelta.y + parentRect.height * (m_AnchorMax.y - m_AnchorMin.y);
				return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
			}
		}

		private Rect ParentRect
		{
			get
			{
				RectTransform parent = m_Parent as RectTransform;
				return (object)parent == null ? new Rect(0f, 0f, 0f, 0f) : parent.LocalRect;
			}
		}

		// The point of the parent's rectangle that the anchored position is measured from.
		private Vector2 AnchorReference
		{
			get
			{
				Rect parentRect = ParentRect;
				Vector2 anchor = m_AnchorMin + Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
				return new Vector2(parentRect.x + parentRect.width * anchor.x, parentRect.y + parentRect.height * anchor.y);
			}
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 p = AnchorReference + m_AnchoredPosition;
			return new Vector3(p.x, p.y, m_LocalZ);
		}

		internal override void SetLocalPosition(Vector3 value)
		{
			m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference;
			m_LocalZ = value.z;
		}

		internal override void CopyLocalFrom(Transform source)
		{
			base.CopyLocalFrom(source);
			RectTransform rt = source as RectTransform;
			if ((object)rt == null)
			{
				SetLocalPosition(source.GetLocalPosition());
				return;
			}
			m_AnchorMin = rt.m_AnchorMin;
			m_AnchorMax = rt.m_AnchorMax;
			m_AnchoredPosition = rt.m_AnchoredPosition;
			m_LocalZ = rt.m_LocalZ;
			m_SizeDelta = rt.m_SizeDelta;
			m_Pivot = rt.m_Pivot;
		}

		private static Vector2 Scale(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x * b.x, a.y * b.y);
		}
	}
}
