using System.Collections;
using UnityEngine;

namespace Utilities.Custom
{
	/// <summary>
	/// A hidden object that lives across scenes, so plain classes can run coroutines on it.
	/// </summary>
	public class MonoInstance : MonoBehaviour
	{
		private static MonoInstance instance;

		public static MonoInstance Instance {
			get {
				if (instance == null) {
					GameObject obj = new GameObject ("MonoInstance");
					DontDestroyOnLoad (obj);
					instance = obj.AddComponent<MonoInstance> ();
				}
				return instance;
			}
		}

		public Coroutine ExecuteIEnumerator (IEnumerator routine)
		{
			return StartCoroutine (routine);
		}
	}
}
