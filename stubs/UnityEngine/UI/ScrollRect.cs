// Stands in for the Unity engine: UnityEngine.UI.ScrollRect. Dragging moves the content with the
// pointer, as in Unity; the content is not held within the view (no elastic bounds or inertia).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Each drag sets the content to its start position plus the cursor's move in view space.
	/// Unlike Unity, any button drags and the event camera is ignored.
	/// </summary>
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private bool m_Horizontal = true;
		[SerializeField] private bool m_Vertical = true;
		[SerializeField] private RectTransform m_Viewport;

		[System.NonSerialized] private Vector2 m_PointerStartLocalCursor;
		[System.NonSerialized] private Vector2 m_ContentStartPosition;
		[System.NonSerialized] private bool m_Dragging;

		public RectTransform content
		{
			get { return m_Content; }
		}

		private RectTransform viewRect
		{
			get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!IsActive()) return;
			m_PointerStartLocalCursor = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out m_PointerStartLocalCursor);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive()) return;
			Vector2 localCursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out localCursor)) return;
			Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
			if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
			if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
			m_Content.anchoredPosition = position;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
		}
	}
}
