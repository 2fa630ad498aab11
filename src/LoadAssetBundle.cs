using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads scenes, prefabs and art by bundle and name. No bundle is downloaded here: scenes and
/// prefabs come from the engine's tables, and art is a blank placeholder named after the asset.
/// </summary>
public class LoadAssetBundle : MonoBehaviour
{
	public static LoadAssetBundle instance;

	void Awake ()
	{
		instance = this;
	}

	/// <summary>
	/// Would download the bundles from url; everything is at hand here, so it ends at once.
	/// </summary>
	public IEnumerator StartLoad (string url)
	{
		Debug.Log ("Asset bundles are built in; not loading " + url);
		yield break;
	}

	/// <summary>
	/// After the delay, loads the scene on top of the loaded ones, then runs the callback. The
	/// caller unloads the scenes it replaces. A scene that is loaded already is shown as it is.
	/// </summary>
	public static void LoadScene (string bundleName, string sceneName, UnityAction callback = null, float delay = 0f)
	{
		instance.StartCoroutine (instance.IELoadScene (sceneName, callback, delay));
	}

	private IEnumerator IELoadScene (string sceneName, UnityAction callback, float delay)
	{
		if (delay > 0f) {
			yield return new WaitForSeconds (delay);
		}
		if (SceneManager.GetSceneByName (sceneName).isLoaded) {
			foreach (GameObject root in SceneManager.GetSceneByName (sceneName).GetRootGameObjects ()) {
				root.SetActive (true);
			}
		} else {
			yield return SceneManager.LoadSceneAsync (sceneName, LoadSceneMode.Additive);
		}
		if (!SceneManager.GetSceneByName (sceneName).isLoaded) {
			Debug.LogError ("Scene " + sceneName + " could not be loaded");
			yield break;
		}
		SocketIOController.instance.OnChangeScene (sceneName);
		if (callback != null) {
			callback ();
		}
	}

	/// <summary>
	/// Hands a fresh copy of the prefab to the callback (callers parent, clone or destroy it); for
	/// an unknown prefab it logs the error and runs failCallback instead.
	/// </summary>
	public static void LoadPrefab (string bundleName, string prefabName, UnityAction<GameObject> callback, UnityAction failCallback = null)
	{
		GameObject prefab = EngineLoop.CopyPrefab (prefabName);
		if (prefab == null) {
			Debug.LogError ("Prefab " + prefabName + " not found in bundle " + bundleName);
			if (failCallback != null) {
				failCallback ();
			}
			return;
		}
		callback (prefab);
	}

	/// <summary>
	/// Puts the sprite on the image, then runs the callback. The sprite always loads here, so
	/// failCallback is never run.
	/// </summary>
	public static void LoadSprite (Image img, string bundleName, string spriteName, UnityAction callback = null, UnityAction failCallback = null)
	{
		Sprite sprite = Sprite.Create (BlankTexture (spriteName), new Rect (0, 0, 1, 1), new Vector2 (0.5f, 0.5f));
		sprite.name = spriteName;
		img.sprite = sprite;
		if (callback != null) {
			callback ();
		}
	}

	/// <summary>
	/// Puts the texture on the image, then runs the callback. The texture always loads here, so
	/// failCallback is never run.
	/// </summary>
	public static void LoadTexture (RawImage img, string bundleName, string textureName, UnityAction callback = null, UnityAction failCallback = null)
	{
		img.texture = BlankTexture (textureName);
		if (callback != null) {
			callback ();
		}
	}

	private static Texture2D BlankTexture (string name)
	{
		Texture2D texture = new Texture2D (1, 1);
		texture.name = name;
		return texture;
	}
}
