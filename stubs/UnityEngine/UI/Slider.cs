// Stands in for the Unity engine: UnityEngine.UI.Slider.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private float m_Value;

		// Kept between the minimum and maximum.
		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
		}
	}
}
