using System;
using System.Collections.Generic;

/// <summary>
/// Named events that hand a value from one part of the game to the others.
/// </summary>
public static class EventCenter
{
    static Dictionary<string, Action<object>> listeners = new Dictionary<string, Action<object>>();

    // A listener that is already there is not added twice.
    public static void AddListener(string name, Action<object> listener)
    {
        Action<object> current;
        listeners.TryGetValue(name, out current);
        listeners[name] = current - listener + listener;
    }

    public static void RemoveListener(string name, Action<object> listener)
    {
        Action<object> current;
        if (listeners.TryGetValue(name, out current))
            listeners[name] = current - listener;
    }

    public static void Invoke(string name, object arg = null)
    {
        Action<object> current;
        if (listeners.TryGetValue(name, out current) && current != null)
            current(arg);
    }
}
