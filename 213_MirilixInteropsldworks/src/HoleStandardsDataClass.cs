/*
 * Declares a COM-backed wrapper for layered lookups: the standards first, then the fastener types
 * of a named standard, then table type ids for a standard and fastener id, and finally one table
 * for a standard, fastener id and table id. Each later method takes more selectors than the one
 * before. Every method returns a bool from the COM object and hands its results through out
 * parameters, and the class keeps nothing between calls.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// ComImport with this GUID lets new create the registered COM object, and
	/// ClassInterfaceType.None adds no class interface.
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.GuidAttribute("C584B53A-4CE3-4DD5-9C9B-BD5597DA7A73")]
	public class HoleStandardsDataClass : Mirilix.Interop.sldworks.IHoleStandardsData, Mirilix.Interop.sldworks.HoleStandardsData
	{
		/// <summary>
		/// Indexes and Names each come back as a VARIANT typed as object, so the caller must cast
		/// them to whatever arrays the COM object fills in.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetHoleStandards([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object Indexes, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object Names);
		
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetFastenerTypes([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StandardName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object FastenerIndexes, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object FastenerNames);
		
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetFastenerTableTypes([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StandardName, [System.Runtime.InteropServices.InAttribute()] int FastenerID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object FastenerTableTypeIDs);
		
		/// <summary>
		/// HoleTable is returned as an IDispatch object, so it has to be cast or late-bound before
		/// use.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetFastenerTable([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string StandardName, [System.Runtime.InteropServices.InAttribute()] int FastenerID, [System.Runtime.InteropServices.InAttribute()] int TableID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] out object HoleTable);
	}
}


#pragma warning restore 1591
