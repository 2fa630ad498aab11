using UnityEngine;
using System.Collections;
using AssetBundles;

public class InitInstancePopup : MonoBehaviour {	
	/// <summary>
	/// Set by the most recent Awake and never cleared, so it refers to the last popup created.
	/// </summary>
	public static InitInstancePopup Instance;
	string AssetBundleURL = "http://203.0.113.10/UNITY5/AssetBundleResource/";
	protected void Awake()
	{
		Instance = this;
	}


	/// <summary>
	/// The manifest is initialized before the scene bundle is requested, so the level load can find
	/// the bundle.
	/// </summary>
	IEnumerator Start() {
		yield return StartCoroutine(Initialize());		
		yield return StartCoroutine(InitializeLevelAsync ("subPopup", "popup-scene"));
	}

	// Initialize the downloading url and AssetBundleManifest object.
	protected IEnumerator Initialize()
	{
		// Don't destroy this gameObject as we depend on it to run the loading script.
		DontDestroyOnLoad(gameObject);

		// Use the following code if AssetBundles are embedded in the project for example via StreamingAssets folder etc:
		AssetBundleManager.SetSourceAssetBundleURL(Application.dataPath + "/");
		// Or customize the URL based on your deployment or configuration
		AssetBundleManager.SetSourceAssetBundleURL(AssetBundleURL);

		// Initialize AssetBundleManifest which loads the AssetBundleManifest object.
		var request = AssetBundleManager.Initialize();
		// When Initialize returns no operation there is nothing to wait on.
		if (request != null)
			yield return StartCoroutine(request);
	}


	/// <summary>
	/// The scene name comes first and the bundle name second, the reverse of LoadLevelAsync's
	/// order.
	/// </summary>
	protected IEnumerator InitializeLevelAsync(string sceneName, string sceneBundleName)
	{
		// This is simply to get the elapsed time for this phase of AssetLoading.
		float startTime = Time.realtimeSinceStartup;

		// Load level from assetBundle.
		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(sceneBundleName, sceneName, true);
		// Without an operation the coroutine ends early and no timing is logged.
		if (request == null)
			yield break;
		yield return StartCoroutine(request);

		// Calculate and display the elapsed time.
		float elapsedTime = Time.realtimeSinceStartup - startTime;
		Debug.Log("Finished loading scene " + sceneName + " in " + elapsedTime + " seconds");
	}
}
