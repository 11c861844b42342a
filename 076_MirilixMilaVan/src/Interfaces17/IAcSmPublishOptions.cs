/*
 * Declares a COM interface, identified by its Guid, through which managed code reads and writes a
 * set of publish settings held by a native object. .NET does not merge an inherited COM vtable, so
 * the IAcSmPersist members are redeclared with new, in base order, and this interface's own
 * accessors follow them. Declaration order is slot order, so moving or dropping any member makes
 * every later call land on the wrong native method. Each setting here is exposed as a Get/Set pair
 * over one value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces17
{
	/// <summary>
	/// ComImport means no managed class implements this interface; casting a runtime-callable
	/// wrapper to it issues QueryInterface with the Guid below, and the cast throws if the native
	/// object does not answer to it.
	/// </summary>
	[ComImport]
	[Guid("E4907BC5-E219-4C1C-8CB2-0D2F45EF2774")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmPublishOptions : IAcSmPersist
	{
		/// <summary>
		/// FHidden only hides the method when a type library is browsed; it does not change how the
		/// call is dispatched.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		new Guid GetClassID();

		/// <summary>
		/// Without PreserveSig, a failing HRESULT is thrown as an exception and the native out
		/// value becomes the return value; this holds for every member of the interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmDatabase GetDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();

		/// <summary>
		/// The marshaler turns the native SAFEARRAY of IUnknown pointers into a managed Array whose
		/// elements are wrapper objects.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects(
			[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// The slots from here on belong to this interface itself, and their order must match the
		/// native vtable just as the redeclared base slots above do.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmFileReference GetDefaultOutputdir();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDefaultOutputdir([In] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pValue);

		/// <summary>
		/// These flag pairs use the runtime's default Boolean marshaling for COM, which is why they
		/// carry no MarshalAs.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetDwfType();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDwfType([In] bool value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetPromptForName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPromptForName([In] bool value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetUsePassword();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetUsePassword([In] bool value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetPromptForPassword();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPromptForPassword([In] bool value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetLayerInfo();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetLayerInfo([In] bool value);

		/// <summary>
		/// The unrecognized data and unrecognized sections pairs use the same bag type but are
		/// separate slots, read and written independently.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetUnrecognizedData();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetUnrecognizedData([In] [MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyBag bag);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetUnrecognizedSections();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetUnrecognizedSections(
			[In] [MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyBag sectionArray);
	}
}
