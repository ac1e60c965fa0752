// Stands in for the Unity engine: UnityEngine.TextAsset (a text file asset).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		[SerializeField] private string m_Text = "";

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text { get { return m_Text; } }
	}
}
