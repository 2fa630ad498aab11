/*
 * Provides one shared CoroutinePool through Instance; InitPool stores the caller's limit in
 * max_running.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Utilities.Custom
{
	class Task
	{
		WaitCallback dlg_callback;
		object arg;
	}

	public class CoroutinePool
	{
		/// <summary>
		/// Built once by the static initializer, so every caller of Instance shares the same task
		/// list and counters.
		/// </summary>
		private static readonly CoroutinePool instance = new CoroutinePool ();

		public static CoroutinePool Instance { get { return instance; } }

		const string TAG = "CoroutinePool";
		List<Task> tasks = new List<Task> ();
		int max_running = 0;
		int running = 0;

		public void InitPool (int max_thread_count)
		{
			max_running = max_thread_count;
		}

		public void QueueTask (WaitCallback callback, object arg)
		{
			
		}
	}
}
