/*
 * Declares the factory that hands out engine callback delegates, typed by the aliased engine's
 * delegate types, for property get, set, add and delete, enumeration, two resolve hooks,
 * conversion, native function calls and finalization.
 */
extern alias smjs;
using static smjs::Mirilix.JavaScript.JavaScriptEngine;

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
