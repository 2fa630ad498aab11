// Stand-in for Unity's UI (UnityEngine.UI.ScrollRect): scroll position (0..1 on each axis).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public Vector2 normalizedPosition { get; set; }
	}
}
