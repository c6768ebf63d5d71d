// Stand-ins for the platform services: channel analytics, sign-in (a local guest id), push
// notifications (never allowed), haptics. They log calls, nothing more.
using System;
using UnityEngine;

namespace GameSDK
{
    public class ChannelManager
    {
        static ChannelManager _instance;
        public static ChannelManager Instance => _instance ??= new ChannelManager();

        public void TrackingClickButton(string userId, string name, int eventId) => Debug.Log($"Channel: click {name} user={userId} event={eventId}");
        public void TrackingEventLevelAchievedEvent(string userId, int level, int eventId) => Debug.Log($"Channel: level {level} user={userId} event={eventId}");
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
    public bool GetNotificationsAllowed() => false;

    public void ScheduleLogin() => Debug.Log("Notifications: login reminder scheduled");
}

public static class TapticEngine
{
    public static void TriggerError() => Debug.Log("Taptic: error");
}
