/*
 * Declares a COM interop view of a section-settings object, bound by its GUID, for reading and
 * writing extended data, deleting or erasing the object, getting its extension dictionary and
 * looking up per-section-type settings; the runtime forwards each call to the underlying COM
 * object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad18
{
	[Guid("7D35B280-745B-419B-845F-244F6C784D77")]
	[ComImport]
	[TypeLibType(4160)]
	public interface IAcadSectionSettings : IAcadObject
	{
		/// <summary>
		/// Members of a ComImport interface map to native slots in declaration order, so reordering
		/// or inserting methods changes which native method a call reaches.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1026)]
		void GetXData([In][MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1027)]
		void SetXData([In][MarshalAs(UnmanagedType.Struct)] object XDataType, [In][MarshalAs(UnmanagedType.Struct)] object XDataValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1028)]
		void Delete();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1033)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcadDictionary GetExtensionDictionary();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(64)]
		[DispId(1141)]
		void Erase();

		/// <summary>
		/// Returns the settings object for the given section type as a marshalled COM interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcadSectionTypeSettings GetSectionTypeSettings([In] AcSectionType secType);
	}
}
