// Stand-in for Unity's UI (UnityEngine.UI.ToggleGroup): at most one of its toggles is on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		internal readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff { get; set; }

		internal bool AnyOtherOn(Toggle toggle)
		{
			return toggles.Exists(t => t != toggle && t.isOn);
		}

		/// <summary>
		/// No membership check here; Unity throws for a toggle outside the group.
		/// </summary>
		internal void NotifyToggleOn(Toggle toggle)
		{
			bool old = allowSwitchOff;
			allowSwitchOff = true;
			foreach (Toggle t in toggles.ToArray())
				if (t != toggle) t.isOn = false;
			allowSwitchOff = old;
		}

		public void SetAllTogglesOff()
		{
			NotifyToggleOn(null);
		}
	}
}
