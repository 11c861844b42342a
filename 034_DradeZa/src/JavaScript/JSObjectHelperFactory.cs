/*
 * Supplies the engine-facing callbacks required by IJSObjectHelperFactory. Each Create method
 * returns a delegate bound to one of this class's static methods, and each static method passes
 * its arguments unchanged to the matching Execute method on JSObject and returns that result.
 * Because every target is static, the delegates hold no reference to a factory instance, and any
 * per-object work is left to JSObject to resolve from the cx and obj pointers. The pairing is
 * fixed: property ops, strict property ops, the native function dispatcher, add, delete, get, set,
 * enumerate, resolve, new-resolve, convert and finalize each map to exactly one forwarder.
 */
using System;
using System.Runtime.InteropServices;
using static Mirilix.JavaScript.JavaScriptEngine;
using DradeZa.JavaScript;

namespace DradeZa.JavaScript
{
    public class JSObjectHelperFactory : IJSObjectHelperFactory
    {
        /// <summary>
        /// Supplies the getter dispatcher used for properties registered through BuildProperty.
        /// </summary>
        public JS_PropertyOp CreateJSPropertyOpDispatch()
        {
            return StaticDispatchJSPropertyOp;
        }

        /// <summary>
        /// Supplies the setter counterpart, which also receives the strict-mode flag.
        /// </summary>
        public JSStrictPropertyOp CreateJSStrictPropertyOpDispatch()
        {
            return StaticDispatchJSStrictPropertyOp;
        }

        /// <summary>
        /// Supplies the single native entry point through which script calls to registered methods
        /// are dispatched.
        /// </summary>
        public JSNative2 CreateJSNative2()
        {
            return StaticFunctionDispatcher;
        }

        public JS_PropertyOp CreateJSPropertyOpStatic()
        {
            return JSAddPropertyStatic;
        }

        public JS_DeletePropertyDelegate CreateDeletePropertyDelegate()
        {
            return JSDelPropertyStatic;
        }

        public JS_PropertyOp CreateJSGetProperty()
        {
            return JSGetPropertyStatic;
        }

        public JSStrictPropertyOp CreateJSStrictPropertyOp()
        {
            return JSSetPropertyStatic;
        }

        public JS_EnumerateDelegate CreateJSEnumerateDelegate()
        {
            return JSEnumerateStatic;
        }

        public JS_NewResolveDelegate CreateJSNewResolveDelegate()
        {
            return JSNewResolveStatic;
        }

        public JS_ResolveDelegate CreateJSResolveDelegate()
        {
            return JSResolveStubStatic;
        }

        public JS_ConvertDelegate CreateJSConvertDelegate()
        {
            return JSConvertStubStatic;
        }

        /// <summary>
        /// The finalizer forwarder returns nothing, so JSObject cannot report a failure back to the
        /// engine from it.
        /// </summary>
        public JS_FinalizeDelegate CreateJSFinalizer()
        {
            return JSFinalizer;
        }

        public static bool JSConvertStubStatic(IntPtr cx, IntPtr obj, JSType type, IntPtr vp)
        {
            return JSObject.ExecuteJSConvertStubStatic(cx, obj, type, vp);
        }

        public static void JSFinalizer(IntPtr cx, IntPtr ptr)
        {
            JSObject.ExecuteJSFinalizer(cx, ptr);
        }

        public static bool JSGetPropertyStatic(IntPtr cx, IntPtr obj, IntPtr id, IntPtr vp)
        {
            return JSObject.ExecuteJSGetPropertyStatic(cx, obj, id, vp);
        }

        public static bool JSResolveStubStatic(IntPtr cx, IntPtr obj, IntPtr id)
        {
            return JSObject.ExecuteJSResolveStubStatic(cx, obj, id);
        }

        public static bool JSSetPropertyStatic(IntPtr cx, IntPtr obj, IntPtr id, bool strict, IntPtr vp)
        {
            return JSObject.ExecuteJSSetPropertyStatic(cx, obj, id, strict, vp);
        }

        public static bool JSAddPropertyStatic(IntPtr cx, IntPtr obj, IntPtr id, IntPtr vp)
        {
            return JSObject.ExecuteJSAddPropertyStatic(cx, obj, id, vp);
        }

        public static bool JSDelPropertyStatic(IntPtr cx, IntPtr obj, IntPtr id, bool succeeded)
        {
            return JSObject.ExecuteJSDelPropertyStatic(cx, obj, id, succeeded);
        }

        /// <summary>
        /// vp is passed by reference, so a value JSObject writes during new-resolve reaches the
        /// engine.
        /// </summary>
        public static bool JSNewResolveStatic(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp)
        {
            return JSObject.ExecuteJSNewResolveStatic(cx, obj, id, flags, ref vp);
        }

        public static bool JSEnumerateStatic(IntPtr cx, IntPtr obj)
        {
            return JSObject.ExecuteJSEnumerateStatic(cx, obj);
        }

        public static bool StaticDispatchJSPropertyOp(IntPtr cx, IntPtr getObj, IntPtr getId, IntPtr vp)
        {
            return JSObject.ExecuteStaticDispatchJSPropertyOp(cx, getObj, getId, vp);
        }

        /// <summary>
        /// The strict flag is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        public static bool StaticDispatchJSStrictPropertyOp(IntPtr cx, IntPtr setObj, IntPtr setId, [MarshalAs(UnmanagedType.Bool)] bool strict, IntPtr vp)
        {
            return JSObject.ExecuteStaticDispatchJSStrictPropertyOp(cx, setObj, setId, strict, vp);
        }

        /// <summary>
        /// Receives only the argument count and value pointer, so JSObject must locate the target
        /// method and its arguments from vp.
        /// </summary>
        public static bool StaticFunctionDispatcher(IntPtr cx, uint argc, IntPtr vp)
        {
            return JSObject.ExecuteStaticFunctionDispatcher(cx, argc, vp);
        }
    }
}
