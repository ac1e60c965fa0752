// Stands in for the Unity engine: UnityEngine.AnimationEvent (the argument an animation event passes).
namespace UnityEngine
{
	public class AnimationEvent
	{
		public int intParameter { get; }
	}
}
