/*
 * Declares a COM interface for a component that holds AcSmAcDbBlockRecordReference objects, adding
 * add, remove and enumerate calls after the members it inherits. The members of IAcSmPersist and
 * IAcSmComponent come first, in their base order, because each declaration binds to the next
 * native vtable slot. The runtime supplies every body.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces243
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("AC463E06-D37A-4BBF-BC79-3537C6795A1A")]
	public interface IAcSmCalloutBlocks : IAcSmComponent, IAcSmPersist
	{
		/// <summary>
		/// The hidden flag only changes how a type library presents the method; the method still
		/// takes the first slot after those of IUnknown.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		AcSmDatabase GetDatabase();

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clear();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDesc();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();

		/// <summary>
		/// Add and Remove pass the block reference as an interface pointer; any result for a
		/// duplicate or absent reference comes from the native side as a COM error.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Add([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Remove([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

		/// <summary>
		/// Returns the enumerator as a COM interface pointer; it is the last slot, so new members
		/// must go after it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IAcSmEnumAcDbBlockRecordReference GetEnumerator();
	}
}
