// Stands in for the Unity engine: UnityEngine.RuntimeAnimatorController (a controller asset). Its
// states are not loaded here; its clips are the asset's data (the host gives them).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		[SerializeField] private AnimationClip[] m_AnimationClips = new AnimationClip[0];

		public AnimationClip[] animationClips
		{
			get { return m_AnimationClips; }
		}
	}
}
