using System;
using System.Collections.Generic;

/// <summary>
/// 事件分发：listeners attach to an event name, and Notify calls every listener of that name at
/// once, in the order they attached.
/// </summary>
public static class NotifierDispense
{
    static Dictionary<string, Action<EventsNotify>> listeners = new Dictionary<string, Action<EventsNotify>>();

    public static void Attach(string _name, Action<EventsNotify> _action)
    {
        listeners.TryGetValue(_name, out var action);
        listeners[_name] = action + _action;
    }

    /// <summary>
    /// Removing a listener that is not attached changes nothing.
    /// </summary>
    public static void Detach(string _name, Action<EventsNotify> _action)
    {
        if (listeners.TryGetValue(_name, out var action))
        {
            listeners[_name] = action - _action;
        }
    }

    public static void Notify(string _name, EventsNotify _event)
    {
        if (listeners.TryGetValue(_name, out var action))
        {
            action?.Invoke(_event);
        }
    }
}
