// Stands in for the Unity engine: UnityEngine.SpriteRenderer.
namespace UnityEngine
{
	/// <summary>
	/// Holds only sprite and colour, lacking Unity's flip settings.
	/// </summary>
	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		internal override Bounds localBounds
		{
			get { return m_Sprite != null ? m_Sprite.bounds : base.localBounds; }
		}
	}
}
