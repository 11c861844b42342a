/*
 * Holds an event handler's target through a WeakReference, so the subscription does not keep the
 * subscriber alive, and invokes the handler method by reflection for as long as the target still
 * exists.
 */
using System;
using System.Reflection;

namespace Mirilix.Core.Utilities.Eventing.Weak
{
    public sealed class WeakEventListener<T> where T : EventArgs
    {
        private readonly WeakReference _targetReference;
        private readonly bool _isStaticReference;

        public WeakEventListener(EventHandler<T> pHandler)
            : this((Delegate) pHandler)
        {

        }

        public WeakEventListener(Delegate pHandler)
        {
            // A static method has no target, so it is remembered by a flag and always counts as
            // alive.
            _isStaticReference = pHandler.Target == null;
            _targetReference = pHandler.Target != null ? new WeakReference(pHandler.Target) : null;
            Callback = pHandler.GetMethodInfo();
        }

        public object Target
        {
            get { return _targetReference?.Target; }
        }

        public MethodInfo Callback { get; private set; }

        public bool IsAlive
        {
            get { return (_isStaticReference || Target != null); }
        }

        public void HandleEvent(object pSender, T pArgs)
        {
            // Copying Target into a local keeps a strong reference for the duration of the call,
            // so the object cannot be collected between the check and Invoke.
            var target = Target;
            if (_isStaticReference || target != null)
                Callback.Invoke(target, new[] { pSender, (object)pArgs });
        }
    }
}
