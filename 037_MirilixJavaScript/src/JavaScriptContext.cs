/*
 * Wraps a native JavaScript context. The constructor creates the context on the given runtime,
 * begins a request, copies a global class descriptor and compartment options into unmanaged
 * memory, creates the global object, enters its compartment, and installs the standard classes and
 * Reflect. If any step throws, Destroy undoes what was set up and the exception is rethrown.
 * Destroy disposes the compartment, ends the request, destroys the context and frees both
 * unmanaged blocks. A dictionary maps native function pointers to watcher callbacks, which
 * FunctionCalled invokes.
 */
using Mirilix.JavaScript.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Mirilix.JavaScript
{
    /// <summary>
    /// Defines a JavaScript context
    /// </summary>
    internal class JavaScriptContext : IJavaScriptContext
    {
        #region Constants

        /// <summary>
        /// Low class flags occupy bits 0 to 7, below the reserved-slot field that starts at bit 8.
        /// </summary>
        public const uint JSCLASS_HAS_PRIVATE = (1);
        public const uint JSCLASS_NEW_ENUMERATE = (2);
        public const uint JSCLASS_NEW_RESOLVE = (4);
        public const uint JSCLASS_PRIVATE_IS_NSISUPPORTS = (8);
        public const uint JSCLASS_IS_DOMJSCLASS = (16);
        public const uint JSCLASS_IMPLEMENTS_BARRIERS = (32);
        public const uint JSCLASS_EMULATES_UNDEFINED = (64);
        public const uint JSCLASS_USERBIT1 = (128);
        /// <summary>
        /// The reserved-slot count is packed into bits 8 to 15, and high flags start at bit 16.
        /// </summary>
        protected const int JSCLASS_HIGH_FLAGS_SHIFT = 16;
        protected const int JSCLASS_RESERVED_SLOTS_SHIFT = 8;
        protected const int JSCLASS_RESERVED_SLOTS_WIDTH = 8;
        protected const uint JSCLASS_IS_ANONYMOUS = (1 << 16);
        protected const uint JSCLASS_IS_GLOBAL = (1 << 17);
        protected const uint JSCLASS_INTERNAL_FLAG2 = (1 << 18);
        protected const uint JSCLASS_INTERNAL_FLAG3 = (1 << 19);
        protected const uint JSCLASS_FREEZE_PROTO = (1 << 20);
        protected const uint JSCLASS_FREEZE_CTOR = (1 << 21);
        protected const uint JSCLASS_USERBIT2 = (1 << 22);
        protected const uint JSCLASS_USERBIT3 = (1 << 23);
        protected const uint JSCLASS_BACKGROUND_FINALIZE = (1 << 24);
        protected const uint JSGLOBAL_FLAGS_CLEARED = 1;
        protected const uint JSProto_LIMIT = 38;
        /// <summary>
        /// Evaluates to 38 * 3 + 25 = 139, which still fits in the 8-bit slot field.
        /// </summary>
        protected static uint JSCLASS_GLOBAL_SLOT_COUNT = JSProto_LIMIT * 3 + 25;
        // 8KB chunks allocated per thread in background for JS execution, according to http://stackoverflow.com/a/1061864
        protected const int STACK_CHUNK_SIZE = (8192);

        public const string JSClassName = "global";

        #region JSBit

        /// <summary>
        /// C# uses only the low five bits of a uint shift count, so meaningful n runs from 0 to 31.
        /// </summary>
        public static uint JS_BIT(int n)
        {
            return (uint)1 << n;
        }

        /// <summary>
        /// Example: JS_BITMASK(8) = 256 - 1 = 255.
        /// </summary>
        public static uint JS_BITMASK(int n)
        {
            return (JS_BIT(n) - 1);
        }

        #endregion

        #region Object Management

        /// <summary>
        /// Always 255, the mask for the 8-bit slot field.
        /// </summary>
        public static uint JSCLASS_RESERVED_SLOTS_MASK
        {
            get
            {
                return JS_BITMASK(JSCLASS_RESERVED_SLOTS_WIDTH);
            }
        }

        /// <summary>
        /// Example: n = 5 gives 5 &lt;&lt; 8 = 0x500. Counts above 255 keep only their low 8 bits,
        /// so 256 packs as 0.
        /// </summary>
        public static uint JSCLASS_HAS_RESERVED_SLOTS(uint n)
        {
            return ((n & JSCLASS_RESERVED_SLOTS_MASK) << JSCLASS_RESERVED_SLOTS_SHIFT);
        }

        /// <summary>
        /// Inverse of JSCLASS_HAS_RESERVED_SLOTS: for flags 0x28B00 it returns 139.
        /// </summary>
        public static uint JSCLASS_RESERVED_SLOTS(uint flags)
        {
            return (((flags) >> JSCLASS_RESERVED_SLOTS_SHIFT) & JSCLASS_RESERVED_SLOTS_MASK);
        }

        /// <summary>
        /// The n extra slots are added to 139 before packing, so a total above 255 wraps under the
        /// mask.
        /// </summary>
        protected static uint JSCLASS_GLOBAL_FLAGS_WITH_SLOTS(uint n)
        {
            return (JSCLASS_IS_GLOBAL | JSCLASS_HAS_RESERVED_SLOTS((uint)JSCLASS_GLOBAL_SLOT_COUNT + n));
        }

        /// <summary>
        /// Worked value: (1 &lt;&lt; 17) | (139 &lt;&lt; 8) = 0x20000 | 0x8B00 = 0x28B00.
        /// </summary>
        public static uint JSCLASS_GLOBAL_FLAGS
        {
            get
            {
                return JSCLASS_GLOBAL_FLAGS_WITH_SLOTS(0);
            }
        }

        #endregion

        #endregion

        #region Variables

        private IntPtr ptr = IntPtr.Zero;

        private IJavaScriptRuntime runtime;

        /// <summary>
        /// WatchFunction overwrites any existing entry for the same pointer.
        /// </summary>
        private Dictionary<IntPtr, JSWatchFunctionHandler> _watchedFunctions =
            new Dictionary<IntPtr, JSWatchFunctionHandler>();

        protected IJavaScriptObject globalObject;
        /// <summary>
        /// Both blocks are allocated with AllocHGlobal in Create and released only in Destroy.
        /// </summary>
        private IntPtr global_class_Ptr = IntPtr.Zero;
        private IntPtr newCO_Ptr = IntPtr.Zero;
        /// <summary>
        /// Disposed in Destroy before the request is ended.
        /// </summary>
        private JSAutoCompartment autoCompartment;

        #endregion

        /// <summary>
        /// Constructor for JavaScriptContext object
        /// </summary>
        /// <param name="runtime">The runtime the context will be created within</param>
        public JavaScriptContext(IJavaScriptRuntime runtime)
        {
            this.runtime = runtime;

            // Create may throw after part of the setup is done. Destroy releases whatever was set,
            // and the bare throw keeps the original exception and stack trace.
            try
            {
                Create();
            }
            catch (Exception)
            {
                Destroy();
				throw;
            }
        }

        #region Context Handling

        public IJavaScriptObject GlobalObject
        {
            get
            {
                return globalObject;
            }
        }

        #region Create/Destroy

        /// <summary>
        /// Create a new JSContext object within the specified JSRuntime object
        /// </summary>
        private void Create()
        {
            IntPtr jsContextPtr = runtime.JS_NewContext(runtime.Ptr, Convert.ToUInt32(STACK_CHUNK_SIZE));

            // ptr is stored before the check, so when creation fails it stays zero and Destroy
            // does nothing.
            ptr = jsContextPtr;

            if (jsContextPtr == IntPtr.Zero)
            {
                throw new Exception("Unable to create a new JSContext object");
            }

            // The request begun here is ended in Destroy.
            runtime.JS_BeginRequest(jsContextPtr);

            // The flags combine NEW_RESOLVE (4) with the global flags, giving 0x28B04. Every hook
            // gets the runtime's default stub, and the last field is zero.
            JavaScriptEngine.JSClass global_class = new JavaScriptEngine.JSClass(JSClassName,
                                       (uint)(JSCLASS_NEW_RESOLVE | JSCLASS_GLOBAL_FLAGS),
                                        runtime.JS_PropertyStub(),
                                        runtime.JS_DeletePropertyStub(),
                                        runtime.JS_PropertyStub(),
                                        runtime.JS_StrictPropertyStub(),
                                        runtime.JS_EnumerateStub(),
                                        runtime.JS_ResolveStub(),
                                        runtime.JS_ConvertStub(),
                                        IntPtr.Zero);

            // The memory is freshly allocated, so false tells StructureToPtr not to free any old
            // contents first.
            this.global_class_Ptr = Marshal.AllocHGlobal(Marshal.SizeOf(global_class));
            Marshal.StructureToPtr(global_class, this.global_class_Ptr, false);

            // The defaults are zoneSpec 0, hasVersion true and version 1.8.
            CompartmentOptions CO = CompartmentOptions.CreateDefaultCompartmentOptions();
            this.newCO_Ptr = Marshal.AllocHGlobal(Marshal.SizeOf(CO));

            Marshal.StructureToPtr(CO, newCO_Ptr, false);

			// Create the global object

			//JSObject
			IntPtr global = runtime.JS_NewGlobalObject(jsContextPtr,
																		   this.global_class_Ptr,
																		   IntPtr.Zero,
																		   this.newCO_Ptr);

            if (global == IntPtr.Zero)
            {
                throw new Exception("Unable to create the JSObject global object");
            }

            // The wrapper has to exist before JSAutoCompartment, which takes it as an argument.
            this.globalObject = new JavaScriptObject(this, global);

            autoCompartment = new JSAutoCompartment(runtime, this, globalObject);

            // These run only after the compartment has been entered. A failure throws into the
            // constructor's catch, which tears the context down.
            if (!runtime.JS_InitStandardClasses(jsContextPtr, this.globalObject.Ptr))
            {
                throw new Exception("Unable to initialize standard classes");
            }

            if (runtime.JS_InitReflect(jsContextPtr, this.globalObject.Ptr) == IntPtr.Zero)
            {
                throw new Exception("Unable to initialize the JavaScript Reflect Object");

            }

        }

        /// <summary>
        /// Destroy's the JSContext object
        /// </summary>
        public void Destroy()
        {
            // Once ptr is cleared, a second call does nothing.
            if (ptr != IntPtr.Zero)
            {
                if(autoCompartment != null)
                {
                    autoCompartment.Dispose();
                    autoCompartment = null;
                }

                // Teardown order: leave the compartment, end the request, destroy the context,
                // then free the unmanaged class and options blocks.
                runtime.JS_EndRequest(ptr);

                runtime.JS_DestroyContext(Ptr);

                ptr = IntPtr.Zero;

                if (newCO_Ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(newCO_Ptr);
                    this.newCO_Ptr = IntPtr.Zero;
                }

                if (global_class_Ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(global_class_Ptr);
                    this.global_class_Ptr = IntPtr.Zero;
                }
            }
        }

        #endregion

        #region Properties

        public IntPtr Ptr
        {
            get
            {
                return ptr;
            }
        }

        public IJavaScriptRuntime Runtime
        {
            get
            {
                return runtime;
            }
        }

        #endregion

        #endregion

        public void WatchFunction(IntPtr fun, JSWatchFunctionHandler watcher)
        {
            _watchedFunctions[fun] = watcher;
        }

        public bool FunctionCalled(IntPtr fun, bool pBefore)
        {
            // Returns true only when a watcher is registered for the pointer, and passes pBefore
            // through unchanged.
            if (_watchedFunctions.TryGetValue(fun, out var watcher))
            {
                    watcher(fun, pBefore);
                return true;
            }

			return false;
        }

    }

    /// <summary>
    /// Fields are laid out sequentially in the order zoneSpec, hasVersion, version.
    /// UnmanagedType.Bool marshals hasVersion as a 4-byte Win32 BOOL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CompartmentOptions
    {
        nuint zoneSpec;
        [MarshalAs(UnmanagedType.Bool)]
        bool hasVersion;
        JavaScriptEngine.JSVersion version;

        public static CompartmentOptions CreateDefaultCompartmentOptions()
        {
            return new CompartmentOptions()
            {
                zoneSpec = 0,
                hasVersion = true,
                version = JavaScriptEngine.JSVersion.JSVERSION_1_8
            };
        }

    }
}
