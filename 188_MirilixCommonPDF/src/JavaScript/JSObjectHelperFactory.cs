/*
 * Supplies the JavaScript engine's callback delegate types, each bound to a static method of this
 * class that forwards its arguments unchanged to a matching static JSObject method and returns
 * that method's result. The Create methods hand out delegates for class-level hooks (add, delete,
 * get, set, enumerate, resolve, convert, finalize) and for dispatching property access and native
 * function calls. No state is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Runtime.InteropServices;

using Mirilix.JavaScript;
using DradeZa.JavaScript;


namespace Mirilix.Common.PDF.JavaScript
{
	public class JSObjectHelperFactory : IJSObjectHelperFactory
	{
		public JSObjectHelperFactory() : base()
		{}

		#region JSObject Dispatcher Functions

		/// <summary>
		/// Each Create call builds a new delegate instance, so a caller that needs one stable
		/// instance must keep the first one it receives.
		/// </summary>
		public JavaScriptEngine.JS_PropertyOp CreateJSPropertyOpDispatch()
		{
			return new JavaScriptEngine.JS_PropertyOp(StaticDispatchJSPropertyOp);
		}

		public JavaScriptEngine.JSStrictPropertyOp CreateJSStrictPropertyOpDispatch()
		{
			return new JavaScriptEngine.JSStrictPropertyOp(StaticDispatchJSStrictPropertyOp);
		}

		#endregion

		#region JSClassFrame Functions

		public JavaScriptEngine.JSNative2 CreateJSNative2()
		{
			return new JavaScriptEngine.JSNative2(StaticFunctionDispatcher);
		}

		/// <summary>
		/// Binds the add-property forwarder, JSAddPropertyStatic. CreateJSPropertyOpDispatch and
		/// CreateJSGetProperty return this same JS_PropertyOp type bound to other targets, so
		/// choose the method by purpose, not by return type.
		/// </summary>
		public JavaScriptEngine.JS_PropertyOp CreateJSPropertyOpStatic()
		{
			return new JavaScriptEngine.JS_PropertyOp(JSAddPropertyStatic);
		}

		public JavaScriptEngine.JS_DeletePropertyDelegate CreateDeletePropertyDelegate()
		{
			return new JavaScriptEngine.JS_DeletePropertyDelegate(JSDelPropertyStatic);
		}
	
		public JavaScriptEngine.JS_PropertyOp CreateJSGetProperty()
		{
			return new JavaScriptEngine.JS_PropertyOp(JSGetPropertyStatic);
		}

		/// <summary>
		/// Binds the plain set forwarder, JSSetPropertyStatic, while
		/// CreateJSStrictPropertyOpDispatch returns the same delegate type bound to
		/// StaticDispatchJSStrictPropertyOp.
		/// </summary>
		public JavaScriptEngine.JSStrictPropertyOp CreateJSStrictPropertyOp()
		{
			return new JavaScriptEngine.JSStrictPropertyOp(JSSetPropertyStatic);
		}

		public JavaScriptEngine.JS_EnumerateDelegate CreateJSEnumerateDelegate()
		{
			return new JavaScriptEngine.JS_EnumerateDelegate(JSEnumerateStatic);
		}

		public JavaScriptEngine.JS_NewResolveDelegate CreateJSNewResolveDelegate()
		{
			return new JavaScriptEngine.JS_NewResolveDelegate(JSNewResolveStatic);
		}

		public JavaScriptEngine.JS_ResolveDelegate CreateJSResolveDelegate()
		{
			// Binds JSResolveStubStatic, which takes no flags and no value pointer, unlike the
			// resolver from CreateJSNewResolveDelegate.
			return new JavaScriptEngine.JS_ResolveDelegate(JSResolveStubStatic);
		}

		public JavaScriptEngine.JS_ConvertDelegate CreateJSConvertDelegate()
		{
			return new JavaScriptEngine.JS_ConvertDelegate(JSConvertStubStatic);
		}

		public JavaScriptEngine.JS_FinalizeDelegate CreateJSFinalizer()
		{
			return new JavaScriptEngine.JS_FinalizeDelegate(JSFinalizer);
		}
			
		public static bool JSConvertStubStatic(IntPtr cx, IntPtr obj, JavaScriptEngine.JSType type, IntPtr vp)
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
		/// vp is passed by reference, so whatever JSObject.ExecuteJSNewResolveStatic stores in it
		/// is written back to this method's caller.
		/// </summary>
		public static bool JSNewResolveStatic(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp)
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
		/// Through MarshalAs(UnmanagedType.Bool), strict is read across interop as a 4-byte BOOL,
		/// where any nonzero value means true.
		/// </summary>
		public static bool StaticDispatchJSStrictPropertyOp(IntPtr cx, IntPtr setObj, IntPtr setId,
		                                             [MarshalAs(UnmanagedType.Bool)] bool strict, IntPtr vp)
		{
			return JSObject.ExecuteStaticDispatchJSStrictPropertyOp(cx, setObj, setId, strict, vp);
		}

		public static bool StaticFunctionDispatcher(IntPtr cx, uint argc, IntPtr vp)
		{
			return JSObject.ExecuteStaticFunctionDispatcher(cx, argc, vp);
		}

		#endregion
	}
}
