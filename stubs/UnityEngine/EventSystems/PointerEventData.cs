// Stands in for the Unity engine: UnityEngine.EventSystems.PointerEventData.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		// Screen position in pixels.
		public Vector2 position { get; set; }

		// Screen movement since the last event.
		public Vector2 delta { get; }
	}
}
