// Stand-in for GameLib's in-game message bus: a small working NotificationCenter.
using System;
using System.Collections.Generic;

namespace GameLib.NotificationCenter;

public class NotificationMessage
{
    public object Source;
    public object UserInfo;
}

public class NotificationCenter
{
    static NotificationCenter _default;
    public static NotificationCenter Default => _default ??= new NotificationCenter();
    List<(string name, object observer, Action<NotificationMessage> action)> entries = new List<(string, object, Action<NotificationMessage>)>();

    public void Register(string name, object observer, Action<NotificationMessage> action)
    {
        RemoveRegister(name, observer);
        entries.Add((name, observer, action));
    }

    public void RemoveRegister(string name, object observer) => entries.RemoveAll(e => e.name == name && e.observer == observer);

    public void Post(string name, object source = null, object userInfo = null)
    {
        var msg = new NotificationMessage { Source = source, UserInfo = userInfo };
        foreach (var e in entries.ToArray())
            if (e.name == name) e.action(msg);
    }
}
