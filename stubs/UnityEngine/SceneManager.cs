// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes by name, built from EngineLoop.SceneTable.

namespace UnityEngine
{
	internal sealed class SceneData
	{
		public string name;
		public bool loaded;
		public bool template;     // prefab templates: never updated
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal SceneData data;
		public bool isLoaded => data != null && data.loaded;
		public GameObject[] GetRootGameObjects() => EngineLoop.RootObjectsOf(data);
	}

	public static class SceneManager
	{
		public static Scene GetSceneByName(string name) => new Scene { data = EngineLoop.FindScene(name) };

		/// <summary>Builds the scene now (Single first unloads every other scene but DontDestroyOnLoad).</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineLoop.LoadScene(sceneName, mode);

		/// <summary>Builds the scene at the start of the next frame; the operation is done then.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			EngineLoop.AtNextFrame(() => { EngineLoop.LoadScene(sceneName, mode); op.isDone = true; });
			return op;
		}

		public static bool UnloadScene(string sceneName) => EngineLoop.UnloadScene(sceneName);

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return EngineLoop.UnloadScene(sceneName) ? new AsyncOperation { isDone = true } : null;
		}
	}
}
