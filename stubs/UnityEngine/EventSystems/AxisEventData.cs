// Stands in for the Unity engine: UnityEngine.EventSystems.AxisEventData (a move event).
namespace UnityEngine.EventSystems
{
	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public MoveDirection moveDir { get; }
	}
}
