/*
 * Loads the scene set in the inspector from its asset bundle through LoadAssetBundle.LoadScene.
 * LoadScene first shows the transition object and its first two children. When the loader invokes
 * the callback, the scene named in SceneNameToUnload is unloaded if one is set.
 */
using UnityEngine;


public class LoadSceneBundle : MonoBehaviour {
	public string SceneAssetBundle;
	public string SceneName;

	public string SceneNameToUnload = null;
	public GameObject objBgChangeScene = null;

	public void LoadScene()
	{	
		Debug.LogError("Scene name "+SceneAssetBundle+" "+SceneName);
		if(objBgChangeScene!=null)
		{
			objBgChangeScene.SetActive(true);
			objBgChangeScene.transform.GetChild(0).gameObject.SetActive(true);
			objBgChangeScene.transform.GetChild(1).gameObject.SetActive(true);
		}
		LoadAssetBundle.LoadScene(SceneAssetBundle,SceneName, SceneLoadDoneCallback, 0.01f);
	}
  public void LoadSubScene()
  {
    LoadAssetBundle.LoadScene(SceneAssetBundle,SceneName, SceneLoadDoneCallback, 0.01f);
  }

	void SceneLoadDoneCallback()
	{
		// A null or empty name skips the unload.
		if(!string.IsNullOrEmpty(SceneNameToUnload))
		{
			Debug.Log("Unload scene "+SceneNameToUnload);
			UnityEngine.SceneManagement.SceneManager.UnloadScene(SceneNameToUnload);
		}
	}
}
