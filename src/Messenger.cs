/*
 * Keeps one combined delegate per event name in a static dictionary; AddListener appends a
 * handler, RemoveListener takes it off, and DispatchEvent runs that name's handlers in the order
 * they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named events without arguments, e.g. "event_unlock_content".
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Action> s_Events = new Dictionary<string, Action>();

    public static void AddListener(string eventName, Action handler)
    {
        Action handlers;
        s_Events.TryGetValue(eventName, out handlers);
        // A missing name leaves handlers null, and null plus handler is just handler; adding one
        // handler twice makes it run twice.
        s_Events[eventName] = handlers + handler;
    }

    public static void RemoveListener(string eventName, Action handler)
    {
        Action handlers;
        if (s_Events.TryGetValue(eventName, out handlers))
        {
            s_Events[eventName] = handlers - handler;
        }
    }

    public static void DispatchEvent(string eventName)
    {
        Action handlers;
        // Removing the last handler leaves the name mapped to null.
        if (s_Events.TryGetValue(eventName, out handlers) && handlers != null)
        {
            handlers();
        }
    }
}
