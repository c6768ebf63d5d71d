/*
 * Runs the game in-process as the Unity player would, one fresh run at a time. Start wipes static
 * state, points PERSISTENT_DATA_PATH at a new or given folder, adds Global and runs one
 * zero-length frame, and Run then advances time in 1/30 s frames. Tap, Find, Window and Row read
 * and drive the GRoot tree, and Site serves HTTP answers on loopback. All this state is static and
 * shared, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using FairyGUI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as Unity would, one "process" at a time: statics cleared, Global added, frames run.
static class Game
{
    public static string Dir => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");

    public static EducationUI.EducationNode Scene => EducationUI.EducationNode.Instance;

    public static EducationData Data => Scene.mainData;

    // A new start; pass the folder of an earlier run to start again on its saved data.
    public static void Start(string dir = null)
    {
        // Reset comes first so cached singletons and PlayerPrefs data are rebuilt from disk; when
        // the same folder is passed in, this is what makes a restart read the saves back.
        Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir ?? Path.Combine(Path.GetTempPath(), "edu-tests", Guid.NewGuid().ToString("N")));
        new GameObject("Global").AddComponent<Global>();
        Engine.Frame(0);
    }

    public static void Run(float seconds)
    {
        // Seconds become a rounded count of 1/30 s frames: 2.9 gives 87 frames and 0.1 gives 3, so
        // time only moves in steps of 1/30 s.
        for (int i = 0; i < (int)Math.Round(seconds * 30); i++) Engine.Frame(1 / 30f);
    }

    // A tap reaches only an object on the stage that is visible and touchable, with its parents.
    public static void Tap(GObject obj)
    {
        GObject top = obj;
        for (GObject o = obj; o != null; o = o.parent)
        {
            Assert.True(o.visible && o.touchable, o.name + " can not be tapped");
            top = o;
        }
        // The walk ends at the topmost parent, which must be the stage root, so an object that was
        // removed or never added fails here.
        Assert.Same(GRoot.inst, top);
        obj.onClick.Call();
        // A zero-length frame after the click lets new behaviours start and timers with no
        // interval fire, without moving the clock.
        Engine.Frame(0);
    }

    public static T Find<T>(string name, GComponent root = null) where T : GObject
    {
        root ??= GRoot.inst;
        for (int i = root.numChildren - 1; i >= 0; i--)
        {
            GObject child = root.GetChildAt(i);
            if (child.name == name && child is T found) return found;
            if (child is GComponent com && Find<T>(name, com) is T deeper) return deeper;
        }
        return null;
    }

    public static T Window<T>() where T : Window
    {
        for (int i = GRoot.inst.numChildren - 1; i >= 0; i--)
            if (GRoot.inst.GetChildAt(i) is T window) return window;
        return null;
    }

    public static byte[] Png => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/Icons/gem.png"));

    // A web site on a free port of this machine: answer(path, n) gives the status and body of the path's n-th request.
    public static string Site(Func<string, int, (int, byte[])> answer, out ConcurrentDictionary<string, int> hits)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string site = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add(site);
        http.Start();
        var counts = hits = new ConcurrentDictionary<string, int>();
        Task.Run(async () =>
        {
            while (true)
            {
                var ctx = await http.GetContextAsync();
                string path = ctx.Request.Url.AbsolutePath;
                (ctx.Response.StatusCode, byte[] body) = answer(path, counts.AddOrUpdate(path, 1, (_, n) => n + 1));
                ctx.Response.OutputStream.Write(body);
                ctx.Response.Close();
            }
        });
        return site;
    }

    public static EducationUI.MenuCellNode Row(int index) => (EducationUI.MenuCellNode)Scene.menuList.GetChildAt(index);

    static void Reset()
    {
        foreach (Assembly asm in new[] { typeof(Global).Assembly, typeof(GRoot).Assembly })
            foreach (Type t in asm.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.FieldType.IsValueType) f.SetValue(null, null);
                if (t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    // Closed SingletonData<T> types are not in GetTypes, so each candidate T is
                    // tried; MakeGenericType throws ArgumentException when T breaks the type's
                    // constraints, and that T is skipped.
                    try { typeof(SingletonData<>).MakeGenericType(t).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); }
                    catch (ArgumentException) { }
                }
            }
    }
}
