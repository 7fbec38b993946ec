/*
 * Sets up OneSignal push notifications in Start and registers two handlers. The received handler
 * logs the body, the display type and any additional data as JSON, and keeps the text in
 * extraMessage. The opened handler records a GameAnalytics design event. Notifications arriving
 * while the app is in focus are not displayed by OneSignal.
 */
using System.Collections.Generic;
using OneSignalPush.MiniJSON;
using UnityEngine;
using GameAnalyticsSDK;

public class NotificationHandler : MonoBehaviour {

    /// <summary>
    /// Static, so it is shared by all handlers; cleared at each Start and set when a notification
    /// arrives.
    /// </summary>
    private static string extraMessage;

    void Start()
    {
        extraMessage = null;

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER")
            .HandleNotificationReceived(HandleNotificationReceived)
            .HandleNotificationOpened(HandleNotificationOpened)
            .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
            .EndInit();
    }
    
    private static void HandleNotificationReceived(OSNotification notification)
    {
        OSNotificationPayload payload = notification.payload;
        string message = payload.body;

        print("GameControllerExample:HandleNotificationReceived: " + message);
        print("displayType: " + notification.displayType);

        extraMessage = "Notification received with text: " + message;

        Dictionary<string, object> additionalData = payload.additionalData;

        // additionalData is null when the notification carries no custom data.
        if (additionalData != null)
        {
            Debug.Log("[HandleNotificationReceived] message " + message + ", additionalData: " + Json.Serialize(additionalData));
        }
        else
        {
            Debug.Log("[HandleNotificationReceived] Additional Data == null");
        }
    }


    public static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        GameAnalytics.NewDesignEvent("ApplicationOpenedWithNotification");
    }
}
