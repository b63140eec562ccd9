/*
 * Global bus for argument-less events keyed by name. All listeners for one name are combined into
 * a single multicast delegate, and DispatchEvent calls them in the order they were added.
 */
using System;
using System.Collections.Generic;

public static class Messenger
{
    private static Dictionary<string, Action> m_listeners = new Dictionary<string, Action>();

    public static void AddListener(string eventName, Action listener)
    {
        Action current;
        m_listeners.TryGetValue(eventName, out current);
        m_listeners[eventName] = current + listener;
    }

    public static void RemoveListener(string eventName, Action listener)
    {
        Action current;
        if (m_listeners.TryGetValue(eventName, out current))
        {
            // Removing the last listener leaves a null entry, which DispatchEvent skips.
            m_listeners[eventName] = current - listener;
        }
    }

    public static void DispatchEvent(string eventName)
    {
        Action listeners;
        if (m_listeners.TryGetValue(eventName, out listeners) && listeners != null)
        {
            listeners();
        }
    }
}
