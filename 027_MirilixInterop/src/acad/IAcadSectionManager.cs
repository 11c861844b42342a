/*
 * Exposes a collection of section objects from a COM server as a dual interface (TypeLibType
 * 4160). It repeats the base object members with new so their slots come first, then adds Count,
 * Item lookup, enumeration and two section-specific queries. DefaultMember names Item, which also
 * carries DispId 0, the default-value member for late-bound callers.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    [Guid("34B16C03-E5B7-41FD-8181-60141C33E394")]
    [DefaultMember("Item")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSectionManager : IAcadObject, IEnumerable
    {
        new string Handle { [DispId(95)] get; }

		new string ObjectName { [DispId(96)] get; }

		new long ObjectID { [DispId(97)] get; }

		new object Application { [DispId(98)] get; }

		new AcadDatabase Database { [DispId(148)] get; }

		new bool HasExtensionDictionary { [DispId(99)] get; }

		new long OwnerID { [DispId(149)] get; }

		new object Document { [DispId(203)] get; }

		int Count { [DispId(201)] get; }

		[DispId(1026)]
		new void GetXData([MarshalAs(UnmanagedType.BStr), In] string AppName, out object XDataType, out object XDataValue);

        [DispId(1027)]
        new void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);

        [DispId(1028)]
        new void Delete();

		[DispId(1033)]
		new AcadDictionary GetExtensionDictionary();

		[TypeLibFunc(64)]
		[DispId(1141)]
		new void Erase();

		/// <summary>
		/// Index is sent as a VARIANT, so a caller can pass any key type the server accepts.
		/// </summary>
		[DispId(0)]
		IAcadSection Item([MarshalAs(UnmanagedType.Struct), In] object Index);

		/// <summary>
		/// DispId -4 is the standard enumerator member; the runtime maps it onto
		/// IEnumerable.GetEnumerator so that foreach works over the collection.
		/// </summary>
		[TypeLibFunc(65)]
		[DispId(-4)]
		new IEnumerator GetEnumerator();

		[DispId(2)]
        IAcadSection GetLiveSection();

		[DispId(3)]
        string GetUniqueSectionName([MarshalAs(UnmanagedType.BStr), In] string pBaseName);
	}
}
