// Stands in for the Unity engine: UnityEngine.EventSystems.EventSystem. No input module runs here, so
// it raises no pointer events by itself; it keeps the current selection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();

		[System.NonSerialized] private GameObject m_CurrentSelected;

		// The first enabled event system.
		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[0] : null; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			m_CurrentSelected = selected;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}
	}
}
