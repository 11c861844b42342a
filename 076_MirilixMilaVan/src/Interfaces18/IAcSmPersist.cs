namespace Mirilix.MilaVan.Interfaces18
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// IAcSmPersist is an AcSmPersist class interface (base). 
	/// This object is a base class for all persistent objects.
	/// </summary>
	[Guid("F244127A-48A6-4675-9E11-B5894B5447B2")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IAcSmPersist
	{
		#region Methods called by AXIS only
		/// <summary>
		/// GetClassID returns the COM ClassID of the persistent object (only used for COM create).
		/// </summary>
		/// <returns>Class ID</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		Guid GetClassID();
		
		/// <summary>
		/// GetIsDirty returns if the object needs to be saved or not.
		/// </summary>
		/// <returns>If the object needs to be saved</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetIsDirty();
		#endregion

		/// <summary>
		/// Load reads the parameters from the filer for DWG/DST.
		/// </summary>
		/// <param name="pFiler">The filer interface</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		
		/// <summary>
		/// Save writes the parameters to the filer for DWG/DST.
		/// </summary>
		/// <param name="pFiler">The filer interface</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		
		/// <summary>
		/// GetTypeName returns the fully qualified type name.
		/// </summary>
		/// <returns>Full type name</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTypeName();
		
		/// <summary>
		/// InitNew initializes a new instance when an object is created and added to a database.
		/// This initializes a new instance with owner information.
		/// </summary>
		/// <param name="pOwner">The persistent owner</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		/// <summary>
		/// GetOwner returns the owner.
		/// </summary>
		/// <returns>Owner persistent object</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetOwner();
		
		/// <summary>
		/// SetOwner sets the owner.
		/// </summary>
		/// <param name="pOwner">Persistent object</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
		
		/// <summary>
		/// GetDatabase returns the database associated with this this persistent object. For top level containers, the database is the owner.
		/// </summary>
		/// <returns>Database</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();
		
		/// <summary>
		/// GetObjectId returns the objectId.
		/// </summary>
		/// <returns>ObjectId</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetObjectId();
		
		/// <summary>
		/// Clear callback just called before a container delete is done.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clear();
		
		/// <summary>
		/// GetDirectly Owned Objects returns exactly one or zero owned objects.
		/// </summary>
		/// <param name="objects">Owned objects</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
	}
}
