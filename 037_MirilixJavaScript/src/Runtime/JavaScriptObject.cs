// JavaScriptObject, JSAutoCompartment and JSAbstractFramePtr, which JavaScriptContext and JavaScriptEngine use.
using System;
using System.Runtime.InteropServices;
using Mirilix.JavaScript.Interfaces;

namespace Mirilix.JavaScript
{
    /// <summary>An engine object (JSObject*) of a context.</summary>
    internal class JavaScriptObject : IJavaScriptObject
    {
        private readonly IJavaScriptContext _context;
        private readonly IntPtr _ptr;

        public JavaScriptObject(IJavaScriptContext context, IntPtr ptr)
        {
            _context = context;
            _ptr = ptr;
        }

        public IntPtr Ptr { get { return _ptr; } }
    }

    /// <summary>Enters the target's compartment on creation and leaves it again on Dispose.</summary>
    internal class JSAutoCompartment : IDisposable
    {
        private readonly IJavaScriptRuntime _runtime;
        private readonly IJavaScriptContext _context;
        private IntPtr _oldCompartment;
        private bool _entered;

        public JSAutoCompartment(IJavaScriptRuntime runtime, IJavaScriptContext context, IJavaScriptObject target)
        {
            _runtime = runtime;
            _context = context;
            _oldCompartment = runtime.JS_EnterCompartment(context.Ptr, target.Ptr);
            _entered = true;
        }

        public void Dispose()
        {
            if (_entered)
            {
                _runtime.JS_LeaveCompartment(_context.Ptr, _oldCompartment);
                _entered = false;
            }
        }
    }

    /// <summary>The engine's frame handle: one tagged pointer.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct JSAbstractFramePtr
    {
        public IntPtr ptr_;
    }
}
