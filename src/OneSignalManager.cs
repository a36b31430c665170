/*
 * Initialises OneSignal push notifications at startup with an empty notification-opened handler,
 * and shows notifications that arrive while the app is in focus as regular notifications.
 */
using UnityEngine;

public class OneSignalManager : MonoBehaviour 
{
	private void Start()
	{
		OneSignal.StartInit("ONESIGNAL_APP_ID",null)
			.HandleNotificationOpened(HandleNotificationOpened)
			.EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
	}

    static OneSignal.NotificationOpened age;

	private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
	}
}
