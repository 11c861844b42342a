// Every engine call goes to an export of the product's own script engine library, found through the
// ILibraryLoader the program sets (DefaultLibraryLoader: LoadLibrary/GetProcAddress, Windows only).
// Values cross as jsval bits or as the address of a native slot that holds them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Mirilix.JavaScript.Interfaces;
using static Mirilix.JavaScript.JavaScriptEngine;

namespace Mirilix.JavaScript
{
    public class JavaScriptRuntime : IJavaScriptRuntime
    {
        public const string LibraryPath = "Mirilix Javascript Library.dll";

        /// <summary>8 MB: the size limit the engine's heap gets, as in LorlaNia's wrapper.</summary>
        public const uint MaxBytes = 8U * 1024U * 1024U;

        private static readonly object s_lock = new object();
        private static IJavaScriptRuntime s_runtime;

        public static IJavaScriptRuntime Runtime
        {
            get
            {
                lock (s_lock)
                {
                    if (s_runtime == null)
                    {
                        s_runtime = new JavaScriptRuntime();
                    }
                    return s_runtime;
                }
            }
        }

        private readonly object _syncRoot = new object();
        private readonly Dictionary<string, Delegate> _natives = new Dictionary<string, Delegate>();
        // Delegates handed to the engine stay reachable as long as the runtime.
        private readonly List<Delegate> _keepAlive = new List<Delegate>();
        private readonly Dictionary<ulong, IntPtr> _valueRoots = new Dictionary<ulong, IntPtr>();
        private ILibraryLoader _loader;
        private IntPtr _ptr = IntPtr.Zero;

        public object SyncRoot { get { return _syncRoot; } }

        public void SetLibraryLoader(ILibraryLoader loader)
        {
            lock (_natives)
            {
                if (!ReferenceEquals(_loader, loader))
                {
                    _natives.Clear();
                }
                _loader = loader;
            }
        }

        /// <summary>The engine's JSRuntime, created on first use.</summary>
        public IntPtr Ptr
        {
            get
            {
                if (_ptr == IntPtr.Zero)
                {
                    IntPtr rt = Native<NewRuntimeFn>("JS_NewRuntime")(MaxBytes, JSUseHelperThreads.JS_NO_HELPER_THREADS);
                    if (rt == IntPtr.Zero)
                    {
                        throw new Exception("Unable to create a new JSRuntime object");
                    }
                    _ptr = rt;
                }
                return _ptr;
            }
        }

        public IJavaScriptContext CreateContext()
        {
            return new JavaScriptContext(this);
        }

        public void DestroyContext(IJavaScriptContext context)
        {
            context.Destroy();
        }

        #region Native plumbing

        /// <summary>The export named key, as a callable delegate.</summary>
        private T Native<T>(string key) where T : class
        {
            lock (_natives)
            {
                Delegate d;
                if (!_natives.TryGetValue(key, out d))
                {
                    d = Marshal.GetDelegateForFunctionPointer(Stub(key), typeof(T));
                    if (!(d is T))
                    {
                        // Mono hands back the original delegate for an address made from a
                        // managed one; bind its method to the signature asked for.
                        d = Delegate.CreateDelegate(typeof(T), d.Target, d.Method);
                    }
                    _natives[key] = d;
                }
                return d as T;
            }
        }

        private IntPtr Stub(string key)
        {
            if (_loader == null)
            {
                throw new InvalidOperationException("No library loader is set for the script engine");
            }
            return _loader.getStub(key, LibraryPath);
        }

        private T Keep<T>(T d) where T : class
        {
            if (d != null)
            {
                lock (_keepAlive) { _keepAlive.Add(d as Delegate); }
            }
            return d;
        }

