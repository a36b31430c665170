// Stand-in for the OneSignal push SDK (no network): records the init and the opened-handler; no notification ever arrives.
using UnityEngine;

public class OSNotificationOpenedResult { }

public static class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    public static string AppId, ProjectNumber;
    public static bool Initialized;
    public static NotificationOpened OpenedHandler;

    static OneSignal()
    {
        Engine.Resetting += () => { AppId = ProjectNumber = null; Initialized = false; OpenedHandler = null; inFocusDisplayType = OSInFocusDisplayOption.InAppAlert; };
    }

    public static Builder StartInit(string appId, string projectNumber) { AppId = appId; ProjectNumber = projectNumber; return new Builder(); }

    public class Builder
    {
        public Builder HandleNotificationOpened(NotificationOpened handler) { OpenedHandler = handler; return this; }
        /// <summary>
        /// EndInit only sets Initialized and logs, where the real SDK starts its native side and
        /// registers the device.
        /// </summary>
        public void EndInit() { Initialized = true; Debug.Log("OneSignal: init " + AppId + " (no notifications here)"); }
    }
}
