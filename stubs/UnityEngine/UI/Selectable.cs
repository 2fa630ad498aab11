// Stand-in for Unity's UI (UnityEngine.UI.Selectable): base of the controls a player can use.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}
}
