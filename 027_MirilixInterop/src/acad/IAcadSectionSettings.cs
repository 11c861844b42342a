/*
 * Binds a dual COM settings object by its IID. The base object members are declared again with new
 * so that they fill the first slots. After them come the current section type and a lookup that
 * returns the settings for a given type. Declaration order sets the vtable slots, so the member
 * order must stay as it is.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    [Guid("BE0D8A6F-5C5D-4A81-8D29-FF6065AD9585")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSectionSettings : IAcadObject
    {
        new string Handle { [DispId(95)] get; }

		new string ObjectName { [DispId(96)] get; }

		new long ObjectID { [DispId(97)] get; }

		new object Application { [DispId(98)] get; }

        new AcadDatabase Database { [DispId(148)] get; }

        new bool HasExtensionDictionary { [DispId(99)] get; }

        new long OwnerID { [DispId(149)] get; }

        new object Document { [DispId(203)] get; }

        AcSectionType CurrentSectionType { [DispId(1)] get; [DispId(1)] set; }

        [DispId(1026)]
        new void GetXData([MarshalAs(UnmanagedType.BStr), In] string AppName, out object XDataType, out object XDataValue);

        [DispId(1027)]
        new void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

		[DispId(1141)]
		[TypeLibFunc(64)]
		new void Erase();

        /// <summary>
        /// The AcSectionType argument selects which settings object comes back, and the result is
        /// typed as IAcadSectionTypeSettings, whose members are declared in
        /// IAcadSectionTypeSettings.cs.
        /// </summary>
        [DispId(2)]
        IAcadSectionTypeSettings GetSectionTypeSettings([In] AcSectionType secType);
    }
}
