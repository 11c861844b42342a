/*
 * Keeps named event subscriptions as weakly held listeners, so subscribing does not keep the
 * handler's target alive. Subscribe and Unsubscribe edit per-name lists under one lock.
 * InvokeEvent copies the list under that lock, calls handlers outside it, then drops listeners
 * whose target was collected.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mirilix.Core.Utilities.Eventing.Weak
{
	public sealed class WeakEventManager
	{
		/// <summary>
		/// Lists hold WeakEventListener&lt;T&gt; as object, so one name can mix argument types, and
		/// a name's list stays in the map once emptied.
		/// </summary>
		private readonly Dictionary<string, List<object>> _eventSubscriptions = new Dictionary<string, List<object>>();

		private readonly object _syncRoot = new object();

		public int SubscriptionCount(string pEventName)
		{
			lock (_syncRoot)
			{
				List<object> subscriptions;
				// Counts every listener not yet purged, dead ones included; an unknown name gives
				// 0.
				return _eventSubscriptions.TryGetValue(pEventName, out subscriptions) ? subscriptions.Count : 0;
			}
		}

		public void Subscribe<T>(string pEventName, Delegate pHandler) where T : EventArgs
		{
			lock (_syncRoot)
			{
				List<object> handlers;
				if (!_eventSubscriptions.TryGetValue(pEventName, out handlers))
				{
					handlers = new List<object>();
					_eventSubscriptions.Add(pEventName, handlers);
				}

				var listener = new WeakEventListener<T>(pHandler);
				handlers.Add(listener);
			}
		}

		public void Unsubscribe<T>(string pEventName, Delegate pHandler) where T : EventArgs
		{
			lock (_syncRoot)
			{
				List<object> handlers;
				if (!_eventSubscriptions.TryGetValue(pEventName, out handlers))
				{
					return;
				}

				// iterate backwards (high to low index) so this can safely skip past any removed elements
				for (int i = handlers.Count - 1; i >= 0; i--)
				{
					var listener = handlers[i] as WeakEventListener<T>;
					// Matches on target reference and method, and removes only the newest matching
					// entry, so a handler subscribed twice needs two calls.
					if (listener != null
						&& listener.Target == pHandler.Target
						&& listener.Callback == pHandler.GetMethodInfo())
					{
						handlers.RemoveAt(i);
						return;
					}
				}
			}
		}

		public void InvokeEvent<T>(string pEventName, object pSender, T pEventArgs) where T : EventArgs
		{
			List<object> subscriptions = null;
			object[] subscriptionsCopy = null;
			lock (_syncRoot)
			{
				if (!_eventSubscriptions.TryGetValue(pEventName, out subscriptions))
				{
					return;
				}

				// Handlers run on this copy outside the lock, so they may subscribe or unsubscribe
				// without changing the array being walked.
				subscriptionsCopy = subscriptions.ToArray();
			}

			var subscriptionsToPurge = new List<object>();

			foreach (var subscription in subscriptionsCopy)
			{
				var listener = subscription as WeakEventListener<T>;
				
				// software contract violation, but just 'continue' for recovery
				if (listener == null)  
				{
					// Entries of another argument type under the same name are skipped here.
					continue;
				}
				
				if (listener.IsAlive)
				{
					listener.HandleEvent(pSender, pEventArgs);
				}
				else
				{
					subscriptionsToPurge.Add(subscription);
				}
			}

			lock (_syncRoot)
			{
				foreach (var subscription in subscriptionsToPurge)
				{
					// Removes by reference from the live list captured above.
					subscriptions.Remove(subscription);
				}

			}
		}
	}
}
