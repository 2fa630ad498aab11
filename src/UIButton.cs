using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A tappable element with its own click event. While the component is disabled, taps do nothing.
/// </summary>
public class UIButton : MonoBehaviour
{
	public UnityEvent _onClick = new UnityEvent ();

	/// <summary>
	/// A tap on the button.
	/// </summary>
	public void OnClick ()
	{
		if (enabled && gameObject.activeInHierarchy) {
			_onClick.Invoke ();
		}
	}
}
