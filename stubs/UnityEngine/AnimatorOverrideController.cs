// Stands in for the Unity engine: UnityEngine.AnimatorOverrideController (a controller asset that
// swaps the clips of another).
namespace UnityEngine
{
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
	}
}
