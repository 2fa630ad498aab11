// Stand-in for Unity's events (UnityEngine.Events.UnityAction, UnityEvent): calls wired in the editor, then listeners added in code, called in order by Invoke.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		readonly List<UnityAction> persistent = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c == call); }
		public void RemoveAllListeners() { calls.Clear(); }

		/// <summary>A call wired in the editor: code can't remove it, and Instantiate copies it, pointed at the copy's target.</summary>
		public void AddPersistentListener(UnityAction call) { persistent.Add(call); }

		internal UnityEvent CopyPersistent(Func<Object, Object> map)
		{
			var copy = new UnityEvent();
			foreach (UnityAction c in persistent)
				copy.persistent.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map((Object)c.Target), c.Method));
			return copy;
		}

		public void Invoke()
		{
			foreach (UnityAction c in persistent.Concat(calls).ToArray()) c();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.RemoveAll(c => c == call); }
		public void RemoveAllListeners() { calls.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> c in calls.ToArray()) c(arg0);
		}
	}
}
