// Stand-in for Unity's engine assets (UnityEngine.Texture/Texture2D/Sprite/AudioClip/AudioSource/Animator/Material/Font/TextAsset/Resources): blank placeholders.
using System;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = Math.Max(1, width);
			this.height = Math.Max(1, height);
			pixels = new Color[this.width * this.height];
		}

		int Index(int x, int y) => Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1);
		public Color GetPixel(int x, int y) => pixels[Index(x, y)];
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[Index(x, y)] = color; }
		/// <summary>
		/// Does nothing here because the pixels live only in the array, whereas Unity's Apply
		/// uploads the SetPixel changes to the GPU.
		/// </summary>
		public void Apply() { }
		public byte[] GetRawTextureData()
		{
			var data = new byte[pixels.Length * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				Color32 c = pixels[i];
				data[i * 4] = c.r; data[i * 4 + 1] = c.g; data[i * 4 + 2] = c.b; data[i * 4 + 3] = c.a;
			}
			return data;
		}
		/// <summary>No JPEG encoder here: gives the raw RGBA bytes.</summary>
		public byte[] EncodeToJPG() => GetRawTextureData();
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
	}

	public class AudioClip : Object { }
	public class Material : Object { }
	public class Font : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	/// <summary>Plays nothing; a one-shot counts as playing until Stop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioRolloffMode rolloffMode { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public AudioClip clip { get; set; }
		public void Play() { isPlaying = clip != null; }
		public void PlayOneShot(AudioClip clip) { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public struct AnimatorStateInfo
	{
		public float length;
	}

	/// <summary>Plays nothing; every state lasts one second.</summary>
	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1f };
	}

	public static class Resources
	{
		/// <summary>A text file under EngineLoop.ResourcesPath (any extension) as a TextAsset, else a prefab of that name, else null.</summary>
		public static Object Load(string path)
		{
			string full = Path.Combine(EngineLoop.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
					return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			return EngineLoop.GetPrefab(path);
		}
	}
}
