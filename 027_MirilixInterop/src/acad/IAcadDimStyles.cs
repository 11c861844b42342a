/*
 * Describes the COM collection of dimension styles, alongside the common object members. A caller
 * looks up a style with Item, creates one with Add, reads Count, or iterates with foreach through
 * GetEnumerator.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [Guid("2932818F-C836-44F9-9329-3A27628B478A"), TypeLibType(0x1040), DefaultMember("Item"), ComImport]
    public interface IAcadDimStyles : IAcadObject, IEnumerable
    {
        [DispId(0x402)]
        void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, out object XDataType, out object XDataValue);

        [DispId(0x403)]
        void SetXData(object XDataType, object XDataValue);

        [DispId(0x404)]
        void Delete();

        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();

        [DispId(0x475), TypeLibFunc(0x40)]
        void Erase();

        /// <summary>
        /// DispId 0 and DefaultMember mark Item as the default member for COM clients. C# offers no
        /// indexer for a method, so code still calls Item explicitly, and Index, typed object, is
        /// passed as a VARIANT.
        /// </summary>
        [DispId(0)]
        AcadDimStyle Item([In] object Index);
        /// <summary>
        /// DispId -4 is the standard enumerator identifier. The new modifier hides
        /// IEnumerable.GetEnumerator, so foreach over this interface binds to this member.
        /// </summary>
        [TypeLibFunc(0x41), DispId(-4)]
        new IEnumerator GetEnumerator();

        [DispId(2)]
        AcadDimStyle Add([In, MarshalAs(UnmanagedType.BStr)] string Name);

        object Document { [DispId(102), TypeLibFunc(80)] get; }

        object Application { [DispId(0x69), TypeLibFunc(80)] get; }

        AcadDatabase Database { [DispId(0x6a), TypeLibFunc(80)] get; }

        long OwnerID { [TypeLibFunc(80), DispId(0xab)] get; }

        bool HasExtensionDictionary { [DispId(0x83), TypeLibFunc(80)] get; }

        string Handle { [TypeLibFunc(80), DispId(0x55)] get; }

        string ObjectName { [TypeLibFunc(80), DispId(5)] get; }

        long ObjectID { [TypeLibFunc(80), DispId(0xa8)] get; }

        int Count { [DispId(0x6f), TypeLibFunc(80)] get; }
    }
}
