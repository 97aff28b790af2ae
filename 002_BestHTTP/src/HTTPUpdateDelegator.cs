using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Hands what the network threads report to the main thread, on a hidden object updated by the
    /// player loop.
    /// </summary>
    public sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        static HTTPUpdateDelegator instance;
        static ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();

        // Called on the main thread before anything is reported; a new delegator drops what was
        // reported to the one before it.
        public static void CheckInstance()
        {
            if (instance == null)
            {
                pending = new ConcurrentQueue<Action>();
                GameObject go = new GameObject("HTTP Update Delegator");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<HTTPUpdateDelegator>();
            }
        }

        public static void Post(Action action)
        {
            pending.Enqueue(action);
        }

        void Update()
        {
            Action action;
            while (pending.TryDequeue(out action))
                action();
        }
    }
}
