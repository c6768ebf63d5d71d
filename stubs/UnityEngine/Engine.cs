// Stand-in for Unity's GameObject/MonoBehaviour and its player loop: Engine.Frame/Focus call the
// behaviours' Awake/Start/Update/LateUpdate/OnApplicationFocus by name, like Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class MonoBehaviour : Object
{
    internal bool started;
}

public class GameObject : Object
{
    /// <summary>
    /// The name is dropped, where Unity gives the new GameObject that name.
    /// </summary>
    public GameObject(string name) { }

    public T AddComponent<T>() where T : MonoBehaviour, new()
    {
        var c = new T();
        Engine.Call(c, "Awake");
        (Engine.behaviours ??= new List<MonoBehaviour>()).Add(c);
        return c;
    }
}

public static class Engine
{
    public static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

    public static void Frame(float dt)
    {
        Time.deltaTime = dt;
        var all = (behaviours ??= new List<MonoBehaviour>()).ToArray();
        foreach (var b in all)
            if (!b.started) { b.started = true; Call(b, "Start"); }
        foreach (var b in all) Call(b, "Update");
        foreach (var b in all) Call(b, "LateUpdate");
    }

    public static void Focus(bool focus)
    {
        foreach (var b in (behaviours ??= new List<MonoBehaviour>()).ToArray()) Call(b, "OnApplicationFocus", focus);
    }

    internal static void Call(MonoBehaviour b, string name, params object[] args)
    {
        MethodInfo m = null;
        for (var t = b.GetType(); m == null && t != null; t = t.BaseType)
            m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                x => x.Name == name && x.GetParameters().Length == args.Length);
        m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}