        /// <summary>The value's 64 bits, as the engine takes a jsval by value.</summary>
        private static ulong Bits(IJSValue v)
        {
            if (v == null)
            {
                return 0UL;
            }
            if (v is JavaScriptRuntime64.JSValue)
            {
                return ((JavaScriptRuntime64.JSValue)v).asBits;
            }
            if (v is JavaScriptRuntime32.JSValue)
            {
                return ((JavaScriptRuntime32.JSValue)v).asBits;
            }
            return (ulong)Marshal.ReadInt64(v.Ptr);
        }

        /// <summary>A new 8-byte native slot holding bits. Nothing frees it for the caller.</summary>
        internal static IntPtr NewSlot(ulong bits)
        {
            IntPtr slot = Marshal.AllocHGlobal(8);
            Marshal.WriteInt64(slot, (long)bits);
            return slot;
        }

        /// <summary>Runs an engine call that fills a value slot; null when the call fails.</summary>
        private static IJSValue WithSlot(Func<IntPtr, bool> call)
        {
            IntPtr slot = NewSlot(0);
            try
            {
                return call(slot) ? CopyJSValue(slot) : null;
            }
            finally
            {
                Marshal.FreeHGlobal(slot);
            }
        }

        internal static string ValueToManagedString(IntPtr cx, IJSValue v)
        {
            IntPtr str = v.IsString ? v.ToJSString : JavaScriptEngine.Runtime.JS_ValueToString(cx, v);
            return JavaScriptEngine.JS_GetStringBytes(cx, str);
        }

        #endregion

