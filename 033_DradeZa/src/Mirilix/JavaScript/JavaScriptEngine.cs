/*
 * Exposes a native JavaScript library to managed code through one class that holds P/Invoke
 * declarations for the library's exports, constants for value tags and class, property and
 * function flags, and C# versions of the helpers that pack a type tag into the low bits of a
 * pointer-sized value. A lazily created singleton owns the runtime handle returned by JS_Init, and
 * CreateContext passes that instance to JavaScriptContext together with a Document. Class
 * descriptors and property and function specs are built as managed structs whose delegates become
 * native function pointers. The Marshal helpers copy spec arrays into unmanaged memory for IntPtr
 * parameters such as those of JS_InitClass, and the stub getters fetch native callback addresses
 * by export name so they can be stored in class descriptors.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Mirilix.Utilities.Interop;
using DradeZa;

namespace Mirilix.JavaScript
{
    /// <summary>
    /// The class has no public constructor, so GetInstance is the only code that creates an
    /// instance; the runtime handle is the only instance field, and every other member is static.
    /// </summary>
    public class JavaScriptEngine
    {
        /// <summary>
        /// Type tags occupy the low three bits of a jsval. Object (0), double (2), string (4) and
        /// boolean (6) are even, so an odd value can only be an integer: JSVAL_IS_INT tests just
        /// the low bit, while the other JSVAL_IS_ predicates compare the full three-bit tag from
        /// JSVAL_TAG.
        /// </summary>
        public const UInt32 JSVAL_OBJECT = 0x0;
        public const UInt32 JSVAL_INT = 0x1;
        public const UInt32 JSVAL_DOUBLE = 0x2;
        public const UInt32 JSVAL_STRING = 0x4;
        public const UInt32 JSVAL_BOOLEAN = 0x6;
        /// <summary>
        /// Bit 0 of a class's flags word, the value stored in JSClassPrivate.flags; it can be ORed
        /// with the JSCLASS_NEW_ bits declared below.
        /// </summary>
        public const Int32 JSCLASS_HAS_PRIVATE = (1 << 0);

        /// <summary>
        /// Stays null until the first GetInstance call. If the constructor throws, the assignment
        /// never happens, so the field stays null and the next call tries to initialize again.
        /// </summary>
        private static JavaScriptEngine s_JavaScriptEngine = null;
        /// <summary>
        /// Runtime handle returned by JS_Init in Initialize; zero means initialization failed or
        /// the finalizer has already called JS_Finish. Other classes in the assembly read it
        /// through m_JSApiHandle.
        /// </summary>
        private IntPtr m_pJavaScriptEngine;

        /// <summary>
        /// These literals equal what the conversion helpers produce: INT_TO_JSVAL(0) = (0 &lt;&lt;
        /// 1) | 1 = 1, INT_TO_JSVAL(1) = (1 &lt;&lt; 1) | 1 = 3, BOOLEAN_TO_JSVAL(false) = (0
        /// &lt;&lt; 3) | 6 = 6 and BOOLEAN_TO_JSVAL(true) = (1 &lt;&lt; 3) | 6 = 14 = 0xe.
        /// Comparing a value with one of them therefore gives the same answer as converting it
        /// first.
        /// </summary>
        public const uint JSVAL_ZERO = 0x1;
        public const uint JSVAL_ONE = 0x3;
        public const uint JSVAL_FALSE = 0x6;
        public const uint JSVAL_TRUE = 0xe;
        /// <summary>
        /// Null is the all-zero word. Its tag is 0, so JSVAL_IS_OBJECT reports true for it, which
        /// is why JSVAL_IS_PRIMITIVE checks JSVAL_IS_NULL separately.
        /// </summary>
        public static readonly IntPtr JSVAL_NULL = IntPtr.Zero;
        /// <summary>
        /// The low bit of this value is set, so JSVAL_IS_INT returns true for it and JSVAL_TO_INT
        /// gives -2147483647 &gt;&gt; 1 = -1073741824. Test JSVAL_IS_VOID before treating a value
        /// as an integer.
        /// </summary>
        public static readonly IntPtr JSVAL_VOID = new IntPtr(-2147483647);

        /// <summary>
        /// The number of low bits reserved for the type tag; every helper that masks, sets or
        /// clears a tag depends on it through JSVAL_TAGMASK.
        /// </summary>
        public const int JSVAL_TAGBITS = 3;
        /// <summary>
        /// Computed when the type is initialized as JS_BITMASK(3) = (1 &lt;&lt; 3) - 1 = 7 (binary
        /// 111). The field is static but not readonly, so assigning to it changes the result of
        /// every tag helper.
        /// </summary>
        public static uint JSVAL_TAGMASK = JS_BITMASK(JSVAL_TAGBITS);
        public static uint gStackChunkSize = 8192;

        /// <summary>
        /// The two JSCLASS_ values are class-flag bits 1 and 2, beside JSCLASS_HAS_PRIVATE at bit
        /// 0. The JSRESOLVE_ values are a separate bit set whose numbers overlap the class flags
        /// (JSRESOLVE_ASSIGNING and JSCLASS_NEW_ENUMERATE are both 2), so the two sets must not be
        /// mixed in one word.
        /// </summary>
        public const UInt32 JSCLASS_NEW_ENUMERATE = (2);   /* has JSNewEnumerateOp hook */
        public const UInt32 JSCLASS_NEW_RESOLVE = (4);   /* has JSNewResolveOp hook */
        public const UInt32 JSRESOLVE_QUALIFIED = 0x01;   /* resolve a qualified property */
        public const UInt32 JSRESOLVE_ASSIGNING = 0x02;   /* resolve on the left of assignment */ 
        public const UInt32 JSRESOLVE_DETECTING = 0x04;      /* 'if (o.p)...' or '(o.p) ?...:...' */ 
        public const UInt32 JSRESOLVE_DECLARING = 0x08;   /* var, const, or function prolog op */
        public const UInt32 JSRESOLVE_CLASSNAME = 0x10;   /* class name used when constructing */

        /// <summary>
        /// Each JSPROP_ value is a single bit and they combine with OR. Any combination stays
        /// within a byte, which JSPropertySpec.flags requires; for example ENUMERATE | READONLY |
        /// PERMANENT = 0x07. JSPROP_INDEX is declared as a byte so it can be placed in that field
        /// directly.
        /// </summary>
        public const Int32 JSPROP_ENUMERATE = 0x01;    /* property is visible to for/in loop */
        public const Int32 JSPROP_READONLY = 0x02;    /* not settable: assignment is no-op */
        public const Int32 JSPROP_PERMANENT = 0x04;    /* property cannot be deleted */
        public const Int32 JSPROP_EXPORTED = 0x08;    /* property is exported from an object */
        /// <summary>
        /// The property getter and setter bits have the same values, 0x10 and 0x20, as JSFUN_GETTER
        /// and JSFUN_SETTER below.
        /// </summary>
        public const Int32 JSPROP_GETTER = 0x10;        /* property holds getter function */
        public const Int32 JSPROP_SETTER = 0x20;        /* property holds setter function */
        public const Int32 JSPROP_SHARED = 0x40;        /* don't allocate a value slot for this
                                           property; don't copy the property on set of
                                           the same-named property in an object that
                                           delegates to a prototype containing this
                                           property */
        public const byte JSPROP_INDEX = 0x80;        /* name is actually (int) index */


        /// <summary>
        /// Function flag bits passed as the flags argument of JS_NewFunction or stored in
        /// JSFunctionSpec.flags; all of them fit the byte that field provides.
        /// </summary>
        public const Int32 JSFUN_LAMBDA = (0x08);   /* expressed, not declared, as lambda */

        public const Int32 JSFUN_GETTER = (0x10);   /* | these two bits are old and obsolete, but | */
        public const Int32 JSFUN_SETTER = (0x20);   /* | preserved here to minimize mozilla/RC churn | */
        public const Int32 JSFUN_BOUND_METHOD = (0x40);   /* bind this to fun->object's parent */

        public const Int32 JSFUN_HEAVYWEIGHT = 0x80;   /* activation requires a Call object */

        /// <summary>
        /// 0x08 | 0x10 | 0x20 | 0x40 | 0x80 = 0xf8, so the mask covers exactly the five JSFUN_ bits
        /// declared here and leaves bits 0 to 2 clear.
        /// </summary>
        public const Int32 JSFUN_FLAGS_MASK = 0xf8;   /* overlay JSFUN_* attributes --
                                         bits 6-7 are used for the
                                         arity of lambdas */


        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 JS_Now();
        /// <summary>
        /// Every import names the same library file and uses Cdecl. Declarations without a CharSet
        /// marshal their string parameters as ANSI, which is the DllImport default, while the UC
        /// declarations set CharSet.Unicode and pass UTF-16.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetNaNValue(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetNegativeInfinityValue(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetPositiveInfinityValue(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetEmptyStringValue(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_PUBLIC_API();
        /// <summary>
        /// These four declarations bind one export with no trailing argument or with one trailing
        /// string, pointer or int, which is how a variable argument list is expressed here; Cdecl
        /// lets the caller remove the extra arguments from the stack. The mark written through
        /// markp is the value JS_PopArguments takes back.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_PushArguments(IntPtr cx, ref IntPtr markp, string format);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_PushArguments(IntPtr cx, ref IntPtr markp, string format, string pVal);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_PushArguments(IntPtr cx, ref IntPtr markp, string format, IntPtr pVal);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_PushArguments(IntPtr cx, ref IntPtr markp, string format, int pVal);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_PushArgumentsVA(IntPtr cx, ref IntPtr markp, string format, string ap);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_PopArguments(IntPtr cx, IntPtr mark);
        /// <summary>
        /// The formatter delegate becomes a native function pointer only for the duration of the
        /// call. The caller must keep the delegate referenced for as long as the library may invoke
        /// it, or the garbage collector can reclaim it. The same rule applies to every delegate
        /// passed to an import here.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_AddArgumentFormatter(IntPtr cx, string format, JSArgumentFormatter formatter);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_RemoveArgumentFormatter(IntPtr cx, string format);
        /// <summary>
        /// Two output styles appear in these conversion imports: a ref parameter lets the marshaler
        /// pass the address of a managed local, while a plain IntPtr output such as vp, ip or bp
        /// needs memory the caller has allocated and reads back itself.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ConvertValue(IntPtr cx, IntPtr v, JSType type, IntPtr vp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ValueToObject(IntPtr cx, IntPtr v, ref IntPtr objp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_ValueToFunction(IntPtr cx, IntPtr v);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_ValueToConstructor(IntPtr cx, IntPtr v);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_ValueToString(IntPtr cx, IntPtr v);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ValueToNumber(IntPtr cx, IntPtr v, ref double dp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ValueToECMAInt32(IntPtr cx, IntPtr v, IntPtr ip);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ValueToECMAUint32(IntPtr cx, IntPtr v, IntPtr ip);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ValueToInt32(IntPtr cx, IntPtr v, IntPtr ip);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ValueToUint16(IntPtr cx, IntPtr v, IntPtr ip);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ValueToBoolean(IntPtr cx, IntPtr v, IntPtr bp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSType JS_TypeOfValue(IntPtr cx, IntPtr v);
        /// <summary>
        /// Initialize calls JS_Init with a 64 MB limit and the finalizer calls JS_Finish on that
        /// same handle; the IntPtr returned here is the rt argument that the runtime-level imports
        /// expect.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_Init(UInt32 maxbytes);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_Finish(IntPtr rt);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ShutDown();
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetRuntimePrivate(IntPtr rt);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_SetRuntimePrivate(IntPtr rt, IntPtr data);
        /// <summary>
        /// JS_BeginRequest and JS_EndRequest take the same context and are called as a pair. The
        /// int returned by JS_SuspendRequest is the saveDepth value that JS_ResumeRequest takes
        /// back.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_BeginRequest(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_EndRequest(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_YieldRequest(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_SuspendRequest(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ResumeRequest(IntPtr cx, int saveDepth);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_Lock(IntPtr rt);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_Unlock(IntPtr rt);
        /// <summary>
        /// The rt argument is a runtime handle such as m_JSApiHandle; each context created here is
        /// released with one of the three JS_DestroyContext variants below.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewContext(IntPtr rt, UInt32 stackChunkSize);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_DestroyContext(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_DestroyContextNoGC(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_DestroyContextMaybeGC(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetContextPrivate(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_SetContextPrivate(IntPtr cx, IntPtr data);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetRuntime(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_ContextIterator(IntPtr rt, IntPtr iterp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSVersion JS_GetVersion(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSVersion JS_SetVersion(IntPtr cx, JSVersion version);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSVersion JS_StringToVersion(string str);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 JS_GetOptions(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 JS_SetOptions(IntPtr cx, UInt32 options);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 JS_ToggleOptions(IntPtr cx, UInt32 options);
        /// <summary>
        /// The global object set on a context is the obj argument usually passed to
        /// JS_InitStandardClasses and to the compile and evaluate calls.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetGlobalObject(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_SetGlobalObject(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_InitStandardClasses(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ResolveStandardClass(IntPtr cx, IntPtr obj, Int32 id, IntPtr resolved);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_EnumerateStandardClasses(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetScopeChain(IntPtr cx);
        /* Memory allocation. */
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_malloc(IntPtr cx, UInt32 nbytes);
        /// <summary>
        /// Memory from JS_malloc and JS_realloc is released with JS_free on a context, the same
        /// call JS_strdup uses to release its native copy.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_realloc(IntPtr cx, IntPtr p, UInt32 nbytes);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_free(IntPtr cx, IntPtr p);
        /// <summary>
        /// Bound privately under a different managed name, with an explicit EntryPoint, so that the
        /// public name JS_strdup can belong to the managed wrapper below.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "JS_strdup")]
        private static extern IntPtr JS_strdupNative(IntPtr cx, string s);
        /// <summary>
        /// Has the library duplicate s, reads the copy back as an ANSI string and frees it with
        /// JS_free on the same context. Reading must happen before freeing, because the pointer is
        /// invalid afterwards. If the native call returns zero, Marshal.PtrToStringAnsi yields null
        /// and nothing is freed, so the method returns null.
        /// </summary>
        public static string JS_strdup(IntPtr cx, string s)
        {
            IntPtr p = JS_strdupNative(cx, s);
            string result = Marshal.PtrToStringAnsi(p);
            if (p != IntPtr.Zero)
                JS_free(cx, p);
            return result;
        }

        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewDouble(IntPtr cx, double d);
        /// <summary>
        /// JS_NewDoubleValue and JS_NewNumberValue report success with their bool result and write
        /// the new jsval into the caller's ref local; ignore that local when they return false.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_NewDoubleValue(IntPtr cx, double d, ref IntPtr rval);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_NewNumberValue(IntPtr cx, double d, ref IntPtr rval);
        /// <summary>
        /// JS_AddRoot and the Named variants register the location rp; JS_RemoveRoot and
        /// JS_RemoveRootRT take the same rp. The Named forms also attach a label string, which
        /// JS_DumpNamedRoots can list for a runtime.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_AddRoot(IntPtr cx, IntPtr rp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_AddNamedRootRT(IntPtr rt, IntPtr rp, string name);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_RemoveRoot(IntPtr cx, IntPtr rp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_RemoveRootRT(IntPtr rt, IntPtr rp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_AddNamedRoot(IntPtr cx, IntPtr rp, string name);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ClearNewbornRoots(IntPtr cx);
        /// <summary>
        /// JS_EnterLocalRootScope and JS_LeaveLocalRootScope are used as a pair on one context, and
        /// JS_ForgetLocalRoot takes a thing inside that scope.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_EnterLocalRootScope(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_LeaveLocalRootScope(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ForgetLocalRoot(IntPtr cx, IntPtr thing);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_DumpNamedRoots(IntPtr rt);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 JS_MapGCRoots(IntPtr rt, JSGCRootMapFun map, IntPtr data);
        /// <summary>
        /// Each lock call on a thing is paired with the unlock call of the same form: context-based
        /// with context-based, runtime-based with runtime-based.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_LockGCThing(IntPtr cx, IntPtr thing);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_LockGCThingRT(IntPtr rt, IntPtr thing);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_UnlockGCThing(IntPtr cx, IntPtr thing);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_UnlockGCThingRT(IntPtr rt, IntPtr thing);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_MarkGCThing(IntPtr cx, IntPtr thing, string name, IntPtr arg);
        /// <summary>
        /// JS_GC runs a collection on the context's runtime directly, while JS_MaybeGC leaves the
        /// decision to the library.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_GC(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_MaybeGC(IntPtr cx);
        /// <summary>
        /// The callback setters return a delegate of the callback's type. Whatever delegate is
        /// installed must stay referenced on the managed side for as long as it is installed.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSGCCallback JS_SetGCCallback(IntPtr cx, JSGCCallback cb);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSGCCallback JS_SetGCCallbackRT(IntPtr rt, JSGCCallback cb);

        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_IsAboutToBeFinalized(IntPtr cx, IntPtr thing);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_AddExternalStringFinalizer(JSStringFinalizeOp finalizer);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_RemoveExternalStringFinalizer(JSStringFinalizeOp finalizer);
        /// <summary>
        /// The type argument is an int that JS_GetExternalStringGCType reads back for a string;
        /// finalizers for external strings are added and removed with the two imports above.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewExternalString(IntPtr cx, IntPtr chars, UInt32 length, int type);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_GetExternalStringGCType(IntPtr rt, IntPtr str);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_SetThreadStackLimit(IntPtr cx, UInt32 limitAddr);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_DestroyIdArray(IntPtr cx, IntPtr ida);
        /// <summary>
        /// Both conversions write their result into a ref local and return false when the
        /// conversion fails.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ValueToId(IntPtr cx, IntPtr v, ref IntPtr idp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_IdToValue(IntPtr cx, IntPtr id, ref IntPtr vp);

        /// <summary>
        /// The five stubs are imported as callable methods here; the JS_Get*Stub methods further
        /// down fetch the same exports as raw addresses for storing in JSClassPrivate.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_PropertyStub(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_EnumerateStub(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ResolveStub(IntPtr cx, IntPtr obj, IntPtr id);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ConvertStub(IntPtr cx, IntPtr obj, JSType type, IntPtr vp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_FinalizeStub(IntPtr cx, IntPtr obj);
        /// <summary>
        /// The clasp argument is a pointer to an unmanaged copy of a JSClassPrivate. The ps and fs
        /// arguments take blocks such as those returned by MarshalJSPropertySpecArray and
        /// MarshalJSFunctionSpecArray, and the constructor delegate must stay referenced while the
        /// class is in use.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_InitClass(IntPtr cx, IntPtr obj, IntPtr parent_proto, IntPtr clasp, JSNative constructor, UInt32 nargs, IntPtr ps, IntPtr fs, IntPtr static_ps, IntPtr static_fs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetClass(IntPtr cx, IntPtr obj);
        /// <summary>
        /// This overload and the one above bind the same export name; they differ only in whether a
        /// context is passed.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetClass(IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_InstanceOf(IntPtr cx, IntPtr obj, IntPtr clasp, IntPtr argv);
        /// <summary>
        /// The private pointer set with JS_SetPrivate is read back with JS_GetPrivate, or with
        /// JS_GetInstancePrivate, which also checks the class against clasp.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetPrivate(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SetPrivate(IntPtr cx, IntPtr obj, IntPtr data);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetInstancePrivate(IntPtr cx, IntPtr obj, IntPtr clasp, IntPtr argv);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetPrototype(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SetPrototype(IntPtr cx, IntPtr obj, IntPtr proto);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetParent(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SetParent(IntPtr cx, IntPtr obj, IntPtr parent);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetConstructor(IntPtr cx, IntPtr proto);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_GetObjectId(IntPtr cx, IntPtr obj, IntPtr idp);
        /// <summary>
        /// JS_NewObject, JS_ConstructObject and JS_DefineObject take the class as a pointer to an
        /// unmanaged JSClassPrivate, not as a JSClass instance.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewObject(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SealObject(IntPtr cx, IntPtr obj, bool deep);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_ConstructObject(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_ConstructObjectWithArguments(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent, UInt32 argc, IntPtr argv);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_DefineObject(IntPtr cx, IntPtr obj, string name, IntPtr clasp, IntPtr proto, UInt32 attrs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DefineConstDoubles(IntPtr cx, IntPtr obj, IntPtr cds);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DefineProperties(IntPtr cx, IntPtr obj, IntPtr ps);
        /// <summary>
        /// Getter and setter are typed as JS_PropertyDelegate here, while
        /// JS_DefinePropertyWithTinyId below takes JSPropertyOp. The two delegate types have
        /// identical signatures but are not interchangeable in C#, so callers construct whichever
        /// type each import declares.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DefineProperty(IntPtr cx, IntPtr obj, string name, IntPtr value, JS_PropertyDelegate getter, JS_PropertyDelegate setter, UInt32 attrs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DefinePropertyWithTinyId(IntPtr cx, IntPtr obj, string name, sbyte tinyid, IntPtr value, JSPropertyOp getter, JSPropertyOp setter, UInt32 attrs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_AliasProperty(IntPtr cx, IntPtr obj, string name, string alias);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_GetPropertyAttributes(IntPtr cx, IntPtr obj, string name, IntPtr attrsp, IntPtr foundp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SetPropertyAttributes(IntPtr cx, IntPtr obj, string name, UInt32 attrs, IntPtr foundp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_HasProperty(IntPtr cx, IntPtr obj, string name, ref int foundp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_LookupProperty(IntPtr cx, IntPtr obj, string name, ref IntPtr value);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_LookupPropertyWithFlags(IntPtr cx, IntPtr obj, string name, UInt32 flags, IntPtr vp);
        /// <summary>
        /// Get and set both pass the value through a ref local: the getter fills it, and the setter
        /// reads it and may receive an updated value.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_GetProperty(IntPtr cx, IntPtr obj, string name, ref IntPtr value);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SetProperty(IntPtr cx, IntPtr obj, string name, ref IntPtr value);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DeleteProperty(IntPtr cx, IntPtr obj, string name);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DeleteProperty2(IntPtr cx, IntPtr obj, string name, ref IntPtr rval);
        /// <summary>
        /// The UC imports send name as UTF-16, and namelen counts UTF-16 code units, the same as
        /// name.Length.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_DefineUCProperty(IntPtr cx, IntPtr obj, string name, UInt32 namelen, IntPtr value, JS_PropertyDelegate getter, JS_PropertyDelegate setter, UInt32 attrs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_GetUCPropertyAttributes(IntPtr cx, IntPtr obj, string name, UInt32 namelen, IntPtr attrsp, IntPtr foundp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_SetUCPropertyAttributes(IntPtr cx, IntPtr obj, string name, UInt32 namelen, UInt32 attrs, IntPtr foundp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_DefineUCPropertyWithTinyId(IntPtr cx, IntPtr obj, string name, UInt32 namelen, sbyte tinyid, IntPtr value, JSPropertyOp getter, JSPropertyOp setter, UInt32 attrs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_HasUCProperty(IntPtr cx, IntPtr obj, string name, UInt32 namelen, IntPtr vp);

        /// <summary>
        /// The private extern and the public wrapper below share one name. C# overload resolution
        /// picks the extern for the five-argument call and the wrapper for the four-argument one,
        /// so the wrapper's call reaches the native export rather than itself.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "JS_LookupUCProperty")]
        private static extern bool JS_LookupUCProperty(IntPtr cx, IntPtr obj, string name, UInt32 namelen, ref IntPtr vp);

        /// <summary>
        /// Supplies namelen from name.Length: "width" gives 5, and a character outside the Basic
        /// Multilingual Plane counts as 2. A null name throws NullReferenceException before the
        /// native call.
        /// </summary>
        public static bool JS_LookupUCProperty (IntPtr cx, IntPtr obj, string name, ref IntPtr value)
        {
            return JS_LookupUCProperty(cx, obj, name, (UInt32)(name.Length), ref value);
        }

        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_GetUCProperty(IntPtr cx, IntPtr obj, string name, UInt32 namelen, IntPtr vp);

        /// <summary>
        /// Bound privately with an explicit EntryPoint in the same way as JS_LookupUCProperty, so
        /// the four-argument public wrapper below can share the name.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "JS_SetUCProperty")]
        private static extern bool JS_SetUCProperty(IntPtr cx, IntPtr obj, string name, UInt32 namelen, ref IntPtr vp);

       /// <summary>
       /// Like JS_LookupUCProperty, it passes name.Length as the UTF-16 length and forwards value
       /// by ref, so the caller's local can be updated by the native call.
       /// </summary>
       public static bool JS_SetUCProperty(IntPtr cx, IntPtr obj, string name, ref IntPtr value)
        {
            return JS_SetUCProperty(cx, obj, name, (UInt32)(name.Length), ref value);
        }

        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_DeleteUCProperty2(IntPtr cx, IntPtr obj, string name, UInt32 namelen, IntPtr rval);
        /// <summary>
        /// vector points to length jsvals that the array is built from.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewArrayObject(IntPtr cx, int length, IntPtr vector);
        /// <summary>
        /// Uses Cdecl like the other imports. The entry point uses the lower-case js_ export.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "js_NewDateObjectMsec")]
        public static extern IntPtr JS_NewDateObjectMsec(IntPtr cx, double pDate);
        /// <summary>
        /// Same as above: Cdecl calling convention and the lower-case js_ export. Returns
        /// milliseconds since the epoch as a double.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "js_DateGetMsecSinceEpoch")]
        public static extern double JS_DateGetMsecSinceEpoch(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_IsArrayObject(IntPtr cx, IntPtr obj);
        /// <summary>
        /// The length is written into a managed UInt32 through ref; compare the result with
        /// JS_HasArrayLength, which returns its length through a caller-supplied pointer instead.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_GetArrayLength(IntPtr cx, IntPtr obj, ref UInt32 lengthp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SetArrayLength(IntPtr cx, IntPtr obj, UInt32 length);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_HasArrayLength(IntPtr cx, IntPtr obj, IntPtr lengthp);
        /// <summary>
        /// Element accessors address properties by integer index instead of by name; JS_GetElement
        /// and JS_SetElement pass the value through a ref local, the others through raw pointers.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DefineElement(IntPtr cx, IntPtr obj, int index, IntPtr value, JSPropertyOp getter, JSPropertyOp setter, UInt32 attrs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_AliasElement(IntPtr cx, IntPtr obj, string name, int alias);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_HasElement(IntPtr cx, IntPtr obj, int index, IntPtr foundp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_LookupElement(IntPtr cx, IntPtr obj, int index, IntPtr vp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_GetElement(IntPtr cx, IntPtr obj, int index, ref IntPtr value);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SetElement(IntPtr cx, IntPtr obj, int index, ref IntPtr vp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DeleteElement(IntPtr cx, IntPtr obj, int index);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DeleteElement2(IntPtr cx, IntPtr obj, int index, IntPtr rval);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ClearScope(IntPtr cx, IntPtr obj);
        /// <summary>
        /// Returns a pointer to an id array; JS_DestroyIdArray is the import that takes such an
        /// array.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_Enumerate(IntPtr cx, IntPtr obj);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_CheckAccess(IntPtr cx, IntPtr obj, int id, JSAccessMode mode, IntPtr vp, IntPtr attrsp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSCheckAccessOp JS_SetCheckObjectAccessCallback(IntPtr rt, JSCheckAccessOp acb);
        /// <summary>
        /// Reserved slots are addressed by a zero-based UInt32 index; the getter writes through the
        /// caller's pointer vp, while the setter takes the value v directly.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_GetReservedSlot(IntPtr cx, IntPtr obj, UInt32 index, IntPtr vp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_SetReservedSlot(IntPtr cx, IntPtr obj, UInt32 index, IntPtr v);
        /// <summary>
        /// Hold and Drop take the same principals pointer and return an int.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_HoldPrincipals(IntPtr cx, IntPtr principals);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_DropPrincipals(IntPtr cx, IntPtr principals);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSPrincipalsTranscoder JS_SetPrincipalsTranscoder(IntPtr rt, JSPrincipalsTranscoder px);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSObjectPrincipalsFinder JS_SetObjectPrincipalsFinder(IntPtr cx, JSObjectPrincipalsFinder fop);
        /// <summary>
        /// The native delegate becomes the function's body; it must stay referenced for as long as
        /// the function object can be called.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewFunction(IntPtr cx, JSNative native, UInt32 nargs, UInt32 flags, IntPtr parent, string name);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_CloneFunctionObject(IntPtr cx, IntPtr funobj, IntPtr parent);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetFunctionObject(IntPtr fun);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetFunctionId(IntPtr fun);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 JS_GetFunctionFlags(IntPtr fun);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ObjectIsFunction(IntPtr cx, IntPtr obj);
        /// <summary>
        /// fs is an unmanaged block of JSFunctionSpec entries such as MarshalJSFunctionSpecArray
        /// returns.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_DefineFunctions(IntPtr cx, IntPtr obj, IntPtr fs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_DefineFunction(IntPtr cx, IntPtr obj, string name, JSNative call, UInt32 nargs, UInt32 attrs);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_DefineUCFunction(IntPtr cx, IntPtr obj, string name, UInt32 namelen, JSNative call, UInt32 nargs, UInt32 attrs);
        /// <summary>
        /// The ANSI compile calls take the source as a string and its length, while the UC calls
        /// take a pointer to UTF-16 characters with length counted in characters. filename and
        /// lineno label the compiled code.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_CompileScript(IntPtr cx, IntPtr obj, string bytes, UInt32 length, string filename, UInt32 lineno);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_CompileScriptForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals, string bytes, UInt32 length, string filename, UInt32 lineno);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_CompileUCScript(IntPtr cx, IntPtr obj, IntPtr chars, UInt32 length, string filename, UInt32 lineno);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_CompileUCScriptForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals, IntPtr chars, UInt32 length, string filename, UInt32 lineno);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_BufferIsCompilableUnit(IntPtr cx, IntPtr obj, string bytes, UInt32 length);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_CompileFile(IntPtr cx, IntPtr obj, string filename);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_CompileFileHandle(IntPtr cx, IntPtr obj, string filename, IntPtr file);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_CompileFileHandleForPrincipals(IntPtr cx, IntPtr obj, string filename, IntPtr file, IntPtr principals);
        /// <summary>
        /// JS_NewScriptObject wraps a compiled script in an object, and JS_GetScriptObject reads
        /// such an object back from a script. JS_DestroyScript takes the script pointer returned by
        /// a compile call.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewScriptObject(IntPtr cx, IntPtr script);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetScriptObject(IntPtr script);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_DestroyScript(IntPtr cx, IntPtr script);
        /// <summary>
        /// argnames is marshaled as an array of ANSI string pointers, and nargs gives its count, so
        /// nargs is expected to equal argnames.Length.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_CompileFunction(IntPtr cx, IntPtr obj, string name, UInt32 nargs, string[] argnames, string bytes, UInt32 length, string filename, UInt32 lineno);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_CompileFunctionForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals, string name, UInt32 nargs, string[] argnames, string bytes, UInt32 length, string filename, UInt32 lineno);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_CompileUCFunction(IntPtr cx, IntPtr obj, string name, UInt32 nargs, string[] argnames, IntPtr chars, UInt32 length, string filename, UInt32 lineno);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_CompileUCFunctionForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals, string name, UInt32 nargs, string[] argnames, IntPtr chars, UInt32 length, string filename, UInt32 lineno);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_DecompileScript(IntPtr cx, IntPtr script, string name, UInt32 indent);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_DecompileFunction(IntPtr cx, IntPtr fun, UInt32 indent);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_DecompileFunctionBody(IntPtr cx, IntPtr fun, UInt32 indent);
        /// <summary>
        /// JS_ExecuteScript writes its result through a raw pointer the caller provides, whereas
        /// JS_EvaluateScript and JS_EvaluateScriptForPrincipals write into a ref local.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ExecuteScript(IntPtr cx, IntPtr obj, IntPtr script, IntPtr rval);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ExecuteScriptPart(IntPtr cx, IntPtr obj, IntPtr script, JSExecPart part, IntPtr rval);
        /// <summary>
        /// Compiles and runs source text in one call, with obj as the scope; the bool reports
        /// success and rval receives the completion value.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_EvaluateScript(IntPtr cx, IntPtr obj, string bytes, UInt32 length, string filename, UInt32 lineno, ref IntPtr rval);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_EvaluateScriptForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals, string bytes, UInt32 length, string filename, UInt32 lineno, ref IntPtr rval);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_EvaluateUCScript(IntPtr cx, IntPtr obj, string bytes, UInt32 length, string filename, UInt32 lineno, IntPtr rval);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool JS_EvaluateUCScriptForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals, IntPtr chars, UInt32 length, string filename, UInt32 lineno, IntPtr rval);
        /// <summary>
        /// argv points to argc consecutive jsvals. The three forms identify the function by
        /// pointer, by property name on obj, or by a function value.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_CallFunction(IntPtr cx, IntPtr obj, IntPtr fun, UInt32 argc, IntPtr argv, IntPtr rval);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_CallFunctionName(IntPtr cx, IntPtr obj, string name, UInt32 argc, IntPtr argv, ref IntPtr rval);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_CallFunctionValue(IntPtr cx, IntPtr obj, IntPtr fval, UInt32 argc, IntPtr argv, ref IntPtr rval);
        /// <summary>
        /// The branch callback delegate stays in use after the call returns, so the caller must
        /// keep it referenced.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSBranchCallback JS_SetBranchCallback(IntPtr cx, JSBranchCallback cb);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_IsRunning(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_IsConstructing(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_SetCallReturnValue2(IntPtr cx, IntPtr v);
        /// <summary>
        /// NewString takes a string together with a length. The CopyN forms copy exactly n
        /// characters, the CopyZ forms copy up to the terminating NUL, and the Intern forms return
        /// a string shared for equal contents.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewString(IntPtr cx, string bytes, UInt32 length);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewStringCopyN(IntPtr cx, string s, UInt32 n);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewStringCopyZ(IntPtr cx, string s);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_InternString(IntPtr cx, string s);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewUCString(IntPtr cx, IntPtr chars, UInt32 length);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_NewUCStringCopyN(IntPtr cx, string s, UInt32 n);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_NewUCStringCopyZ(IntPtr cx, string s);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_InternUCStringN(IntPtr cx, string s, UInt32 length);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_InternUCString(IntPtr cx, string s);
        /// <summary>
        /// JS_GetStringChars returns a pointer to the string's UTF-16 characters; JS_GetStringBytes
        /// below reads through it.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetStringChars(IntPtr str);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 JS_GetStringLength(IntPtr str);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_CompareStrings(IntPtr str1, IntPtr str2);
        /// <summary>
        /// JS_NewDependentString takes start and length, which select the substring of str;
        /// JS_ConcatStrings returns a new string made from left followed by right.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewGrowableString(IntPtr cx, IntPtr chars, UInt32 length);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewDependentString(IntPtr cx, IntPtr str, UInt32 start, UInt32 length);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_ConcatStrings(IntPtr cx, IntPtr left, IntPtr right);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_MakeStringImmutable(IntPtr cx, IntPtr str);
        /// <summary>
        /// The format text is passed unchanged as an ANSI string, with no further arguments.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ReportError(IntPtr cx, string format);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ReportErrorNumber(IntPtr cx, JSErrorCallback errorCallback, IntPtr userRef, UInt32 errorNumber);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ReportErrorNumberUC(IntPtr cx, JSErrorCallback errorCallback, IntPtr userRef, UInt32 errorNumber);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ReportWarning(IntPtr cx, string format);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ReportErrorFlagsAndNumber(IntPtr cx, UInt32 flags, JSErrorCallback errorCallback, IntPtr userRef, UInt32 errorNumber);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ReportErrorFlagsAndNumberUC(IntPtr cx, UInt32 flags, JSErrorCallback errorCallback, IntPtr userRef, UInt32 errorNumber);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ReportOutOfMemory(IntPtr cx);
        /// <summary>
        /// Installs a managed reporter whose delegate the native side keeps calling after this
        /// returns, so the delegate must stay referenced while it is installed.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern JSErrorReporter JS_SetErrorReporter(IntPtr cx, JSErrorReporter er);
        /// <summary>
        /// The ANSI form takes the pattern as a string with its length; the UC form takes a pointer
        /// to UTF-16 characters.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_NewRegExpObject(IntPtr cx, string bytes, UInt32 length, UInt32 flags);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr JS_NewUCRegExpObject(IntPtr cx, IntPtr chars, UInt32 length, UInt32 flags);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_SetRegExpInput(IntPtr cx, IntPtr input, bool multiline);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ClearRegExpStatics(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ClearRegExpRoots(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_SetLocaleCallbacks(IntPtr cx, IntPtr callbacks);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_GetLocaleCallbacks(IntPtr cx);
        /// <summary>
        /// JS_GetPendingException copies the pending value into a ref local, and
        /// JS_ClearPendingException discards it; JS_IsExceptionPending tests for one.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_IsExceptionPending(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_GetPendingException(IntPtr cx, ref IntPtr vp);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_SetPendingException(IntPtr cx, IntPtr v);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_ClearPendingException(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool JS_ReportPendingException(IntPtr cx);
        /// <summary>
        /// The state pointer from JS_SaveExceptionState is handed back to either
        /// JS_RestoreExceptionState or JS_DropExceptionState.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_SaveExceptionState(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_RestoreExceptionState(IntPtr cx, IntPtr state);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void JS_DropExceptionState(IntPtr cx, IntPtr state);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr JS_ErrorFromException(IntPtr cx, IntPtr v);
        /// <summary>
        /// All three thread calls take a context and return an int.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_GetContextThread(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_SetContextThread(IntPtr cx);
        [DllImport("Mirilix Javascript Library.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int JS_ClearContextThread(IntPtr cx);


        /// <summary>
        /// Caches the library handle used for stub lookups; it stays zero until
        /// GetLibraryProcAddress first loads the library, and is loaded again on the next call if
        /// that load returned zero.
        /// </summary>
        static IntPtr ms_pFunctionList = IntPtr.Zero;

        /// <summary>
        /// Builds the singleton on first use. The private constructor calls Initialize and throws
        /// if JS_Init fails, so the instance is assigned only after a successful init. The null
        /// check and the assignment are not synchronized with each other.
        /// </summary>
        static JavaScriptEngine GetInstance()
        {
            if (s_JavaScriptEngine == null)
            {
                s_JavaScriptEngine = new JavaScriptEngine();
            }
            return s_JavaScriptEngine;
        }

        /// <summary>
        /// Each call creates a new JavaScriptContext, but all of them receive the same engine
        /// instance and so share one runtime handle.
        /// </summary>
        public static JavaScriptContext CreateContext(Document pDoc)
        {
            return new JavaScriptContext(GetInstance(), pDoc);
        }

        /// <summary>
        /// Clears the three tag bits to recover the pointer, for example 0x1004 becomes 0x1000. ~7
        /// keeps every higher bit. For a pointer size other than 4 or 8 it returns zero.
        /// </summary>
        public static IntPtr JSVAL_CLRTAG(IntPtr v)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    {
                        int ptr_val = v.ToInt32();
                        return new IntPtr(ptr_val & ~(int)JSVAL_TAGMASK);
                    }
                case 8:
                    {
                        long ptr_val = v.ToInt64();
                        return new IntPtr(ptr_val & ~(long)JSVAL_TAGMASK);
                    }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// True only when the tag is 0. This includes JSVAL_NULL, and no odd integer value
        /// qualifies.
        /// </summary>
        public static bool JSVAL_IS_OBJECT(IntPtr v)
        {
            return ((IntPtr)JSVAL_TAG(v)).ToInt32() == JSVAL_OBJECT;
        }

        /// <summary>
        /// A value is a number when it is either an integer or a tagged double pointer; the two
        /// checks never overlap, because double's tag, 2, is even.
        /// </summary>
        public static bool JSVAL_IS_NUMBER(IntPtr v)
        {
            return (JSVAL_IS_INT(v) || JSVAL_IS_DOUBLE(v));
        }

        /// <summary>
        /// Tests only the low bit, so every odd word counts as an integer: INT_TO_JSVAL(5) = 11 =
        /// 0b1011 passes, and so does JSVAL_VOID. It returns false for pointer sizes other than 4
        /// or 8.
        /// </summary>
        public static bool JSVAL_IS_INT(IntPtr v)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    {
                        return Convert.ToBoolean(v.ToInt32() & JSVAL_INT);
                    }
                case 8:
                    {
                        return Convert.ToBoolean(v.ToInt64() & JSVAL_INT);
                    }
            }
            return false;
        }

        /// <summary>
        /// Compares the whole three-bit tag with 2; the pointer bits above the tag do not affect
        /// the result.
        /// </summary>
        public static bool JSVAL_IS_DOUBLE(IntPtr v)
        {
            return ((IntPtr)JSVAL_TAG(v)).ToInt32() == JSVAL_DOUBLE;
        }

        /// <summary>
        /// Compares the whole three-bit tag with 4.
        /// </summary>
        public static bool JSVAL_IS_STRING(IntPtr v)
        {
            return ((IntPtr)JSVAL_TAG(v)).ToInt32() == JSVAL_STRING;
        }

        /// <summary>
        /// Compares the whole three-bit tag with 6, so JSVAL_FALSE (6) and JSVAL_TRUE (14) both
        /// pass.
        /// </summary>
        public static bool JSVAL_IS_BOOLEAN(IntPtr v)
        {
            return ((IntPtr)JSVAL_TAG(v)).ToInt32() == JSVAL_BOOLEAN;
        }

        /// <summary>
        /// Compares the whole word with zero.
        /// </summary>
        public static bool JSVAL_IS_NULL(IntPtr v)
        {
            return v == JSVAL_NULL;
        }

        /// <summary>
        /// Compares the whole word with JSVAL_VOID, which is the only reliable way to tell it apart
        /// from an integer.
        /// </summary>
        public static bool JSVAL_IS_VOID(IntPtr v)
        {
            return v == JSVAL_VOID;
        }

        /// <summary>
        /// Everything except a non-null object counts as primitive; the null check is needed
        /// because null carries the object tag.
        /// </summary>
        public static bool JSVAL_IS_PRIMITIVE(IntPtr v)
        {
            return !JSVAL_IS_OBJECT(v) || JSVAL_IS_NULL(v);
        }

        /// <summary>
        /// Anything that is neither an integer nor a boolean counts, namely objects, strings and
        /// doubles, and also JSVAL_NULL, whose tag is 0.
        /// </summary>
        public static bool JSVAL_IS_GCTHING(IntPtr v)
        {
            return !JSVAL_IS_INT(v) && !JSVAL_IS_BOOLEAN(v);
        }

        /// <summary>
        /// The object, string and double conversions below all come down to stripping the tag bits.
        /// </summary>
        public static IntPtr JSVAL_TO_GCTHING(IntPtr v)
        {
            return JSVAL_CLRTAG(v);
        }

        /// <summary>
        /// Clearing the tag of an object value changes nothing, because its tag is already 0.
        /// </summary>
        public static IntPtr JSVAL_TO_OBJECT(IntPtr v)
        {
            return JSVAL_TO_GCTHING(v);
        }

        /// <summary>
        /// Removes string tag 4 to yield the string pointer expected by calls such as
        /// JS_GetStringChars.
        /// </summary>
        public static IntPtr JSVAL_TO_STRING(IntPtr v)
        {
            return JSVAL_TO_GCTHING(v);
        }

        /// <summary>
        /// An arithmetic right shift undoes INT_TO_JSVAL and keeps the sign: 11 &gt;&gt; 1 = 5, and
        /// INT_TO_JSVAL(-3) = -5, then -5 &gt;&gt; 1 = -3.
        /// </summary>
        public static int JSVAL_TO_INT(IntPtr v)
        {
            return ((int)v) >> 1;
        }

        /// <summary>
        /// Shifts out the three tag bits and treats any remaining nonzero value as true: 14
        /// &gt;&gt; 3 = 1 gives true, and 6 &gt;&gt; 3 = 0 gives false.
        /// </summary>
        public static bool JSVAL_TO_BOOLEAN(IntPtr v)
        {
            return Convert.ToBoolean(v.ToInt32() >> JSVAL_TAGBITS);
        }

        /// <summary>
        /// Object values carry tag 0, so an object pointer is already its own jsval.
        /// </summary>
        public static IntPtr OBJECT_TO_JSVAL(IntPtr obj)
        {
            return obj;
        }

        /// <summary>
        /// ORs tag 2 into dp, so dp must have its low three bits clear; otherwise the tag and the
        /// address would mix.
        /// </summary>
        public static IntPtr DOUBLE_TO_JSVAL(IntPtr dp)
        {
            return JSVAL_SETTAG(dp, new IntPtr(JSVAL_DOUBLE));
        }

        /// <summary>
        /// ORs tag 4 into str, which likewise needs its low three bits clear.
        /// </summary>
        public static IntPtr STRING_TO_JSVAL(IntPtr str)
        {
            return JSVAL_SETTAG(str, new IntPtr(JSVAL_STRING));
        }

        /// <summary>
        /// Places 0 or 1 above the tag bits and adds tag 6: true gives (1 &lt;&lt; 3) | 6 = 14,
        /// matching JSVAL_TRUE.
        /// </summary>
        public static IntPtr BOOLEAN_TO_JSVAL(bool b)
        {
            return JSVAL_SETTAG(new IntPtr(Convert.ToInt32(b) << JSVAL_TAGBITS), new IntPtr(JSVAL_BOOLEAN));
        }

        /// <summary>
        /// The shift drops the top bit, so only -2^30 to 2^30-1 round-trip through JSVAL_TO_INT.
        /// For example, 2^30 &lt;&lt; 1 wraps to -2^31, and shifting back gives -2^30.
        /// </summary>
        public static IntPtr INT_TO_JSVAL(int i)
        {
            return new IntPtr((i << 1) | JSVAL_INT);
        }

        /// <summary>
        /// Clears only bit 0, the integer marker, which undoes PRIVATE_TO_JSVAL; the rest of the
        /// pointer is kept.
        /// </summary>
        public static IntPtr JSVAL_TO_PRIVATE(IntPtr v)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    {
                        int ptr_val = v.ToInt32();
                        return new IntPtr(ptr_val & 0xFFFFFFFE);
                    }
                case 8:
                    {
                        long ptr_val = v.ToInt64();
                        return new IntPtr(ptr_val &= ~0x1);
                    }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Sets the low bit so the pointer looks like an integer value, which is why the pointer
        /// must be at least two-byte aligned: 0x1000 becomes 0x1001, and JSVAL_TO_PRIVATE gives
        /// back 0x1000.
        /// </summary>
        public static IntPtr PRIVATE_TO_JSVAL(IntPtr p)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    {
                        int ptr_val = p.ToInt32();
                        return new IntPtr(ptr_val | JSVAL_INT);
                    }
                case 8:
                    {
                        long ptr_val = p.ToInt64();
                        return new IntPtr(ptr_val |= JSVAL_INT);
                    }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// C# masks a uint shift count to five bits, so JS_BIT(32) returns 1, not 0; n is expected
        /// to lie between 0 and 31.
        /// </summary>
        public static uint JS_BIT(byte n)
        {
            return ((uint)1u << n);
        }

        /// <summary>
        /// One less than the bit value gives n low ones: JS_BITMASK(3) = 8 - 1 = 7.
        /// </summary>
        public static uint JS_BITMASK(byte n)
        {
            return (JS_BIT(n) - 1);
        }

        /// <summary>
        /// Works through ToInt64 on both pointer sizes and keeps only the low three bits, so the
        /// result is always between 0 and 7.
        /// </summary>
        public static IntPtr JSVAL_TAG(IntPtr v)
        {
            return new IntPtr(v.ToInt64() & JSVAL_TAGMASK);
        }

        /// <summary>
        /// ORs the tag into the word without clearing any old tag first, so v must have its low
        /// three bits clear. It returns zero for pointer sizes other than 4 or 8.
        /// </summary>
        public static IntPtr JSVAL_SETTAG(IntPtr v, IntPtr t)
        {
            switch (IntPtr.Size)
            {
                case 4:
                    {
                        return new IntPtr(v.ToInt32() | t.ToInt32());
                    }
                case 8:
                    {
                        return new IntPtr(v.ToInt64() | t.ToInt64());
                    }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Each stub getter returns the address of the library's own export, suitable for the
        /// IntPtr constructor of JSClassPrivate; a zero result means the library or the export
        /// could not be found.
        /// </summary>
        public static IntPtr JS_GetPropertyStub()
        {
            return GetLibraryProcAddress("JS_PropertyStub");
        }

        public static IntPtr JS_GetEnumerateStub()
        {
            return GetLibraryProcAddress("JS_EnumerateStub");
        }

        public static IntPtr JS_GetResolveStub()
        {
            return GetLibraryProcAddress("JS_ResolveStub");
        }

        public static IntPtr JS_GetConvertStub()
        {
            return GetLibraryProcAddress("JS_ConvertStub");
        }

        public static IntPtr JS_GetFinalizeStub()
        {
            return GetLibraryProcAddress("JS_FinalizeStub");
        }

        /// <summary>
        /// Loads the library by file name only on the first call, caches the handle in
        /// ms_pFunctionList, and then asks for procName on that handle.
        /// </summary>
        private static IntPtr GetLibraryProcAddress(string procName)
        {
            if (ms_pFunctionList == IntPtr.Zero)
            {
                ms_pFunctionList = Kernel32.LoadLibrary("Mirilix Javascript Library.dll");
            }
            return Kernel32.GetProcAddress(ms_pFunctionList, procName);
        }

        /// <summary>
        /// Allocates one block of Marshal.SizeOf(sa) plus SizeOf(item) times the item count, then
        /// writes exactly Items.Length structures back to back, each SizeOf(JSPropertySpec) bytes
        /// past the last. fDeleteOld is false because the fresh block holds no earlier structure.
        /// An empty Items array throws at Items[0], and the returned block belongs to the caller,
        /// who frees it with Marshal.FreeHGlobal.
        /// </summary>
        public static IntPtr MarshalJSPropertySpecArray(JSPropertySpecArray sa)
        {
            IntPtr pArray = Marshal.AllocHGlobal(Marshal.SizeOf((object)sa) + Marshal.SizeOf((object)sa.Items[0]) * sa.Items.Length);
            IntPtr pItem = new IntPtr(pArray.ToInt64());
            for (int i = 0; i < sa.Items.Length; i++)
            {
                JSPropertySpec spec = sa.Items[i];
                Marshal.StructureToPtr(spec, pItem, false);
                pItem = new IntPtr(pItem.ToInt64() + Marshal.SizeOf(typeof(JSPropertySpec)));
            }
            return pArray;
        }

        /// <summary>
        /// Works the same way as MarshalJSPropertySpecArray for JSFunctionSpec entries: the same
        /// block size rule, back-to-back writes, the failure on an empty array, and ownership by
        /// the caller.
        /// </summary>
        public static IntPtr MarshalJSFunctionSpecArray(JSFunctionSpecArray sa)
        {
            IntPtr pArray = Marshal.AllocHGlobal(Marshal.SizeOf((object)sa) + Marshal.SizeOf((object)sa.Items[0]) * sa.Items.Length);
            IntPtr pItem = new IntPtr(pArray.ToInt64());
            for (int i = 0; i < sa.Items.Length; i++)
            {
                JSFunctionSpec spec = sa.Items[i];
                Marshal.StructureToPtr(spec, pItem, false);
                pItem = new IntPtr(pItem.ToInt64() + Marshal.SizeOf(typeof(JSFunctionSpec)));
            }
            return pArray;
        }

        /// <summary>
        /// Fails fast: a failed JS_Init turns into an exception, so no instance without a runtime
        /// is ever returned from GetInstance.
        /// </summary>
        private JavaScriptEngine()
        {
            if (!Initialize())
            {
                throw new Exception("Failed to construct JavaScript Engine");
            }
        }

        /// <summary>
        /// Releases the runtime at finalization if one was created, clears the handle so JS_Finish
        /// cannot run twice, and swallows any exception so the finalizer never throws.
        /// </summary>
        ~JavaScriptEngine()
        {
            try
            {
                if (m_pJavaScriptEngine != IntPtr.Zero)
                {
                    JS_Finish(m_pJavaScriptEngine);
                }
                m_pJavaScriptEngine = IntPtr.Zero;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Requests a runtime with maxbytes 64 * 1024 * 1024 = 67108864 and reports false when
        /// JS_Init returns a zero handle.
        /// </summary>
        internal bool Initialize()
        {
            m_pJavaScriptEngine = JS_Init(Convert.ToUInt32(64 * 1024 * 1024));
            if (m_pJavaScriptEngine.Equals(IntPtr.Zero))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A zero str yields an empty string instead of a native call. Otherwise the UTF-16
        /// characters are read up to the first NUL character, not to the length reported by
        /// JS_GetStringLength.
        /// </summary>
        public static string JS_GetStringBytes(IntPtr str)
        {
            if (str == IntPtr.Zero)
            {
                return string.Empty;
            }
            IntPtr chars = JS_GetStringChars(str);
            return Marshal.PtrToStringUni(chars);
        }

        /// <summary>
        /// Gives assembly-internal code the runtime handle from JS_Init, which is zero after
        /// finalization.
        /// </summary>
        internal IntPtr m_JSApiHandle
        {
            get
            {
                return m_pJavaScriptEngine;
            }
        }

        /// <summary>
        /// A C# struct has sequential layout by default, so the field order here is the order in
        /// which StructureToPtr writes the fields; name is marshaled to a separately allocated
        /// string, and the getter and setter are marshaled to function pointers.
        /// </summary>
        public struct JSPropertySpec
        {
            public string name;
            public sbyte tinyid;
            public byte flags;
            public JS_PropertyDelegate getter;
            public JS_PropertyDelegate setter;

            /// <summary>
            /// flags takes JSPROP_ bits and must fit in a byte.
            /// </summary>
            public JSPropertySpec(string pname, sbyte ptinyid, byte pflags, JS_PropertyDelegate pgetter, JS_PropertyDelegate psetter)
            {
                this.name = pname;
                this.tinyid = ptinyid;
                this.flags = pflags;
                this.getter = pgetter;
                this.setter = psetter;
            }
        }

        /// <summary>
        /// Also laid out sequentially in field order. nargs and flags are bytes, so an argument
        /// count above 255 does not fit, while the JSFUN_ flags, at most 0xf8, do.
        /// </summary>
        public struct JSFunctionSpec
        {
            public string name;
            public JSNative call;
            public byte nargs;
            public byte flags;
            public UInt16 extra;

            public JSFunctionSpec(string pname, JSNative pcall, byte pnargs, byte pflags, UInt16 pextra)
            {
                this.name = pname;
                this.call = pcall;
                this.nargs = pnargs;
                this.flags = pflags;
                this.extra = pextra;
            }
        }

        /// <summary>
        /// Holds every delegate it is given in a field, so the delegates stay reachable for as long
        /// as the JSClass does, even though the native side keeps only the function pointers in the
        /// JSClassPrivate copy.
        /// </summary>
        public class JSClass
        {
            JSClassPrivate m_Class;
            JS_PropertyDelegate m_addProperty = null;
            JS_PropertyDelegate m_delProperty = null;
            JS_PropertyDelegate m_getProperty = null;
            JS_PropertyDelegate m_setProperty = null;
            JS_EnumerateDelegate m_enumerate = null;
            /// <summary>
            /// Typed as object because it holds either a JS_ResolveDelegate or a
            /// JS_NewResolveDelegate, depending on the constructor used.
            /// </summary>
            object m_resolve = null;
            JS_ConvertDelegate m_convert = null;
            JS_FinalizeDelegate m_finalize = null;

            /// <summary>
            /// Builds the descriptor with a JS_ResolveDelegate resolve hook; any null hook becomes
            /// a zero pointer in the descriptor.
            /// </summary>
            public JSClass(string pname, UInt32 pflags, JS_PropertyDelegate pAddProperty, JS_PropertyDelegate pDelProperty,
                                JS_PropertyDelegate pGetProperty, JS_PropertyDelegate pSetProperty, JS_EnumerateDelegate pEnumerate,
                                JS_ResolveDelegate pResolve, JS_ConvertDelegate pConvert, JS_FinalizeDelegate pFinalize)
            {
                m_addProperty = pAddProperty;
                m_delProperty = pDelProperty;
                m_getProperty = pGetProperty;
                m_setProperty = pSetProperty;
                m_enumerate = pEnumerate;
                m_resolve = pResolve;
                m_convert = pConvert;
                m_finalize = pFinalize;

                // Passes pResolve rather than m_resolve: the typed parameter selects the matching
                // JSClassPrivate constructor, whereas the object-typed field would match neither
                // overload.
                m_Class = new JSClassPrivate(pname, pflags, m_addProperty, m_delProperty, m_getProperty, m_setProperty, m_enumerate, pResolve, m_convert, m_finalize);
            }

            /// <summary>
            /// Identical to the constructor above except that the resolve hook is a
            /// JS_NewResolveDelegate, which also receives flags and a ref value.
            /// </summary>
            public JSClass(string pname, uint pflags, JS_PropertyDelegate pAddProperty, JS_PropertyDelegate pDelProperty,
                                JS_PropertyDelegate pGetProperty, JS_PropertyDelegate pSetProperty, JS_EnumerateDelegate pEnumerate,
                                JS_NewResolveDelegate pResolve, JS_ConvertDelegate pConvert, JS_FinalizeDelegate pFinalize)
            {
                m_addProperty = pAddProperty;
                m_delProperty = pDelProperty;
                m_getProperty = pGetProperty;
                m_setProperty = pSetProperty;
                m_enumerate = pEnumerate;
                m_resolve = pResolve;
                m_convert = pConvert;
                m_finalize = pFinalize;

                // Again, pResolve's static type picks the JS_NewResolveDelegate overload of
                // JSClassPrivate.
                m_Class = new JSClassPrivate(pname, pflags, m_addProperty, m_delProperty, m_getProperty, m_setProperty, m_enumerate, pResolve, m_convert, m_finalize);
            }

            /// <summary>
            /// JSClassPrivate is a struct, so this returns a copy of the descriptor, and changes to
            /// the copy do not reach m_Class.
            /// </summary>
            internal JSClassPrivate JSApiClass
            {
                get
                {
                    return m_Class;
                }
            }
        }

        /// <summary>
        /// The fields are in sequential layout, which fixes the order of the class record as
        /// marshaled: name, flags, the eight hook pointers, then the eight pointers the
        /// constructors always set to zero.
        /// </summary>
        [Serializable]
        internal struct JSClassPrivate
        {
            public string name;
            public UInt32 flags;
            public IntPtr addProperty;
            public IntPtr delProperty;
            public IntPtr getProperty;
            public IntPtr setProperty;
            public IntPtr enumerate;
            public IntPtr resolve;
            public IntPtr convert;
            public IntPtr finalize;
            public IntPtr getObjectOps;
            public IntPtr checkAccess;
            public IntPtr call;
            public IntPtr construct;
            public IntPtr xdrObject;
            public IntPtr hasInstance;
            public IntPtr mark;
            public IntPtr reserveSlots;

            /// <summary>
            /// Takes raw addresses, for example those from JS_GetPropertyStub and the other stub
            /// getters, and stores them unchanged.
            /// </summary>
            public JSClassPrivate(string pname, UInt32 pflags, IntPtr paddProperty, IntPtr pdelProperty,
                                    IntPtr pgetProperty, IntPtr psetProperty, IntPtr penumerate,
                                    IntPtr presolve, IntPtr pconvert, IntPtr pfinalize)
            {
                name = pname;
                flags = pflags;
                addProperty = paddProperty;
                delProperty = pdelProperty;
                getProperty = pgetProperty;
                setProperty = psetProperty;
                enumerate = penumerate;
                resolve = presolve;
                convert = pconvert;
                finalize = pfinalize;
                getObjectOps = IntPtr.Zero;
                checkAccess = IntPtr.Zero;
                call = IntPtr.Zero;
                construct = IntPtr.Zero;
                xdrObject = IntPtr.Zero;
                hasInstance = IntPtr.Zero;
                mark = IntPtr.Zero;
                reserveSlots = IntPtr.Zero;
            }

            /// <summary>
            /// Converts each non-null delegate with Marshal.GetFunctionPointerForDelegate and
            /// stores zero for a null one. The struct keeps only the pointers, so the delegates
            /// must be referenced elsewhere, as JSClass does.
            /// </summary>
            public JSClassPrivate (string pname, UInt32 pflags, JS_PropertyDelegate paddProperty, JS_PropertyDelegate pdelProperty,
                                    JS_PropertyDelegate pgetProperty, JS_PropertyDelegate psetProperty, JS_EnumerateDelegate penumerate,
                                    JS_ResolveDelegate presolve, JS_ConvertDelegate pconvert, JS_FinalizeDelegate pfinalize)
            {
                name = pname;
                flags = pflags;
                addProperty = (paddProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(paddProperty));
                delProperty = (pdelProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pdelProperty));
                getProperty = (pgetProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pgetProperty));
                setProperty = (psetProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(psetProperty));
                enumerate = (penumerate == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(penumerate));
                resolve = (presolve == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(presolve));
                convert = (pconvert == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pconvert));
                finalize = (pfinalize == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pfinalize));
                getObjectOps = IntPtr.Zero;
                checkAccess = IntPtr.Zero;
                call = IntPtr.Zero;
                construct = IntPtr.Zero;
                xdrObject = IntPtr.Zero;
                hasInstance = IntPtr.Zero;
                mark = IntPtr.Zero;
                reserveSlots = IntPtr.Zero;
            }

            /// <summary>
            /// Same conversion as the overload above; only the resolve hook's delegate type
            /// differs.
            /// </summary>
            public JSClassPrivate(string pname, UInt32 pflags, JS_PropertyDelegate paddProperty, JS_PropertyDelegate pdelProperty,
                                    JS_PropertyDelegate pgetProperty, JS_PropertyDelegate psetProperty, JS_EnumerateDelegate penumerate,
                                    JS_NewResolveDelegate presolve, JS_ConvertDelegate pconvert, JS_FinalizeDelegate pfinalize)
            {
                name = pname;
                flags = pflags;
                addProperty = (paddProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(paddProperty));
                delProperty = (pdelProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pdelProperty));
                getProperty = (pgetProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pgetProperty));
                setProperty = (psetProperty == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(psetProperty));
                enumerate = (penumerate == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(penumerate));
                resolve = (presolve == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(presolve));
                convert = (pconvert == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pconvert));
                finalize = (pfinalize == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(pfinalize));
                getObjectOps = IntPtr.Zero;
                checkAccess = IntPtr.Zero;
                call = IntPtr.Zero;
                construct = IntPtr.Zero;
                xdrObject = IntPtr.Zero;
                hasInstance = IntPtr.Zero;
                mark = IntPtr.Zero;
                reserveSlots = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Wraps the spec array handed to MarshalJSPropertySpecArray; Items can be replaced through
        /// its setter.
        /// </summary>
        [Serializable]
        public struct JSPropertySpecArray
        {
            JSPropertySpec[] item;

            public JSPropertySpecArray(JSPropertySpec[] pitems)
            {
                item = pitems;
            }

            public JSPropertySpec[] Items
            {
                get
                {
                    return item;
                }
                set
                {
                    item = value;
                }
            }
        }

        /// <summary>
        /// Wraps the spec array handed to MarshalJSFunctionSpecArray, in the same way as
        /// JSPropertySpecArray.
        /// </summary>
        [Serializable]
        public struct JSFunctionSpecArray
        {
            JSFunctionSpec[] item;

            public JSFunctionSpecArray(JSFunctionSpec[] pitems)
            {
                item = pitems;
            }
            public JSFunctionSpec[] Items
            {
                get
                {
                    return item;
                }
                set
                {
                    item = value;
                }
            }
        }

        /// <summary>
        /// Members are numbered from 0 in order, so JSTYPE_VOID is 0 and JSTYPE_LIMIT is 6, one
        /// past the last real type.
        /// </summary>
        public enum JSType
        {
            JSTYPE_VOID, /* undefined */
            JSTYPE_OBJECT, /* object */
            JSTYPE_FUNCTION, /* function */
            JSTYPE_STRING, /* string */
            JSTYPE_NUMBER, /* number */
            JSTYPE_BOOLEAN, /* boolean */
            JSTYPE_LIMIT
        }

        /// <summary>
        /// The numbered versions use their own explicit values, with 0 for the default and -1 for
        /// an unrecognized version string from JS_StringToVersion.
        /// </summary>
        public enum JSVersion
        {
            JSVERSION_1_0 = 100,
            JSVERSION_1_1 = 110,
            JSVERSION_1_2 = 120,
            JSVERSION_1_3 = 130,
            JSVERSION_1_4 = 140,
            JSVERSION_ECMA_3 = 148,
            JSVERSION_1_5 = 150,
            JSVERSION_DEFAULT = 0,
            JSVERSION_UNKNOWN = -1
        }

        /// <summary>
        /// These delegate types take no parameters and return nothing; they serve only as the types
        /// of the matching parameters and return values of the imports above.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSAccessMode();
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSArgumentFormatter();
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSBranchCallback();
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSCheckAccessOp();
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSErrorCallback();
        /// <summary>
        /// Carries no UnmanagedFunctionPointer attribute and takes object[], so it is a
        /// managed-only callback shape, not a native one.
        /// </summary>
        public delegate object JS_CallbackDelegate (object[] argv);

        /// <summary>
        /// pMessage is marshaled from a native character pointer into a managed string, while
        /// pReport stays a raw pointer to the report structure.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSErrorReporter(IntPtr pContext, string pMessage, IntPtr pReport);

        /// <summary>
        /// Sequential layout in this field order; the string fields are marshaled from native
        /// character pointers, and the UC fields remain raw pointers to UTF-16 text.
        /// </summary>
        public struct JSErrorReport
        {
            public string FileName;
            public UInt32 LineNo;
            public string LineBuf;
            public string Token;
            public IntPtr UcLineBuf;
            public IntPtr UcToken;
            public UInt32 Flags;
            public UInt32 ErrorNumber;
            public IntPtr UcMessage;
            public IntPtr MessageArgs;
        }

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSExecPart();
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSGCCallback();
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSGCRootMapFun();

        /// <summary>
        /// SizeParamIndex = 2 tells the marshaler that argc holds the number of elements in argv,
        /// so the callee receives exactly argc jsvals; the result goes back through rval, and
        /// returning false signals failure.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate bool JSNative(
            IntPtr cx,
            IntPtr obj,
            UInt32 argc,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 2)]
            IntPtr[] argv,
            ref IntPtr rval);


        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSObjectPrincipalsFinder();
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSPrincipalsTranscoder();
        /// <summary>
        /// Has the same signature as JS_PropertyDelegate but is a distinct type, required by the
        /// TinyId and element imports.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate bool JSPropertyOp(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JSStringFinalizeOp();

        /// <summary>
        /// vp is a raw pointer here, so a convert hook writes its result through unmanaged memory
        /// rather than through a ref parameter.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate bool JS_ConvertDelegate(IntPtr cx, IntPtr obj, JSType type, IntPtr vp);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate bool JS_EnumerateDelegate(IntPtr cx, IntPtr obj);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void JS_FinalizeDelegate(IntPtr cx, IntPtr obj);
        /// <summary>
        /// Unlike JS_ResolveDelegate, this resolve hook also receives a flags word and a ref value
        /// it can set.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate bool JS_NewResolveDelegate(IntPtr cx, IntPtr obj, IntPtr id, UInt32 flags, ref IntPtr vp);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate bool JS_PropertyDelegate(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp);
        /// <summary>
        /// The plain resolve hook receives only the context, object and id, and returns whether
        /// resolution succeeded.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate bool JS_ResolveDelegate(IntPtr cx, IntPtr obj, IntPtr id);
    }
}
