/*
 * Loads textures by URL and hands each to an observer. A texture is read from a disk cache when
 * present and downloaded with WWW otherwise. Up to MAX_THREAD loader coroutines run, and further
 * requests wait in mTaskQueue. Each finished coroutine pulls the next queued task in EndOfTask.
 * Concurrent downloads of one URL share a single request whose observers are all invoked by
 * NotifyUpdate. Successful downloads are then saved as JPG files for later disk loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Listener;
using System.IO;
using Utilities.Custom;
using System.Security.Cryptography;

namespace Utilities.Manager {
	public class TextureMng{
		/// <summary>
		/// Observers waiting on a pending download, keyed by the URL's GetHashCode. NotifyUpdate
		/// removes the entry once they have all been invoked.
		/// </summary>
		private static Dictionary<int, HashSet<ObServer>> mRequestMng = new Dictionary<int, HashSet<ObServer>>();
		private static List<Task> mTaskQueue = new List<Task>();
		private const string TAG = "TextureMng";
		private const int MAX_THREAD = 5;
		/// <summary>
		/// Active loader coroutines. It is decremented only in EndOfTask when the queue is empty,
		/// so a queued task reuses the slot of the one that finished.
		/// </summary>
		private static int running = 0;

		public class Task{
			internal string url;
			internal ObServer observer;
		}
		public static void LoadTexture(string url, ObServer observer){
			Task task = new Task ();
			task.url = url;
			task.observer = observer;
			// With MAX_THREAD at 5, a sixth call made while five loaders are active is queued
			// instead of started.
			if(running < MAX_THREAD){
				running++;
				MonoInstance.Instance.ExecuteIEnumerator (ExecuteLoading (task));
			}else{
				mTaskQueue.Add(task);
			}
		}
		private static IEnumerator ExecuteLoading(Task task){
			// The disk cache is keyed by a hash of the full URL.
			string localName = CachePath (task.url);
			IEnumerator task_exe;
			if (File.Exists (localName)) {
				task_exe = LoadTextureFromDisk (localName, task.observer);
			} else {
				task_exe = LoadTextureFromCloud (task.url, task.observer);
			}
			// Steps the inner routine by hand so it runs inside this coroutine rather than as a
			// separate one.
			while (task_exe.MoveNext ()) {
				yield return task_exe.Current;
			}
			yield return new WaitForEndOfFrame ();
		}
		private static IEnumerator LoadTextureFromCloud (string url, ObServer observer){
			int hashcode = url.GetHashCode ();
			// A repeat request for a URL already downloading only adds its observer and goes
			// straight to EndOfTask. The first request's NotifyUpdate then delivers the texture.
			if (mRequestMng.ContainsKey (hashcode)) {
				HashSet<ObServer> obs = mRequestMng [hashcode];
				obs.Add (observer);
			}else{
				HashSet<ObServer> obs = new HashSet<ObServer> ();
				obs.Add (observer);
				mRequestMng.Add (hashcode,obs);
				WWW www = new WWW (url);
				yield return www;
				Texture2D texture = null;
				// On a download error, observers receive null and nothing is cached.
				if (string.IsNullOrEmpty (www.error)) {
					texture = www.texture;
				}
				NotifyUpdate (url, texture);
				yield return new WaitForEndOfFrame ();
				if (texture != null) {
					CacheAsFile (url, texture);
				}
			}
			yield return new WaitForEndOfFrame ();
			IEnumerator end = EndOfTask ();
			while (end.MoveNext ()) {
				yield return end.Current;
			}
		}
		private static IEnumerator LoadTextureFromDisk(string localPath, ObServer observer){
			WWW www = new WWW ("file:///" + localPath);
			yield return www;
			observer.Invoke(www.texture);
			yield return new WaitForEndOfFrame ();
			IEnumerator end = EndOfTask ();
			while (end.MoveNext ()) {
				yield return end.Current;
			}
		}
		private static IEnumerator EndOfTask(){
			// The next task runs inside this same coroutine, so running stays unchanged.
			if (mTaskQueue.Count > 0) {
				Task task = mTaskQueue [0];
				mTaskQueue.Remove (task);
				IEnumerator exe = ExecuteLoading (task);
				while (exe.MoveNext ()) {
					yield return exe.Current;
				}
			}else{
				running--;
				yield break;
			}
		}
		private static void NotifyUpdate(string url, Texture2D texture2D){
			int hashcode = url.GetHashCode ();
			HashSet<ObServer> obs = mRequestMng [hashcode];
			foreach (ObServer item in obs) {
				item.Invoke (texture2D);
			}
			obs.Clear ();
			mRequestMng.Remove (hashcode);
		}
		private static void CacheAsFile(string url, Texture2D texture){
			string localName = CachePath (url);
			byte[] bytes = texture.EncodeToJPG ();
			LogMng.Log (TAG, "size: " + texture.GetRawTextureData ().Length + ", " + bytes.Length);
			File.WriteAllBytes (localName, bytes);
		}
		public static void ClearCacheUrl(string url){
			string localName = CachePath (url);
			File.Delete (localName);
		}
		private static string CachePath(string url){
			using (MD5 md5 = MD5.Create ()) {
				byte[] hash = md5.ComputeHash (System.Text.Encoding.UTF8.GetBytes (url));
				// BitConverter yields dash-separated hex pairs. Removing the dashes leaves 32 hex
				// characters as the file name.
				return Application.persistentDataPath + "/" + System.BitConverter.ToString (hash).Replace ("-", "");
			}
		}
	}
}