        #region Native signatures

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr NewRuntimeFn(uint maxbytes, JSUseHelperThreads useHelperThreads);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr Cx_U_P(IntPtr a, uint b);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void Cx_V(IntPtr cx);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr Cx_P(IntPtr cx);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr P_P(IntPtr a);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr Cx_P_P(IntPtr cx, IntPtr a);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void Cx_P_V(IntPtr cx, IntPtr a);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr Cx_P_P_P(IntPtr cx, IntPtr a, IntPtr b);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool Cx_P_B(IntPtr cx, IntPtr a);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool Cx_P_P_B(IntPtr cx, IntPtr a, IntPtr b);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool Cx_V_B(IntPtr cx);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr NewGlobalFn(IntPtr cx, IntPtr clasp, IntPtr principals, IntPtr options);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int Cx_P_I(IntPtr cx, IntPtr a);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int ArrayLengthFn(IntPtr cx, IntPtr obj, ref uint length);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool ElementFn(IntPtr cx, IntPtr obj, uint index, IntPtr vp);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr NewArrayFn(IntPtr cx, int length, IntPtr vector);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int ValueToIdFn(IntPtr cx, ulong v, ref IntPtr idp);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int ValueToNumberFn(IntPtr cx, ulong v, ref double dp);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr ValueToStringFn(IntPtr cx, ulong v);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool ValueToObjectFn(IntPtr cx, ulong v, ref IntPtr objp);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void Cx_Val_V(IntPtr cx, ulong v);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr UCStringZFn(IntPtr cx, [MarshalAs(UnmanagedType.LPWStr)] string s);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr UCStringNFn(IntPtr cx, [MarshalAs(UnmanagedType.LPWStr)] string s, UIntPtr n);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr StringZFn(IntPtr cx, [MarshalAs(UnmanagedType.LPStr)] string s);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr NewDateFn(IntPtr cx, double msec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate double DateMsecFn(IntPtr cx, IntPtr obj);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr SetErrorReporterFn(IntPtr cx, JSErrorReporter er);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool EvaluateFn(IntPtr cx, IntPtr obj, [MarshalAs(UnmanagedType.LPWStr)] string chars, uint length, [MarshalAs(UnmanagedType.LPStr)] string filename, uint lineno, IntPtr rval);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int CallNameFn(IntPtr cx, IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string name, uint argc, IntPtr argv, IntPtr rval);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int CallValueFn(IntPtr cx, IntPtr obj, ulong fval, uint argc, IntPtr argv, IntPtr rval);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool UCPropertyFn(IntPtr cx, IntPtr obj, [MarshalAs(UnmanagedType.LPWStr)] string name, UIntPtr namelen, IntPtr vp);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool DefineUCPropertyFn(IntPtr cx, IntPtr obj, [MarshalAs(UnmanagedType.LPWStr)] string name, UIntPtr namelen, ulong value, JS_PropertyOp getter, JSStrictPropertyOp setter, uint attrs);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int DefineByIdFn(IntPtr cx, IntPtr obj, IntPtr id, ulong value, JS_PropertyOp getter, JSStrictPropertyOp setter, uint attrs);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool DefinePropertyFn(IntPtr cx, IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string name, ulong value, JS_PropertyDelegate getter, JSStrictPropertyOp setter, uint attrs);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr DefineFunctionFn(IntPtr cx, IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string name, JSNative2 call, uint nargs, uint attrs);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr DefineObjectFn(IntPtr cx, IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string name, IntPtr clasp, IntPtr proto, uint attrs);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private delegate bool DeletePropertyFn(IntPtr cx, IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.U1)] out bool succeeded);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr NewObjectFn(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int AddRootFn(IntPtr cx, IntPtr rp);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void RemoveRootFn(IntPtr cx, IntPtr rp);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr StackDumpFn(IntPtr cx, IntPtr buf, [MarshalAs(UnmanagedType.U1)] bool showArgs, [MarshalAs(UnmanagedType.U1)] bool showLocals, [MarshalAs(UnmanagedType.U1)] bool showThisProps);

        #endregion

        #region Contexts, requests, compartments

        public IntPtr JS_NewContext(IntPtr rt, uint stackChunkSize) { return Native<Cx_U_P>("JS_NewContext")(rt, stackChunkSize); }
        public void JS_DestroyContext(IntPtr cx) { Native<Cx_V>("JS_DestroyContext")(cx); }
        public void JS_BeginRequest(IntPtr cx) { Native<Cx_V>("JS_BeginRequest")(cx); }
        public void JS_EndRequest(IntPtr cx) { Native<Cx_V>("JS_EndRequest")(cx); }
        public IntPtr JS_EnterCompartment(IntPtr cx, IntPtr target) { return Native<Cx_P_P>("JS_EnterCompartment")(cx, target); }
        public void JS_LeaveCompartment(IntPtr cx, IntPtr oldCompartment) { Native<Cx_P_V>("JS_LeaveCompartment")(cx, oldCompartment); }

        public IntPtr JS_NewGlobalObject(IntPtr cx, IntPtr clasp, IntPtr principals, IntPtr options)
        {
            return Native<NewGlobalFn>("JS_NewGlobalObject")(cx, clasp, principals, options);
        }
        public bool JS_InitStandardClasses(IntPtr cx, IntPtr obj) { return Native<Cx_P_B>("JS_InitStandardClasses")(cx, obj); }
        public IntPtr JS_InitReflect(IntPtr cx, IntPtr global) { return Native<Cx_P_P>("JS_InitReflect")(cx, global); }
        public IntPtr JS_GetGlobalForScopeChain(IntPtr cx) { return Native<Cx_P>("JS_GetGlobalForScopeChain")(cx); }

        #endregion

        #region Class stubs: the addresses of the engine's own default hooks

        public IntPtr JS_PropertyStub() { return Stub("JS_PropertyStub"); }
        public IntPtr JS_DeletePropertyStub() { return Stub("JS_DeletePropertyStub"); }
        public IntPtr JS_StrictPropertyStub() { return Stub("JS_StrictPropertyStub"); }
        public IntPtr JS_EnumerateStub() { return Stub("JS_EnumerateStub"); }
        public IntPtr JS_ResolveStub() { return Stub("JS_ResolveStub"); }
        public IntPtr JS_ConvertStub() { return Stub("JS_ConvertStub"); }
        public bool JS_ResolveStub(IntPtr cx, IntPtr obj, IntPtr id) { return Native<Cx_P_P_B>("JS_ResolveStub")(cx, obj, id); }

        #endregion

        #region Arrays and values

        public int JS_IsArrayObject(IntPtr cx, IntPtr obj) { return Native<Cx_P_I>("JS_IsArrayObject")(cx, obj); }
        public int JS_GetArrayLength(IntPtr cx, IntPtr obj, ref uint length) { return Native<ArrayLengthFn>("JS_GetArrayLength")(cx, obj, ref length); }

        public IJSValue JS_GetElement(IntPtr cx, IntPtr obj, uint index)
        {
            ElementFn f = Native<ElementFn>("JS_GetElement");
            return WithSlot(slot => f(cx, obj, index, slot));
        }

        public void JS_SetElement(IntPtr cx, IntPtr obj, uint index, IntPtr vp) { Native<ElementFn>("JS_SetElement")(cx, obj, index, vp); }
        public IntPtr JS_NewArrayObject(IntPtr cx, int length, IntPtr vector) { return Native<NewArrayFn>("JS_NewArrayObject")(cx, length, vector); }

        public int JS_ValueToId(IntPtr cx, IJSValue v, ref IntPtr jsid) { return Native<ValueToIdFn>("JS_ValueToId")(cx, Bits(v), ref jsid); }
        public bool JS_IdToValue(IntPtr cx, IntPtr jsid, IntPtr vp) { return Native<Cx_P_P_B>("JS_IdToValue")(cx, jsid, vp); }
        public int JS_ValueToNumber(IntPtr cx, IJSValue v, ref double d) { return Native<ValueToNumberFn>("JS_ValueToNumber")(cx, Bits(v), ref d); }
        public IntPtr JS_ValueToString(IntPtr cx, IJSValue v) { return Native<ValueToStringFn>("JS_ValueToString")(cx, Bits(v)); }
        public bool JS_ValueToObject(IntPtr cx, IJSValue v, ref IntPtr objp) { return Native<ValueToObjectFn>("JS_ValueToObject")(cx, Bits(v), ref objp); }

        public IntPtr JS_NewUCStringCopyZ(IntPtr cx, string s) { return Native<UCStringZFn>("JS_NewUCStringCopyZ")(cx, s); }
        public IntPtr JS_NewUCStringCopyN(IntPtr cx, string s, uint n) { return Native<UCStringNFn>("JS_NewUCStringCopyN")(cx, s, new UIntPtr(n)); }
        public IntPtr JS_NewStringCopyZ(IntPtr cx, string s) { return Native<StringZFn>("JS_NewStringCopyZ")(cx, s); }
        public IntPtr JS_GetStringCharsZ(IntPtr cx, IntPtr str) { return Native<Cx_P_P>("JS_GetStringCharsZ")(cx, str); }

        public IntPtr JS_NewDateObjectMsec(IntPtr cx, double msec) { return Native<NewDateFn>("JS_NewDateObjectMsec")(cx, msec); }
        public double JS_DateGetMsecSinceEpoch(IntPtr cx, IntPtr obj) { return Native<DateMsecFn>("JS_DateGetMsecSinceEpoch")(cx, obj); }

        #endregion

        #region Errors and exceptions

        public JSErrorReporter JS_SetErrorReporter(IntPtr cx, JSErrorReporter er)
        {
            IntPtr old = Native<SetErrorReporterFn>("JS_SetErrorReporter")(cx, Keep(er));
            return old == IntPtr.Zero ? null : (JSErrorReporter)Marshal.GetDelegateForFunctionPointer(old, typeof(JSErrorReporter));
        }

        public void JS_SetPendingException(IntPtr cx, IJSValue v) { Native<Cx_Val_V>("JS_SetPendingException")(cx, Bits(v)); }
        public bool JS_IsExceptionPending(IntPtr cx) { return Native<Cx_V_B>("JS_IsExceptionPending")(cx); }
        public void JS_ClearPendingException(IntPtr cx) { Native<Cx_V>("JS_ClearPendingException")(cx); }

        #endregion

        #region Scripts and calls

        public IJSValue JS_EvaluateUCScript(IntPtr cx, IntPtr obj, string chars, uint length, string filename, uint lineno)
        {
            EvaluateFn f = Native<EvaluateFn>("JS_EvaluateUCScript");
            return WithSlot(slot => f(cx, obj, chars, length, filename, lineno, slot));
        }

        public int JS_CallFunctionName(IntPtr cx, IntPtr obj, string name, uint argc, IntPtr argv, IntPtr rval)
        {
            return Native<CallNameFn>("JS_CallFunctionName")(cx, obj, name, argc, argv, rval);
        }

        public int JS_CallFunctionValue(IntPtr cx, IntPtr obj, IJSValue fval, uint argc, IntPtr argv, IntPtr rval)
        {
            return Native<CallValueFn>("JS_CallFunctionValue")(cx, obj, Bits(fval), argc, argv, rval);
        }

        #endregion

        #region Properties and objects

        public IJSValue JS_LookupUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen)
        {
            UCPropertyFn f = Native<UCPropertyFn>("JS_LookupUCProperty");
            return WithSlot(slot => f(cx, obj, name, new UIntPtr(namelen), slot));
        }

