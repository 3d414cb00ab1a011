/*
 * Holds a static list of listeners and forwards each Update call to them in registration order.
 */
using System.Collections.Generic;

public static class GestureEngine
{
    public static void Add(IGestureListener listener)
    {
        // A listener added twice is updated twice.
        m_listeners.Add(listener);
    }

    public static void Remove(IGestureListener listener)
    {
        m_listeners.Remove(listener);
    }

    public static void Update()
    {
        m_listeners.ForEach(listener => listener.Update());
    }

    private static List<IGestureListener> m_listeners = new List<IGestureListener>();
}
