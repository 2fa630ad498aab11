using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls, at once, every listener registered for an event with the component that posted it and
/// the event's parameter.
/// </summary>
public class EventDispatcher
{
	public static EventDispatcher Instance { get; } = new EventDispatcher();

	private readonly Dictionary<EventID, List<Action<Component, object>>> listeners = new Dictionary<EventID, List<Action<Component, object>>>();

	public void registerListener(EventID eventId, Action<Component, object> callback)
	{
		List<Action<Component, object>> list;
		if (!listeners.TryGetValue(eventId, out list))
			listeners[eventId] = list = new List<Action<Component, object>>();
		list.Add(callback);
	}

	/// <summary>
	/// Listeners are never removed by their components, so those whose component has been
	/// destroyed (a closed scene) are dropped here instead of called.
	/// </summary>
	public void postEvent(EventID eventId, Component sender, object param)
	{
		List<Action<Component, object>> list;
		if (!listeners.TryGetValue(eventId, out list))
			return;
		list.RemoveAll(callback => callback.Target is UnityEngine.Object owner && owner == null);
		foreach (Action<Component, object> callback in list.ToArray())
			callback(sender, param);
	}
}
