// Stands in for the Unity engine: UnityEngine.AnimationClip (an animation asset).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		[SerializeField] private float m_Length;

		public float length { get { return m_Length; } }
	}
}
