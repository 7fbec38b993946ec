// Stand-in for the push notification SDK (OneSignal): the host delivers a notification to the handlers registered at init.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

public static class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }
    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    static NotificationReceived onReceived;
    static NotificationOpened onOpened;
    static OSInFocusDisplayOption inFocusDisplay;

    public static UnityBuilder StartInit(string appId, string googleProjectNumber = null) { return new UnityBuilder { appId = appId }; }

    public class UnityBuilder
    {
        internal string appId;
        NotificationReceived received;
        NotificationOpened opened;
        OSInFocusDisplayOption display = OSInFocusDisplayOption.InAppAlert;

        public UnityBuilder HandleNotificationReceived(NotificationReceived handler) { received = handler; return this; }
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { opened = handler; return this; }
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption option) { display = option; return this; }

        public void EndInit()
        {
            onReceived = received;
            onOpened = opened;
            inFocusDisplay = display;
            Debug.Log("[Push] initialised for " + appId);
        }
    }

    // Host: delivers a notification, received while in the game or opened from the tray.
    public static void HostDeliver(string body, bool opened, Dictionary<string, object> additionalData = null)
    {
        var notification = new OSNotification
        {
            payload = new OSNotificationPayload { body = body, additionalData = additionalData },
            // Opened from the tray it was shown as a notification; received in the game it shows as set at init.
            displayType = opened ? OSNotification.DisplayType.Notification : Enum.Parse<OSNotification.DisplayType>(inFocusDisplay.ToString())
        };
        Debug.Log("[Push] notification " + (opened ? "opened" : "received") + ": " + body);
        if (opened) { if (onOpened != null) onOpened(new OSNotificationOpenedResult { notification = notification }); }
        else if (onReceived != null) onReceived(notification);
    }
}

public class OSNotification
{
    public enum DisplayType { Notification, InAppAlert, None }
    public DisplayType displayType;
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Dictionaries, lists, strings, numbers, bools and null to JSON text.
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), options);
        }
    }
}
