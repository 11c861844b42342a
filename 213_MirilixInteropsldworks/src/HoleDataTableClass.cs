/*
 * Declares a COM-backed wrapper for reading a table. Column names and one row at a time come back
 * as VARIANT objects, the row count as an int, and a single cell as a string picked by column name
 * and row index. Each method returns a bool from the COM object and fills its out parameters. The
 * class keeps no state, so the table content lives only on the COM side.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// ComImport with this GUID lets new create the registered COM object.
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.GuidAttribute("54A8BB55-BBB5-4468-9118-2A05D3013121")]
	public class HoleDataTableClass : Mirilix.Interop.sldworks.IHoleDataTable, Mirilix.Interop.sldworks.HoleDataTable
	{
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetColumnNames([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object ColumnNames);
		
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetRowCount(out int RowCount);
		
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetRowData([System.Runtime.InteropServices.InAttribute()] int RowIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object RowData);
		
		/// <summary>
		/// ColumnName and CellData cross as BSTR, so the marshaller converts the strings both ways.
		/// Because CellData is out, the call sets it and never reads it from the caller.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetCellData([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ColumnName, [System.Runtime.InteropServices.InAttribute()] int RowIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string CellData);
	}
}


#pragma warning restore 1591
