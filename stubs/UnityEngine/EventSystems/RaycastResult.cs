// Stands in for the Unity engine: UnityEngine.EventSystems.RaycastResult (what a pointer hit).
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject { get; }
	}
}
