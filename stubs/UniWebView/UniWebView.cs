// Stand-in for the UniWebView plugin (UniWebView): a web view that shows nothing; it only keeps what it was told.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public string url;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	/// <summary>The url of the last Load.</summary>
	public string LoadedUrl { get; private set; }
	public bool Shown { get; private set; }

	public void Load() => LoadedUrl = url;
	public void Show() => Shown = true;
	public void Hide() => Shown = false;
}

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}
