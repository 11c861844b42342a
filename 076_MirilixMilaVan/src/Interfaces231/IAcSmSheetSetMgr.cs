/*
 * Declares the vtable of the COM manager that creates, opens, finds and closes sheet set databases
 * and maps drawings or layouts back to their sheet sets. It has no base interface, so its slots
 * follow IUnknown's in declaration order.
 */
namespace Mirilix.MilaVan.Interfaces231
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("9890DE7F-FC78-416F-8F9B-397F38CF912F")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IAcSmSheetSetMgr
	{
		/// <summary>
		/// The default argument values are compiled into each C# call site, and COM itself always
		/// receives all three arguments.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase CreateDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename, [In][MarshalAs(UnmanagedType.BStr)] string templatefilename = "", [In] bool bAlwaysCreate = true);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase OpenDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename, [In] bool bFailIfAlreadyOpen = true);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase FindOpenDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename);

		void CloseAll();

		void Close([In][MarshalAs(UnmanagedType.Interface)] AcSmDatabase db);

		int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

		void Unregister([In] int cookie);

		/// <summary>
		/// Returns the database and passes the sheet set back through the out parameter, so one
		/// call yields both.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetParentSheetSet([In][MarshalAs(UnmanagedType.BStr)] string dwg, [In][MarshalAs(UnmanagedType.BStr)] string layout, [MarshalAs(UnmanagedType.Interface)] out AcSmSheetSet sheetSet);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetSheetFromLayout([In][MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbLayout, [MarshalAs(UnmanagedType.Interface)] out AcSmSheet sheet);

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumDatabase GetDatabaseEnumerator();
	}
}
