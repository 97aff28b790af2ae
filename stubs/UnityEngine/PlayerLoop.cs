// Stand-in for the Unity engine: the player loop that runs a frame, the coroutines and what they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> toDestroy = new List<Object>();

        internal static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
                if (go.transform.parent == null)
                    roots.Add(go);
            return roots;
        }

        // One frame: new Starts, FixedUpdate, Update, coroutines, then the objects destroyed during it.
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour b in Behaviours())
                    if (b.started && b.isActiveAndEnabled && !b.destroyed)
                        b.Call(message);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready())
                    c.Step();
            coroutines.RemoveAll(c => c.done);
            DestroyPending();
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour)
                        list.Add((MonoBehaviour)c);
            return list;
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyNow(c);
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    StopCoroutines(b);
                    if (b.onEnabled)
                    {
                        b.onEnabled = false;
                        b.Call("OnDisable");
                    }
                    if (b.awoken)
                        b.Call("OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner)
                    c.done = true;
        }

        // Clears the scene, the clock, the input and the platform, so each test starts afresh.
        public static void Reset()
        {
            foreach (GameObject go in Roots())
                DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.Reset();
            Application.platform = RuntimePlatform.WindowsEditor;
            Application.quitRequested = false;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static int frameCount;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone = true;
        public float progress = 1;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal bool done;
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        int yieldFrame;
        float yieldTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (Time.frameCount <= yieldFrame)
                return false;
            object w = waitingOn;
            if (w is WaitForSeconds)
                return Time.time - yieldTime >= ((WaitForSeconds)w).seconds;
            if (w is Coroutine)
                return ((Coroutine)w).done;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction)
                return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        // Runs to the next yield; a nested routine runs inside this one until it ends.
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator && !(current is CustomYieldInstruction))
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                waitingOn = current;
                yieldFrame = Time.frameCount;
                yieldTime = Time.time;
                return;
            }
        }
    }
}
