// Stands in for the Unity engine: UnityEngine.Canvas (nothing is drawn).
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode;

		public RenderMode renderMode
		{
			get { return m_RenderMode; }
			set { m_RenderMode = value; }
		}
	}
}
