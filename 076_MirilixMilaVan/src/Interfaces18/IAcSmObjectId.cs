namespace Mirilix.MilaVan.Interfaces18
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// IAcSmObjectId is an AcSmObjectId class interface.
	/// AcSmObjectId implements an object reference that is unique to a database.
	/// </summary>
	[Guid("9C675A52-DA02-47EA-8F94-41E351E8FBF9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IAcSmObjectId
	{		
		/// <summary>
		/// Returns the opaque handle for this object.
		/// </summary>
		/// <returns>String representation of the handle</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetHandle();
		
		/// <summary>
		/// Returns the objectid's database
		/// </summary>
		/// <returns>database</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();
		
		/// <summary>
		/// Returns the owner persistent object of this objectid.
		/// </summary>
		/// <returns>Owner Persistent Object</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetPersistObject();
    
		/// <summary>
		/// Returns the owner relative to this objectid.
		/// </summary>
		/// <returns>owner persistent object</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetOwner();
		
		/// <summary>
		/// Returns if the objectid is same as other objectid.
		/// </summary>
		/// <param name="pId">ObjectId we are comparing this object to</param>
		/// <returns>if object ids are equal</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool IsEqual([In][MarshalAs(UnmanagedType.Interface)] IAcSmObjectId pId);
		
		/// <summary>
		/// Returns whether this objectid is valid.
		/// </summary>
		/// <returns>if location is valid</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool IsValid();
	}
}
