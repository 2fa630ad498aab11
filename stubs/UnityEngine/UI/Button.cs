// Stand-in for Unity's UI (UnityEngine.UI.Button): onClick fires when the button is pressed.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public UnityEvent onClick { get; set; } = new UnityEvent();

		/// A tap: fires onClick if the button is active and interactable.
		public void Press()
		{
			if (interactable && isActiveAndEnabled) onClick.Invoke();
		}
	}
}
