// Stand-in for the plug-ins' event hub behind G.EventSystem. No plug-in raises events here, so
// listeners are taken and dropped.
using System;

public class EventSystemManager
{
    public void RegisterListener<T>(Action<T> _listener)
    {
    }

    public void UnregisterListenerAll(object _owner)
    {
    }
}
