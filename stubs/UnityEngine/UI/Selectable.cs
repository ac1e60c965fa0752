// Stands in for the Unity engine: UnityEngine.UI.Selectable, the base of the UI controls. It keeps
// interactable and the selection; a move event goes to the nearest selectable in that direction, as
// Unity's automatic navigation does.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		// The enabled selectables, in the order they were enabled.
		private static readonly List<Selectable> s_List = new List<Selectable>();

		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Graphic m_TargetGraphic;

		public bool interactable
		{
			get { return m_Interactable; }
			// Stored only here; Unity's setter also refreshes the control's visual state and
			// deselects it when it stops being interactable.
			set { m_Interactable = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
		}

		/// <summary>
		/// Reads only the control's own flag; Unity's public IsInteractable also gives false inside
		/// a CanvasGroup that blocks interaction.
		/// </summary>
		internal bool IsInteractable()
		{
			return m_Interactable;
		}

		protected override void Awake()
		{
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_List.Add(this);
		}

		protected override void OnDisable()
		{
			s_List.Remove(this);
			base.OnDisable();
		}

		public virtual void Select()
		{
			if (EventSystem.current == null) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Right:
					Navigate(eventData, FindSelectable(transform.rotation * Vector3.right));
					break;
				case MoveDirection.Up:
					Navigate(eventData, FindSelectable(transform.rotation * Vector3.up));
					break;
				case MoveDirection.Left:
					Navigate(eventData, FindSelectable(transform.rotation * Vector3.left));
					break;
				case MoveDirection.Down:
					Navigate(eventData, FindSelectable(transform.rotation * Vector3.down));
					break;
			}
		}

		private void Navigate(AxisEventData eventData, Selectable sel)
		{
			if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
		}

		// Scores each other interactable selectable by how far it lies along dir from this one's edge.
		private Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			Vector3 localDir = Quaternion.Inverse(transform.rotation) * dir;
			Vector3 pos = transform.TransformPoint(GetPointOnRectEdge(transform as RectTransform, localDir));
			float maxScore = Mathf.NegativeInfinity;
			Selectable bestPick = null;
			for (int i = 0; i < s_List.Count; ++i)
			{
				Selectable sel = s_List[i];
				if (sel == this || sel == null) continue;
				// Unlike Unity, a selectable whose navigation mode is None is not skipped.
				if (!sel.IsInteractable()) continue;
				RectTransform selRect = sel.transform as RectTransform;
				Vector3 selCenter = selRect != null ? (Vector3)selRect.rect.center : Vector3.zero;
				Vector3 myVector = sel.transform.TransformPoint(selCenter) - pos;
				float dot = Vector3.Dot(dir, myVector);
				if (dot <= 0f) continue;
				float score = dot / myVector.sqrMagnitude;
				if (score > maxScore)
				{
					maxScore = score;
					bestPick = sel;
				}
			}
			return bestPick;
		}

		private static Vector3 GetPointOnRectEdge(RectTransform rect, Vector2 dir)
		{
			if (rect == null) return Vector3.zero;
			if (dir != Vector2.zero) dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
			Rect r = rect.rect;
			return r.center + new Vector2(r.size.x * dir.x * 0.5f, r.size.y * dir.y * 0.5f);
		}
	}
}
