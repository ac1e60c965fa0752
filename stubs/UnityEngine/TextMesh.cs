// Stands in for the Unity engine: UnityEngine.TextMesh (3D text).
namespace UnityEngine
{
	public class TextMesh : Component
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private Color m_Color = Color.white;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}
}
