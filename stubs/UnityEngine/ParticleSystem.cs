// Stands in for the Unity engine: UnityEngine.ParticleSystem. No particles are simulated or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] private float m_ShapeRadius = 1f;

		public ShapeModule shape
		{
			get { return new ShapeModule(this); }
		}

		// Would advance the particles by t seconds; there are none here.
		public void Simulate(float t, bool withChildren, bool restart)
		{
		}

		// Like Unity's modules, a handle onto the system: setting a value changes the system.
		public struct ShapeModule
		{
			private readonly ParticleSystem m_ParticleSystem;

			internal ShapeModule(ParticleSystem particleSystem)
			{
				m_ParticleSystem = particleSystem;
			}

			public float radius
			{
				get { return m_ParticleSystem.m_ShapeRadius; }
				set { m_ParticleSystem.m_ShapeRadius = value; }
			}
		}
	}
}
