/*
 * Wraps a native JavaScript library through P/Invoke. The constants and helper methods mirror its
 * tagged 32-bit value encoding, and the DllImport declarations expose its runtime, context,
 * object, script, string and error functions. The structs and delegates describe the class hooks
 * and spec tables those functions consume. One engine instance is created on the first
 * CreateContext call; its constructor calls JS_Init for a 64 MB runtime and throws if that fails,
 * and its finalizer releases the runtime through JS_Finish. JSClass turns managed hook delegates
 * into the JSClassW pointer table and keeps the delegates reachable, and the Marshal*SpecArray
 * helpers copy spec arrays into unmanaged memory for the native define calls.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix.Utilities.Interop;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// Holds the single native runtime handle and the static helpers. Every native entry point is
	/// static, so a caller passes its own cx handle, while the Runtime property supplies rt.
	/// </summary>
	public class JavaScriptEngine
	{
		#region Constants
		// JSType values
		public const int JSVAL_OBJECT = 0x00;   // untagged reference to object
		/// <summary>
		/// The low JSVAL_TAGBITS bits of a value hold these tags. An int needs only bit 0 set, so
		/// any odd value reads as an int whatever its other low bits; that is why JSVAL_IS_INT
		/// tests bit 0 alone.
		/// </summary>
		public const int JSVAL_INT = 0x01;   // tagged 31-bit integer value
		public const int JSVAL_DOUBLE = 0x02;   // tagged reference to double
		public const int JSVAL_STRING = 0x04;    // tagged reference to string
		public const int JSVAL_BOOLEAN = 0x06;    // tagged boolean value
		/// <summary>
		/// Null is the object tag on a zero pointer, so JSVAL_IS_OBJECT is also true for it;
		/// JSVAL_IS_PRIMITIVE and JSVAL_IS_NULL handle that case separately.
		/// </summary>
		public const int JSVAL_NULL = 0x00;   // null object
		/// <summary>
		/// Compared only by exact equality in JSVAL_IS_VOID. Its low bit is set, so JSVAL_IS_INT
		/// also reports true for it; test JSVAL_IS_VOID first wherever the two must be told apart.
		/// </summary>
		public const int JSVAL_VOID = -2147483647;    // void object

		// JSClass.flags values
		public const int JSCLASS_HAS_PRIVATE = 1;

		// Predefined values
		public const int JSVAL_ZERO = 1;
		/// <summary>
		/// JSVAL_ZERO and JSVAL_ONE are INT_TO_JSVAL(0) = (0 &lt;&lt; 1) | 1 = 1 and
		/// INT_TO_JSVAL(1) = (1 &lt;&lt; 1) | 1 = 3.
		/// </summary>
		public const int JSVAL_ONE = 3;
		/// <summary>
		/// BOOLEAN_TO_JSVAL(false) gives (0 &lt;&lt; 3) | 6 = 6, the boolean tag with a zero
		/// payload.
		/// </summary>
		public const int JSVAL_FALSE = 6;
		/// <summary>
		/// BOOLEAN_TO_JSVAL(true) gives (1 &lt;&lt; 3) | 6 = 14, and JSVAL_TO_BOOLEAN recovers 14
		/// &gt;&gt; 3 = 1.
		/// </summary>
		public const int JSVAL_TRUE = 14;

		// Number of tag bits in a value
		public const int JSVAL_TAGBITS = 3;

		// JSClass.flags values
		public const uint JSCLASS_NEW_RESOLVE = 0x4;	 // has JSNewResolveOp hook

		// Property attributes, set in JSProperty.attrs.
		public const int JSPROP_ENUMERATE = 0x01;   // visible to for/in loop
		public const int JSPROP_READONLY = 0x02;   // not settable
		public const int JSPROP_PERMANENT = 0x04;   // not deletable
		public const int JSPROP_EXPORTED = 0x08;   // export when sealing/cloning obj
		public const int JSPROP_GETTER = 0x10;   // property holds getter function
		public const int JSPROP_SETTER = 0x20;   // property holds setter function
		public const int JSPROP_SHARED = 0x40;    // don't allocate a value slot for this property

		/// <summary>
		/// Declared as a byte, unlike the int JSPROP_* flags above, so it can go straight into
		/// JSPropertySpec.flags without a cast.
		/// </summary>
		public const byte JSPROP_INDEX = 0x80;

		public const int JSFUN_LAMBDA = 0x08;  // expression closure: function(x) x*x
		public const int JSFUN_GETTER = 0x10;	public const int JSFUN_SETTER = 0x20;
		public const int JSFUN_BOUND_METHOD = 0x40;
		public const int JSFUN_HEAVYWEIGHT = 0x80; //activation requires a Call object
		/// <summary>
		/// 0xf8 is binary 11111000, so the mask covers exactly the five flags 0x08, 0x10, 0x20,
		/// 0x40 and 0x80 declared above.
		/// </summary>
		public const int JSFUN_FLAGS_MASK = 0xf8; //overlay JSFUN_* attributes


		#endregion
		/// <summary>
		/// One entry of a property table. MarshalJSPropertySpecArray writes these back to back with
		/// Marshal.StructureToPtr, so the field order and types fix the unmanaged layout. The
		/// string becomes an ANSI char pointer, and the delegates become function pointers.
		/// </summary>
		public struct JSPropertySpec
		{
			public string name;
			public sbyte tinyid;

			// Property attributes/flags - see below
			public byte flags;
			/// <summary>
			/// Once marshalled, only the function pointers reach native code, so the getter and
			/// setter delegates must stay referenced from managed code for as long as the native
			/// side may call them.
			/// </summary>
			public JS_PropertyDelegate getter;
			public JS_PropertyDelegate setter;

			public JSPropertySpec(string pname, sbyte ptinyid, byte pflags, JS_PropertyDelegate pgetter, JS_PropertyDelegate psetter)
			{
				name = pname;
				tinyid = ptinyid;
				flags = pflags;
				getter = pgetter;
				setter = psetter;
			}
		}
		/// <summary>
		/// Function table entry, laid out in unmanaged memory by MarshalJSFunctionSpecArray the
		/// same way as JSPropertySpec. The call delegate becomes the native function pointer.
		/// </summary>
		public struct JSFunctionSpec
		{
			public string name;
			public JSNative call;

			/// <summary>
			/// Byte-sized, so at most 255 declared arguments fit.
			/// </summary>
			public byte nargs;

			// Property attributes/flags - see below
			public byte flags;

			public ushort extra;

			public JSFunctionSpec(string pname, JSNative pcall, byte pnargs,
								  byte pflags, ushort pextra)
			{
				name = pname;
				call = pcall;
				nargs = pnargs;
				flags = pflags;
				extra = pextra;
			}
		}

		/// <summary>
		/// Public and mutable. Its type matches the uint stackChunkSize parameter of JS_NewContext.
		/// </summary>
		public static uint gStackChunkSize = 8192u;

		/// <summary>
		/// JS_BITMASK(3) = (1 &lt;&lt; 3) - 1 = 7, so the low three bits of a value form its tag.
		/// JSVAL_TAGBITS is a const, so this static initializer has its input before any helper
		/// runs.
		/// </summary>
		public static int JSVAL_TAGMASK = JS_BITMASK(JSVAL_TAGBITS);

		/// <summary>
		/// Created by Instance() and null until the first CreateContext call.
		/// </summary>
		private static JavaScriptEngine internalInstance = null;
		/// <summary>
		/// Handle returned by JS_Init. Zero means creation failed or the finalizer has already
		/// released it.
		/// </summary>
		private IntPtr runtimeAddr = default(IntPtr);

		#region Native Methods
		#region Native
		/// <summary>
		/// Every import below resolves its export by name from this library. Because no CharSet is
		/// given, string parameters are marshalled as ANSI char pointers, and bool returns as
		/// 4-byte values.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern long JS_Now();

		/// <summary>
		/// Returns a jsval as a plain int in the tagged encoding, so the result can go straight to
		/// the JSVAL_* helpers below.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_GetNaNValue(IntPtr cx);		

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_GetNegativeInfinityValue(IntPtr cx);	

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_GetPositiveInfinityValue(IntPtr cx);		

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_GetEmptyStringValue(IntPtr cx);
		#endregion
		#region Argument Management
		#region Public
	
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_PUBLIC_API();

		/// <summary>
		/// markp is passed by reference, so the native side writes its mark into the caller's
		/// IntPtr. That mark is the value JS_PopArguments later takes.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_PushArguments(IntPtr cx, ref IntPtr markp,
												string format);

		/// <summary>
		/// Second binding of the same export with one extra string argument, marshalled as an ANSI
		/// pointer after format.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_PushArguments(IntPtr cx, ref IntPtr markp,
												 string format, string pVal);

		/// <summary>
		/// ap is declared as a string, so the native side receives an ANSI char pointer in that
		/// argument slot.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_PushArgumentsVA(IntPtr cx, ref IntPtr markp,
												   string format, string ap);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_PopArguments(IntPtr cx, IntPtr mark);

		/// <summary>
		/// The formatter delegate is converted to a function pointer for this call. The caller must
		/// keep the delegate referenced for as long as the formatter stays registered, up to
		/// JS_RemoveArgumentFormatter with the same format.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_AddArgumentFormatter(IntPtr cx, string format,
													 JSArgumentFormatter formatter);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_RemoveArgumentFormatter(IntPtr cx, string format);

		#endregion
		#endregion
		#region Dataconversion and JavaScript values
		/// <summary>
		/// Values cross as 32-bit ints in the tagged encoding the JSVAL_* helpers decode. Output
		/// slots such as vp are raw IntPtr, so the caller supplies writable unmanaged memory for
		/// them.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ConvertValue(IntPtr cx, int v, JSType type, IntPtr vp);

		/// <summary>
		/// objp is passed by reference, so the resulting object pointer lands directly in the
		/// caller's IntPtr variable.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ValueToObject(IntPtr cx, int v, ref IntPtr objp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_ValueToFunction(IntPtr cx, int v);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_ValueToConstructor(IntPtr cx, int v);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_ValueToString(IntPtr cx, int v);

		/// <summary>
		/// dp is passed by reference and receives the converted double; the bool result reports
		/// whether conversion succeeded.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ValueToNumber(IntPtr cx, int v, ref double dp);

		/// <summary>
		/// ip is a raw pointer, so the caller allocates the 32-bit slot the result is written into
		/// and reads it back afterwards.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ValueToECMAInt32(IntPtr cx, int v, IntPtr ip);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ValueToECMAUint32(IntPtr cx, int v, IntPtr ip);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ValueToInt32(IntPtr cx, int v, IntPtr ip);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ValueToUint16(IntPtr cx, int v, IntPtr ip);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ValueToBoolean(IntPtr cx, int v, IntPtr bp);

		/// <summary>
		/// Returns the int-sized JSType enum declared below, so the native int maps directly onto
		/// its members.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSType JS_TypeOfValue(IntPtr cx, int v);

		#endregion
		#region Initial start-up, shutdown, request, and context handling
		/// <summary>
		/// CreateEngine calls this with 64 &lt;&lt; 20 bytes. A zero return is treated there as
		/// failure, and the constructor turns that into an exception.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_Init(uint maxbytes);

		/// <summary>
		/// Called once from the finalizer with runtimeAddr, which is then set to zero.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_Finish(IntPtr rt);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ShutDown();

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetRuntimePrivate(IntPtr rt);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_SetRuntimePrivate(IntPtr rt, IntPtr data);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_BeginRequest(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_EndRequest(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_YieldRequest(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_SuspendRequest(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ResumeRequest(IntPtr cx, int saveDepth);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_Lock(IntPtr rt);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_Unlock(IntPtr rt);

		/// <summary>
		/// stackChunkSize is a uint, the same type as the static gStackChunkSize above.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewContext(IntPtr rt, uint stackChunkSize);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_DestroyContext(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_DestroyContextNoGC(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_DestroyContextMaybeGC(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetContextPrivate(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_SetContextPrivate(IntPtr cx, IntPtr data);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetRuntime(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_ContextIterator(IntPtr rt, IntPtr iterp);


		#endregion
		#region Version, Option and NaN Handling
		/// <summary>
		/// Returns the JSVersion enum below, which is int-sized to match.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSVersion JS_GetVersion(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSVersion JS_SetVersion(IntPtr cx, JSVersion version);

		/// <summary>
		/// str is marshalled as an ANSI string.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSVersion JS_StringToVersion(string str);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern uint JS_GetOptions(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern uint JS_SetOptions(IntPtr cx, uint options);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern uint JS_ToggleOptions(IntPtr cx, uint options);

		#endregion
		#region Initialization
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetGlobalObject(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_SetGlobalObject(IntPtr cx, IntPtr obj);

		/// <summary>
		/// obj is a raw object pointer, such as one from JS_NewObject or JS_GetGlobalObject.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_InitStandardClasses(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ResolveStandardClass(IntPtr cx, IntPtr obj, int id,
													IntPtr resolved);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_EnumerateStandardClasses(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetScopeChain(IntPtr cx);

		#endregion
		#region Memory Allocation And Garbage Collection
		/// <summary>
		/// JS_strdup below releases its native copy through JS_free with the same cx.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_malloc(IntPtr cx, uint nbytes);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_realloc(IntPtr cx, IntPtr p, uint nbytes);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_free(IntPtr cx, IntPtr p);

		/// <summary>
		/// Raw binding kept private. The public JS_strdup wrapper turns its result into a managed
		/// string and frees the native copy.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll", EntryPoint = "JS_strdup")]
		private static extern IntPtr JS_strdupNative(IntPtr cx, string s);

		/// <summary>
		/// Duplicates s in native memory, reads it back as an ANSI string and frees the native
		/// buffer with JS_free, so callers get only a managed copy and own nothing native. If the
		/// native call returns zero, PtrToStringAnsi yields null and the free is skipped.
		/// </summary>
		public static string JS_strdup(IntPtr cx, string s)
		{
			IntPtr p = JS_strdupNative(cx, s);
			string result = Marshal.PtrToStringAnsi(p);
			if (p != IntPtr.Zero)
				JS_free(cx, p);
			return result;
		}

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewDouble(IntPtr cx, double d);

		/// <summary>
		/// rval is passed by reference and receives the jsval of the new number.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_NewDoubleValue(IntPtr cx, double d, ref int rval);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_NewNumberValue(IntPtr cx, double d, ref int rval);

		/// <summary>
		/// rp is an address, so the slot it points to must stay at a fixed location, such as
		/// AllocHGlobal memory, while it is registered. A managed field's address can move under
		/// the garbage collector.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_AddRoot(IntPtr cx, IntPtr rp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_AddNamedRootRT(IntPtr rt, IntPtr rp, string name);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_RemoveRoot(IntPtr cx, IntPtr rp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_RemoveRootRT(IntPtr rt, IntPtr rp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_AddNamedRoot(IntPtr cx, IntPtr rp, string name);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ClearNewbornRoots(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_EnterLocalRootScope(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_LeaveLocalRootScope(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ForgetLocalRoot(IntPtr cx, IntPtr thing);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_DumpNamedRoots(IntPtr rt);

		/// <summary>
		/// The map delegate becomes a function pointer for the call, so it must stay referenced
		/// while native code may still invoke it.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern uint JS_MapGCRoots(IntPtr rt, JSGCRootMapFun map, IntPtr data);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_LockGCThing(IntPtr cx, IntPtr thing);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_LockGCThingRT(IntPtr rt, IntPtr thing);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_UnlockGCThing(IntPtr cx, IntPtr thing);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_UnlockGCThingRT(IntPtr rt, IntPtr thing);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_MarkGCThing(IntPtr cx, IntPtr thing, string name, IntPtr arg);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_GC(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_MaybeGC(IntPtr cx);

		/// <summary>
		/// The returned callback is marshalled from the native pointer back into a delegate.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSGCCallback JS_SetGCCallback(IntPtr cx, JSGCCallback cb);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSGCCallback JS_SetGCCallbackRT(IntPtr rt, JSGCCallback cb);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_IsAboutToBeFinalized(IntPtr cx, IntPtr thing);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_AddExternalStringFinalizer(JSStringFinalizeOp finalizer);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_RemoveExternalStringFinalizer(JSStringFinalizeOp finalizer);

		/// <summary>
		/// chars and length describe a caller-owned buffer passed as a raw pointer; type is passed
		/// through as an int.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewExternalString(IntPtr cx, IntPtr chars, uint length, int type);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_GetExternalStringGCType(IntPtr rt, IntPtr str);

		/// <summary>
		/// limitAddr is an address passed as a 32-bit unsigned value.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_SetThreadStackLimit(IntPtr cx, uint limitAddr);
		#endregion
		#region Property Native Functions
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_DestroyIdArray(IntPtr cx, IntPtr ida);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ValueToId(IntPtr cx, int v, IntPtr idp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_IdToValue(IntPtr cx, int id, IntPtr vp);

		/// <summary>
		/// Direct binding for calling the stub from managed code. JS_GetPropertyStub below instead
		/// fetches the raw export address, which can be stored in a JSClassW.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_PropertyStub(IntPtr cx, IntPtr obj, int id, ref int vp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_EnumerateStub(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ResolveStub(IntPtr cx, IntPtr obj, int id);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ConvertStub(IntPtr cx, IntPtr obj, JSType type, IntPtr vp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_FinalizeStub(IntPtr cx, IntPtr obj);


		#endregion
		#region Class And Instance Methods
		/// <summary>
		/// clasp, ps, fs, static_ps and static_fs are raw pointers. Callers pass a marshalled
		/// JSClassW and buffers such as those from MarshalJSPropertySpecArray and
		/// MarshalJSFunctionSpecArray, and those must stay valid while the native side reads them.
		/// The constructor delegate must also stay referenced.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_InitClass(IntPtr cx, IntPtr obj, IntPtr parent_proto, IntPtr clasp,
        JSNative constructor, uint nargs, IntPtr ps, IntPtr fs, IntPtr static_ps, IntPtr static_fs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetClass(IntPtr cx, IntPtr obj);

		/// <summary>
		/// Second binding of the same export that takes only obj.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetClass(IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_InstanceOf(IntPtr cx, IntPtr obj, IntPtr clasp, IntPtr argv);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetPrivate(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetPrivate(IntPtr cx, IntPtr obj, IntPtr data);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetInstancePrivate(IntPtr cx, IntPtr obj, IntPtr clasp,
                                                    IntPtr argv);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetPrototype(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetPrototype(IntPtr cx, IntPtr obj, IntPtr proto);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetParent(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetParent(IntPtr cx, IntPtr obj, IntPtr parent);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetConstructor(IntPtr cx, IntPtr proto);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetObjectId(IntPtr cx, IntPtr obj, IntPtr idp);

		/// <summary>
		/// clasp points to an unmanaged JSClassW. Passing IntPtr.Zero for proto or parent gives a
		/// zero pointer.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewObject(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SealObject(IntPtr cx, IntPtr obj, bool deep);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_ConstructObject(IntPtr cx, IntPtr clasp, IntPtr proto, IntPtr parent);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_ConstructObjectWithArguments(IntPtr cx, IntPtr clasp, IntPtr proto,
                                                             IntPtr parent, uint argc, IntPtr argv);

		/// <summary>
		/// name is marshalled as an ANSI string, and clasp points to an unmanaged JSClassW.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_DefineObject(IntPtr cx, IntPtr obj, string name, IntPtr clasp,
                            IntPtr proto, uint attrs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DefineConstDoubles(IntPtr cx, IntPtr obj, IntPtr cds);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DefineProperties(IntPtr cx, IntPtr obj, IntPtr ps);

		/// <summary>
		/// Takes JS_PropertyDelegate hooks, whose vp is ref int (a jsval), while the TinyId and UC
		/// variants take JSPropertyOp, whose vp is ref IntPtr. A null delegate is passed as a zero
		/// pointer.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DefineProperty(IntPtr cx, IntPtr obj, string name, int value,
                                            JS_PropertyDelegate getter, JS_PropertyDelegate setter, uint attrs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DefinePropertyWithTinyId(IntPtr cx, IntPtr obj, string name, sbyte tinyid,
														int value, JSPropertyOp getter, JSPropertyOp setter, uint attrs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_AliasProperty(IntPtr cx, IntPtr obj, string name, string alias);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetPropertyAttributes(IntPtr cx, IntPtr obj, string name, IntPtr attrsp,
                                                    IntPtr foundp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetPropertyAttributes(IntPtr cx, IntPtr obj, string name, uint attrs,
                                                    IntPtr foundp);

		/// <summary>
		/// foundp is passed by reference and receives the native found flag as an int.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_HasProperty(IntPtr cx, IntPtr obj, string name, ref int foundp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_LookupProperty(IntPtr cx, IntPtr obj, string name, ref int value);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_LookupPropertyWithFlags(IntPtr cx, IntPtr obj, string name, 
								                             uint flags, IntPtr vp);

		/// <summary>
		/// value is passed by reference and receives the property's jsval.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetProperty(IntPtr cx, IntPtr obj, string name, ref int value);

		/// <summary>
		/// value is by reference because it carries the jsval to store and may be written back.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetProperty(IntPtr cx, IntPtr obj, string name, ref int value);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DeleteProperty(IntPtr cx, IntPtr obj, string name);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DeleteProperty2(IntPtr cx, IntPtr obj, string name, ref int rval);

		/// <summary>
		/// The UC variants take the name as a raw pointer with an explicit length instead of a
		/// marshalled ANSI string, so the caller owns and pins or allocates that buffer.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DefineUCProperty(IntPtr cx, IntPtr obj, IntPtr name, uint namelen, int value,
													  JSPropertyOp getter, JSPropertyOp setter, uint attrs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetUCPropertyAttributes(IntPtr cx, IntPtr obj, IntPtr name, uint namelen,
														   IntPtr attrsp, IntPtr foundp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetUCPropertyAttributes(IntPtr cx, IntPtr obj, IntPtr name, uint namelen,
													   uint attrs, IntPtr foundp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DefineUCPropertyWithTinyId(IntPtr cx, IntPtr obj, IntPtr name, uint namelen,
                                                          sbyte tinyid, int value, JSPropertyOp getter,
                                                          JSPropertyOp setter, uint attrs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_HasUCProperty(IntPtr cx, IntPtr obj, IntPtr name, uint namelen, IntPtr vp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_LookupUCProperty(IntPtr cx, IntPtr obj, IntPtr name, uint namelen, IntPtr vp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetUCProperty(IntPtr cx, IntPtr obj, IntPtr name, uint namelen, IntPtr vp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetUCProperty(IntPtr cx, IntPtr obj, IntPtr name, uint namelen, IntPtr vp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DeleteUCProperty2(IntPtr cx, IntPtr obj, IntPtr name, uint namelen, IntPtr rval);

		/// <summary>
		/// vector points to length jsvals in unmanaged memory; IntPtr.Zero passes a zero pointer.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewArrayObject(IntPtr cx, int length, IntPtr vector);

		/// <summary>
		/// EntryPoint binds the lower-case js_ export; only the managed name differs.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll", EntryPoint = "js_NewDateObjectMsec")]
		public static extern IntPtr JS_NewDateObjectMsec(IntPtr cx, double pDate);

        /// <summary>
        /// Bound to the lower-case js_ export like JS_NewDateObjectMsec. It reads back the double
        /// that one takes.
        /// </summary>
        [DllImport("Mirilix Javascript Library.dll", EntryPoint = "js_DateGetMsecSinceEpoch")]
        public static extern double JS_DateGetMsecSinceEpoch(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_IsArrayObject(IntPtr cx, IntPtr obj);

		/// <summary>
		/// lengthp is passed by reference and receives the array length as an unsigned 32-bit
		/// value.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetArrayLength(IntPtr cx, IntPtr obj, ref uint lengthp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetArrayLength(IntPtr cx, IntPtr obj, uint length);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_HasArrayLength(IntPtr cx, IntPtr obj, IntPtr lengthp);

		/// <summary>
		/// index is a 32-bit int, and value is the jsval stored at that index.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DefineElement(IntPtr cx, IntPtr obj, int index, int value,
											JSPropertyOp getter, JSPropertyOp setter, uint attrs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_AliasElement(IntPtr cx, IntPtr obj, string name, int alias);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_HasElement(IntPtr cx, IntPtr obj, int index, IntPtr foundp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_LookupElement(IntPtr cx, IntPtr obj, int index, IntPtr vp);

		/// <summary>
		/// value is passed by reference and receives the element's jsval.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetElement(IntPtr cx, IntPtr obj, int index, ref int value);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetElement(IntPtr cx, IntPtr obj, int index, ref int vp);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DeleteElement(IntPtr cx, IntPtr obj, int index);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DeleteElement2(IntPtr cx, IntPtr obj, int index, IntPtr rval);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ClearScope(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_Enumerate(IntPtr cx, IntPtr obj);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_CheckAccess(IntPtr cx, IntPtr obj, int id,
                                                JSAccessMode mode, IntPtr vp, IntPtr attrsp);

		/// <summary>
		/// Returns the previous callback as a delegate. The one passed in must stay referenced
		/// while installed.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSCheckAccessOp JS_SetCheckObjectAccessCallback(IntPtr rt,
																		JSCheckAccessOp acb);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetReservedSlot(IntPtr cx, IntPtr obj, uint index,
	                                          IntPtr vp);

		/// <summary>
		/// v is the jsval written into slot index.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_SetReservedSlot(IntPtr cx, IntPtr obj, uint index, int v);


		#endregion
		#region Security handling
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_HoldPrincipals(IntPtr cx, IntPtr principals);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_DropPrincipals(IntPtr cx, IntPtr principals);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSPrincipalsTranscoder JS_SetPrincipalsTranscoder(IntPtr rt,
																		  JSPrincipalsTranscoder px);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSObjectPrincipalsFinder JS_SetObjectPrincipalsFinder(IntPtr cx,
																			  JSObjectPrincipalsFinder fop);


		#endregion
		#region Function Handling
		/// <summary>
		/// native becomes a function pointer that stays valid only while the delegate object is
		/// still reachable from managed code.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewFunction(IntPtr cx, JSNative native, uint nargs,
										        uint flags, IntPtr parent, string name);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CloneFunctionObject(IntPtr cx, IntPtr funobj, IntPtr parent);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetFunctionObject(IntPtr fun);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetFunctionId(IntPtr fun);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern uint JS_GetFunctionFlags(IntPtr fun);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ObjectIsFunction(IntPtr cx, IntPtr obj);

		/// <summary>
		/// fs points to a table such as the one returned by MarshalJSFunctionSpecArray.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_DefineFunctions(IntPtr cx, IntPtr obj, IntPtr fs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_DefineFunction(IntPtr cx, IntPtr obj, string name, JSNative call,
										        uint nargs, uint attrs);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_DefineUCFunction(IntPtr cx, IntPtr obj, IntPtr name, uint namelen,
                                                 JSNative call, uint nargs, uint attrs);


		#endregion
	    #region Script compilation and execution
	    #region Compilation
		/// <summary>
		/// bytes is marshalled as an ANSI copy, with length passed separately. The returned script
		/// pointer is the kind JS_ExecuteScript and JS_DestroyScript take.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileScript(IntPtr cx, IntPtr obj, string bytes, uint length,
												string filename, uint lineno);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileScriptForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals,
                                                        string bytes, uint length, string filename, uint lineno);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileUCScript(IntPtr cx, IntPtr obj, IntPtr chars,
                                                uint length, string filename, uint lineno);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileUCScriptForPrincipals(IntPtr cx, IntPtr obj,
                                                              IntPtr principals, IntPtr chars, uint length,
                                                              string filename, uint lineno);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_BufferIsCompilableUnit(IntPtr cx, IntPtr obj, string bytes,
                                                     uint length);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileFile(IntPtr cx, IntPtr obj, string filename);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileFileHandle(IntPtr cx, IntPtr obj, string filename, IntPtr file);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileFileHandleForPrincipals(IntPtr cx, IntPtr obj, string filename,
															    IntPtr file, IntPtr principals);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewScriptObject(IntPtr cx, IntPtr script);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetScriptObject(IntPtr script);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_DestroyScript(IntPtr cx, IntPtr script);

		/// <summary>
		/// argnames is marshalled as an array of ANSI string pointers, nargs giving its count.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileFunction(IntPtr cx, IntPtr obj, string name, uint nargs,
                                                string[] argnames, string bytes, uint length, string filename,
                                                uint lineno);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileFunctionForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals,
                                                              string name, uint nargs, string[] argnames, string bytes,
                                                              uint length, string filename, uint lineno);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileUCFunction(IntPtr cx, IntPtr obj, string name, uint nargs,
                                                string[] argnames, IntPtr chars, uint length, string filename,
                                                uint lineno);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_CompileUCFunctionForPrincipals(IntPtr cx, IntPtr obj,
                                                                IntPtr principals, string name, uint nargs,
                                                                string[] argnames, IntPtr chars, uint length,
                                                                string filename, uint lineno);
		#endregion
		#region Decompilation
		/// <summary>
		/// Returns a pointer to a native string rather than a managed one.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_DecompileScript(IntPtr cx, IntPtr script, string name, uint indent);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_DecompileFunction(IntPtr cx, IntPtr fun, uint indent);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_DecompileFunctionBody(IntPtr cx, IntPtr fun, uint indent);

		#endregion
		/// <summary>
		/// rval is a raw pointer to caller-supplied storage that receives the result jsval.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ExecuteScript(IntPtr cx, IntPtr obj, IntPtr script, IntPtr rval);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ExecuteScriptPart(IntPtr cx, IntPtr obj, IntPtr script,
                                                    JSExecPart part, IntPtr rval);

		/// <summary>
		/// bytes is marshalled as an ANSI string; rval is raw caller storage for the resulting
		/// jsval.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_EvaluateScript(IntPtr cx, IntPtr obj, string bytes, uint length,
                                                string filename, uint lineno, IntPtr rval);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_EvaluateScriptForPrincipals(IntPtr cx, IntPtr obj,
                                                                IntPtr principals, string bytes, uint length,
                                                                string filename, uint lineno, IntPtr rval);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_EvaluateUCScript(IntPtr cx, IntPtr obj, IntPtr chars,
                                                    uint length, string filename, uint lineno, IntPtr rval);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_EvaluateUCScriptForPrincipals(IntPtr cx, IntPtr obj, IntPtr principals,
                                                                IntPtr chars, uint length, string filename,
                                                                uint lineno, IntPtr rval);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_CallFunction(IntPtr cx, IntPtr obj, IntPtr fun, uint argc, IntPtr argv, IntPtr rval);

		/// <summary>
		/// Unlike JS_CallFunction and JS_CallFunctionValue, rval is ref IntPtr here, so the result
		/// lands in a managed IntPtr variable.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_CallFunctionName(IntPtr cx, IntPtr obj, string name, uint argc,
                                                IntPtr argv, ref IntPtr rval);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_CallFunctionValue(IntPtr cx, IntPtr obj, int fval, uint argc, IntPtr argv,
                                                IntPtr rval);

		/// <summary>
		/// The returned previous callback is marshalled into a delegate. The one installed must
		/// stay referenced while set.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSBranchCallback JS_SetBranchCallback(IntPtr cx, JSBranchCallback cb);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_IsRunning(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_IsConstructing(IntPtr cx);

		/// <summary>
		/// v is a jsval in the tagged int encoding.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_SetCallReturnValue2(IntPtr cx, int v);

		#endregion
		#region String Handling

		/// <summary>
		/// bytes is marshalled as an ANSI string, with its length passed separately.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewString(IntPtr cx, string bytes, uint length);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewStringCopyN(IntPtr cx, string s, uint n);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewStringCopyZ(IntPtr cx, string s);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_InternString(IntPtr cx, string s);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewUCString(IntPtr cx, IntPtr chars, uint length);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewUCStringCopyN(IntPtr cx, IntPtr s, uint n);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewUCStringCopyZ(IntPtr cx, IntPtr s);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_InternUCStringN(IntPtr cx, IntPtr s, uint length);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_InternUCString(IntPtr cx, IntPtr s);

		/// <summary>
		/// Returns a raw pointer to the string's characters. JS_GetStringBytes below reads it into
		/// a managed string.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetStringChars(IntPtr str);

		/// <summary>
		/// The length comes back as an unsigned 32-bit count.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern uint JS_GetStringLength(IntPtr str);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_CompareStrings(IntPtr str1, IntPtr str2);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewGrowableString(IntPtr cx, IntPtr chars, uint length);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewDependentString(IntPtr cx, IntPtr str, uint start, uint length);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_ConcatStrings(IntPtr cx, IntPtr left, IntPtr right);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_MakeStringImmutable(IntPtr cx, IntPtr str);

		#endregion
		#region Error handling
		/// <summary>
		/// Only the format string is passed, with no further arguments.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ReportError(IntPtr cx, string format);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ReportErrorNumber(IntPtr cx, JSErrorCallback errorCallback,
													   IntPtr userRef, uint errorNumber);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ReportErrorNumberUC(IntPtr cx, JSErrorCallback errorCallback,
                                                  IntPtr userRef, uint errorNumber);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ReportWarning(IntPtr cx, string format);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ReportErrorFlagsAndNumber(IntPtr cx, uint flags, JSErrorCallback errorCallback,
														  IntPtr userRef, uint errorNumber);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ReportErrorFlagsAndNumberUC(IntPtr cx, uint flags, JSErrorCallback errorCallback,
														  IntPtr userRef, uint errorNumber);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ReportOutOfMemory(IntPtr cx);

		/// <summary>
		/// Returns the previous reporter. The delegate passed in must stay referenced while
		/// installed, since native code keeps only its function pointer.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern JSErrorReporter JS_SetErrorReporter(IntPtr cx, JSErrorReporter er); 

		#endregion
		#region RegEx
		/// <summary>
		/// bytes is marshalled as an ANSI string with an explicit length; flags are passed through
		/// as a uint.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewRegExpObject(IntPtr cx, string bytes, uint length, uint flags);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_NewUCRegExpObject(IntPtr cx, IntPtr chars, uint length, uint flags);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_SetRegExpInput(IntPtr cx, IntPtr input, bool multiline);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ClearRegExpStatics(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ClearRegExpRoots(IntPtr cx); 
		#endregion
		#region Locale Specific Functions

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_SetLocaleCallbacks(IntPtr cx, IntPtr callbacks);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_GetLocaleCallbacks(IntPtr cx);
		#endregion
		#region Exception Handling
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_IsExceptionPending(IntPtr cx);

		/// <summary>
		/// vp is passed by reference and receives the pending exception value as an IntPtr.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_GetPendingException(IntPtr cx, ref IntPtr vp);

		/// <summary>
		/// v is the jsval to set as the pending exception.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_SetPendingException(IntPtr cx, int v);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_ClearPendingException(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern bool JS_ReportPendingException(IntPtr cx);

		/// <summary>
		/// The returned state pointer is what JS_RestoreExceptionState and JS_DropExceptionState
		/// take.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_SaveExceptionState(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_RestoreExceptionState(IntPtr cx, IntPtr state);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern void JS_DropExceptionState(IntPtr cx, IntPtr state);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern IntPtr JS_ErrorFromException(IntPtr cx, int v);
		#endregion
		#region Multithreading
		/// <summary>
		/// Thread identifiers come back as ints.
		/// </summary>
		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_GetContextThread(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_SetContextThread(IntPtr cx);

		[DllImport("Mirilix Javascript Library.dll")]
		public static extern int JS_ClearContextThread(IntPtr cx);
		#endregion
		#endregion

		#region Methods
		/// <summary>
		/// Creates the engine on first use and returns the same object afterwards. If the
		/// constructor throws, the assignment never happens and internalInstance stays null, so the
		/// next call tries again.
		/// </summary>
		private static JavaScriptEngine Instance()
		{
			if (internalInstance == null)
			{
				internalInstance = new JavaScriptEngine();
			}

			return internalInstance;
		}

		/// <summary>
		/// Every context shares the one engine, and therefore the one runtime, with pDoc passed
		/// along to JavaScriptContext.
		/// </summary>
		public static JavaScriptContext CreateContext(PDF.Document pDoc)
		{
			return new JavaScriptContext(JavaScriptEngine.Instance(), pDoc);
		}

		/// <summary>
		/// Clears the three tag bits. For example, 0x1004 (a string tag on address 0x1000) gives
		/// 0x1000.
		/// </summary>
		public static int JSVAL_CLRTAG(int v)
		{
			return v & ~JSVAL_TAGMASK;
		}

		/// <summary>
		/// The cast to byte keeps only the low 8 bits, which still hold the three tag bits, so the
		/// result equals masking the full int. Null (0) also passes.
		/// </summary>
		public static bool JSVAL_IS_OBJECT(int v)
		{
			return (JSVAL_TAG((byte)v) == JSVAL_OBJECT);
		}

		/// <summary>
		/// True for odd values (ints) and for values tagged 2 (doubles).
		/// </summary>
		public static bool JSVAL_IS_NUMBER(int v)
		{
			return JSVAL_IS_INT(v) || JSVAL_IS_DOUBLE(v);
		}

		/// <summary>
		/// Tests bit 0 alone. For example, 11 (INT_TO_JSVAL(5)) passes while 6 (false) and 0x2002
		/// (a double) do not.
		/// </summary>
		public static bool JSVAL_IS_INT(int v)
		{
			return Convert.ToBoolean((v) & JSVAL_INT);
		}

		/// <summary>
		/// A double carries tag 2 on a pointer to the double, so 0x2002 passes.
		/// </summary>
		public static bool JSVAL_IS_DOUBLE(int v)
		{
			return JSVAL_TAG((byte)v) == JSVAL_DOUBLE;
		}

		/// <summary>
		/// A string carries tag 4 on its pointer, so 0x1004 passes.
		/// </summary>
		public static bool JSVAL_IS_STRING(int v)
		{
			return JSVAL_TAG((byte)v) == JSVAL_STRING;
		}

		/// <summary>
		/// Matches both 6 and 14 (JSVAL_FALSE and JSVAL_TRUE), whose tag is 6.
		/// </summary>
		public static bool JSVAL_IS_BOOLEAN(int v)
		{
			return JSVAL_TAG((byte)v) == JSVAL_BOOLEAN;
		}

		/// <summary>
		/// An exact comparison with 0, so no object pointer other than the zero one matches.
		/// </summary>
		public static bool JSVAL_IS_NULL(int v)
		{
			return v == JSVAL_NULL;
		}

		public static bool JSVAL_IS_VOID(int v)
		{
			return v == JSVAL_VOID;
		}

		/// <summary>
		/// Ints, doubles, strings and booleans carry non-zero tags and are primitive through the
		/// first test. Null carries the object tag but is counted as primitive by the second.
		/// </summary>
		public static bool JSVAL_IS_PRIMITIVE(int v)
		{
			return (!JSVAL_IS_OBJECT(v) || JSVAL_IS_NULL(v));
		}

		/// <summary>
		/// True when bit 0 is clear and the tag is not 6, which leaves objects (null included),
		/// doubles and strings. For example, 0x2002 passes while 11 and 14 do not.
		/// </summary>
		public static bool JSVAL_IS_GCTHING(int v)
		{
			return (!Convert.ToBoolean(v & JSVAL_INT) && !(JSVAL_IS_BOOLEAN(v)));
		}

		/// <summary>
		/// Clears the tag bits and wraps the rest as a pointer; the result points to a real item
		/// only where JSVAL_IS_GCTHING holds.
		/// </summary>
		public static IntPtr JSVAL_TO_GCTHING(int v)
		{
			return new IntPtr(JSVAL_CLRTAG(v));
		}

		/// <summary>
		/// Objects carry tag 0, so clearing the tag leaves an object's bits unchanged.
		/// </summary>
		public static IntPtr JSVAL_TO_OBJECT(int v)
		{
			return JSVAL_TO_GCTHING(v);
		}

		public static IntPtr JSVAL_TO_STRING(int v)
		{
			return JSVAL_TO_GCTHING(v);
		}

		/// <summary>
		/// An arithmetic right shift by one drops the int tag and keeps the sign. For example, 11
		/// &gt;&gt; 1 = 5, and INT_TO_JSVAL(-3) = -5 gives -5 &gt;&gt; 1 = -3.
		/// </summary>
		public static int JSVAL_TO_INT(int v)
		{
			return (v >> 1);
		}

		/// <summary>
		/// Shifts out the three tag bits: 14 &gt;&gt; 3 = 1 gives true and 6 &gt;&gt; 3 = 0 gives
		/// false. Convert.ToBoolean treats any non-zero int as true.
		/// </summary>
		public static bool JSVAL_TO_BOOLEAN(int v)
		{
			return Convert.ToBoolean(v >> JSVAL_TAGBITS);
		}

		/// <summary>
		/// Objects carry tag 0, so the pointer is returned unchanged. IntPtr.ToInt32 throws
		/// OverflowException for a 64-bit pointer that does not fit in an int.
		/// </summary>
		public static int OBJECT_TO_JSVAL(IntPtr obj)
		{
			return obj.ToInt32();
		}

		/// <summary>
		/// ORs tag 2 into the pointer, which requires its low three bits to be clear. For example,
		/// 0x2000 becomes 0x2002.
		/// </summary>
		public static int DOUBLE_TO_JSVAL(IntPtr dp)
		{
			return JSVAL_SETTAG(dp.ToInt32(), JSVAL_DOUBLE);
		}

		/// <summary>
		/// ORs tag 4 into the pointer. For example, 0x1000 becomes 0x1004, which JSVAL_TO_STRING
		/// turns back into 0x1000.
		/// </summary>
		public static int STRING_TO_JSVAL(IntPtr str)
		{
			return JSVAL_SETTAG(str.ToInt32(), JSVAL_STRING);
		}

		/// <summary>
		/// Puts 0 or 1 above the tag bits and adds tag 6, so false gives 6 and true gives 14,
		/// matching JSVAL_FALSE and JSVAL_TRUE.
		/// </summary>
		public static int BOOLEAN_TO_JSVAL(bool b)
		{
			return JSVAL_SETTAG(Convert.ToInt32(b) << JSVAL_TAGBITS, JSVAL_BOOLEAN);
		}

		/// <summary>
		/// Shifts left by one and sets bit 0, so 5 becomes 11. The top bit is shifted out, so only
		/// the range -1073741824 to 1073741823 round-trips through JSVAL_TO_INT; 1073741824 comes
		/// back as -1073741824.
		/// </summary>
		public static int INT_TO_JSVAL(int i)
		{
			return (i << 1) | JSVAL_INT;
		}

		/// <summary>
		/// Clears only bit 0, undoing PRIVATE_TO_JSVAL for pointers whose bit 0 was clear. For
		/// example, 0x3001 comes back as 0x3000.
		/// </summary>
		public static IntPtr JSVAL_TO_PRIVATE(int v)
		{
			return new IntPtr(v & ~JSVAL_INT);
		}

		/// <summary>
		/// Sets bit 0 so the value reads as an int, which also makes JSVAL_IS_GCTHING false for it.
		/// The pointer must be even for JSVAL_TO_PRIVATE to return it unchanged.
		/// </summary>
		public static int PRIVATE_TO_JSVAL(IntPtr p)
		{
			return p.ToInt32() | JSVAL_INT;
		}

		/// <summary>
		/// For int shifts C# keeps only the low five bits of the count, so JS_BIT(32) yields 1, not
		/// 0.
		/// </summary>
		public static int JS_BIT(byte n)
		{
			return (1) << n;
		}

		/// <summary>
		/// JS_BIT(n) - 1 sets the n low bits; for example, JS_BITMASK(3) = 7.
		/// </summary>
		public static int JS_BITMASK(byte n)
		{
			return (JS_BIT(n) - 1);
		}

		/// <summary>
		/// Callers pass (byte)v, and masking with 7 keeps the tag. For example, the tag of 14 is 6
		/// and the tag of 11 is 3.
		/// </summary>
		public static int JSVAL_TAG(byte v)
		{
			return v & JSVAL_TAGMASK;
		}

		/// <summary>
		/// A plain OR, so the low three bits of v must be clear or the tags mix. For example,
		/// SETTAG(3, 4) gives 7.
		/// </summary>
		public static int JSVAL_SETTAG(int v, int t)
		{
			return (v | t);
		}

		/// <summary>
		/// Returns the export's address through GetAPI rather than a delegate, ready for the
		/// raw-pointer JSClassW constructor. The four methods below do the same for the other
		/// stubs.
		/// </summary>
		public static IntPtr JS_GetPropertyStub()
		{
			return GetAPI("JS_PropertyStub");
		}

		/// <summary>
		/// Address intended for the enumerate slot of a JSClassW.
		/// </summary>
		public static IntPtr JS_GetEnumerateStub()
		{
			return GetAPI("JS_EnumerateStub");
		}

		/// <summary>
		/// Address intended for the resolve slot of a JSClassW.
		/// </summary>
		public static IntPtr JS_GetResolveStub()
		{
			return GetAPI("JS_ResolveStub");
		}

		/// <summary>
		/// Address intended for the convert slot of a JSClassW.
		/// </summary>
		public static IntPtr JS_GetConvertStub()
		{
			return GetAPI("JS_ConvertStub");
		}

		/// <summary>
		/// Address intended for the finalize slot of a JSClassW.
		/// </summary>
		public static IntPtr JS_GetFinalizeStub()
		{
			return GetAPI("JS_FinalizeStub");
		}

		/// <summary>
		/// Carries no UnmanagedFunctionPointer attribute and uses object types, so it describes a
		/// managed-side callback rather than one handed to native code.
		/// </summary>
		public delegate object JS_CallbackDelegate(object[] argv);
		/// <summary>
		/// Cdecl shape of the class property hooks. id and vp are jsvals, and assigning vp changes
		/// the value the native side sees after the call.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool JS_PropertyDelegate(IntPtr cx, IntPtr obj, int id, ref int vp);
		/// <summary>
		/// Resolve-hook variant with a flags argument and an object pointer returned through vp.
		/// JSClass and JSClassW each have an overload for it, chosen by the delegate's static type.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool JS_NewResolveDelegate(IntPtr cx, IntPtr obj, int id, uint flags, ref IntPtr vp);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool JS_EnumerateDelegate(IntPtr cx, IntPtr obj);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool JS_ResolveDelegate(IntPtr cx, IntPtr obj, int id);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool JS_ConvertDelegate(IntPtr cx, IntPtr obj, JSType type, IntPtr vp);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JS_FinalizeDelegate(IntPtr cx, IntPtr obj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSAccessMode();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSArgumentFormatter();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSBranchCallback();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSCheckAccessOp();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSErrorCallback();
		/// <summary>
		/// pMessage is marshalled from a native char pointer into a managed string; pReport stays a
		/// raw pointer.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSErrorReporter(IntPtr pContext, string pMessage, IntPtr pReport);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSExecPart();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSGCCallback();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSGCRootMapFun();
		/// <summary>
		/// argv is marshalled as an int array whose length comes from argc (SizeParamIndex = 2), so
		/// each element is one jsval argument. rval is assigned to return a jsval.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool JSNative(IntPtr cx, IntPtr obj, uint argc, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] int[] argv, ref int rval);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSObjectPrincipalsFinder();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSPrincipalsTranscoder();
		/// <summary>
		/// This takes the id as a 32-bit int, like JS_PropertyDelegate.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool JSPropertyOp(IntPtr cx, IntPtr obj, int id, ref IntPtr vp);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void JSStringFinalizeOp();

		/// <summary>
		/// Int-sized so it crosses the native boundary directly in JS_TypeOfValue and
		/// JS_ConvertValue. JSTYPE_LIMIT follows the six real types 0 to 5.
		/// </summary>
		public enum JSType : int
		{
			JSTYPE_VOID = 0,        //undefined 
			JSTYPE_OBJECT = 1,      //object 
			JSTYPE_FUNCTION = 2,    //function 
			JSTYPE_STRING = 3,      //string 
			JSTYPE_NUMBER = 4,      //number 
			JSTYPE_BOOLEAN = 5,     //boolean 
			JSTYPE_LIMIT = 6
		}

		/// <summary>
		/// Int-sized for JS_GetVersion, JS_SetVersion and JS_StringToVersion; DEFAULT and UNKNOWN
		/// sit outside the numbered values.
		/// </summary>
		public enum JSVersion : int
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
		/// Builds a JSClassW from managed hooks and keeps every delegate in a field, because the
		/// struct holds only their function pointers. A JSClass must therefore stay referenced as
		/// long as any native class built from its Class value may call those hooks.
		/// </summary>
		public class JSClass
		{
			private JSClassW classObj;

			private JS_PropertyDelegate addProperty;
			private JS_PropertyDelegate getProperty;
			private JS_PropertyDelegate setProperty;
			private JS_PropertyDelegate delProperty;
			private JS_EnumerateDelegate enumerateDelegate;
			/// <summary>
			/// Typed as object so it can hold either resolve shape, JS_ResolveDelegate or
			/// JS_NewResolveDelegate.
			/// </summary>
			private object resolveDelegate;
			private JS_ConvertDelegate convertDelegate;
			private JS_FinalizeDelegate finalizeDelegate;

			#region New and with item
			/// <summary>
			/// Hooks arrive in add, delete, get, set order and are passed on in the same order;
			/// null hooks become zero pointers in JSClassW.
			/// </summary>
			public JSClass(string pname, uint pflags, JS_PropertyDelegate pAddProperty,
				JS_PropertyDelegate pDelProperty, JS_PropertyDelegate pGetProperty,
				JS_PropertyDelegate pSetProperty, JS_EnumerateDelegate pEnumerate,
				JS_ResolveDelegate pResolve, JS_ConvertDelegate pConvert, JS_FinalizeDelegate pFinalize)
			{
				addProperty = pAddProperty;
				getProperty = pGetProperty;
				setProperty = pSetProperty;
				delProperty = pDelProperty;
				enumerateDelegate = pEnumerate;
				resolveDelegate = pResolve;
				convertDelegate = pConvert;
				finalizeDelegate = pFinalize;

				// pResolve's static type, JS_ResolveDelegate, selects the matching JSClassW
				// overload.
				classObj = new JSClassW(pname, pflags, addProperty, delProperty, getProperty,
					setProperty, enumerateDelegate, pResolve, convertDelegate, finalizeDelegate);
			}

			/// <summary>
			/// Same as the constructor above except that resolve has the JS_NewResolveDelegate
			/// shape.
			/// </summary>
			public JSClass(string pname, uint pflags,
				JS_PropertyDelegate pAddProperty, JS_PropertyDelegate pDelProperty,
				JS_PropertyDelegate pGetProperty, JS_PropertyDelegate pSetProperty,
				JS_EnumerateDelegate pEnumerate, JS_NewResolveDelegate pResolve,
				JS_ConvertDelegate pConvert, JS_FinalizeDelegate pFinalize)
			{
				addProperty = pAddProperty;
				getProperty = pGetProperty;
				setProperty = pSetProperty;
				delProperty = pDelProperty;
				enumerateDelegate = pEnumerate;
				resolveDelegate = pResolve;
				convertDelegate = pConvert;
				finalizeDelegate = pFinalize;

				// pResolve is a JS_NewResolveDelegate here, so the JSClassW overload taking that
				// type is chosen.
				classObj = new JSClassW(pname, pflags, addProperty, delProperty, getProperty,
					setProperty, enumerateDelegate, pResolve, convertDelegate, finalizeDelegate);
			}
			#endregion New and with item

			/// <summary>
			/// Gets JSClassW.
			/// </summary>
			internal JSClassW Class
			{
				// JSClassW is a value type, so this returns a copy of the struct.
				get
				{
					return classObj;
				}
			}


		}

		#region Structural Definitions

		/// <summary>
		/// Size = 72 equals 18 four-byte fields (the name pointer, flags and 16 hook pointers),
		/// which is the layout in a 32-bit process. name is marshalled as an ANSI char pointer.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Size = 72)]
		internal struct JSClassW
		{
			public string name;					// class name
			public uint flags;							// class specific flags

			// method to define in object
			public IntPtr addProperty;		// AddProperty(IntPtr cx, IntPtr obj, IntPtr jsval, IntPtr value)			
			public IntPtr delProperty;	// DeleteProperty(IntPtr cx, IntPtr obj, IntPtr jsval, IntPtr value)	
			public IntPtr getProperty;	    //  Get property(IntPtr cx, IntPtr obj, IntPtr jsval, IntPtr value)
			public IntPtr setProperty;	    // SetProperty (IntPtr cx, IntPtr obj, IntPtr jsval, IntPtr value)
			public IntPtr enumerate;		// Enumerate(IntPtr cx, IntPtr obj)   
			public IntPtr resolve;		// ResolveResultDelegate (IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr resolved)
			public IntPtr convert;		// Convert(IntPtr cx, IntPtr obj, IntPtr type, ref IntPtr vp)	 
			public IntPtr finalize;		// Finalize(IntPtr cx, IntPtr obj)	            
			public IntPtr getObjectOps;		// object Operations Method  
			public IntPtr checkAccess;		// check Access(IntPtr cx, IntPtr obj, IntPtr id, uint mode, IntPtr vp);
			public IntPtr call;				// Call(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr vp)
			public IntPtr construct;		// Construct (IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr vp)
			public IntPtr xdrObject;		// Serialize (IntPtr xdr,  IntPtr objp)
			public IntPtr hasInstance;		// HasInstance (IntPtr cx, IntPtr obj, IntPtr v, ref bool bp)
			public IntPtr mark;				// (IntPtr cx, IntPtr obj, IntPtr thing, IntPtr arg)
			public IntPtr reserveSlots;		// (IntPtr cx, IntPtr obj)

			/// <summary>
			/// For addresses obtained directly, such as the JS_Get*Stub results; nothing here keeps
			/// any delegate behind them alive.
			/// </summary>
			public JSClassW(string pname, uint pflags, IntPtr paddProperty,
				IntPtr pdelProperty, IntPtr pgetProperty,
				IntPtr psetProperty, IntPtr penumerate, IntPtr presolve,
				IntPtr pconvert, IntPtr pfinalize)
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

				// use defaults for the remaining hooks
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
			/// Each non-null delegate becomes a function pointer through
			/// GetFunctionPointerForDelegate, and null becomes zero. The struct does not keep the
			/// delegates alive, which is why JSClass stores them.
			/// </summary>
			public JSClassW(string pname, uint pflags, JS_PropertyDelegate paddProperty,
				JS_PropertyDelegate pdelProperty, JS_PropertyDelegate pgetProperty,
				JS_PropertyDelegate psetProperty, JS_EnumerateDelegate penumerate,
				JS_ResolveDelegate presolve, JS_ConvertDelegate pconvert,
				JS_FinalizeDelegate pfinalize)
			{
				name = pname;
				flags = pflags;

				addProperty = (paddProperty == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(paddProperty);
				delProperty = (pdelProperty == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(pdelProperty);
				getProperty = (pgetProperty == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(pgetProperty);
				setProperty = (psetProperty == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(psetProperty);

				enumerate = (penumerate == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(penumerate);
				resolve = (presolve == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(presolve);
				convert = (pconvert == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(pconvert);
				finalize = (pfinalize == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(pfinalize);

				// use defaults for the remaining hooks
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
			/// Identical to the overload above except that resolve takes the JS_NewResolveDelegate
			/// shape.
			/// </summary>
			public JSClassW(string pname, uint pflags, JS_PropertyDelegate paddProperty,
				JS_PropertyDelegate pdelProperty, JS_PropertyDelegate pgetProperty,
				JS_PropertyDelegate psetProperty, JS_EnumerateDelegate penumerate,
				JS_NewResolveDelegate presolve, JS_ConvertDelegate pconvert,
				JS_FinalizeDelegate pfinalize)
			{
				name = pname;
				flags = pflags;

				addProperty = (paddProperty == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(paddProperty);
				delProperty = (pdelProperty == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(pdelProperty);
				getProperty = (pgetProperty == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(pgetProperty);
				setProperty = (psetProperty == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(psetProperty);

				enumerate = (penumerate == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(penumerate);
				resolve = (presolve == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(presolve);
				convert = (pconvert == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(pconvert);
				finalize = (pfinalize == null) ? IntPtr.Zero :
					Marshal.GetFunctionPointerForDelegate(pfinalize);

				// use defaults for the remaining hooks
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

		#region Errors
		/// <summary>
		/// Sequential layout with the string fields marshalled as ANSI pointers and the UC fields
		/// left as raw pointers for manual reading.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct JSErrorReport
		{
			public string FileName;
			public uint LineNo;
			public string LineBuf;
			public string Token;
			public IntPtr UcLineBuf;
			public IntPtr UcToken;
			public uint Flags;
			public uint ErrorNumber;
			public IntPtr UcMessage;
			public IntPtr MessageArgs;
		}
		#endregion

		#region Properties POD
		/// <summary>
		/// Wraps the array so the marshal helper can take it by value; copying the struct copies
		/// only the array reference, not the entries.
		/// </summary>
		[Serializable]
		public struct JSPropertySpecArray
		{
			private JSPropertySpec[] items;

			public JSPropertySpecArray(JSPropertySpec[] pitems)
			{
				items = pitems;
			}

			public JSPropertySpec[] Items
			{
				get { return items; }
				set { items = value; }
			}
		}

		/// <summary>
		/// Same wrapper as JSPropertySpecArray, for function specs.
		/// </summary>
		[Serializable]
		public struct JSFunctionSpecArray
		{
			private JSFunctionSpec[] items;

			public JSFunctionSpecArray(JSFunctionSpec[] pitems)
			{
				items = pitems;
			}

			public JSFunctionSpec[] Items
			{
				get { return items; }
				set { items = value; }
			}
		}

		/// <summary>
		/// Allocates one HGlobal block and writes each JSPropertySpec into it with StructureToPtr,
		/// stepping by Marshal.SizeOf(JSPropertySpec). The caller owns the block and frees it with
		/// Marshal.FreeHGlobal once native code stops reading it. The block has Marshal.SizeOf(sa)
		/// bytes beyond the items that this method does not write. Reading Items[0] in the size
		/// expression throws for an empty array, so nothing is allocated then.
		/// </summary>
		public static IntPtr MarshalJSPropertySpecArray(JSPropertySpecArray sa)
		{
			JSPropertySpec arrayItem;

			IntPtr memPtr = Marshal.AllocHGlobal(Marshal.SizeOf(sa) + Marshal.SizeOf(sa.Items[0]) * sa.Items.Length);
			IntPtr tmpPtr = new IntPtr(memPtr.ToInt32());

			for (int i = 0; i < sa.Items.Length; i++)
			{
				arrayItem = sa.Items[i];
				// fDeleteOld is false because the block is freshly allocated and holds no earlier
				// structure to release.
				Marshal.StructureToPtr(arrayItem, tmpPtr, false);
				// Moves to the next slot, so entries sit back to back with no padding between them
				// beyond the struct's own size.
				tmpPtr = new IntPtr(tmpPtr.ToInt32() + Marshal.SizeOf(typeof(JSPropertySpec)));
			}

			return memPtr;
		}

		/// <summary>
		/// Same scheme as MarshalJSPropertySpecArray for JSFunctionSpec entries. The block suits
		/// JS_DefineFunctions or the fs arguments of JS_InitClass and is freed by the caller with
		/// Marshal.FreeHGlobal.
		/// </summary>
		public static IntPtr MarshalJSFunctionSpecArray(JSFunctionSpecArray sa)
		{
			JSFunctionSpec arrayItem;

			IntPtr memPtr = Marshal.AllocHGlobal(Marshal.SizeOf(sa) + Marshal.SizeOf(sa.Items[0]) * sa.Items.Length);
			IntPtr tmpPtr = new IntPtr(memPtr.ToInt32());

			for (int i = 0; i < sa.Items.Length; i++)
			{
				arrayItem = sa.Items[i];
				Marshal.StructureToPtr(arrayItem, tmpPtr, false);
				tmpPtr = new IntPtr(tmpPtr.ToInt32() + Marshal.SizeOf(typeof(JSFunctionSpec)));
			}

			return memPtr;
		}

		#endregion
		#endregion
		#endregion

		/// <summary>
		/// -1 marks that the library has not been loaded yet; GetAPI stores the handle on first
		/// use.
		/// </summary>
		private static int hModule = -1;

		/// <summary>
		/// Loads the native library by file name the first time, then looks up methodName with
		/// GetProcAddress and wraps the returned address in an IntPtr.
		/// </summary>
		private static IntPtr GetAPI(string methodName)
		{
			if (hModule < 0)
				hModule = Kernel32.LoadLibrary("Mirilix Javascript Library.dll");

			return new IntPtr(Kernel32.GetProcAddress(hModule, methodName));
		}

	    
		/// <summary>
		/// Private so that only Instance() creates the engine. Throws when CreateEngine reports
		/// that JS_Init returned zero.
		/// </summary>
		private JavaScriptEngine()
		{
		    if (!CreateEngine())
		    {
		        throw new System.Exception("Failed to construct JavaScript Engine");
		    }
		}

		/// <summary>
		/// The runtime handle that contexts pass as rt, for example to JS_NewContext.
		/// </summary>
		internal IntPtr Runtime
		{
			get
			{
				return runtimeAddr;
			}
		}

		#region Protected_Methods

		/// <summary>
		/// Releases the native runtime.
		/// </summary>
		~JavaScriptEngine()
		{
			// Any exception from the release is swallowed, because an exception escaping a
			// finalizer would end the process.
			try
			{
				if (runtimeAddr != IntPtr.Zero)
					JS_Finish(runtimeAddr);

				// Set to zero so a second pass cannot finish the same runtime twice.
				runtimeAddr = IntPtr.Zero;
			}
			catch
			{

			}
		}
		#endregion

		#region Private-Methods

		/// <summary>
		/// Creates the engine.
		/// </summary>
		/// <returns></returns>
		internal bool CreateEngine()
		{
			// 64 << 20 = 67108864 bytes is passed as maxbytes.
			runtimeAddr = JS_Init((uint)64 << 20);

			// A zero handle means JS_Init failed; the constructor turns the false result into an
			// exception.
			if (runtimeAddr.Equals(IntPtr.Zero))
			{
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Gets the characters of a string as a managed string.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string JS_GetStringBytes(IntPtr str)
		{
			// The returned pointer belongs to the native string; nothing here frees it.
			IntPtr ptr = JS_GetStringChars(str);

			// PtrToStringAuto reads up to the first zero character, treating the data as UTF-16 on
			// Windows. JS_GetStringLength is not consulted, so a string containing a zero
			// character comes back cut short.
			string result = Marshal.PtrToStringAuto(ptr);

			return result;
		}
	}
}
