// Stand-in for the plug-ins' event hub behind G.EventSystem: listeners by event type, removed
// by owner. Raise delivers an event to the listeners of its type whose owner is still alive.
using System;
using System.Collections.Generic;

public class EventSystemManager
{
    List<Delegate> m_listeners = new List<Delegate>();

    public void RegisterListener<T>(Action<T> _listener)
    {
        m_listeners.Add(_listener);
    }

    public void UnregisterListenerAll(object _owner)
    {
        m_listeners.RemoveAll(l => l.Target == _owner);
    }

    public void Raise<T>(T _event)
    {
        foreach (Delegate l in m_listeners.ToArray())
        {
            Action<T> listener = l as Action<T>;
            if (listener == null)
                continue;
            // A destroyed owner (scene reloaded) no longer listens.
            UnityEngine.Object owner = l.Target as UnityEngine.Object;
            if ((object)owner != null && owner == null)
            {
                m_listeners.Remove(l);
                continue;
            }
            listener(_event);
        }
    }
}
