/*
 * Declares a COM-backed wrapper whose extern members let callers edit a list of records by index.
 * They set and read a double per index and parameter id, insert a record at an index, delete
 * records, and append one at the end. Every call passes straight to the underlying COM object, and
 * the class holds no data, so the records and their valid index range are kept on the COM side.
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
	[System.Runtime.InteropServices.GuidAttribute("5118F2BC-A0E6-4205-A96D-09E998190030")]
	public class HelixFeatureDataClass : Mirilix.Interop.sldworks.IHelixFeatureData, Mirilix.Interop.sldworks.HelixFeatureData
	{
		[System.Runtime.InteropServices.DispIdAttribute(13)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int SetRegionParameterAtIndex([System.Runtime.InteropServices.InAttribute()] int Index, [System.Runtime.InteropServices.InAttribute()] int Parameter, [System.Runtime.InteropServices.InAttribute()] double PitchValue);
		
		[System.Runtime.InteropServices.DispIdAttribute(14)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern double GetRegionParameterAtIndex([System.Runtime.InteropServices.InAttribute()] int Index, [System.Runtime.InteropServices.InAttribute()] int RegionParameter);
		
		[System.Runtime.InteropServices.DispIdAttribute(15)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool InsertRecord([System.Runtime.InteropServices.InAttribute()] int Index);
		
		/// <summary>
		/// Indices is marshalled as a VARIANT, so any boxed value or array can be passed and the
		/// COM object decides how to read it.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(16)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool DeleteRecord([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Indices);
		
		/// <summary>
		/// HelixPointValue also travels as a VARIANT rather than as a typed value.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(17)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool AddLastRecord([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object HelixPointValue);
	}
}


#pragma warning restore 1591
