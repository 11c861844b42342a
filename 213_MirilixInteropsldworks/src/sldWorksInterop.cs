/*
 * Declares managed views of COM interfaces that a hosting application exposes, so .NET code can
 * call them through runtime callable wrappers. Most are enumerators with the standard COM IEnum
 * shape. Next hands out items, Skip advances, Reset rewinds and Clone copies the cursor, and each
 * enumerator is typed to one element interface such as Body2, Edge, Face or ModelDoc2. IEntity is
 * a dual interface that exposes attribute, selection, component and distance calls both by vtable
 * slot and by DispId. No method has a managed body: the attributes tell the runtime to marshal
 * each call to the native object, so member order, signatures and GUIDs must match the native
 * definitions exactly.
 */
namespace Mirilix.Interop.sldworks
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Declared InterfaceIsIUnknown, so calls go straight through vtable slots after the three
	/// IUnknown methods. The runtime maps members to slots by declaration order, so inserting,
	/// removing or reordering members here shifts every later call onto the wrong native method.
	/// The Guid is what QueryInterface asks for when a COM object is cast to this type.
	/// </summary>
	[Guid("97A9BEFA-6814-4FA6-ACB4-8CC84F76FB99")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumBodies2
	{
		/// <summary>
		/// Requests Celt items and reports how many arrived in PceltFetched. Without PreserveSig,
		/// the void return makes the runtime throw COMException on a failure HRESULT. A short fetch
		/// at the end of the sequence is a success code in the IEnum convention, so a loop should
		/// stop when PceltFetched comes back 0 rather than wait for an exception. For example,
		/// calling with Celt 1 until PceltFetched is 0 walks each item once.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Body2 Rgelt, [Out, In] ref int PceltFetched);

		/// <summary>
		/// Moves the cursor forward by Celt items without returning them. In the IEnum convention,
		/// skipping past the end is a success code rather than a failure, so no exception signals
		/// the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		/// <summary>
		/// Rewinds the cursor to the first item so the same enumerator can be walked again from the
		/// start.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		/// <summary>
		/// Returns a second enumerator that starts at this one's current position, so two passes
		/// can advance independently. The out parameter is typed as EnumBodies2, not IEnumBodies2.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumBodies2 Ppenum);
	}

	/// <summary>
	/// Same vtable contract as IEnumBodies2, but it yields Body rather than Body2 objects and has
	/// its own Guid, so a cast succeeds only if the native object answers QueryInterface for this
	/// identifier.
	/// </summary>
	[Guid("83A33D96-27C5-11CE-BFD4-00400513BB57")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumBodies
	{
		/// <summary>
		/// Follows the same Next rule: stop when PceltFetched comes back 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Body Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumBodies Ppenum);
	}

	/// <summary>
	/// Has no InterfaceType attribute, so the runtime treats it as dual. Early-bound calls use
	/// vtable slots in declaration order after the IDispatch methods, while late-bound callers
	/// reach members through the DispId values, so both the order and each DispId must stay as
	/// declared.
	/// </summary>
	[Guid("83A33D65-27C5-11CE-BFD4-00400513BB57")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	public interface IEntity
	{
		/// <summary>
		/// The string is marshalled as a BSTR only for the duration of the call, and the int result
		/// is passed through with no managed check of its value.
		/// </summary>
		[DispId(65537)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		int CreateStringAttributeDefinition([In, MarshalAs(UnmanagedType.BStr)] string IdentifierString);

		[DispId(65538)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool CreateStringAttribute([In] int DefinitionTag, [In, MarshalAs(UnmanagedType.BStr)] string StringValue);

		/// <summary>
		/// The marshaller copies the returned BSTR into a managed string and frees the native one,
		/// so callers have nothing to release.
		/// </summary>
		[DispId(65539)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string FindStringAttribute([In] int DefinitionTag);

		/// <summary>
		/// bool results on these COM methods are marshalled from VARIANT_BOOL by default.
		/// </summary>
		[DispId(65540)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool RemoveStringAttribute([In] int DefinitionTag);

		/// <summary>
		/// Late-bound twin of IFindAttribute. It takes and returns IDispatch, so the caller must
		/// cast the resulting object, and WhichOne is forwarded as given.
		/// </summary>
		[DispId(65541)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object FindAttribute([In, MarshalAs(UnmanagedType.IDispatch)] object AttributeDef, [In] int WhichOne);

		/// <summary>
		/// Typed form of FindAttribute. The marshaller queries the returned pointer for Attribute,
		/// so the call site needs no cast.
		/// </summary>
		[DispId(65542)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Attribute IFindAttribute([In, MarshalAs(UnmanagedType.Interface)] AttributeDef AttributeDef, [In] int WhichOne);

		[DispId(65543)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool Select([In] bool AppendFlag);

		/// <summary>
		/// Shares its name with object.GetType and hides it on this interface. A call through an
		/// IEntity-typed reference returns this COM int, while a call through an object reference
		/// still returns System.Type.
		/// </summary>
		[DispId(65544)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		int GetType();

		/// <summary>
		/// Returns a bare IDispatch object. IGetComponent and IGetComponent2 return typed Component
		/// and Component2 references instead.
		/// </summary>
		[DispId(65545)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetComponent();

		[DispId(65546)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Component IGetComponent();

		/// <summary>
		/// Passes AppendFlag and Mark together, unlike Select, which takes the flag alone.
		/// </summary>
		[DispId(65547)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool SelectByMark([In] bool AppendFlag, [In] int Mark);

		[DispId(65549)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DeleteModelName();

		[DispId(65550)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool DeSelect();

		[DispId(65551)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Component2 IGetComponent2();

		/// <summary>
		/// The selection calls differ in what they pass along. Select2 takes a flag and an int
		/// Mark, Select3 adds a Callout, and Select4 takes a flag with a SelectData object.
		/// </summary>
		[DispId(65552)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool Select2([In] bool Append, [In] int Mark);

		[DispId(65553)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool Select3([In] bool Append, [In] int Mark, [MarshalAs(UnmanagedType.Interface), In] Callout Callout);

		[DispId(65555)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Entity GetSafeEntity();

		[DispId(65556)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool Select4([In] bool Append, [In, MarshalAs(UnmanagedType.Interface)] SelectData Data);

		/// <summary>
		/// The View argument is marshalled as an interface pointer, and the result comes back typed
		/// as DrawingComponent.
		/// </summary>
		[DispId(65557)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		DrawingComponent GetDrawingComponent([In, MarshalAs(UnmanagedType.Interface)] View View);

		/// <summary>
		/// Late-bound distance query. Parameter, Position1 and Position2 travel as VARIANTs, so the
		/// positions come back as boxed objects whose shape the caller must inspect before casting.
		/// Distance is a plain double, and the int result is returned as given.
		/// </summary>
		[DispId(65558)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		int GetDistance([In, MarshalAs(UnmanagedType.IDispatch)] object BaseEntity, [In] bool MinDistance, [In, MarshalAs(UnmanagedType.Struct)] object Parameter, [MarshalAs(UnmanagedType.Struct), Out] out object Position1, [MarshalAs(UnmanagedType.Struct), Out] out object Position2, [Out] out double Distance);

		/// <summary>
		/// Early-bound counterpart of GetDistance. Parameter is passed by reference as a pointer to
		/// a double, and each position is marshalled as a pointer to a single double.
		/// </summary>
		[DispId(65559)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		int IGetDistance([In, MarshalAs(UnmanagedType.Interface)] Entity BaseEntity, [In] bool MinDistance, [In] ref double Parameter, [Out] out double Position1, [Out] out double Position2, [Out] out double Distance);
	}

	/// <summary>
	/// Same four-method IUnknown enumerator contract as IEnumBodies2, yielding Edge objects. Member
	/// order must keep matching the native vtable.
	/// </summary>
	[Guid("83A33D5F-27C5-11CE-BFD4-00400513BB57")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumEdges
	{
		/// <summary>
		/// Stop iterating when PceltFetched returns 0. Edge is received as an interface pointer and
		/// wrapped by the runtime.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Edge Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumEdges Ppenum);
	}

	/// <summary>
	/// Enumerator over Face objects with the same Next, Skip, Reset and Clone contract.
	/// </summary>
	[Guid("83A33D5B-27C5-11CE-BFD4-00400513BB57")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumFaces
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Face Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumFaces Ppenum);
	}

	/// <summary>
	/// Enumerator over CoEdge objects. Clone returns EnumCoEdges positioned where this cursor
	/// stands.
	/// </summary>
	[Guid("83A33D61-27C5-11CE-BFD4-00400513BB57")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumCoEdges
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out CoEdge Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumCoEdges Ppenum);
	}

	/// <summary>
	/// Enumerator over Loop objects with the same contract and declaration-order rule.
	/// </summary>
	[Guid("83A33D5D-27C5-11CE-BFD4-00400513BB57")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumLoops
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Loop Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumLoops Ppenum);
	}

	/// <summary>
	/// Yields Component2 objects. IEnumComponents below yields the Component type under a separate
	/// Guid.
	/// </summary>
	[Guid("F6804D12-B73A-49AF-81C6-05BABB58B812")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumComponents2
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Component2 Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumComponents2 Ppenum);
	}

	/// <summary>
	/// Enumerator over Component objects, distinct from IEnumComponents2 because QueryInterface
	/// matches on Guid.
	/// </summary>
	[Guid("51EFB944-D449-11D3-AEBE-00C04F683CBA")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumComponents
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Component Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumComponents Ppenum);
	}

	/// <summary>
	/// Enumerator over Curve objects with the same four-method contract.
	/// </summary>
	[Guid("5B57E3BC-7139-11D3-AEA2-00C04F683CBA")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumCurves
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Curve Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumCurves Ppenum);
	}

	/// <summary>
	/// Enumerator over DrSection objects. Failure HRESULTs from any member surface as COMException.
	/// </summary>
	[Guid("585A6A15-E95B-11D3-AEBC-00C04F603FAF")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumDrSections
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out DrSection Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumDrSections Ppenum);
	}

	/// <summary>
	/// Yields Face2 rather than Face, so it is a separate interface from IEnumFaces with its own
	/// Guid.
	/// </summary>
	[Guid("61ECFF18-AC2C-405E-B9B8-30D85FDB5087")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumFaces2
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Face2 Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumFaces2 Ppenum);
	}

	/// <summary>
	/// Enumerator over ModelDoc objects with the same Next, Skip, Reset and Clone contract.
	/// </summary>
	[Guid("83A33DB3-27C5-11CE-BFD4-00400513BB57")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumDocuments
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out ModelDoc Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumDocuments Ppenum);
	}

	/// <summary>
	/// Counterpart of IEnumDocuments yielding ModelDoc2 objects, with Clone typed to
	/// EnumDocuments2.
	/// </summary>
	[Guid("76D82D71-339A-4D1C-91A1-F6AC0CF9B625")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumDocuments2
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out ModelDoc2 Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumDocuments2 Ppenum);
	}

	/// <summary>
	/// Enumerator over DisplayDimension objects. As with every enumerator here, stop when Next
	/// reports 0 fetched.
	/// </summary>
	[Guid("83A33DAB-27C5-11CE-BFD4-00400513BB57")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IEnumDisplayDimensions
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out DisplayDimension Rgelt, [Out, In] ref int PceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Skip([In] int Celt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Reset();

		/// <summary>
		/// The returned EnumDisplayDimensions starts at the current position and advances
		/// independently of this cursor.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out EnumDisplayDimensions Ppenum);
	}
}
