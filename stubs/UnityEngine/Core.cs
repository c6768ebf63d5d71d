// Stand-in for the Unity engine's plain types: assets, Resources (read from <output>/Resources/),
// Debug (to the console), Mathf, Time, Application.
using System;
using System.Buffers.Binary;
using System.IO;

namespace UnityEngine;

public class Object {}
public class Texture : Object {}

public class Texture2D : Texture
{
    public int width, height;
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
}

public static class ImageConversion
{
    // PNG (size read from IHDR) or JPEG, known by signature; anything else is refused.
    public static bool LoadImage(this Texture2D tex, byte[] data)
    {
        if (data?.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
        {
            tex.width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            tex.height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
        // A JPEG is accepted, but its size is left as it was (2 by 2 after Resources.Load), where
        // Unity resizes the texture to the image.
        return data?.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
    }
}

public class TextAsset : Object
{
    public string text;
}

public static class Resources
{
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

    public static Object Load(string path, Type type)
    {
        bool tex = typeof(Texture2D).IsAssignableFrom(type);
        // Other asset types give null here, where Unity loads any kind of asset.
        if (!tex && type != typeof(TextAsset)) return null;
        string root = Path.Combine(AppContext.BaseDirectory, "Resources", path);
        foreach (var ext in tex ? new[] { ".png", ".jpg" } : new[] { ".json", ".xml", ".txt", ".bytes" })
        {
            if (!File.Exists(root + ext)) continue;
            if (!tex) return new TextAsset { text = File.ReadAllText(root + ext) };
            var t = new Texture2D(2, 2);
            return t.LoadImage(File.ReadAllBytes(root + ext)) ? t : null;
        }
        return null;
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
}

public static class Mathf
{
    public static int Min(int a, int b) => Math.Min(a, b);
}

public static class Time
{
    public static float deltaTime;
}

public static class Application
{
    public static string lastOpenedURL;
    public static string version => "1.0.0";

    public static string persistentDataPath
    {
        get
        {
            string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(p))
                p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Education");
            Directory.CreateDirectory(p);
            return p;
        }
    }

    public static void OpenURL(string url)
    {
        Debug.Log("OpenURL: " + url);
        lastOpenedURL = url;
    }
}
