using System;
using System.Collections.Generic;
using System.Linq;

namespace Neighbor
{
    // Global events by name. A one-shot listener is removed when it fires; with ifAdded, a listener that
    // is already registered for the event is not added again. Listeners may trigger events and register
    // listeners while an event is dispatched. A listener whose object has been destroyed is dropped.
    public static class EventManager
    {
        class Listener
        {
            public Action callback;
            public bool oneShot;
        }

        static Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

        public static void AddEventListener(string name, Action callback, bool oneShot = false, bool ifAdded = false)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(name, out list))
            {
                list = new List<Listener>();
                listeners[name] = list;
            }
            if (ifAdded && list.Any(l => l.callback == callback))
            {
                return;
            }
            list.Add(new Listener { callback = callback, oneShot = oneShot });
        }

        public static void TriggerEvent(string name)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(name, out list))
            {
                return;
            }
            list.RemoveAll(l => l.callback.Target is UnityEngine.Object o && o == null);
            foreach (Listener l in list.ToList())
            {
                if (l.oneShot)
                {
                    if (!list.Remove(l)) continue;
                }
                l.callback();
            }
        }
    }
}
