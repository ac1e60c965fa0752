// Stands in for the Unity engine: UnityEngine.RuntimeAnimatorController (a controller asset). Its
// states and clips are not loaded here: it has no clips.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips
		{
			get { return new AnimationClip[0]; }
		}
	}
}
