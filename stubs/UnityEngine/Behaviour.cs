// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Behaviour, a component that can be enabled; enabling and disabling it on an active
// object sends OnEnable/OnDisable.
using UnityStandIn;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		// Lifecycle state kept by the engine.
		internal bool m_Awoken;
		internal bool m_Live;
		internal bool m_Started;

		public bool enabled
		{
			get { EnsureAlive(); return m_Enabled; }
			set
			{
				EnsureAlive();
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Engine.RefreshBehaviour(this);
			}
		}
	}
}
