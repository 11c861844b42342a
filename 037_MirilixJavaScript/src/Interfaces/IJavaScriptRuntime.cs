// The script engine runtime that JavaScriptEngine, JavaScriptContext and 034's AJavaScriptContext call.
using System;
using static Mirilix.JavaScript.JavaScriptEngine;

namespace Mirilix.JavaScript.Interfaces
{
    /// <summary>The script engine: one JSRuntime, reached through the native library's exports.</summary>
    public interface IJavaScriptRuntime
    {
        object SyncRoot { get; }
        IntPtr Ptr { get; }
        void SetLibraryLoader(ILibraryLoader loader);
        IJavaScriptContext CreateContext();
        void DestroyContext(IJavaScriptContext context);

        IntPtr JS_NewContext(IntPtr rt, uint stackChunkSize);
        void JS_DestroyContext(IntPtr cx);
        void JS_BeginRequest(IntPtr cx);
        void JS_EndRequest(IntPtr cx);
        IntPtr JS_EnterCompartment(IntPtr cx, IntPtr target);
        void JS_LeaveCompartment(IntPtr cx, IntPtr oldCompartment);

        IntPtr JS_PropertyStub();
        IntPtr JS_DeletePropertyStub();
        IntPtr JS_StrictPropertyStub();
        IntPtr JS_EnumerateStub();
        IntPtr JS_ResolveStub();
        IntPtr JS_ConvertStub();
        bool JS_ResolveStub(IntPtr cx, IntPtr obj, IntPtr id);

        IntPtr JS_NewGlobalObject(IntPtr cx, IntPtr clasp, IntPtr principals, IntPtr options);
        bool JS_InitStandardClasses(IntPtr cx, IntPtr obj);
        IntPtr JS_InitReflect(IntPtr cx, IntPtr global);
        IntPtr JS_GetGlobalForScopeChain(IntPtr cx);

        int JS_IsArrayObject(IntPtr cx, IntPtr obj);
        int JS_GetArrayLength(IntPtr cx, IntPtr obj, ref uint length);
        IJSValue JS_GetElement(IntPtr cx, IntPtr obj, uint index);
        void JS_SetElement(IntPtr cx, IntPtr obj, uint index, IntPtr vp);
        IntPtr JS_NewArrayObject(IntPtr cx, int length, IntPtr vector);

        int JS_ValueToId(IntPtr cx, IJSValue v, ref IntPtr jsid);
        bool JS_IdToValue(IntPtr cx, IntPtr jsid, IntPtr vp);
        int JS_ValueToNumber(IntPtr cx, IJSValue v, ref double d);
        IntPtr JS_ValueToString(IntPtr cx, IJSValue v);
        bool JS_ValueToObject(IntPtr cx, IJSValue v, ref IntPtr objp);

        IntPtr JS_NewUCStringCopyZ(IntPtr cx, string s);
        IntPtr JS_NewUCStringCopyN(IntPtr cx, string s, uint n);
        IntPtr JS_NewStringCopyZ(IntPtr cx, string s);
        IntPtr JS_GetStringCharsZ(IntPtr cx, IntPtr str);

        IntPtr JS_NewDateObjectMsec(IntPtr cx, double msec);
        double JS_DateGetMsecSinceEpoch(IntPtr cx, IntPtr obj);

        JSErrorReporter JS_SetErrorReporter(IntPtr cx, JSErrorReporter er);
        void JS_SetPendingException(IntPtr cx, IJSValue v);
        bool JS_IsExceptionPending(IntPtr cx);
        void JS_ClearPendingException(IntPtr cx);

        IJSValue JS_EvaluateUCScript(IntPtr cx, IntPtr obj, string chars, uint length, string filename, uint lineno);
        int JS_CallFunctionName(IntPtr cx, IntPtr obj, string name, uint argc, IntPtr argv, IntPtr rval);
        int JS_CallFunctionValue(IntPtr cx, IntPtr obj, IJSValue fval, uint argc, IntPtr argv, IntPtr rval);

        IJSValue JS_LookupUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen);
        IJSValue JS_GetUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen);
        void JS_SetUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen, IntPtr vp);
        void JS_DefineUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen, IJSValue value, JS_PropertyOp getter, JSStrictPropertyOp setter, uint attrs);
        int JS_DefinePropertyById(IntPtr cx, IntPtr obj, IntPtr jsid, IJSValue value, JS_PropertyOp getter, JSStrictPropertyOp setter, uint attrs);
        bool JS_DefineProperty(IntPtr cx, IntPtr obj, string name, IntPtr vp, JS_PropertyDelegate getter, JSStrictPropertyOp setter, uint attrs);
        void JS_DefineProperties(IntPtr cx, IntPtr obj, IntPtr ps);
        IntPtr JS_DefineFunction(IntPtr cx, IntPtr obj, string name, JSNative2 call, uint nargs, uint attrs);
        IntPtr JS_DefineObject(IntPtr cx, IntPtr obj, string name, IntPtr clasp, IntPtr proto, uint attrs);
        void JS_DeleteProperty2(IntPtr cx, IntPtr obj, string name);
        IntPtr JS_NewObject(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent);
        IntPtr JS_Enumerate(IntPtr cx, IntPtr obj);
        void JS_DestroyIdArray(IntPtr cx, IntPtr ida);

        int JS_AddObjectRoot(IntPtr cx, ref IntPtr obj);
        void JS_RemoveObjectRoot(IntPtr cx, ref IntPtr obj);
        int JS_AddValueRoot(IntPtr cx, IJSValue v);
        int JS_RemoveValueRoot(IntPtr cx, IJSValue v);

        IntPtr JS_BindCallable(IntPtr cx, IntPtr callable, IntPtr newThis);
        IntPtr JS_GetFunctionObject(IntPtr fun);
        bool JS_ObjectIsFunction(IntPtr cx, IntPtr obj);
        string FormatStackDump(IntPtr cx, IntPtr buf, bool showArgs, bool showLocals, bool showThisProps);
        IntPtr DescribeStack(IntPtr cx, uint maxFrames);
        void FreeStackDescription(IntPtr cx, IntPtr desc);
        unsafe IntPtr JSAbstractFramePtr_MaybeFun(JSAbstractFramePtr* _this);
    }
}
