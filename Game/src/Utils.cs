/*
 * Static helpers the screens share: a Hashtable from alternating keys and values, platform checks,
 * unescaping server text, placing a UI prefab under the canvas, and Unix seconds from a time. Only
 * LoadUI reads shared state, Global.canvas.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small helpers shared by the screens.
/// </summary>
public static class Utils
{
    // Key, value, key, value, ...
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd last argument is dropped: Hash("a", 1, "b") holds only "a" mapped to 1. A
        // repeated key keeps its last value.
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static bool IsWebGL() { return Application.platform == RuntimePlatform.WebGLPlayer; }

    public static bool IsUnityEditor() { return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor; }

    public static bool IsAndroid() { return Application.platform == RuntimePlatform.Android; }

    public static bool IsIPhone() { return Application.platform == RuntimePlatform.IPhonePlayer; }

    public static Material GetSharedMaterial(Renderer renderer) { return renderer.sharedMaterial; }

    // The server sends text with escaped line breaks.
    public static string ConvertText(string text) { return text.Replace("\\n", "\n"); }

    // A screen made from its prefab, on the canvas.
    public static T LoadUI<T>(string path) where T : Component
    {
        T screen = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<T>();
        // With no canvas the screen stays at the scene root; passing false keeps the prefab's
        // local layout.
        if (Global.canvas != null)
            screen.transform.SetParent(Global.canvas.transform, false);
        return screen;
    }

    public static long ConvertUTCDateTimeInt(DateTime time) { return new DateTimeOffset(time.ToUniversalTime()).ToUnixTimeSeconds(); }
}
