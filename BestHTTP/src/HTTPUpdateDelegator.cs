using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Hands what the network threads report to the main thread, on a hidden object updated by the
    /// player loop. What is reported to a delegator that is gone is dropped.
    /// </summary>
    public sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        static HTTPUpdateDelegator instance;
        ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();

        // Called on the main thread before anything is reported; gives the delegator to report to.
        public static HTTPUpdateDelegator CheckInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("HTTP Update Delegator");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<HTTPUpdateDelegator>();
            }
            return instance;
        }

        public void Post(Action action)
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
