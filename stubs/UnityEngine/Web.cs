// Stand-in for Unity's engine (UnityEngine.WWW/WWWForm): real HTTP (and file://) requests in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	/// <summary>Starts the request at construction; a coroutine yielding it resumes when it is done.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] data = Array.Empty<byte>();
		string err;
		Texture2D tex;

		public WWW(string url) { this.url = url; task = Task.Run(() => Fetch(url, null)); }
		public WWW(string url, WWWForm form) { this.url = url; task = Task.Run(() => Fetch(url, form)); }

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					data = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				using HttpResponseMessage res = form == null
					? await client.GetAsync(url)
					: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				data = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				err = e.InnerException?.Message ?? e.Message;
			}
		}

		public string url { get; }
		public bool isDone => task.IsCompleted;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? err : null;
		public string text => isDone ? Encoding.UTF8.GetString(data) : "";
		/// <summary>No image decoder here: a blank 8x8 texture.</summary>
		public Texture2D texture => tex ??= new Texture2D(8, 8) { name = url };
		public void Dispose() { }
	}
}
