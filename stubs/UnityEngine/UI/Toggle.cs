// Stand-in for Unity's UI (UnityEngine.UI.Toggle): isOn fires onValueChanged when it changes; a group keeps one on.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		bool m_IsOn;
		ToggleGroup m_Group;

		public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.toggles.Remove(this);
				m_Group = value;
				if (m_Group != null) m_Group.toggles.Add(this);
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
				m_IsOn = value;
				if (value && m_Group != null) m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}
	}
}
