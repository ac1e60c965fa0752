// Stands in for the Unity engine: UnityEngine.UI.Text.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private int m_FontSize = 14;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			// Stored only; Unity also marks the text's layout and mesh for rebuilding.
			set { m_FontSize = value; }
		}
	}
}
