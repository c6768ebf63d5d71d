using System;
using FairyGUI;
using UnityEngine;

// Unity's part: make the Global object, run 5 s of frames, then print the stage (no renderer here).
new GameObject("Global").AddComponent<Global>();
for (int i = 0; i < 150; i++)
{
    Engine.Frame(1 / 30f);
}
Print(GRoot.inst, 0);

static void Print(GObject obj, int depth)
{
    string line = new string(' ', depth * 2) + obj.GetType().Name + " " + obj.name;
    if (!string.IsNullOrEmpty(obj.text)) line += " \"" + obj.text + "\"";
    if (!obj.visible) line += " (hidden)";
    GComponent com = obj as GComponent;
    for (int i = 0; com != null && i < com.numControllers; i++)
    {
        line += " [" + com.GetControllerAt(i).name + "=" + com.GetControllerAt(i).selectedPage + "]";
    }
    Console.WriteLine(line);
    for (int i = 0; com != null && i < com.numChildren; i++)
    {
        Print(com.GetChildAt(i), depth + 1);
    }
}
