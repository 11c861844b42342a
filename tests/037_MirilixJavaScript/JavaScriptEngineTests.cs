using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Mirilix.JavaScript;
using Mirilix.JavaScript.Interfaces;
using Xunit;

namespace Mirilix.Tests.JavaScript
{
    /// <summary>
    /// The engine's exports as the runtime finds them through its library loader: here a few
    /// managed functions play the native library, recording the order of the calls.
    /// </summary>
    internal class RecordingEngineLoader : ILibraryLoader
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate IntPtr NewRuntime(uint maxbytes, JavaScriptEngine.JSUseHelperThreads t);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate IntPtr PU(IntPtr a, uint b);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate void P(IntPtr a);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate IntPtr PP(IntPtr a, IntPtr b);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate void PV(IntPtr a, IntPtr b);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] delegate bool PB(IntPtr a, IntPtr b);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate IntPtr Global(IntPtr cx, IntPtr clasp, IntPtr principals, IntPtr options);

        public static readonly IntPtr Rt = new IntPtr(0x5000), Cx = new IntPtr(0x6000), Glob = new IntPtr(0x7000), Comp = new IntPtr(0x8000);
        public readonly List<string> Calls = new List<string>();
        public IntPtr ContextToGive = Cx, GlobalToGive = Glob;
        public JavaScriptEngine.JSClass GlobalClass;
        public int Version;
        private readonly Dictionary<string, Delegate> _exports = new Dictionary<string, Delegate>();

        public RecordingEngineLoader()
        {
            _exports["JS_NewRuntime"] = new NewRuntime((m, t) => { Calls.Add("NewRuntime"); return Rt; });
            _exports["JS_NewContext"] = new PU((rt, size) => { Calls.Add("NewContext " + size); return ContextToGive; });
            _exports["JS_BeginRequest"] = new P(cx => Calls.Add("BeginRequest"));
            _exports["JS_EndRequest"] = new P(cx => Calls.Add("EndRequest"));
            _exports["JS_DestroyContext"] = new P(cx => Calls.Add("DestroyContext"));
            _exports["JS_NewGlobalObject"] = new Global((cx, clasp, pr, options) =>
            {
                Calls.Add("NewGlobalObject");
                GlobalClass = (JavaScriptEngine.JSClass)Marshal.PtrToStructure(clasp, typeof(JavaScriptEngine.JSClass));
                Version = Marshal.ReadInt32(options, IntPtr.Size + 4);
                return GlobalToGive;
            });
            _exports["JS_EnterCompartment"] = new PP((cx, target) => { Calls.Add("EnterCompartment"); return Comp; });
            _exports["JS_LeaveCompartment"] = new PV((cx, old) => Calls.Add(old == Comp ? "LeaveCompartment" : "LeaveCompartment?"));
            _exports["JS_InitStandardClasses"] = new PB((cx, obj) => { Calls.Add("InitStandardClasses"); return true; });
            _exports["JS_InitReflect"] = new PP((cx, obj) => { Calls.Add("InitReflect"); return obj; });
        }

        public static IntPtr StubAddress(string key)
        {
            return new IntPtr(0x100 + key.Length);
        }

        public IntPtr getStub(string key, string libraryPath)
        {
            Assert.Equal("Mirilix Javascript Library.dll", libraryPath);
            Delegate d;
            if (_exports.TryGetValue(key, out d))
            {
                return Marshal.GetFunctionPointerForDelegate(d);
            }
            if (key.EndsWith("Stub"))
            {
                return StubAddress(key);
            }
            throw new Exception("Unable to resolve the requested key");
        }
    }

    public class JavaScriptRuntimeTests
    {
        [Fact]
        public void CreatesAContextWithItsGlobalObjectAndTearsItDownInOrder()
        {
            IJavaScriptRuntime runtime = JavaScriptEngine.Runtime;
            var engine = new RecordingEngineLoader();
            lock (runtime.SyncRoot)
            {
                runtime.SetLibraryLoader(engine);
                IJavaScriptContext context = runtime.CreateContext();

                Assert.Equal(RecordingEngineLoader.Cx, context.Ptr);
                Assert.Equal(RecordingEngineLoader.Glob, context.GlobalObject.Ptr);
                // The global class: named "global", NEW_RESOLVE | IS_GLOBAL | 139 reserved slots,
                // with the engine's own stubs as its hooks and no finalizer.
                Assert.Equal("global", engine.GlobalClass.name);
                Assert.Equal(0x28B04u, engine.GlobalClass.flags);
                Assert.Equal(RecordingEngineLoader.StubAddress("JS_PropertyStub"), engine.GlobalClass.addProperty);
                Assert.Equal(RecordingEngineLoader.StubAddress("JS_ResolveStub"), engine.GlobalClass.resolve);
                Assert.Equal(IntPtr.Zero, engine.GlobalClass.finalize);
                Assert.Equal((int)JavaScriptEngine.JSVersion.JSVERSION_1_8, engine.Version);

                // A watched function is reported to its watcher; others are not.
                var seen = new List<bool>();
                context.WatchFunction(new IntPtr(42), (f, before) => seen.Add(before));
                Assert.True(context.FunctionCalled(new IntPtr(42), true));
                Assert.False(context.FunctionCalled(new IntPtr(43), true));
                Assert.Equal(new[] { true }, seen);

                runtime.DestroyContext(context);
                runtime.DestroyContext(context);
                Assert.Equal(IntPtr.Zero, context.Ptr);
                Assert.Equal(new[] { "NewContext 8192", "BeginRequest", "NewGlobalObject", "EnterCompartment",
                                     "InitStandardClasses", "InitReflect", "LeaveCompartment", "EndRequest", "DestroyContext" },
                             engine.Calls.Where(c => c != "NewRuntime"));
            }
        }

        [Fact]
        public void AFailedContextIsUndoneAndReported()
        {
            IJavaScriptRuntime runtime = JavaScriptEngine.Runtime;
            lock (runtime.SyncRoot)
            {
                // The engine gives no context: nothing was begun, so nothing is ended.
                var noContext = new RecordingEngineLoader { ContextToGive = IntPtr.Zero };
                runtime.SetLibraryLoader(noContext);
                var e = Assert.Throws<Exception>(() => runtime.CreateContext());
                Assert.Equal("Unable to create a new JSContext object", e.Message);
                Assert.DoesNotContain("EndRequest", noContext.Calls);

                // The engine gives no global object: the begun request is ended and the context destroyed.
                var noGlobal = new RecordingEngineLoader { GlobalToGive = IntPtr.Zero };
                runtime.SetLibraryLoader(noGlobal);
                e = Assert.Throws<Exception>(() => runtime.CreateContext());
                Assert.Equal("Unable to create the JSObject global object", e.Message);
                Assert.Equal(new[] { "EndRequest", "DestroyContext" }, noGlobal.Calls.Skip(noGlobal.Calls.IndexOf("NewGlobalObject") + 1));

                // No library loader: the engine cannot be reached at all.
                runtime.SetLibraryLoader(null);
                Assert.Throws<InvalidOperationException>(() => runtime.CreateContext());
            }
        }
    }

    public class JavaScriptValueTests
    {
        [Fact]
        public void NumbersKeepWholeValuesAsIntegersAndTheRestAsDoubles()
        {
            IntPtr slot = Marshal.AllocHGlobal(JavaScriptEngine.JSValueSize);
            try
            {
                Assert.True(JavaScriptEngine.JS_NewNumberValue(IntPtr.Zero, 3.0, ref slot));
                Assert.True(JavaScriptEngine.JSVAL_IS_INT(slot));
                Assert.Equal(3, JavaScriptEngine.JSVAL_TO_INT(slot));

                foreach (double d in new[] { 3.5, 1e10, -0.25 })
                {
                    Assert.True(JavaScriptEngine.JS_NewNumberValue(IntPtr.Zero, d, ref slot));
                    Assert.False(JavaScriptEngine.JSVAL_IS_INT(slot));
                    Assert.True(JavaScriptEngine.JSVAL_IS_NUMBER(slot));
                    Assert.Equal(d, JavaScriptEngine.JSVAL_TO_DOUBLE(slot));
                }

                Assert.Throws<NotImplementedException>(() => JavaScriptEngine.JS_NewNumberValue(IntPtr.Zero, double.NaN, ref slot));
            }
            finally
            {
                Marshal.FreeHGlobal(slot);
            }
        }

        [Fact]
        public void PredefinedAndBuiltValuesAreTellApart()
        {
            Assert.True(JavaScriptEngine.JSVAL_IS_NULL(JavaScriptEngine.JSVAL_NULL));
            Assert.False(JavaScriptEngine.JSVAL_IS_OBJECT(JavaScriptEngine.JSVAL_NULL));
            Assert.True(JavaScriptEngine.JSVAL_IS_VOID(JavaScriptEngine.JSVAL_VOID));
            Assert.False(JavaScriptEngine.JSVAL_IS_NUMBER(JavaScriptEngine.JSVAL_VOID));
            Assert.True(JavaScriptEngine.JSVAL_TO_BOOLEAN(JavaScriptEngine.JSVAL_TRUE));
            Assert.False(JavaScriptEngine.JSVAL_TO_BOOLEAN(JavaScriptEngine.JSVAL_FALSE));
            Assert.Equal(1, JavaScriptEngine.JSVAL_TO_INT(JavaScriptEngine.JSVAL_ONE));
            Assert.Equal(-7, JavaScriptEngine.JSVAL_TO_INT(JavaScriptEngine.INT_TO_JSVAL(-7)));

            IntPtr obj = new IntPtr(0x7f00deadbee0);
            IntPtr objVal = JavaScriptEngine.OBJECT_TO_JSVAL(obj);
            Assert.True(JavaScriptEngine.JSVAL_IS_OBJECT(objVal));
            Assert.Equal(obj, JavaScriptEngine.JSVAL_TO_OBJECT(objVal));
            IntPtr strVal = JavaScriptEngine.STRING_TO_JSVAL(obj);
            Assert.True(JavaScriptEngine.JSVAL_IS_STRING(strVal));
            Assert.False(JavaScriptEngine.JSVAL_IS_OBJECT(strVal));

            // An argv array holds each value back to back, JSValueSize apart.
            IntPtr argv = JavaScriptEngine.MarshalJSValArray(new[] { JavaScriptEngine.INT_TO_JSVAL(5), objVal });
            try
            {
                Assert.Equal(5, JavaScriptEngine.JSVAL_TO_INT(argv));
                Assert.Equal(obj, JavaScriptEngine.JSVAL_TO_OBJECT(argv + JavaScriptEngine.JSValueSize));
            }
            finally
            {
                Marshal.FreeHGlobal(argv);
            }
        }

        [Fact]
        public void AClassTakesThePlainResolveHookOverTheNewOne()
        {
            JavaScriptEngine.JS_ResolveDelegate plain = (cx, o, id) => true;
            JavaScriptEngine.JS_NewResolveDelegate newer = (IntPtr cx, IntPtr o, IntPtr id, uint f, ref IntPtr vp) => true;

            var both = JavaScriptEngine.CreateJSClass("c", 1, null, null, null, null, null, plain, newer, null, null);
            Assert.Equal(Marshal.GetFunctionPointerForDelegate(plain), both.resolve);
            var onlyNew = JavaScriptEngine.CreateJSClass("c", 1, null, null, null, null, null, null, newer, null, null);
            Assert.Equal(Marshal.GetFunctionPointerForDelegate(newer), onlyNew.resolve);
            var none = JavaScriptEngine.CreateJSClass("c", 1, null, null, null, null, null, null, null, null, null);
            Assert.Equal(IntPtr.Zero, none.resolve);
            Assert.Equal(40, none.reserveSlots.Length);
        }

        [Fact]
        public void FindsTheFieldsAFormScriptReads()
        {
            string code = "var a = this.getField(\"Price\").value;\n" +
                          "var b = getField('Qty').value * this.getField(\"Price\").value;\n" +
                          "AFSimple_Calculate(\"SUM\", new Array (\"Line.1\", \"Line.2\"));\n" +
                          "AFSimple_Calculate(\"SUM\", \"Tax, Fee\");";
            Assert.Equal(new[] { "Price", "Qty", "Line.1", "Line.2", "Tax", "Fee" }, JavaScriptEngine.ExtractReferencedFields(code));
            Assert.Empty(JavaScriptEngine.ExtractReferencedFields("event.value = 1;"));
        }
    }
}
