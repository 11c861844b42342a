/*
 * Declares the managed view of a COM object, reached through IUnknown, that joins the
 * IAcSmComponent and IAcSmPersist members with calls for files, locks, object ids, event handlers
 * and lookups. Each method is a vtable slot that the runtime forwards to the native object, so the
 * order of declaration is the binding contract. No method uses PreserveSig, so a failing HRESULT
 * is raised as an exception and each [out, retval] value comes back as the C# return value.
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

	using global::Mirilix.Interop.acad;

	/// <summary>
	/// The GUID must match the native interface's IID. Casting a COM object to this type queries
	/// for it and throws InvalidCastException if the object lacks it.
	/// </summary>
	[ComImport]
	[Guid("E7D26711-89D8-4ECF-AA65-AB658FB9FE66")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmDatabase : IAcSmComponent, IAcSmPersist
	{
		/// <summary>
		/// For an IUnknown-based interface the runtime lays out only the members declared here.
		/// Every inherited member is therefore repeated with new, in the base interfaces' slot
		/// order and ahead of the added members. Dropping or reordering one shifts every later call
		/// onto the wrong native function.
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
		
		/// <summary>
		/// The SAFEARRAY of VT_UNKNOWN arrives as an Array of plain objects, so callers cast each
		/// element to the interface they need.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetName();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetDesc();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmCustomPropertyBag GetCustomPropertyBag();
		
		/// <summary>
		/// The default string is compiled into each caller, so changing it here only affects
		/// callers that are rebuilt.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void LoadFromFile([In][MarshalAs(UnmanagedType.BStr)] string templateDstFileName = "0");
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetFileName();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string newVal);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTemplateDstFileName();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheetSet GetSheetSet();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void LockDb([In][MarshalAs(UnmanagedType.IUnknown)] object pObject);
		
		/// <summary>
		/// LockDb and UnlockDb take the same kind of IUnknown argument. The bCommit default of true
		/// is also fixed into callers when they compile.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UnlockDb([In][MarshalAs(UnmanagedType.IUnknown)] object pObject, [In] bool bCommit = true);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		AcSmLockStatus GetLockStatus();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetLockOwnerInfo([MarshalAs(UnmanagedType.BStr)] out string pstrUserName, [MarshalAs(UnmanagedType.BStr)] out string pstrMachineName);
		
		/// <summary>
		/// The int written to idcookie has the same name and type as RegisterOwner's first
		/// parameter. The hand string is the same kind of argument that FindObject takes.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetNewObjectId([In][MarshalAs(UnmanagedType.BStr)] string hand, out int idcookie);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RegisterOwner([In] int idcookie, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObject, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumPersist GetEnumerator();
		
		/// <summary>
		/// The returned int has the same type as the cookie that Unregister accepts. The handler is
		/// an IAcSmEvents, whose OnChanged has the same parameters as
		/// NotifyRegisteredEventHandlers.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Unregister([In] int cookie);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void NotifyRegisteredEventHandlers([In][ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist FindObject([In][MarshalAs(UnmanagedType.BStr)] string hand);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)]
		Array FindAcDbObjectReferences([In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);
		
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
