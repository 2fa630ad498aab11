// Stand-in for Unity's UI (UnityEngine.UI.RawImage): shows a texture.
namespace UnityEngine.UI
{
	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}
}
