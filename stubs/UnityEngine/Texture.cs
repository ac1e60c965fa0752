// Stands in for the Unity engine: UnityEngine.Texture (an image asset; nothing is uploaded or drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		[SerializeField] private int m_Width;
		[SerializeField] private int m_Height;

		internal Texture(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}
}
