using System;
using UnityEngine;

/** Be used to wrapper thread of UI and Game Events */
public static class EventDispatcherExtendsion
{
	/** register a listener */
	public static void registerListener(this MonoBehaviour sender, EventID eventId, Action<Component, object> callback)
	{
		EventDispatcher.Instance.registerListener(eventId, callback);
	}

	/// <summary>
	/// The sender is passed along so listeners know which component posted.
	/// </summary>
	public static void postEvent(this MonoBehaviour sender, EventID eventId, object param)
	{
		EventDispatcher.Instance.postEvent(eventId, sender, param);
	}

	public static void postEvent(this MonoBehaviour sender, EventID eventID)
	{
		EventDispatcher.Instance.postEvent(eventID, sender, null);
	}
}
