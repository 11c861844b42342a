/*
 * Provides a static bridge between managed code and a native JavaScript runtime. It declares the
 * interop structs, callback delegates, flag constants and enumerations that the native side
 * expects. It also wraps native entry points, all reached through a lazily cached runtime object.
 * Values move in both directions by pointer: managed booleans, numbers, strings and objects are
 * turned into jsval bits or pointers by 32-bit or 64-bit helpers chosen from IntPtr.Size, and
 * native jsval pointers are copied back into IJSValue instances by CreateJSValue. The only shared
 * mutable state is the cached runtime, and buffers returned by the Marshal* helpers belong to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Mirilix.JavaScript.Interfaces;

namespace Mirilix.JavaScript
{
    /// <summary>
    /// All members are static or nested types, so the class is used only as a namespace for interop
    /// helpers; _runtime is its only mutable field, and every wrapper below forwards through the
    /// Runtime property.
    /// </summary>
    public class JavaScriptEngine
    {
        #region Flag Enumerations

        /// <summary>
        /// Passed as the requested target kind to JS_ConvertDelegate. Values are implicit and start
        /// at 0 in declared order, so JSTYPE_LIMIT equals 6, the number of real kinds declared
        /// before it.
        /// </summary>
        public enum JSType
        {
            JSTYPE_VOID,    /* undefined */
            JSTYPE_OBJECT,  /* object */
            JSTYPE_FUNCTION,    /* function */
            JSTYPE_STRING,  /* string */
            JSTYPE_NUMBER,  /* number */
            JSTYPE_BOOLEAN, /* boolean */
            JSTYPE_LIMIT
        }

        /// <summary>
        /// Int-backed so it matches a C int argument: JS_NO_HELPER_THREADS is 0 and
        /// JS_USE_HELPER_THREADS is 1.
        /// </summary>
        public enum JSUseHelperThreads : int
        {
            JS_NO_HELPER_THREADS,
            JS_USE_HELPER_THREADS
        }

        /// <summary>
        /// The first eight members take implicit values 0 to 7 in the order shown;
        /// JSVAL_TYPE_UNKNOWN jumps to 0x20 and JSVAL_TYPE_MISSING follows at 0x21. Reordering or
        /// inserting members changes the numbers seen by native code.
        /// </summary>
        public enum JSValueType : int
        {
            JSVAL_TYPE_DOUBLE,
            JSVAL_TYPE_INT32,
            JSVAL_TYPE_UNDEFINED,
            JSVAL_TYPE_BOOLEAN,
            JSVAL_TYPE_MAGIC,
            JSVAL_TYPE_STRING,
            JSVAL_TYPE_NULL,
            JSVAL_TYPE_OBJECT,
            JSVAL_TYPE_UNKNOWN = 0x20,
            JSVAL_TYPE_MISSING
        }

        #endregion Flag Enumerations


        #region JavaScriptCompile related types

        /// <summary>
        /// A C# struct without an explicit layout attribute is laid out sequentially, so the field
        /// order here is the order written to native memory and must not change.
        /// </summary>
        public struct JSFunctionSpec
        {
            public string name;
            public JSNativeWrapper call;
            public ushort nargs;
            public ushort flags;
            public string selfHostedName;

            /// <summary>
            /// Wraps the delegate in a JSNativeWrapper whose info pointer keeps its default of
            /// zero; only op is set.
            /// </summary>
            public JSFunctionSpec(string name, JSNative2 call, ushort nargs, ushort flags, string selfHostedName)
            {
                this.name = name;
                this.call = new JSNativeWrapper();
                this.call.op = call;
                this.nargs = nargs;
                this.flags = flags;
                this.selfHostedName = selfHostedName;
            }
        }

        /// <summary>
        /// These are bit flags combined with the | operator. Some are typed byte and others uint,
        /// so a combination such as JSPROP_ENUMERATE | JSPROP_PERMANENT yields the uint 0x05.
        /// </summary>
        public const byte JSPROP_ENUMERATE = 0x01; /* property is visible to for/in loop */
        public const byte JSPROP_READONLY = 0x02; /* not settable: assignment is no-op */
        public const uint JSPROP_PERMANENT = 0x04; /* property cannot be deleted */
        public const uint JSPROP_NATIVE_ACCESSORS = 0x08; /* set in JSPropertyDescriptor.attrs for
                                                             2-way property */

        /* property getter is defined in terms of a callable Function object */
        public const uint JSPROP_GETTER = 0x10;

        /* property setter is defined in terms of a callable Function object */
        public const uint JSPROP_SETTER = 0x20;
        public const uint JSPROP_SHARED = 0x40; /* don't allocate a value slot for this property;
                                                   don't copy the property on set of the same-named
                                                   property in an object that delegates to a prototype
                                                   containing this property */

        /*
         * If set, define()/defineProperty() were called with JSPROP_INDEX.
         */
        public const uint JSPROP_INDEX = 0x80;

        /*
         * We allow an API client to set JSPROP_SHORTID and pass it via property's
         * JSPropertySpec.tinyid member. Such ids are passed by the engine to
         * JSPropertyOp getters and setters to allow the same accessor to be used
         * for different properties.
         *
         */
        public const uint JSPROP_SHORTID = 0x100;

        /// <summary>
        /// flags is an sbyte, so only flag values up to 0x7F fit; JSPROP_SHORTID (0x100) cannot be
        /// stored here without truncation.
        /// </summary>
        public struct JSPropertySpec
        {
            public string name;
            public byte tinyid;
            public sbyte flags;
            public JSPropertyOpWrapper getter;
            public JSStrictPropertyOpWrapper setter;

            /// <summary>
            /// Wraps the getter and setter delegates in their wrapper structs, each with an info
            /// pointer left at its default of zero.
            /// </summary>
            public JSPropertySpec(string name, byte tinyid, sbyte flags, JS_PropertyDelegate getter, JSStrictPropertyOp setter)
            {
                this.name = name;
                this.tinyid = tinyid;
                this.flags = flags;
                this.getter = new JSPropertyOpWrapper();
                this.getter.op = getter;
                this.setter = new JSStrictPropertyOpWrapper();
                this.setter.op = setter;
            }
        }

        /// <summary>
        /// Holds a reference to the caller's array rather than a copy, so changes through Items or
        /// to the original array are seen by both; MarshalJSPropertySpecArray consumes it.
        /// </summary>
        public struct JSPropertySpecArray
        {
            JSPropertySpec[] item;

            public JSPropertySpecArray(JSPropertySpec[] pitems)
            {
                this.item = pitems;
            }

            public JSPropertySpec[] Items
            {
                get { return item; }
                set { item = value; }
            }
        }

        /// <summary>
        /// Sequential layout with a single int, so its marshalled size and offset match a C struct
        /// that has only a reference count.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct JSPrincipals
        {
            int refcount;
        }

        /// <summary>
        /// 0x400 still fits in the ushort flags field of JSFunctionSpec.
        /// </summary>
        public const uint JSFUN_CONSTRUCTOR = 0x400;  /* native that can be called as a ctor */
        public const uint JSFUN_STUB_GSOPS = 0x200; /* use JS_PropertyStub getter/setter instead
                                                       of defaulting to class gsops for property*/
        #endregion JavaScriptCompile

        #region JSContext related types

        public const byte JSRESOLVE_ASSIGNING = 0x01;              /* resolve due to assignment */

        #endregion JSContext Constants




        #region JS_class related types


        /// <summary>
        /// The ref vp parameter lets the callback overwrite the caller's IntPtr slot; JS_PropertyOp
        /// below receives vp by value and cannot replace it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JS_PropertyDelegate(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JS_PropertyOp(IntPtr cx, IntPtr obj, IntPtr id, IntPtr vp);

        /// <summary>
        /// The type argument arrives as a JSType ordinal, so the enum values above must match what
        /// the native caller sends.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JS_ConvertDelegate(IntPtr cx, IntPtr obj, JSType type, IntPtr vp);

        /// <summary>
        /// The bool parameter is marshalled as a 4-byte Win32 BOOL because of
        /// MarshalAs(UnmanagedType.Bool); the bool return uses the same 4-byte form by default.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JS_DeletePropertyDelegate(IntPtr cx, IntPtr obj, IntPtr id, [MarshalAs(UnmanagedType.Bool)] bool succeeded );

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JS_EnumerateDelegate(IntPtr cx, IntPtr obj);

        /// <summary>
        /// flags carries resolve bits such as JSRESOLVE_ASSIGNING; vp is passed by ref so the
        /// callback can write back a pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JS_NewResolveDelegate(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JS_ResolveDelegate(IntPtr cx, IntPtr obj, IntPtr id);

        /// <summary>
        /// Returns nothing, unlike the other class hooks, which report success through their bool
        /// result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void JS_FinalizeDelegate(IntPtr cx, IntPtr obj);


        /// <summary>
        /// strict is marshalled as a 4-byte BOOL; vp is passed by value, so the setter receives the
        /// pointer but cannot replace the caller's copy.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JSStrictPropertyOp(IntPtr cx, IntPtr obj, IntPtr id, [MarshalAs(UnmanagedType.Bool)] bool strict, IntPtr vp);


        /// <summary>
        /// Sequential layout means field order is the native member order; each hook field holds a
        /// raw function pointer, usually produced by CreateJSClass.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct JSClass
        {
            public string name;
            public uint flags;

            // Mandatory non-null function pointer members.
            public IntPtr addProperty;
            public IntPtr delProperty;
            public IntPtr getProperty;
            public IntPtr setProperty;
            public IntPtr enumerate;
            public IntPtr resolve;
            public IntPtr convert;
            public IntPtr finalize;

            // Optionally non-null members start here.
            public IntPtr checkAccess;
            public IntPtr call;
            public IntPtr hasInstance;
            public IntPtr construct;
            public IntPtr trace;

            /// <summary>
            /// Marshalled inline as exactly 40 pointer slots after trace; the managed array must
            /// exist with that length when the struct is marshalled, which the constructor
            /// arranges.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public IntPtr[] reserveSlots;

            /// <summary>
            /// Fills the required hooks from the arguments and zeroes every optional hook, so a
            /// class built this way has no call, construct, hasInstance, checkAccess or trace
            /// behaviour.
            /// </summary>
            public JSClass(string name, uint flags, IntPtr addProperty, IntPtr delProperty, IntPtr getProperty, IntPtr setProperty, IntPtr enumerate, IntPtr resolve, IntPtr convert, IntPtr finalize)
            {
                this.name = name;
                this.flags = flags;
                this.addProperty = addProperty;
                this.delProperty = delProperty;
                this.getProperty = getProperty;
                this.setProperty = setProperty;
                this.enumerate = enumerate;
                this.resolve = resolve;
                this.convert = convert;
                this.finalize = finalize;

                this.checkAccess = IntPtr.Zero;
                this.call = IntPtr.Zero;
                this.hasInstance = IntPtr.Zero;
                this.construct = IntPtr.Zero;
                this.trace = IntPtr.Zero;
                // A default-constructed JSClass leaves this array null; only this constructor
                // allocates the 40 entries that the ByValArray marshalling expects.
                this.reserveSlots = new IntPtr[40];
            }
        }

        /// <summary>
        /// A getter that returns the same constant on each read; callers combine it into
        /// JSClass.flags with the | operator.
        /// </summary>
        public static uint JSCLASS_NEW_RESOLVE
        {
            get { return 4; }
        }
        #endregion JS_class

        #region JSInterpreterHook Enumeration

        /// <summary>
        /// frame is passed as a JSAbstractFramePtr value; the returned IntPtr is handed back to the
        /// native caller unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr JSInterpreterHook(IntPtr cx, JSAbstractFramePtr frame, bool isConstructing, IntPtr before, IntPtr ok, IntPtr closure);
        #endregion JSInterpreterHook Enumeration
        #region JSRuntime Enumeration

        /// <summary>
        /// Receives the runtime pointer and a JSGCStatus telling the callback whether collection is
        /// starting or ending.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JSGCCallback(IntPtr runtime, JSGCStatus status);

        /// <summary>
        /// Int-backed: JSGC_BEGIN is 0 and JSGC_END is 1.
        /// </summary>
        public enum JSGCStatus : int
        {
            JSGC_BEGIN,
            JSGC_END
        }
        #endregion JSRuntime Enumeration
        #region JSVal Enumeration

        /// <summary>
        /// Values are implicit and start at 0 in declared order, so inserting a member shifts every
        /// later value; JS_GENERIC_MAGIC is last at 17.
        /// </summary>
        public enum JSWhyMagic : int
        {
            JS_ELEMENTS_HOLE,      /* a hole in a native object's elements */
            JS_NATIVE_ENUMERATE,   /* indicates that a custom enumerate hook forwarded
                                    * to JS_EnumerateState, which really means the object can be
                                    * enumerated like a normal object. */
            JS_NO_ITER_VALUE,      /* there is not a pending iterator value */
            JS_GENERATOR_CLOSING,  /* exception value thrown when closing a generator */
            JS_NO_CONSTANT,        /* compiler sets this for unset constants */
            JS_THIS_POISON,        /* used in debug builds to catch tracing errors */
            JS_ARG_POISON,         /* used in debug builds to catch tracing errors */
            JS_SERIALIZE_NO_NODE,  /* an empty source note */
            JS_LAZY_ARGUMENTS,     /* lazy arguments value on the stack */
            JS_OPTIMIZED_ARGUMENTS,/* optimized-away 'arguments' value */
            JS_IS_CONSTRUCTING,    /* magic value passed to natives to indicate construction */
            JS_OVERWRITTEN_CALLEE, /* arguments.callee has been overwritten */
            JS_FORWARD_TO_CALL_OBJECT, /* args object element stored in call object */
            JS_BLOCK_NEEDS_CLONE,  /* value of static block object slot */
            JS_HASH_KEY_EMPTY,     /* see class js::HashableValue */
            JS_ION_ERROR,          /* error while running Ion code */
            JS_ION_BAILOUT,        /* missing recover instruction result */
            JS_GENERIC_MAGIC       /* for local use */
        };
        #endregion JSVal Enumeration

        #region JSVersion Enumeration

        /// <summary>
        /// JSVERSION_LATEST and JSVERSION_ECMA_5 share 185, so converting 185 back to a name may
        /// yield either member; comparisons by value are unaffected.
        /// </summary>
        public enum JSVersion : int
        {
            JSVERSION_ECMA_3 = 148,
            JSVERSION_1_6 = 160,
            JSVERSION_1_7 = 170,
            JSVERSION_1_8 = 180,
            JSVERSION_ECMA_5 = 185,
            JSVERSION_DEFAULT = 0,
            JSVERSION_UNKNOWN = -1,
            JSVERSION_LATEST = 185
        }
        #endregion JSVersion Enumeration



        #region JSAPI operations


        /// <summary>
        /// Sequential layout mirrors the native report structure field by field, so each field's
        /// type and position must match it. The string fields are copied into managed strings when
        /// marshalled, while the IntPtr fields stay raw native pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct JSErrorReport
        {
            // source file name, URL, etc., or null.
            public string filename;
            public IntPtr originPrincipals;
            // source line number
            public uint LineNo; // const char lineno
            public string LineBuf;
            // at end of LineBuf
            public string tokenptr; // const char tokenptr
            public IntPtr uclinebuf;

            // At the end of uclinebuf
            public IntPtr uctokenptr;
            // error/warning, etc.
            public uint flags;
            // the error number, e.g. see js.msg
            public uint errorNumber; // const unsigned errorNumber
            // the (default) error message
            public IntPtr ucmessage;
            // arguments for the error message
            public IntPtr messageArgs; // const char16_t* const* messageArgs
            // One of the JSEXN_ constants
            public short exnType;
            /// <summary>
            /// Column of the error, the last field, so it is read only when the managed layout size
            /// covers the whole native struct.
            /// </summary>
            public uint column;
        }

        /// <summary>
        /// pMessage is marshalled into a managed string; pReport stays a raw pointer that can be
        /// read into a JSErrorReport with Marshal.PtrToStructure.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void JSErrorReporter(IntPtr pContext, string pMessage, IntPtr pReport);

        /// <summary>
        /// The signature used for native functions: argc is the argument count and vp points at the
        /// native value array passed with the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JSNative2(IntPtr cx, uint argc, IntPtr vp);


        /// <summary>
        /// Pairs a native function delegate with an info pointer; JS_DefineFunction passes only op
        /// onward, so info is not used there.
        /// </summary>
        public struct JSNativeWrapper
        {
            public JSNative2 op;    /* function pointer */
            public IntPtr info;  /* (u32) js_fastnative_t */
        }

        /// <summary>
        /// Same op-plus-info shape as JSNativeWrapper, for property getters.
        /// </summary>
        public struct JSPropertyOpWrapper
        {
            public JS_PropertyDelegate op;
            public IntPtr info;
        }

        /// <summary>
        /// Same op-plus-info shape, for strict-mode property setters.
        /// </summary>
        public struct JSStrictPropertyOpWrapper
        {
            public JSStrictPropertyOp op;
            public IntPtr info;
        }
        #endregion JSAPI operations

        #region Exceptione handling
        /// <summary>
        /// nframes is the count of entries that frames points to.
        /// </summary>
        public struct StackDescription
        {
            public uint nframes;
            public IntPtr frames;
        }

        /// <summary>
        /// One stack frame: a script pointer, a line number and a function pointer.
        /// </summary>
        public struct FrameDescription
        {
            public IntPtr script;
            public uint lineno;
            public IntPtr fun;
        }

        #endregion Exceptione handling

        #region Zone Functions
        /// <summary>
        /// Int-backed: FreshZone is 0, SystemZone 1 and SpecificZones 2.
        /// </summary>
        public enum Zones : int
        {
            FreshZone,
            SystemZone,
            SpecificZones
        }

        #endregion



        /// <summary>
        /// Filled on the first read of Runtime and reused afterwards.
        /// </summary>
        private static Interfaces.IJavaScriptRuntime _runtime;



        #region JSValue Operations


        #region Predefined JSVals
       
        /// <summary>
        /// Each read builds a new null value with the layout for the current pointer size and
        /// returns its Ptr; a process whose IntPtr.Size is neither 4 nor 8 gets
        /// NotSupportedException. The other predefined values below follow the same pattern.
        /// </summary>
        public static IntPtr JSVAL_NULL
        {
            get
            {
                switch (IntPtr.Size)
                {
                    case 4:
                        return JavaScriptRuntime32.BUILD_JSVAL(JavaScriptRuntime32.JSValueTag.JSVAL_TAG_NULL, 0).Ptr;

                    case 8:
                        return JavaScriptRuntime64.BUILD_JSVAL(JavaScriptRuntime64.JSValueTag.JSVAL_TAG_NULL, 0).Ptr;

                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Integer zero, built with the INT32 tag and payload 0.
        /// </summary>
        public static IntPtr JSVAL_ZERO
        {
            get
            {
                switch (IntPtr.Size)
                {
                    case 4:
                        return JavaScriptRuntime32.BUILD_JSVAL(JavaScriptRuntime32.JSValueTag.JSVAL_TAG_INT32, 0).Ptr;

                    case 8:
                        return JavaScriptRuntime64.BUILD_JSVAL(JavaScriptRuntime64.JSValueTag.JSVAL_TAG_INT32, 0).Ptr;

                    default:
                        throw new NotSupportedException();
                }                
            }
        }
        /// <summary>
        /// Integer one, built with the INT32 tag and payload 1.
        /// </summary>
        public static IntPtr JSVAL_ONE
        {
            get
            {
                switch (IntPtr.Size)
                {
                    case 4:
                        return JavaScriptRuntime32.BUILD_JSVAL(JavaScriptRuntime32.JSValueTag.JSVAL_TAG_INT32, 1).Ptr;

                    case 8:
                        return JavaScriptRuntime64.BUILD_JSVAL(JavaScriptRuntime64.JSValueTag.JSVAL_TAG_INT32, 1).Ptr;

                    default:
                        throw new NotSupportedException();
                }                
            }
        }
        /// <summary>
        /// Convert.ToUInt32(false) is 0, so the boolean payload here is 0.
        /// </summary>
        public static IntPtr JSVAL_FALSE 
        {
            get
            {
                switch (IntPtr.Size)
                {
                    case 4:
                        return JavaScriptRuntime32.BUILD_JSVAL(JavaScriptRuntime32.JSValueTag.JSVAL_TAG_BOOLEAN, Convert.ToUInt32(false)).Ptr;

                    case 8:
                        return JavaScriptRuntime64.BUILD_JSVAL(JavaScriptRuntime64.JSValueTag.JSVAL_TAG_BOOLEAN, Convert.ToUInt32(false)).Ptr;

                    default:
                        throw new NotSupportedException();
                }                
            }
        }
        /// <summary>
        /// Convert.ToUInt32(true) is 1, so the boolean payload here is 1.
        /// </summary>
        public static IntPtr JSVAL_TRUE
        {
            get
            {
                switch (IntPtr.Size)
                {
                    case 4:
                        return JavaScriptRuntime32.BUILD_JSVAL(JavaScriptRuntime32.JSValueTag.JSVAL_TAG_BOOLEAN, Convert.ToUInt32(true)).Ptr;

                    case 8:
                        return JavaScriptRuntime64.BUILD_JSVAL(JavaScriptRuntime64.JSValueTag.JSVAL_TAG_BOOLEAN, Convert.ToUInt32(true)).Ptr;

                    default:
                        throw new NotSupportedException();
                }
            }
        }
        /// <summary>
        /// The undefined value uses the UNDEFINED tag with payload 0.
        /// </summary>
        public static IntPtr JSVAL_VOID
        {
            get
            {
                switch (IntPtr.Size)
                {
                    case 4:
                        return JavaScriptRuntime32.BUILD_JSVAL(JavaScriptRuntime32.JSValueTag.JSVAL_TAG_UNDEFINED, 0).Ptr;

                    case 8:
                        return JavaScriptRuntime64.BUILD_JSVAL(JavaScriptRuntime64.JSValueTag.JSVAL_TAG_UNDEFINED, 0).Ptr;

                    default:
                        throw new NotSupportedException();
                }                
            }
        }

        #endregion Predefined JSVals
        
        /// <summary>
        /// Returns false without calling native code when the value is null or not an object;
        /// otherwise any nonzero result from the runtime counts as true.
        /// </summary>
        public static bool IsArrayObject(IJavaScriptContext context, IJSValue jsValue)
        {
            if (jsValue == null)
            {
                return false;
            }

            if (!jsValue.IsObject)
            {
                return false;
            }

            int returnValue = Runtime.JS_IsArrayObject(context.Ptr, jsValue.ToObject);

            return returnValue != 0;
        }

        /// <summary>
        /// Expects jsValue to be an array object, for example one accepted by IsArrayObject; it is
        /// not checked for null here. Returns null when the length query fails or when any element
        /// read returns null, so a partial list is never returned. Elements are collected in index
        /// order from 0 to length minus 1.
        /// </summary>
        public static IEnumerable<IJSValue> GetArrayElements(IJavaScriptContext context, IJSValue jsValue)
        {
            IList<IJSValue> result = new List<IJSValue>();
            uint length = 0;
            // A zero status from the runtime means the length could not be read.
            if (Runtime.JS_GetArrayLength(context.Ptr, jsValue.ToObject, ref length) == 0)
            {
                return null;
            }

            // With length 0 the loop does not run, and an empty list is returned rather than null.
            for (uint i = 0; i < length; i++)
            {
                IJSValue elementValue = Runtime.JS_GetElement(context.Ptr, jsValue.ToObject, i);
                if (elementValue == null)
                {
                    return null;
                }
                result.Add(elementValue);
            }
            return result;
        }

        #endregion JSValue Operations

        /// <summary>
        /// Both fields start at offset 0, so writing DoubleValue and reading LongValue gives the
        /// raw IEEE 754 bit pattern of the double; for example 1.0 reads back as
        /// 0x3FF0000000000000.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DoubleToIntConverter
        {
            [FieldOffset(0)]
            public double DoubleValue;
            [FieldOffset(0)]
            public long LongValue;
        }

        #region NaN utility functions

        /// <summary>
        /// IEEE 754 double masks: bit 63 is the sign, bits 52 to 62 the exponent and bits 0 to 51
        /// the significand.
        /// </summary>
        const ulong DoubleSignBit = 0x8000000000000000;
        const ulong DoubleExponentBits = 0x7ff0000000000000;
        const ulong DoubleSignificandBits = 0x000fffffffffffff;

        /// <summary>
        /// Accepts only 0 or 1 for signbit; any other value throws ArgumentException.
        /// </summary>
        static double SpecificNaN(int signbit, ulong significand)
        {
            if (signbit != 0 && signbit != 1)
            {
                throw new System.ArgumentException();
            }

            // A significand that touches any exponent bit is rejected: 0x0008000000000000 passes
            // this check, while 0x7FF0000000000000 throws ArgumentException.
            if ((significand & DoubleExponentBits) != 0)
            {
                throw new System.ArgumentException();
            }

            throw new System.NotImplementedException();
        }

        #endregion NaN Utilites

        #region JavaScriptEngine static methods

        /// <summary>
        /// Lazily fetches JavaScriptRuntime.Runtime on first access and caches it, so every wrapper
        /// in this class shares one runtime object.
        /// </summary>
        public static Interfaces.IJavaScriptRuntime Runtime
        {
            get
            {
                if (_runtime == null)
                {
                    _runtime = Mirilix.JavaScript.JavaScriptRuntime.Runtime;
                }

                return _runtime;
            }
        }

        #region Helper Extensions
       

        /// <summary>
        /// Returns only the Ptr of the converted value; ConvertDoubleToJSVal below returns the
        /// whole IJSValue instead.
        /// </summary>
        public static IntPtr BOOLEAN_TO_JSVAL(bool input)
        {
            switch(IntPtr.Size)
            {
                case 4:
                    return JavaScriptRuntime32.ConvertTo.BooleanToJSVal(input).Ptr;

                case 8:
                    return JavaScriptRuntime64.ConvertTo.BooleanToJSVal(input).Ptr;

                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the IJSValue produced by the pointer-size helper; DOUBLE_TO_JSVAL returns only
        /// its Ptr.
        /// </summary>
        public static IJSValue ConvertDoubleToJSVal(double input)
        {
            switch(IntPtr.Size)
            {
                case 4:
                    return JavaScriptRuntime32.ConvertTo.DoubleToJSVal(input);

                case 8:
                    return JavaScriptRuntime64.ConvertTo.DoubleToJSVal(input);

                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Dispatches on IntPtr.Size to the 32-bit or 64-bit copy helper and returns that helper's
        /// result.
        /// </summary>
        public static IJSValue CopyJSValue(IntPtr jsVal)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.CopyJSValue(jsVal);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.CopyJSValue(jsVal);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            return returnValue;

        }


        /// <summary>
        /// Reads the jsval at jsValPtr into the JSValue struct for the current pointer size via
        /// Marshal.PtrToStructure. Because the throw for an unsupported pointer size is inside the
        /// try, that case also returns null, as does any other exception. Callers that immediately
        /// use the result, such as the JSVAL_IS_* and JSVAL_TO_* helpers, throw
        /// NullReferenceException on such failures.
        /// </summary>
        public static IJSValue CreateJSValue(IntPtr jsValPtr)
        {
            try
            {
                IJSValue returnValue = null;
                switch (IntPtr.Size)
                {
                    case 4:
                        returnValue = (IJSValue)Marshal.PtrToStructure(jsValPtr, typeof(JavaScriptRuntime32.JSValue));
                        break;

                    case 8:
                        returnValue = (IJSValue)Marshal.PtrToStructure(jsValPtr, typeof(JavaScriptRuntime64.JSValue));
                        break;

                    default:
                        throw new System.NotSupportedException();
                }

                return returnValue;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region JSID
        /// <summary>
        /// A single pointer-sized field, so the struct has the same size as IntPtr and can be read
        /// from native memory with Marshal.PtrToStructure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct jsid
        {
            public IntPtr asBits;
        }

        #endregion

        /// <summary>
        /// Forwards the context, value and ref slot unchanged; the int status from the runtime is
        /// returned as is.
        /// </summary>
        public static int JS_ValueToId(IntPtr cx, IJSValue jsValue, ref IntPtr jsid)
        {
            return Runtime.JS_ValueToId(cx, jsValue, ref jsid);
        }

        /// <summary>
        /// Returns only the Ptr of the value built by Int32ToJSVal for the current pointer size.
        /// </summary>
        public static IntPtr INT_TO_JSVAL(int input)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    return JavaScriptRuntime32.ConvertTo.Int32ToJSVal(input).Ptr;

                case 8:
                    return JavaScriptRuntime64.ConvertTo.Int32ToJSVal(input).Ptr;

                default:
                    throw new System.NotSupportedException();
            }
        }


        /// <summary>
        /// Returns the Ptr of the value built by DoubleToJSVal for the current pointer size.
        /// </summary>
        public static IntPtr DOUBLE_TO_JSVAL(double input)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    return JavaScriptRuntime32.ConvertTo.DoubleToJSVal(input).Ptr;

                case 8:
                    return JavaScriptRuntime64.ConvertTo.DoubleToJSVal(input).Ptr;

                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Turns the runtime's int status into bool, so any nonzero result is success; length
        /// receives the array length.
        /// </summary>
        public static bool JS_GetArrayLength(IntPtr cx, IntPtr arrayObj, ref uint length)
        {
            return Runtime.JS_GetArrayLength(cx, arrayObj, ref length) != 0;
        }


        /// <summary>
        /// On failure val is set to IntPtr.Zero and false is returned; on success val receives the
        /// element's Ptr.
        /// </summary>
        public static bool JS_GetElement(IntPtr cx, IntPtr arrayObj, int p, ref IntPtr val)
        {
            // The index is cast from int to uint, so a negative p becomes a very large index, for
            // example -1 becomes 4294967295.
            IJSValue ijsVal = Runtime.JS_GetElement(cx, arrayObj, (uint) p);
            if (ijsVal == null)
            {
                val = IntPtr.Zero;
                return false;
            }
            val = ijsVal.Ptr;
            return true;
        }

        /// <summary>
        /// Same uint cast of the index as above, returning the element as an IJSValue, or whatever
        /// the runtime returns when the read fails.
        /// </summary>
        public static IJSValue JS_GetElement(IntPtr cx, IntPtr arrayObj, int p)
        {
            return Runtime.JS_GetElement(cx, arrayObj, (uint) p);
        }

        /// <summary>
        /// Any nonzero result from the runtime counts as an array.
        /// </summary>
        public static bool JS_IsArrayObject(IntPtr cx, IntPtr arrayObj)
        {
            return Runtime.JS_IsArrayObject(cx, arrayObj) != 0;
        }

        /// <summary>
        /// Passes the count and the pointer to the runtime unchanged and returns its object
        /// pointer.
        /// </summary>
        public static IntPtr JS_NewArrayObject(IntPtr cx, int p, IntPtr intPtr)
        {
            return Runtime.JS_NewArrayObject(cx, p, intPtr);
        }

        /// <summary>
        /// Overlays an IntPtr on the first bytes of a 16-byte decimal; this is a bit
        /// reinterpretation, not a numeric conversion.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct IntPtrToDecimalConverter
        {
            [FieldOffset(0)]
            public IntPtr IntPtrValue;
            [FieldOffset(0)]
            public decimal DecimalValue;
        }

        /// <summary>
        /// The struct starts zeroed, so only the IntPtr's 4 or 8 bytes are set and the remaining
        /// bytes of the decimal stay zero.
        /// </summary>
        public static decimal ConvertIntPtrToDecimal(IntPtr intPtr)
        {
            IntPtrToDecimalConverter converter = new IntPtrToDecimalConverter
            {
                IntPtrValue = intPtr
            };
            return converter.DecimalValue;
        }

        /// <summary>
        /// Picks the integer or the double encoding from the value itself and always returns true
        /// once a value is written.
        /// </summary>
        public static bool JS_NewNumberValue(IntPtr cx, double p, ref IntPtr componentJSVal)
        {
            if (double.IsNaN(p))
            {
                throw new NotImplementedException();
            }

            // A value equal to its int truncation takes the integer path: 3.0 gives int 3, while
            // 2.5 truncates to 2, compares unequal and takes the double path. -0.0 also compares
            // equal to 0 and is stored as int 0.
            if (p == (int)p)
            {
                SetIntRValPtr(cx, (int)p, ref componentJSVal);
            }
            else
            {
                SetDoubleRValPtr(cx, p, ref componentJSVal);
            }

            return true;
        }

        public static IntPtr JS_NewUCStringCopyZ(IntPtr cx, string p)
        {
            return Runtime.JS_NewUCStringCopyZ(cx, p);
        }

        /// <summary>
        /// The index is cast to uint as in JS_GetElement; jsValuePtr is passed by value to the
        /// runtime, so the ref slot is never changed here.
        /// </summary>
        public static void JS_SetElement(IntPtr cx, IntPtr obj, int items, ref IntPtr jsValuePtr)
        {
            Runtime.JS_SetElement(cx, obj, (uint) items, jsValuePtr);
        }

        /// <summary>
        /// Forwards the reporter to the runtime and returns the delegate the runtime returns.
        /// </summary>
        public static JSErrorReporter JS_SetErrorReporter(IntPtr cx, JSErrorReporter er)
        {
            return Runtime.JS_SetErrorReporter(cx, er);
        }

        /// <summary>
        /// Copies the jsval at val into an IJSValue first; t receives the number and any nonzero
        /// status means success.
        /// </summary>
        public static bool JS_ValueToNumber(IntPtr cx, IntPtr val, ref double t)
        {
            IJSValue ijsValue = JavaScriptEngine.CreateJSValue(val);
            return Runtime.JS_ValueToNumber(cx, ijsValue, ref t) != 0;
        }

        /// <summary>
        /// Each JSVAL_IS_* check below copies the jsval at the pointer into an IJSValue and reads
        /// one predicate from that copy.
        /// </summary>
        public static bool JSVAL_IS_NUMBER(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.IsNumber;
        }

        public static bool JSVAL_IS_NULL(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.IsNull;
        }

        public static bool JSVAL_IS_INT(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.IsInt32;
        }

        public static bool JSVAL_IS_BOOLEAN(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.IsBoolean;
        }

        public static bool JSVAL_IS_OBJECT(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.IsObject;
        }

        public static bool JSVAL_IS_STRING(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.IsString;
        }

        public static bool JSVAL_IS_VOID(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.IsVoid;
        }

        /// <summary>
        /// Each JSVAL_TO_* accessor below copies the jsval and reads one payload; none checks the
        /// tag first, so the caller must test the matching JSVAL_IS_* beforehand.
        /// </summary>
        public static bool JSVAL_TO_BOOLEAN(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.ToBoolean;
        }

        public static double JSVAL_TO_DOUBLE(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.ToDouble;
        }

        public static int JSVAL_TO_INT(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.ToInt32;
        }

        public static IntPtr JSVAL_TO_OBJECT(IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            return ijsValue.ToObject;
        }

        /// <summary>
        /// Returns the native string pointer held in the value, not managed text; JS_GetStringBytes
        /// or JSValueToString turn it into a string.
        /// </summary>
        public static IntPtr JSVAL_TO_STRING(IntPtr param)
        {
            IJSValue ijsValue = CreateJSValue(param);
            return ijsValue.ToJSString;
        }

        /// <summary>
        /// Converts an input JSVal to a managed string. This method assumes that the JSVal
        /// represents a JavaScript string and converts it to a managed string.
        /// </summary>
        /// <param name="context">JavaScript context in which to perform the extraction operation.</param>
        /// <param name="jsValPtr">pointer to JSVal to extract.</param>
        public static string JSValueToString(IJavaScriptContext context, IntPtr jsValPtr)
        {
            IJSValue ijsValue = CreateJSValue(jsValPtr);
            IntPtr jsString = ijsValue.ToJSString;
            // The runtime returns a zero-terminated UTF-16 buffer; Marshal.PtrToStringUni returns
            // null when that pointer is zero.
            IntPtr unicodePtr = Runtime.JS_GetStringCharsZ(context.Ptr, jsString);
            return Marshal.PtrToStringUni(unicodePtr);
        }

        /// <summary>
        /// Create a jsid pointer from a string
        /// </summary>
        public static IntPtr StringToJsidPtr(IntPtr cx, string input)
        {
            // The length is input.Length in UTF-16 code units, so surrogate pairs count as two; a
            // null input throws NullReferenceException here.
            IntPtr jsString = JS_NewUCStringCopyN(cx, input, (uint) input.Length);

            IJSValue jsValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    jsValue = JavaScriptRuntime32.ConvertTo.StringToJSVal(jsString);
                    break;

                case 8:
                    jsValue = JavaScriptRuntime64.ConvertTo.StringToJSVal(jsString);
                    break;

                default:
                    throw new NotSupportedException();
            }

            // Starts at zero and is returned after JS_ValueToId, whose status result is not
            // checked here.
            IntPtr jsid = IntPtr.Zero;
            JS_ValueToId(cx, jsValue, ref jsid);

            return jsid;
        }

        /// <summary>
        /// Writes each JSPropertySpec back to back from the start of a new unmanaged block. The
        /// caller owns the block and must release it with Marshal.FreeHGlobal. An empty Items array
        /// throws at the index 0 read used for sizing.
        /// </summary>
        public static IntPtr MarshalJSPropertySpecArray(JSPropertySpecArray sa)
        {
            // The size is the wrapper struct's size plus one spec size per item; for n items the
            // specs fill the first n spec-sized slots.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(sa) + Marshal.SizeOf(sa.Items[0]) * sa.Items.Length);
            IntPtr outP = new IntPtr(ptr.ToInt64());
            for (int i = 0; i < sa.Items.Length; i++)
            {
                JSPropertySpec jsFunctionSpec = sa.Items[i];
                // fDeleteOld is false because the target memory is freshly allocated and holds no
                // earlier structure to release.
                Marshal.StructureToPtr(jsFunctionSpec, outP, false);
                // Advances by exactly one marshalled spec size, so item i starts at i times that
                // size from the base pointer.
                outP = new IntPtr(outP.ToInt64() + Marshal.SizeOf(typeof(JSPropertySpec)));
            }

            return ptr;
        }

        /// <summary>
        /// Each entry in pJSVal is the address of a jsval, not the value itself; each one is copied
        /// in and then written into slot i of a new contiguous block. If JSValueSize is 8, three
        /// entries take 24 bytes. The caller owns the block and releases it with
        /// Marshal.FreeHGlobal.
        /// </summary>
        public static IntPtr MarshalJSValArray(IntPtr[] pJSVal)
        {
            IntPtr ptr = Marshal.AllocHGlobal(JSValueSize * pJSVal.Length);
            for (int i = 0; i < pJSVal.Length; ++i)
            {
                IntPtr argv = pJSVal[i];
                IJSValue jsArg = JavaScriptEngine.CreateJSValue(argv);
                Marshal.StructureToPtr(jsArg, new IntPtr(ptr.ToInt64() + (i * JSValueSize)), false);
            }

            return ptr;
        }

        /// <summary>
        /// Returns the Ptr of the object value built for the current pointer size.
        /// </summary>
        public static IntPtr OBJECT_TO_JSVAL(IntPtr input)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    return JavaScriptRuntime32.ConvertTo.ObjectToJSVal(input).Ptr;

                case 8:
                    return JavaScriptRuntime64.ConvertTo.ObjectToJSVal(input).Ptr;

                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Takes a native string pointer, such as one from JS_NewUCStringCopyZ, and returns the Ptr
        /// of the string value.
        /// </summary>
        public static IntPtr STRING_TO_JSVAL(IntPtr input)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    return JavaScriptRuntime32.ConvertTo.StringToJSVal(input).Ptr;

                case 8:
                    return JavaScriptRuntime64.ConvertTo.StringToJSVal(input).Ptr;

                default:
                    throw new System.NotSupportedException();
            }
        }


        /// <summary>
        /// Copies the jsval at intPtr first and returns the native string pointer the runtime
        /// produces.
        /// </summary>
        public static IntPtr JS_ValueToString(IntPtr cx, IntPtr intPtr)
        {
            IJSValue ijsValue = CreateJSValue(intPtr);
            return Runtime.JS_ValueToString(cx, ijsValue);
        }

        /// <summary>
        /// A zero string pointer yields an empty string without calling the runtime;
        /// JS_EncodeString below has no such check.
        /// </summary>
        public static string JS_GetStringBytes(IntPtr cx, IntPtr jsstring)
        {
            if (jsstring == IntPtr.Zero)
            {
                return string.Empty;
            }
            IntPtr unicodePtr = Runtime.JS_GetStringCharsZ(cx, jsstring);
            return Marshal.PtrToStringUni(unicodePtr);
        }

        /// <summary>
        /// Forwards the milliseconds value unchanged and returns the new date object pointer.
        /// </summary>
        public static IntPtr JS_NewDateObjectMsec(IntPtr cx, double milliSeconds)
        {
            return Runtime.JS_NewDateObjectMsec(cx, milliSeconds);
        }

        /// <summary>
        /// Any nonzero result from the runtime counts as success; args and exc are passed as raw
        /// pointers.
        /// </summary>
        public static bool JS_CallFunctionName(IntPtr cx, IntPtr objPtr, string p1, uint argc, IntPtr args, IntPtr exc)
        {
            return Runtime.JS_CallFunctionName(cx, objPtr, p1, argc, args, exc) != 0;
        }

        /// <summary>
        /// The runtime's bool result is returned directly, with datePtr receiving the object
        /// pointer.
        /// </summary>
        public static bool JS_ValueToObject(IntPtr cx, IJSValue intPtr, ref IntPtr datePtr)
        {
            return Runtime.JS_ValueToObject(cx, intPtr, ref datePtr);
        }

        /// <summary>
        /// Returns the runtime's milliseconds value for the given date object.
        /// </summary>
        public static double JS_DateGetMsecSinceEpoch(IntPtr cx, IntPtr datePtr)
        {
            return Runtime.JS_DateGetMsecSinceEpoch(cx, datePtr);
        }

        /// <summary>
        /// p is the character count the caller supplies; StringToJsidPtr passes the string's own
        /// Length.
        /// </summary>
        public static IntPtr JS_NewUCStringCopyN(IntPtr cx, string name, uint p)
        {
            return Runtime.JS_NewUCStringCopyN(cx, name, p);
        }

        /// <summary>
        /// The name length sent is p.Length in UTF-16 units. On failure val is left as the caller
        /// passed it, since only the success path assigns it.
        /// </summary>
        public static bool JS_LookupUCProperty(IntPtr cx, IntPtr pObjPointer, string p, ref IntPtr val)
        {
            IJSValue returnValue = Runtime.JS_LookupUCProperty(cx, pObjPointer, p, (uint) p.Length);
            if (returnValue == null)
            {
                return false;
            }

            val = returnValue.Ptr;
            return true;
        }

        /// <summary>
        /// Same length and failure rules as JS_LookupUCProperty, using the runtime's get call
        /// instead.
        /// </summary>
        public static bool JS_GetUCProperty(IntPtr cx, IntPtr pObjPointer, string p, ref IntPtr val)
        {
            IJSValue returnValue = Runtime.JS_GetUCProperty(cx, pObjPointer, p, (uint) p.Length);
            if (returnValue == null)
            {
                return false;
            }

            val = returnValue.Ptr;
            return true;
        }

        public static void JS_SetUCProperty(IntPtr cx, IntPtr obj, string name, IntPtr val)
        {
            // The name length is name.Length in UTF-16 units; a null name throws
            // NullReferenceException before the runtime is called.
            Runtime.JS_SetUCProperty(cx, obj, name, (uint)name.Length, val);
        }

        public static IntPtr JS_NewObject(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent)
        {
            return Runtime.JS_NewObject(cx, clasp, proto, parent);
        }

        /// <summary>
        /// JS_SetPendingException, JS_IsExceptionPending and JS_ClearPendingException each forward
        /// to the runtime with no added logic.
        /// </summary>
        public static void JS_SetPendingException(IntPtr cx, IJSValue exc)
        {
            Runtime.JS_SetPendingException(cx, exc);
        }

        public static bool JS_IsExceptionPending(IntPtr cx)
        {
            return Runtime.JS_IsExceptionPending(cx);
        }

        public static void JS_ClearPendingException(IntPtr cx)
        {
            Runtime.JS_ClearPendingException(cx);
        }

        public static IntPtr JS_GetGlobalForScopeChain(IntPtr cx)
        {
            return Runtime.JS_GetGlobalForScopeChain(cx);
        }

        /// <summary>
        /// namelen is passed through as given and is not checked against name.Length.
        /// </summary>
        public static void JS_DefineUCProperty(IntPtr cx, IntPtr obj, string name, uint namelen, IJSValue value, JS_PropertyOp getter, JSStrictPropertyOp setter, uint attrs)
        {
            Runtime.JS_DefineUCProperty(cx, obj, name, namelen, value, getter, setter, attrs);
        }

        public static IntPtr JS_Enumerate(IntPtr cx, IntPtr objPointer)
        {
            return Runtime.JS_Enumerate(cx, objPointer);
        }


        /// <summary>
        /// Returns the runtime's bool; vp must point at writable memory of at least JSValueSize
        /// bytes, as ReadJSIdAsString provides.
        /// </summary>
        public static bool JS_IdToValue(IntPtr cx, IntPtr jsid, IntPtr vp)
        {
            return Runtime.JS_IdToValue(cx, jsid, vp);
        }

        /// <summary>
        /// With pDereferencePointer true, id is the address of a jsid and its asBits is read first;
        /// with false, id is already the raw bits. The id is turned into a temporary jsval, which
        /// is copied and converted to a string with the context.
        /// </summary>
        public static string ReadJSIdAsString(IntPtr cx, IntPtr id, bool pDereferencePointer = true)
        {
            if (pDereferencePointer)
                id = ((jsid)Marshal.PtrToStructure(id, typeof(jsid))).asBits;

            // Temporary native buffer sized for one jsval of the current pointer size, released
            // after the conversion.
            IntPtr jsval = Marshal.AllocHGlobal(JavaScriptEngine.JSValueSize);
            // The bool result of this call is not checked before the buffer is read.
            JavaScriptEngine.JS_IdToValue(cx, id, jsval);

            string returnValue = JavaScriptEngine.CreateJSValue(jsval).ToString(cx);

            Marshal.FreeHGlobal(jsval);

            return returnValue;
        }

        public static bool JS_ResolveStub(IntPtr cx, IntPtr obj, IntPtr id)
        {
            return Runtime.JS_ResolveStub(cx, obj, id);
        }

        /// <summary>
        /// The length sent is script.Length; the scriptLength argument is not read. lineno is cast
        /// to uint, so -1 would become 4294967295. On failure rvalPtr keeps its incoming value.
        /// </summary>
        public static bool JS_EvaluateUCScript(IntPtr cx, IntPtr global, string script, uint scriptLength, string filename, int lineno, ref IntPtr rvalPtr)
        {
            IJSValue returnValue = Runtime.JS_EvaluateUCScript(cx, global, script, (uint) script.Length, filename, (uint) lineno);
            if (returnValue == null)
            {
                return false;
            }
            rvalPtr = returnValue.Ptr;
            return true;
        }

        public static void JS_AddNamedRoot(IntPtr m_iContext, IntPtr objPtr, string pNodeExpression)
        {
        }

        /// <summary>
        /// Copies the function jsval at fval into an IJSValue; argc is cast from int to uint and
        /// any nonzero result counts as success.
        /// </summary>
        public static bool JS_CallFunctionValue(IntPtr cx, IntPtr obj, IntPtr fval, int argc, IntPtr argv, IntPtr rval)
        {
            IJSValue funcVal = CreateJSValue(fval);
            return Runtime.JS_CallFunctionValue(cx, obj, funcVal, (uint)argc, argv, rval) != 0;
        }

        public static void JS_DestroyIdArray(IntPtr cx, IntPtr ida)
        {
            Runtime.JS_DestroyIdArray(cx, ida);
        }

        public static IntPtr JS_NewStringCopyZ(IntPtr cx, string s)
        {
            return Runtime.JS_NewStringCopyZ(cx, s);
        }

        public static void JS_LockGCThing(IntPtr cx, IntPtr dialogPtr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Adds the address of a JSObject pointer as a root for the purposes of GC.
        /// Roots remain until removed via JS_RemoveObjectRoot.
        /// </summary>
        /// <param name="cx">A JSContext pointer.</param>
        /// <param name="jsObject">Address of a JSObject pointer.</param>
        public static int JS_AddObjectRoot(IntPtr cx, ref IntPtr jsObject)
        {
            return Runtime.JS_AddObjectRoot(cx, ref jsObject);
        }
        /// <summary>
        /// Removes the address of a JSObject pointer from the set of known roots for the garbage collector.
        /// </summary>
        /// <param name="cx">A JSContext pointer.</param>
        /// <param name="jsObject">The address of a JSObject pointer.</param>
        public static void JS_RemoveObjectRoot(IntPtr cx, ref IntPtr jsObject)
        {
            Runtime.JS_RemoveObjectRoot(cx, ref jsObject);
        }
        /// <summary>
        /// Adds the address of a jsval as a root for the purposes of GC.
        /// </summary>
        /// <param name="cx">A JSContext pointer.</param>
        /// <param name="jsval">The address of a jsval.</param>
        public static int JS_AddValueRoot(IntPtr cx, IJSValue jsval)
        {
            return Runtime.JS_AddValueRoot(cx, jsval);
        }
        /// <summary>
        /// Removes the address of a jsval from the set of known roots for the garbage collector.
        /// </summary>
        /// <param name="cx">A JSContext pointer.</param>
        /// <param name="jsval">The address of a jsval.</param>
        public static int JS_RemoveValueRoot(IntPtr cx, IJSValue jsval)
        {
            return Runtime.JS_RemoveValueRoot(cx, jsval);
        }

        public static void JS_UnlockGCThing(IntPtr cx, IntPtr dialogPtr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// ps is passed through unchanged, for example a block built by MarshalJSPropertySpecArray.
        /// </summary>
        public static void JS_DefineProperties(IntPtr cx, IntPtr obj, IntPtr ps)
        {
            Runtime.JS_DefineProperties(cx, obj, ps);
        }

        /// <summary>
        /// Only call.op is forwarded; the wrapper's info pointer is not passed to the runtime.
        /// </summary>
        public static IntPtr JS_DefineFunction(IntPtr cx, IntPtr obj, string name, JSNativeWrapper call, uint nargs, uint attrs)
        {
            return Runtime.JS_DefineFunction(cx, obj, name, call.op, nargs, attrs);
        }

        public static IntPtr JS_DefineObject(IntPtr cx, IntPtr obj, string name, IntPtr clasp, IntPtr proto, uint attrs)
        {
            return Runtime.JS_DefineObject(cx, obj, name, clasp, proto, attrs);
        }

        public static void JS_DeleteProperty2(IntPtr cx, IntPtr obj, string name, ref IntPtr rVal)
        {
            Runtime.JS_DeleteProperty2(cx, obj, name);
        }

        /// <summary>
        /// Delegates to JavaScriptCompile with the shared cached runtime.
        /// </summary>
        public static IEnumerable<string> ExtractReferencedFields(string code)
        {
            return JavaScriptCompile.ExtractReferencedFields(Runtime, code);
        }

        /// <summary>
        /// Forwards all arguments and returns the runtime's int status unchanged.
        /// </summary>
        public static int JS_DefinePropertyById(IntPtr cx, IntPtr obj, IntPtr jsid, IJSValue jsvalue, JS_PropertyOp getter, JSStrictPropertyOp setter, uint attrs)
        {
            return Runtime.JS_DefinePropertyById(cx, obj, jsid, jsvalue, getter, setter, attrs);
        }

        /// <summary>
        /// Forwards all arguments and returns the runtime's bool result.
        /// </summary>
        public static bool JS_DefineProperty(IntPtr cx, IntPtr obj, string name, IntPtr jsValue, JS_PropertyDelegate getter, JSStrictPropertyOp setter, uint attrs)
        {
            return Runtime.JS_DefineProperty(cx, obj, name, jsValue, getter, setter, attrs);
        }

        /// <summary>
        /// Reads the runtime's zero-terminated UTF-16 characters; a zero str is not short-circuited
        /// as in JS_GetStringBytes.
        /// </summary>
        public static string JS_EncodeString(IntPtr cx, IntPtr str)
        {
            IntPtr unicodePtr = Runtime.JS_GetStringCharsZ(cx, str);
            string returnValue = Marshal.PtrToStringUni(unicodePtr);
            return returnValue;
        }

        public static void JS_BeginRequest(IntPtr cx)
        {
            Runtime.JS_BeginRequest(cx);
        }

        public static void JS_EndRequest(IntPtr cx)
        {
            Runtime.JS_EndRequest(cx);
        }

        public static IntPtr JS_BindCallable(IntPtr cx, IntPtr callable, IntPtr newThis)
        {
            return Runtime.JS_BindCallable(cx, callable, newThis);
        }

        public static string FormatStackDump(IntPtr cx, IntPtr buf, bool showArgs, bool showLocals, bool showThisProps)
        {
            return Runtime.FormatStackDump(cx, buf, showArgs, showLocals, showThisProps);
        }

        public static IntPtr JS_GetFunctionObject(IntPtr fun)
        {
            return Runtime.JS_GetFunctionObject(fun);
        }

        /// <summary>
        /// Takes a raw pointer to a frame struct, so callers need an unsafe context; the pointer is
        /// passed through untouched.
        /// </summary>
        public static unsafe IntPtr JSAbstractFramePtr_MaybeFun(Mirilix.JavaScript.JSAbstractFramePtr* _this)
        {
            return Runtime.JSAbstractFramePtr_MaybeFun(_this);
        }

        public static IntPtr DescribeStack(IntPtr cx, uint maxFrames)
        {
            return Runtime.DescribeStack(cx, maxFrames);
        }


        public static void FreeStackDescription(IntPtr cx, IntPtr pStackDescriptionPtr)
        {
            Runtime.FreeStackDescription(cx, pStackDescriptionPtr);
        }

        public static bool JS_ObjectIsFunction(IntPtr cx, IntPtr obj)
        {
            return Runtime.JS_ObjectIsFunction(cx, obj);
        }

        /// <summary>
        /// Allocates a new engine string and builds a string value with vp passed to the helper. A
        /// nonzero vp is left unchanged here; only a zero vp receives the new value's AsBits.
        /// </summary>
        public static void SetStringRVal(IntPtr cx, string pResult, ref IntPtr vp)
        {
            IntPtr jsString = JS_NewUCStringCopyZ(cx, pResult);

            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.StringToJSVal(vp, jsString);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.StringToJSVal(vp, jsString);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.AsBits;
        }

        /// <summary>
        /// Builds with a zero vp and returns the value's AsBits, the same result the ref overload
        /// stores when given a zero slot.
        /// </summary>
        public static IntPtr SetStringRVal(IntPtr cx, string pResult)
        {
            IntPtr jsString = JS_NewUCStringCopyZ(cx, pResult);

            IJSValue returnValue = null;
            IntPtr vp = IntPtr.Zero;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.StringToJSVal(vp, jsString);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.StringToJSVal(vp, jsString);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            return returnValue.AsBits;
        }

        /// <summary>
        /// Same rule as SetStringRVal: a nonzero vp is not reassigned here, and a zero vp receives
        /// AsBits.
        /// </summary>
        public static void SetBoolRVal(IntPtr cx, bool pResult, ref IntPtr vp)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.BooleanToJSVal(vp, pResult);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.BooleanToJSVal(vp, pResult);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.AsBits;
        }

        /// <summary>
        /// Builds the boolean with a zero vp and returns AsBits.
        /// </summary>
        public static IntPtr SetBoolRVal(IntPtr cx, bool pResult)
        {
            IJSValue returnValue = null;
            IntPtr vp = IntPtr.Zero;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.BooleanToJSVal(vp, pResult);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.BooleanToJSVal(vp, pResult);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            return returnValue.AsBits;
        }

        /// <summary>
        /// Builds an object value with vp passed to the helper; a zero vp is replaced with AsBits
        /// and a nonzero vp is left unchanged here.
        /// </summary>
        public static void SetObjectRVal(IntPtr cx, IntPtr pObject, ref IntPtr vp)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.ObjectToJSVal(vp, pObject);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.ObjectToJSVal(vp, pObject);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.AsBits;
        }

        /// <summary>
        /// Passes IntPtr.Zero directly to the helper and returns AsBits.
        /// </summary>
        public static IntPtr SetObjectRVal(IntPtr cx, IntPtr pObject)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.ObjectToJSVal(IntPtr.Zero, pObject);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.ObjectToJSVal(IntPtr.Zero, pObject);
                    break;

                default:
                    throw new System.NotSupportedException();
            }


            return returnValue.AsBits;
        }

        /// <summary>
        /// Null value with the same zero-vp rule: only a zero vp receives AsBits.
        /// </summary>
        public static void SetNullRVal(IntPtr cx, ref IntPtr vp)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.NullToJSVal(vp);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.NullToJSVal(vp);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.AsBits;
        }

        /// <summary>
        /// Undefined value with the same zero-vp rule.
        /// </summary>
        public static void SetUndefinedRVal(IntPtr cx, ref IntPtr vp)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.UndefinedToJSVal(vp);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.UndefinedToJSVal(vp);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.AsBits;
        }

        /// <summary>
        /// Integer value with the same zero-vp rule, storing AsBits.
        /// </summary>
        public static void SetIntRVal(IntPtr cx, int pValue, ref IntPtr vp)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.Int32ToJSVal(vp, pValue);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.Int32ToJSVal(vp, pValue);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.AsBits;
        }

        /// <summary>
        /// Differs from SetIntRVal only in what a zero vp receives: the value's Ptr rather than its
        /// AsBits. JS_NewNumberValue uses this form.
        /// </summary>
        public static void SetIntRValPtr(IntPtr cx, int pValue, ref IntPtr vp)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.Int32ToJSVal(vp, pValue);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.Int32ToJSVal(vp, pValue);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.Ptr;
        }

        /// <summary>
        /// Double value with the same zero-vp rule, storing AsBits.
        /// </summary>
        public static void SetDoubleRVal(IntPtr cx, double pValue, ref IntPtr vp)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.DoubleToJSVal(vp, pValue);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.DoubleToJSVal(vp, pValue);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.AsBits;
        }

        /// <summary>
        /// Like SetDoubleRVal, but a zero vp receives Ptr instead of AsBits; JS_NewNumberValue uses
        /// this form for non-integral numbers.
        /// </summary>
        public static void SetDoubleRValPtr(IntPtr cx, double pValue, ref IntPtr vp)
        {
            IJSValue returnValue = null;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.DoubleToJSVal(vp, pValue);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.DoubleToJSVal(vp, pValue);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (vp == IntPtr.Zero)
                vp = returnValue.Ptr;
        }

        /// <summary>
        /// Starts from a zero slot, so the result is the AsBits that SetIntRVal assigns in that
        /// case.
        /// </summary>
        public static IntPtr SetIntRVal(IntPtr cx, int value)
        {
            IntPtr returnValue = IntPtr.Zero;
            SetIntRVal(cx, value, ref returnValue);
            return returnValue;
        }

        /// <summary>
        /// Builds the null value with a zero vp and returns AsBits.
        /// </summary>
        public static IntPtr SetNullRVal(IntPtr cx)
        {
            IJSValue returnValue = null;
            IntPtr vp = IntPtr.Zero;
            switch (IntPtr.Size)
            {
                case 4:
                    returnValue = JavaScriptRuntime32.ConvertTo.NullToJSVal(vp);
                    break;

                case 8:
                    returnValue = JavaScriptRuntime64.ConvertTo.NullToJSVal(vp);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            return returnValue.AsBits;
        }

        /// <summary>
        /// Recomputed on each read with Marshal.SizeOf of the JSValue struct for the current
        /// pointer size; MarshalJSValArray and ReadJSIdAsString size their buffers with it.
        /// </summary>
        public static int JSValueSize
        {
            get
            {
                int returnValue = 0;
                switch (IntPtr.Size)
                {
                    case 4:
                        returnValue = Marshal.SizeOf(typeof(JavaScriptRuntime32.JSValue));
                        break;
                    case 8:
                        returnValue = Marshal.SizeOf(typeof(JavaScriptRuntime64.JSValue));
                        break;

                    default:
                        throw new System.NotSupportedException();
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Turns each delegate into a native function pointer and packs the pointers into a
        /// JSClass. A null delegate becomes IntPtr.Zero. GetFunctionPointerForDelegate does not
        /// keep a delegate alive, so the caller must hold references to every delegate for as long
        /// as native code can call through the class.
        /// </summary>
        public static JSClass CreateJSClass(string name, 
            uint flags, 
            JS_PropertyOp paddProperty, 
            JS_DeletePropertyDelegate pdelProperty, 
            JS_PropertyOp pgetProperty, 
            JSStrictPropertyOp psetProperty, 
            JS_EnumerateDelegate penumerate, 
            JS_ResolveDelegate presolve, 
            JS_NewResolveDelegate pnewresolve, 
            JS_ConvertDelegate pconvert, 
            JS_FinalizeDelegate pfinalize)
        {
            IntPtr paddPropertyRef = paddProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(paddProperty);
            IntPtr pdelPropertyRef = pdelProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pdelProperty);
            IntPtr pgetPropertyRef = pgetProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pgetProperty);
            IntPtr psetPropertyRef = psetProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(psetProperty);

            IntPtr penumerateRef = penumerate == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(penumerate);
            // presolve and pnewresolve share the single resolve slot: when both are given,
            // presolve wins and pnewresolve is ignored; when neither is given the slot is zero.
            // Nothing here adds JSCLASS_NEW_RESOLVE to flags, so any such flag must already be in
            // the caller's flags.
            IntPtr presolveOrpNewResolveRef = IntPtr.Zero;
            if (presolve != null)
            {
                presolveOrpNewResolveRef = Marshal.GetFunctionPointerForDelegate(presolve);
            }
            else if (pnewresolve != null)
            {
                presolveOrpNewResolveRef = Marshal.GetFunctionPointerForDelegate(pnewresolve);
            }
            IntPtr pconvertRef = pconvert == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pconvert);
            IntPtr pfinalizeRef = pfinalize == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pfinalize);

            // The constructor zeroes the optional hooks and allocates reserveSlots, so the
            // returned struct is ready to marshal.
            JSClass jsClass = new JSClass(name, flags, paddPropertyRef, pdelPropertyRef, pgetPropertyRef,
                psetPropertyRef, penumerateRef, presolveOrpNewResolveRef, pconvertRef, pfinalizeRef);
            return jsClass;
            
        }
        #endregion Helper Extensions
        #endregion
    }
}
