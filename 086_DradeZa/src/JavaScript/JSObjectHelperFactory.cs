/*
 * Supplies engine callback delegates by returning static methods that pass every argument
 * unchanged to the matching static JSObject Execute method and relay its bool result. Because the
 * forwarders are static, no factory instance state is involved; the context and object pointers
 * the engine passes are the only link to the target. Callers holding IJSObjectHelperFactory get
 * the delegates through the Create methods without naming these static methods.
 */
extern alias smjs;
using System;
using System.Runtime.InteropServices;
using static smjs::Mirilix.JavaScript.JavaScriptEngine;
using Mirilix.Types;

namespace DradeZa.JavaScript
{
    public class JSObjectHelperFactory : IJSObjectHelperFactory
    {
        public JS_PropertyOp CreateJSPropertyOpDispatch()
        {
            return StaticDispatchJSPropertyOp;
        }

        public JSStrictPropertyOp CreateJSStrictPropertyOpDispatch()
        {
            return StaticDispatchJSStrictPropertyOp;
        }

        public JSNative2 CreateJSNative2()
        {
            return StaticFunctionDispatcher;
        }

        /// <summary>
        /// Returns the add-property forwarder; the get-property forwarder comes from
        /// CreateJSGetProperty, and both share the JS_PropertyOp signature.
        /// </summary>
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

        /// <summary>
        /// Returns the forwarder to ExecuteJSResolveStubStatic, which takes only context, object
        /// and id, unlike the new-resolve hook with its flags and by-reference value.
        /// </summary>
        public JS_ResolveDelegate CreateJSResolveDelegate()
        {
            return JSResolveStubStatic;
        }

        public JS_ConvertDelegate CreateJSConvertDelegate()
        {
            return JSConvertStubStatic;
        }

        public JS_FinalizeDelegate CreateJSFinalizer()
        {
            return JSFinalizer;
        }

        public static bool JSConvertStubStatic(IntPtr cx, IntPtr obj,
            JSType type, IntPtr vp)
        {
            return JSObject.ExecuteJSConvertStubStatic(cx, obj, type, vp);
        }

        /// <summary>
        /// Returns nothing, so the finalizer is the only forwarder with no result to relay.
        /// </summary>
        public static void JSFinalizer(IntPtr cx, IntPtr ptr)
        {
            JSObject.ExecuteJSFinalizer(cx, ptr);
        }

        public static bool JSGetPropertyStatic(IntPtr cx, IntPtr obj,
            IntPtr id, IntPtr vp)
        {
            return JSObject.ExecuteJSGetPropertyStatic(cx, obj, id, vp);
        }

        public static bool JSResolveStubStatic(IntPtr cx, IntPtr obj,
            IntPtr id)
        {
            return JSObject.ExecuteJSResolveStubStatic(cx, obj, id);
        }

        public static bool JSSetPropertyStatic(IntPtr cx, IntPtr obj,
            IntPtr id, bool strict, IntPtr vp)
        {
            return JSObject.ExecuteJSSetPropertyStatic(cx, obj, id, strict, vp);
        }

        public static bool JSAddPropertyStatic(IntPtr cx, IntPtr obj,
            IntPtr id, IntPtr vp)
        {
            return JSObject.ExecuteJSAddPropertyStatic(cx, obj, id, vp);
        }

        /// <summary>
        /// succeeded is forwarded as is; the result reported back is whatever
        /// ExecuteJSDelPropertyStatic returns.
        /// </summary>
        public static bool JSDelPropertyStatic(IntPtr cx, IntPtr obj,
            IntPtr id,
            bool succeeded)
        {
            return JSObject.ExecuteJSDelPropertyStatic(cx, obj, id, succeeded);
        }

        /// <summary>
        /// vp is passed by ref so any value JSObject writes into it reaches the caller of this
        /// delegate.
        /// </summary>
        public static bool JSNewResolveStatic(IntPtr cx, IntPtr obj,
            IntPtr id, uint flags, ref IntPtr vp)
        {
            return JSObject.ExecuteJSNewResolveStatic(cx, obj, id, flags, ref vp);
        }

        public static bool JSEnumerateStatic(IntPtr cx, IntPtr obj)
        {
            return JSObject.ExecuteJSEnumerateStatic(cx, obj);
        }

        public static bool StaticDispatchJSPropertyOp(IntPtr cx, IntPtr getObj,
            IntPtr getId,
            IntPtr vp)
        {
            return JSObject.ExecuteStaticDispatchJSPropertyOp(cx, getObj, getId, vp);
        }

        /// <summary>
        /// The MarshalAs attribute marshals strict as a four-byte Win32 BOOL when the delegate is
        /// called through a native function pointer.
        /// </summary>
        public static bool StaticDispatchJSStrictPropertyOp(IntPtr cx, IntPtr setObj,
            IntPtr setId, [MarshalAs(UnmanagedType.Bool)] bool strict,
            IntPtr vp)
        {
            return JSObject.ExecuteStaticDispatchJSStrictPropertyOp(cx, setObj, setId, strict, vp);
        }

        /// <summary>
        /// Forwards argc and vp unchanged; unlike the property forwarders, it receives no object
        /// pointer argument.
        /// </summary>
        public static bool StaticFunctionDispatcher(IntPtr cx, uint argc, IntPtr vp)
        {
            return JSObject.ExecuteStaticFunctionDispatcher(cx, argc, vp);
        }
    }
}
