// Stand-in for the OneSignal push SDK (OneSignal): keeps the handlers it is given; no push or device id ever arrives here.
using System.Collections.Generic;

public class OneSignal
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	internal static NotificationOpened notificationOpened;
	internal static IdsAvailableCallback idsAvailable;

	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) => new UnityBuilder();

	public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate) => idsAvailable = inIdsAvailableDelegate;

	public static void SendTags(Dictionary<string, string> tags) { }

	public class UnityBuilder
	{
		public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
		{
			notificationOpened = inNotificationOpenedDelegate;
			return this;
		}

		public void EndInit() { }
	}
}

/// <summary>What a tapped notification carries; none arrive in the stand-in.</summary>
public class OSNotificationOpenedResult
{
}
