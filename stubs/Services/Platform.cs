// Stand-ins for the platform services: channel analytics, sign-in (a local guest id), push
// notifications, haptics. They record and log calls, nothing more.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameSDK
{
    public class ChannelManager
    {
        static ChannelManager _instance;
        public static ChannelManager Instance => _instance ??= new ChannelManager();
        public List<string> events = new List<string>();

        public void TrackingClickButton(string userId, string name, int eventId) => Record($"click {name} user={userId} event={eventId}");
        public void TrackingEventLevelAchievedEvent(string userId, int level, int eventId) => Record($"level {level} user={userId} event={eventId}");

        void Record(string e)
        {
            events.Add(e);
            Debug.Log("Channel: " + e);
        }
    }
}

#pragma warning disable CS0067 // never raised: nobody signs in here
public class FacebookManager
{
    public event Action LoginFailEvent;
}

public class GameBaseUserData
{
    public string userId;
}

public class UserBaseDataHandler
{
    GameBaseUserData _data;
    public event Action FacebookLoginFailEvent;
    public event Action FacebookLoginEndEvent;

    public GameBaseUserData GameBaseUserData => _data ??= new GameBaseUserData { userId = GuestId() };

    static string GuestId()
    {
        if (!PlayerPrefs.HasKey("guestUserId")) PlayerPrefs.SetString("guestUserId", Guid.NewGuid().ToString("N"));
        return PlayerPrefs.GetString("guestUserId");
    }
}
#pragma warning restore CS0067

public class NotificationManager
{
    public bool notificationsAllowed;
    public int scheduledCount;
    public bool GetNotificationsAllowed() => notificationsAllowed;

    public void ScheduleLogin()
    {
        Debug.Log("Notifications: login reminder scheduled");
        scheduledCount++;
    }
}

public static class TapticEngine
{
    public static int errorCount;

    public static void TriggerError()
    {
        Debug.Log("Taptic: error");
        errorCount++;
    }
}
