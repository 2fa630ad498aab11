using UnityEngine;

namespace Listener
{
	/// <summary>
	/// Called with a loaded texture, or null when loading failed.
	/// </summary>
	public delegate void ObServer (Texture2D texture);
}
