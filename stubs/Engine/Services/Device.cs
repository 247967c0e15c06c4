// Stand-ins for the native device helpers: the share sheet (Device.ShareText) and local
// notifications (NotificationManager). Nothing leaves the program: the share text and the
// scheduled reminders are kept in public fields and logged.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class Device
{
    public static string LastShareText;

    public static void ShareText(string _title, string _text)
    {
        LastShareText = _text;
        Debug.Log("[Device] share: " + _title + " - " + _text);
    }
}

public class ScheduledNotification
{
    public string Id;
    public string Title;
    public string Message;
    public int DelaySeconds;
    public eNotificationRepeatInterval Repeat;
}

public static class NotificationManager
{
    public static List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

    public static void RequestPermissions()
    {
    }

    public static void ScheduleLocalNotification(string _id, string _title, string _message, int _delaySeconds, IDictionary _userInfo, eNotificationRepeatInterval _repeat)
    {
        // A new notification replaces one scheduled under the same id.
        Scheduled.RemoveAll(n => n.Id == _id);
        ScheduledNotification n2 = new ScheduledNotification();
        n2.Id = _id;
        n2.Title = _title;
        n2.Message = _message;
        n2.DelaySeconds = _delaySeconds;
        n2.Repeat = _repeat;
        Scheduled.Add(n2);
        Debug.Log("[Device] reminder " + _id + ": " + _title + " - " + _message + " in " + _delaySeconds + " s");
    }

    public static void CancelAllLocalNotifications()
    {
        Scheduled.Clear();
        Debug.Log("[Device] reminders cancelled");
    }
}
