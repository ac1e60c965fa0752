// Stands in for the Unity engine: UnityEngine.UI.Scrollbar.
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[SerializeField] private float m_Value;

		// From 0 to 1.
		public float value
		{
			get { return m_Value; }
		}
	}
}
