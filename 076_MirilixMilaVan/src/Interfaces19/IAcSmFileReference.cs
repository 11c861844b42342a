/*
 * Declares the managed view of a COM object that extends IAcSmPersist with three string-based
 * file-name calls. Every call goes through the native vtable in declaration order. A failing
 * HRESULT is raised as an exception, and each BSTR result comes back as a C# string.
 */
namespace Mirilix.MilaVan.Interfaces19
{
	using global::System;
	using global::System.ComponentModel;
	using global::System.Diagnostics;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;
	using global::System.Text;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("1FE1E2EE-EDCF-45E6-9824-EB48A0505C60")]
	public interface IAcSmFileReference : IAcSmPersist
	{
		/// <summary>
		/// The runtime lays out only the members declared on an IUnknown-based interface, so each
		/// IAcSmPersist member is repeated with new in the base's slot order. Removing or
		/// reordering any of them misroutes every later call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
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
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmDatabase GetDatabase();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
		
		/// <summary>
		/// The three added members follow GetDirectlyOwnedObjects in the native vtable.
		/// ResolveFileName is a separate slot from GetFileName and returns its own string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string pValue);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetFileName();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string ResolveFileName();
	}
}