        public IJSValue JS_GetUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen)
        {
            UCPropertyFn f = Native<UCPropertyFn>("JS_GetUCProperty");
            return WithSlot(slot => f(cx, obj, name, new UIntPtr(namelen), slot));
        }

        public void JS_SetUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen, IntPtr vp)
        {
            Native<UCPropertyFn>("JS_SetUCProperty")(cx, obj, name, new UIntPtr(namelen), vp);
        }

        public void JS_DefineUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen, IJSValue value, JS_PropertyOp getter, JSStrictPropertyOp setter, uint attrs)
        {
            Native<DefineUCPropertyFn>("JS_DefineUCProperty")(cx, obj, name, new UIntPtr(namelen), Bits(value), Keep(getter), Keep(setter), attrs);
        }

        public int JS_DefinePropertyById(IntPtr cx, IntPtr obj, IntPtr jsid, IJSValue value, JS_PropertyOp getter, JSStrictPropertyOp setter, uint attrs)
        {
            return Native<DefineByIdFn>("JS_DefinePropertyById")(cx, obj, jsid, Bits(value), Keep(getter), Keep(setter), attrs);
        }

        /// <summary>vp is the address of a slot holding the value.</summary>
        public bool JS_DefineProperty(IntPtr cx, IntPtr obj, string name, IntPtr vp, JS_PropertyDelegate getter, JSStrictPropertyOp setter, uint attrs)
        {
            ulong bits = vp == IntPtr.Zero ? 0UL : (ulong)Marshal.ReadInt64(vp);
            return Native<DefinePropertyFn>("JS_DefineProperty")(cx, obj, name, bits, Keep(getter), Keep(setter), attrs);
        }

        public void JS_DefineProperties(IntPtr cx, IntPtr obj, IntPtr ps) { Native<Cx_P_P_B>("JS_DefineProperties")(cx, obj, ps); }

        public IntPtr JS_DefineFunction(IntPtr cx, IntPtr obj, string name, JSNative2 call, uint nargs, uint attrs)
        {
            return Native<DefineFunctionFn>("JS_DefineFunction")(cx, obj, name, Keep(call), nargs, attrs);
        }

        public IntPtr JS_DefineObject(IntPtr cx, IntPtr obj, string name, IntPtr clasp, IntPtr proto, uint attrs)
        {
            return Native<DefineObjectFn>("JS_DefineObject")(cx, obj, name, clasp, proto, attrs);
        }

        public void JS_DeleteProperty2(IntPtr cx, IntPtr obj, string name)
        {
            bool succeeded;
            Native<DeletePropertyFn>("JS_DeleteProperty2")(cx, obj, name, out succeeded);
        }

        public IntPtr JS_NewObject(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent) { return Native<NewObjectFn>("JS_NewObject")(cx, clasp, proto, parent); }
        public IntPtr JS_Enumerate(IntPtr cx, IntPtr obj) { return Native<Cx_P_P>("JS_Enumerate")(cx, obj); }
        public void JS_DestroyIdArray(IntPtr cx, IntPtr ida) { Native<Cx_P_V>("JS_DestroyIdArray")(cx, ida); }

        #endregion

        #region Roots

        /// <summary>obj is rooted at its own address, which the caller must keep fixed until removed.</summary>
        public unsafe int JS_AddObjectRoot(IntPtr cx, ref IntPtr obj)
        {
            fixed (IntPtr* rp = &obj)
            {
                return Native<AddRootFn>("JS_AddObjectRoot")(cx, new IntPtr(rp));
            }
        }

        public unsafe void JS_RemoveObjectRoot(IntPtr cx, ref IntPtr obj)
        {
            fixed (IntPtr* rp = &obj)
            {
                Native<RemoveRootFn>("JS_RemoveObjectRoot")(cx, new IntPtr(rp));
            }
        }

        /// <summary>The value is rooted in a slot of its own, kept until JS_RemoveValueRoot of the same value.</summary>
        public int JS_AddValueRoot(IntPtr cx, IJSValue v)
        {
            ulong bits = Bits(v);
            IntPtr slot;
            lock (_valueRoots)
            {
                if (_valueRoots.ContainsKey(bits))
                {
                    return 1;
                }
                slot = NewSlot(bits);
                _valueRoots[bits] = slot;
            }
            return Native<AddRootFn>("JS_AddValueRoot")(cx, slot);
        }

        public int JS_RemoveValueRoot(IntPtr cx, IJSValue v)
        {
            ulong bits = Bits(v);
            IntPtr slot;
            lock (_valueRoots)
            {
                if (!_valueRoots.TryGetValue(bits, out slot))
                {
                    return 0;
                }
                _valueRoots.Remove(bits);
            }
            Native<RemoveRootFn>("JS_RemoveValueRoot")(cx, slot);
            Marshal.FreeHGlobal(slot);
            return 1;
        }

        #endregion

        #region Functions and stacks

        public IntPtr JS_BindCallable(IntPtr cx, IntPtr callable, IntPtr newThis) { return Native<Cx_P_P_P>("JS_BindCallable")(cx, callable, newThis); }
        public IntPtr JS_GetFunctionObject(IntPtr fun) { return Native<P_P>("JS_GetFunctionObject")(fun); }
        public bool JS_ObjectIsFunction(IntPtr cx, IntPtr obj) { return Native<Cx_P_B>("JS_ObjectIsFunction")(cx, obj); }

        public string FormatStackDump(IntPtr cx, IntPtr buf, bool showArgs, bool showLocals, bool showThisProps)
        {
            IntPtr dump = Native<StackDumpFn>("FormatStackDump")(cx, buf, showArgs, showLocals, showThisProps);
            return dump == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(dump);
        }

        public IntPtr DescribeStack(IntPtr cx, uint maxFrames) { return Native<Cx_U_P>("DescribeStack")(cx, maxFrames); }
        public void FreeStackDescription(IntPtr cx, IntPtr desc) { Native<Cx_P_V>("FreeStackDescription")(cx, desc); }

        public unsafe IntPtr JSAbstractFramePtr_MaybeFun(JSAbstractFramePtr* _this)
        {
            return Native<P_P>("JSAbstractFramePtr_MaybeFun")(new IntPtr(_this));
        }

        #endregion
    }
}
