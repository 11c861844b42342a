using System;
using System.Reflection;

namespace Mirilix.Core.Utilities.Eventing.Weak
{

	/// <summary>
	/// The listener used by WeakEventManager.
	/// </summary>
	/// <typeparam name="T">EventArgs for the WeakEventListener instance.</typeparam>
	public sealed class WeakEventListener<T> where T : EventArgs
	{
		/// <summary>
		/// The WeakReference for the listener.
		/// </summary>
		private readonly WeakReference _targetReference;
		private readonly bool _isStaticReference;

		public object Target
		{
			get { return _targetReference?.Target; }
		}

		public MethodInfo Callback
		{
			get;
		}

		public bool IsAlive
		{
			get
			{
				var listener = Target;
				return (_isStaticReference || listener != null);
			}
		}

		/// <summary>
		/// Initializes a new instance of the WeakEventListenerWeakEventListener class.
		/// </summary>
		/// <param name="pHandler">The handler to use when triggering the event.</param>
		public WeakEventListener(EventHandler<T> pHandler) : this((Delegate)pHandler)
		{

		}

		/// <summary>
		/// Initializes a new instance of the WeakEventListenerWeakEventListener class.
		/// </summary>
		/// <param name="pHandler">The handler to use when triggering the event.</param>
		public WeakEventListener(Delegate pHandler)
		{
			// 'null' target means the cb is a static function. So, a simple WeakReference does not work for that use case;
			// we can tell if the cb is a static function by '_targetReference == null'
			// So, use another bool variable to indicate this.
			var isStaticReference = pHandler.Target == null;
			_isStaticReference = isStaticReference;
			_targetReference = isStaticReference ? null : new WeakReference(pHandler.Target);

			Callback = pHandler.GetMethodInfo();
		}

		public void HandleEvent(object pSender, T pArgs)
		{
			// target is unavialable for a collected non-static cb
			var target = Target;
			if (_isStaticReference || target != null)
			{
				Callback.Invoke(target, new object[] { pSender, pArgs });
			}
		}
	}
}
