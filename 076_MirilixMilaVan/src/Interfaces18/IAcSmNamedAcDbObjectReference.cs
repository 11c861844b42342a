namespace Mirilix.MilaVan.Interfaces18
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Mirilix.Interop.acad;
	using AcadDatabase = Mirilix.Interop.acad.AcadDatabase;
	using AcadObject = Mirilix.Interop.acad.AcadObject;

	/// <summary>
	/// IAcSmNamedAcDbObjectReference is an AcSmNamedAcDbObjectReference class interface.
	/// AcSmNamedAcDbObjectReference implements NamedDbObjectReference persistent object.
	/// </summary>
	[Guid("4AD5100B-3D0E-4FB1-9864-4A2654D7B1ED")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IAcSmNamedAcDbObjectReference : IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
	{
		#region Methods called directly by AXIS
		/// <summary>
		/// GetClassID returns the COM ClassID of the persistent object (only used for COM create).
		/// </summary>
		/// <returns>Class ID</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][TypeLibFunc(TypeLibFuncFlags.FHidden)] new Guid GetClassID();
		/// <summary>
		/// GetIsDirty returns if the object needs to be saved or not.
		/// </summary>
		/// <returns>If the object needs to be saved</returns>
		[MethodImpl(MethodImplOptions.InternalCall)] new bool GetIsDirty();
		/// <summary>
		/// Load reads the parameters from the filer for DWG/DST.
		/// </summary>
		/// <param name="pFiler">The filer interface</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		/// <summary>
		/// Save writes the parameters to the filer for DWG/DST.
		/// </summary>
		/// <param name="pFiler">The filer interface</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		/// <summary>
		/// GetTypeName returns the fully qualified type name.
		/// </summary>
		/// <returns>Full type name</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] new string GetTypeName();
		/// <summary>
		/// InitNew initializes a new instance when an object is created and added to a database.
		/// This initializes a new instance with owner information.
		/// </summary>
		/// <param name="pOwner">The persistent owner</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
		/// <summary>
		/// GetOwner returns the owner.
		/// </summary>
		/// <returns>Owner persistent object</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] new IAcSmPersist GetOwner();
		/// <summary>
		/// SetOwner sets the owner.
		/// </summary>
		/// <param name="pOwner">Persistent object</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
		/// <summary>
		/// GetDatabase returns the database associated with this this persistent object. For top level containers, the database is the owner.
		/// </summary>
		/// <returns>Database</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] new AcSmDatabase GetDatabase();
		/// <summary>
		/// GetObjectId returns the objectId.
		/// </summary>
		/// <returns>ObjectId</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] new IAcSmObjectId GetObjectId();
		/// <summary>
		/// Clear callback just called before a container delete is done.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)] new void Clear();
		/// <summary>
		/// GetDirectly Owned Objects returns exactly one or zero owned objects.
		/// </summary>
		/// <param name="objects">Owned objects</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
    
		/// <summary>
		/// Sets FileName.
		/// </summary>
		/// <param name="pValue">FileName</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string pValue);	
		/// <summary>
		/// GetFileName returns the file name
		/// </summary>
		/// <returns>File name</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] new string GetFileName(); 	
		/// <summary>
		/// ResolveFileName resolves the FileName with given path
		/// </summary>
		/// <returns>Resolved FileName</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] new string ResolveFileName();
		#endregion

		#region Methods called directly by AXIS
		/// <summary>
		/// Sets the acad handle.
		/// </summary>
		/// <param name="handle">new handle</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void SetAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);
		
		/// <summary>
		/// Returns the acad handle.
		/// </summary>
		/// <returns>acad handle</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] new string GetAcDbHandle();
		
		/// <summary>
		/// Retrieves the persistent object representing the AcSmAcDbDatabase.
		/// </summary>
		/// <returns>returns the persistent object representing the AcSmAcDbDatabase</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] new AcSmAcDbDatabase GetAcSmAcDbDatabase();
		
		/// <summary>
		/// Sets the acad object.
		/// </summary>
		/// <param name="pAcDbObject">The acad object.</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void SetAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);
		
		/// <summary>
		/// Retrieves the AcDbObject for this instance. Retrieved from caller provided AcDmAcDbDatabase
		/// </summary>
		/// <param name="pAcDbDatabase">Caller provided AcDmAcDbDatabase</param>
		/// <returns>Returns the AcDbObject retrieved from caller provided AcDmAcDbDatabase</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] new string ResolveAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);
		
		/// <summary>
		/// Sets the name.
		/// </summary>
		/// <param name="name">new name</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);
		
		/// <summary>
		/// Returns the name.
		/// </summary>
		/// <returns>name</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] new string GetName();
		
		/// <summary>
		/// Sets the acad owner handle.
		/// </summary>
		/// <param name="handle">new handle</param>
		[MethodImpl(MethodImplOptions.InternalCall)] new void SetOwnerAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);
		
		/// <summary>
		/// Returns the acad owner handle.
		/// </summary>
		/// <returns>acad owner handle</returns>
		[MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] new string GetOwnerAcDbHandle();
		#endregion
	}
}
