/*
 * Downloads textures by URL and caches them in a static dictionary shared by all callers.
 * LoadImage starts at most one download per URL. Every call also starts a coroutine that polls the
 * cache and assigns the texture to the given RawImage once the URL's entry appears. Both
 * coroutines run on MonoInstance.Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Custom;

namespace Utilities
{
	public class ImageUtilities
	{
		private static Dictionary<string, Texture2D> dict = new Dictionary<string, Texture2D> ();

		private static List<string> lstUrlLoaded = new List<string> ();

		public static string GetFacebookAvatarUrl {
			get {
				return string.Format ("http://graph.facebook.com/{0}/picture?width=200&height=200", AppConfig.ClientConfig.UserInfo.FACEBOOK_ID);
			}
		}


		static IEnumerator DownloadImageFromURL (string url)
		{
			WWW www = new WWW (url);
			yield return www;
			if (string.IsNullOrEmpty (www.error)) {
				Texture2D texture = www.texture;
				if (dict.ContainsKey (url)) {
					dict [url] = texture;
				} else {
					dict.Add (url, texture);
				}
			} else {
				Debug.Log ("Download image error: URL: " + url + ", Message: " + www.error);
				// A failed download still adds an entry, so waiting coroutines stop polling and
				// assign a null texture.
				dict.Add (url, null);
			}
		}

		static IEnumerator WaitingForApplyImage (RawImage image, string url)
		{
			Debug.LogError ("WaitingForApplyImage: " + url);
			bool done = false;
			while (!done) {
				if (dict.ContainsKey (url)) {
					image.texture = dict [url];	
					done = true;
				}
				// Polls every 0.1 seconds and waits once more after assigning.
				yield return new WaitForSeconds (0.1f);
			}
		}

		public static void LoadImage (RawImage image, string url)
		{
			Debug.LogError ("LoadImage: " + url);
			// lstUrlLoaded records URLs whose download has started, so repeated calls for one URL
			// share one request.
			if (!lstUrlLoaded.Contains (url)) {
				MonoInstance.Instance.StartCoroutine (DownloadImageFromURL (url));
				lstUrlLoaded.Add (url);
			}
			MonoInstance.Instance.StartCoroutine (WaitingForApplyImage (image, url));
		}
	}
}
