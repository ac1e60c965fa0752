// Stands in for the Unity engine: UnityEngine.UI.Slider. Changing the value raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		// Kept between the minimum and maximum.
		public float value
		{
			get { return m_Value; }
			set
			{
				float clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_Value == clamped) return;
				m_Value = clamped;
				onValueChanged.Invoke(m_Value);
			}
		}
	}
}
