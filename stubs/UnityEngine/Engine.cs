// Stand-in for the Unity engine: the log, the application, input, cameras and art, with no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }

        public static void LogWarning(object message) { Write(message, LogType.Warning); }

        public static void LogError(object message) { Write(message, LogType.Error); }

        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (Application.logMessageReceived != null)
                Application.logMessageReceived(text, Environment.StackTrace, type);
        }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, Android, IPhonePlayer, WebGLPlayer }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static LogCallback logMessageReceived;
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        // Set by Quit; the host's loop ends on it.
        public static bool quitRequested;

        public static void Quit() { quitRequested = true; }
    }

    public enum TouchPhase { Moved, Stationary }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // The player's hand, set by the host or a test.
    public static class Input
    {
        public static bool[] mouseButtons = new bool[3];
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static List<Touch> touches = new List<Touch>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetMouseButton(int button) { return mouseButtons[button]; }

        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0;
        }

        internal static void Reset()
        {
            mouseButtons = new bool[3];
            axes.Clear();
            touches.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type) { this.type = type; }
    }

    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The width, height and depth are dropped here, while Unity's RenderTexture keeps them.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
        public RenderTexture targetTexture;
    }

    public class Material : Object
    {
        Dictionary<string, object> values = new Dictionary<string, object>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public void SetTexture(string property, Texture texture) { values[property] = texture; }

        public Texture GetTexture(string property) { object v; return values.TryGetValue(property, out v) ? (Texture)v : null; }

        public void SetFloat(string property, float value) { values[property] = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        // The first use makes this renderer's own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }
}

namespace UnityEngine
{
    // Plays no animation here.
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine
{
    public class AudioClip : Object { }

    // Plays nothing: there is no sound device here.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine
{
    // There is no device to shake here: a vibration is logged.
    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }
}
