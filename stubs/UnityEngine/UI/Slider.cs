// Stand-in for Unity's UI (UnityEngine.UI.Slider): value kept within min/max (whole numbers if asked); onValueChanged fires on change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float m_Min, m_Max = 1f, m_Value;
		bool m_Whole;

		public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

		public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value); } }
		public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_Whole; } set { m_Whole = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }

		void Set(float v)
		{
			if (v < m_Min) v = m_Min;
			else if (v > m_Max) v = m_Max;
			if (m_Whole) v = System.MathF.Round(v);
			if (v == m_Value) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}
}
