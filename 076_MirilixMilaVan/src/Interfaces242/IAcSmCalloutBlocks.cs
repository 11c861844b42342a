/*
 * Declares a dual COM interface that first repeats, with new, the persistence members and then the
 * component members: name, description and custom property bag. It then adds three members of its
 * own, which add, remove and enumerate block-record references. Because declaration order sets the
 * vtable slots, the repeated members must stay in the same order as in the interfaces they come
 * from.
 */
namespace Mirilix.MilaVan.Interfaces242
{
	using System;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	using GeneratedCodeAttribute=System.CodeDom.Compiler.GeneratedCodeAttribute;
	using DebuggerNonUserCodeAttribute=System.Diagnostics.DebuggerNonUserCodeAttribute;
	using DebuggerStepThroughAttribute=System.Diagnostics.DebuggerStepThroughAttribute;
	
	
	/// <summary>
	/// The GUID identifies this interface's IID, and the dual layout means IDispatch slots precede
	/// the declared members.
	/// </summary>
	[ComImport()]
	[Guid("AC463E06-D37A-4BBF-BC79-3537C6795A1A")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmCalloutBlocks : IAcSmComponent, IAcSmPersist
	{
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new AcSmDatabase GetDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// GetName precedes SetName here, matching IAcSmComponent. Each interface follows its own
		/// type library's order, so don't sort these members.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new string GetDesc();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmCustomPropertyBag GetCustomPropertyBag();

		/// <summary>
		/// Add, Remove and GetEnumerator sit after GetCustomPropertyBag. Any new member belongs
		/// after GetEnumerator so that existing slots stay where they are.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Add([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Remove([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

		/// <summary>
		/// The enumerator comes back as an interface pointer over the held block-record references.
		/// Cross-check it against Add and Remove when changing how references are stored.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumAcDbBlockRecordReference GetEnumerator();
	}
}
