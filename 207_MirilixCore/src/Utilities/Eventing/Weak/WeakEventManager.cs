/*
 * Keeps weak subscriptions per event name and dispatches events to them. Each name maps to a list
 * of WeakEventListener objects stored as object, so listeners for different EventArgs types can
 * share the dictionary. All dictionary and list access is done under a lock on _syncRoot.
 * InvokeEvent copies the list under the lock, calls the listeners outside it, and then prunes
 * listeners whose targets have been collected.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mirilix.Core.Utilities.Eventing.Weak
{
    public sealed class WeakEventManager
    {
        /// <summary>
        /// Gets the subscription count for the specified event
        /// </summary>
        /// <param name="pEventName"> string Event Name, could be get from the function "nameof". </param>
        public int SubscriptionCount(string pEventName)
        {
            lock (_syncRoot)
            {
                List<object> listeners;
                // Listeners whose targets have been collected still count here until the next
                // InvokeEvent for this name removes them.
                return _eventSubscriptions.TryGetValue(pEventName, out listeners) ? listeners.Count : 0;
            }
        }

        public void Subscribe<T>(string pEventName, Delegate pHandler) where T : EventArgs
        {
            lock (_syncRoot)
            {
                List<object> listeners;
                if (!_eventSubscriptions.TryGetValue(pEventName, out listeners))
                {
                    listeners = new List<object>();
                    _eventSubscriptions.Add(pEventName, listeners);
                }
                listeners.Add(new WeakEventListener<T>(pHandler));
            }
        }

        public void Subscribe<T>(string pEventName, EventHandler<T> pHandler) where T : EventArgs
        {
            Subscribe<T>(pEventName, (Delegate)pHandler);
        }

        public void Unsubscribe<T>(string pEventName, EventHandler<T> pHandler) where T : EventArgs
        {
            Unsubscribe<T>(pEventName, (Delegate)pHandler);
        }

        public void Unsubscribe<T>(string pEventName, Delegate pHandler) where T : EventArgs
        {
            lock (_syncRoot)
            {
                List<object> listeners;
                if (!_eventSubscriptions.TryGetValue(pEventName, out listeners))
                {
                    return;
                }
                // Matches on both the target object and the method, scanning from the end and
                // removing only the newest match, so a handler subscribed twice needs two
                // Unsubscribe calls.
                for (var i = listeners.Count - 1; i >= 0; i--)
                {
                    var listener = listeners[i] as WeakEventListener<T>;
                    if (listener == null || listener.Target != pHandler.Target || listener.Callback != pHandler.GetMethodInfo())
                        continue;
                    listeners.RemoveAt(i);
                    return;
                }
            }
        }

        public void InvokeEvent<T>(string pEventName, object pSender, T pEventArgs) where T : EventArgs
        {
            List<object> listeners = null;
            object[] array = null;
            lock (_syncRoot)
            {
                if (!_eventSubscriptions.TryGetValue(pEventName, out listeners))
                {
                    return;
                }
                // Working on a copy lets handlers subscribe or unsubscribe during dispatch without
                // changing the collection being iterated, and the lock is not held while handler
                // code runs.
                array = listeners.ToArray();
            }
            var list = new List<object>();
            foreach (var listener in array)
            {
                var wel = listener as WeakEventListener<T>;
                // Listeners registered under the same name with a different EventArgs type are
                // skipped here; they are neither invoked nor pruned.
                if (wel == null)
                    continue;
                if (wel.IsAlive)
                    wel.HandleEvent(pSender, pEventArgs);
                else
                    list.Add(listener);
            }
            lock (_syncRoot)
            {
                foreach (var listener in list)
                {
                    // listeners is the list stored in the dictionary, so this prunes it in place.
                    listeners.Remove(listener);
                }
            }
        }

        private readonly Dictionary<string, List<object>> _eventSubscriptions = new Dictionary<string, List<object>>();
        private readonly object _syncRoot = new object();
    }
}
