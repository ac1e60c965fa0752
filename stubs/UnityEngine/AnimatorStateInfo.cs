// Stands in for the Unity engine: UnityEngine.AnimatorStateInfo (the state a layer is in).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private int m_Name;
		private float m_Length;
		private float m_NormalizedTime;

		internal AnimatorStateInfo(int shortNameHash, float length, float normalizedTime)
		{
			m_Name = shortNameHash;
			m_Length = length;
			m_NormalizedTime = normalizedTime;
		}

		public int shortNameHash { get { return m_Name; } }
		public float length { get { return m_Length; } }
		public float normalizedTime { get { return m_NormalizedTime; } }

		public bool IsName(string name)
		{
			return Animator.StringToHash(name) == m_Name;
		}
	}
}
