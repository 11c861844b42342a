/*
 * Declares how managed code calls a COM object that persists itself through a filer, reports its
 * owner, id and directly owned objects, carries a name, description, file names and a custom
 * property bag, and can be locked and unlocked. It also issues object ids, finds objects by handle
 * string and keeps event handlers that it can notify. Each call goes to a vtable slot of the
 * native object. Strings cross as BSTRs, arrays as SAFEARRAYs of IUnknown pointers and other
 * objects as interface pointers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;

using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces23
{
	/// <summary>
	/// The Guid is the interface id used in QueryInterface when a COM object is cast to this type,
	/// so a wrong value makes that cast throw InvalidCastException. With InterfaceIsIUnknown,
	/// members map to vtable slots purely by declaration order after the three IUnknown slots.
	/// Adding, removing or reordering a member therefore sends every later call to the wrong native
	/// method.
	/// </summary>
	[ComImport, Guid("DFB01213-18F9-4EB7-AD19-59F28DDA4C20")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmDatabase : IAcSmComponent, IAcSmPersist
	{
		/// <summary>
		/// For a ComImport interface the runtime builds slots only from members declared here, not
		/// from base interfaces, so slots shared with the bases must be repeated in native order.
		/// FHidden only hides a member from type library browsers.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		Guid GetClassID();

		/// <summary>
		/// With no MarshalAs, the bool is marshalled as a 4-byte Win32 BOOL, and any nonzero value
		/// becomes true.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Load([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clear();

		/// <summary>
		/// The SAFEARRAY arrives as a managed Array of wrapped COM objects; cast each element to
		/// its interface before use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetName([MarshalAs(UnmanagedType.BStr), In] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDesc();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();

		/// <summary>
		/// Omitting the argument sends the literal string "0", not null or an empty string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void LoadFromFile([MarshalAs(UnmanagedType.BStr), In] string templateDstFileName = "0");

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetFileName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFileName([MarshalAs(UnmanagedType.BStr), In] string newVal);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTemplateDstFileName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheetSet GetSheetSet();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void LockDb([MarshalAs(UnmanagedType.IUnknown), In] object pObject);

		/// <summary>
		/// A call that omits bCommit passes true. As in LockDb, pObject crosses as a bare IUnknown
		/// pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UnlockDb([MarshalAs(UnmanagedType.IUnknown), In] object pObject, [In] bool bCommit = true);

		[MethodImpl(MethodImplOptions.InternalCall)]
		AcSmLockStatus GetLockStatus();

		/// <summary>
		/// Both are out BSTRs filled by the native side, which the marshaller converts to managed
		/// strings.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetLockOwnerInfo([MarshalAs(UnmanagedType.BStr), Out] out string pstrUserName, [MarshalAs(UnmanagedType.BStr), Out] out string pstrMachineName);

		/// <summary>
		/// Besides the returned id, this yields an int through idcookie, and RegisterOwner takes an
		/// int idcookie as its first argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetNewObjectId([MarshalAs(UnmanagedType.BStr), In] string hand, out int idcookie);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void RegisterOwner([In] int idcookie, [MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pObject, [MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumPersist GetEnumerator();

		/// <summary>
		/// Register returns an int, and Unregister takes an int cookie. A managed handler reaches
		/// native code through a COM callable wrapper.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		int Register([MarshalAs(UnmanagedType.Interface), In] IAcSmEvents eventHandler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Unregister([In] int cookie);

		/// <summary>
		/// Takes the same arguments as IAcSmEvents.OnChanged. ComAliasName only records the type
		/// library name, and the enum crosses as its integer value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void NotifyRegisteredEventHandlers([ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent"), In] AcSmEvent eventcode, [MarshalAs(UnmanagedType.Interface), In] IAcSmPersist comp);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist FindObject([MarshalAs(UnmanagedType.BStr), In] string hand);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)]
		Array FindAcDbObjectReferences([MarshalAs(UnmanagedType.Interface), In] AcadObject pAcDbObject);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void UpdateInMemoryDwgHints();

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetIsTemporary();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetIsTemporary();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDbVersion();
	}
}
