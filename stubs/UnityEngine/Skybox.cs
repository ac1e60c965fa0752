// Stands in for the Unity engine: UnityEngine.Skybox (a camera's sky material).
namespace UnityEngine
{
	public class Skybox : Behaviour
	{
		[SerializeField] private Material m_CustomSkybox;

		public Material material
		{
			get { return m_CustomSkybox; }
			set { m_CustomSkybox = value; }
		}
	}
}
