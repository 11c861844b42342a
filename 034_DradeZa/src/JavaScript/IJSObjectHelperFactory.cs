/*
 * Hands out delegates of the JavaScript engine types, brought in by using static, for property get
 * and set, deletion, enumeration, resolution, conversion and finalization.
 */
using static Mirilix.JavaScript.JavaScriptEngine;

namespace DradeZa.JavaScript
{
	public interface IJSObjectHelperFactory
	{
		JS_PropertyOp CreateJSPropertyOpDispatch();

		JSStrictPropertyOp CreateJSStrictPropertyOpDispatch();

		JSNative2 CreateJSNative2();

		JS_PropertyOp CreateJSPropertyOpStatic();


		JS_DeletePropertyDelegate CreateDeletePropertyDelegate();

		JS_PropertyOp CreateJSGetProperty();

		JSStrictPropertyOp CreateJSStrictPropertyOp();

		JS_EnumerateDelegate CreateJSEnumerateDelegate();

		JS_NewResolveDelegate CreateJSNewResolveDelegate();

		JS_ResolveDelegate CreateJSResolveDelegate();

		JS_ConvertDelegate CreateJSConvertDelegate();

		JS_FinalizeDelegate CreateJSFinalizer();
	}
}
