/*
 * Declares the managed view of a COM dictionary object so callers can add, look up, rename,
 * replace and remove entries through interop marshaling, with each call going to the server. The
 * object-level members come first because an imported interface gets vtable slots only from its
 * own declarations, in the order written.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComImport, Guid("8ED1EC97-E674-4AE4-89AF-8EDCDEFFEFA7"), TypeLibType((short) 0x1040), DefaultMember("Item")]
    public interface IAcadDictionary : IAcadObject, IEnumerable
    {
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        [DispId(1028)]
        void Delete();
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// DispId -4 is the standard enumerator ID, which lets foreach over the IEnumerable base
        /// adapt the server's enumerator, and the TypeLibFunc flags hide the member from
        /// type-library browsing.
        /// </summary>
        [DispId(-4), TypeLibFunc((short) 0x41)]
        IEnumerator GetEnumerator();
        /// <summary>
        /// DispId 0 and the DefaultMember attribute make Item the default member, and Index is
        /// typed object so it travels as a VARIANT.
        /// </summary>
        [DispId(0)]
        AcadObject Item(object Index);
        [TypeLibFunc((short) 0x40), DispId(1141)]
        void Erase();
        [DispId(3)]
        AcadObject AddObject(string Keyword, string ObjectName);
        [DispId(4)]
        string GetName(AcadObject Object);
        [DispId(5)]
        AcadObject GetObject(string Name);
        [DispId(6)]
        AcadObject Remove(string Name);
        [DispId(7)]
        void Rename(string OldName, string NewName);
        [DispId(8)]
        void Replace(string OldName, AcadObject pObj);
        [DispId(9)]
        AcadXRecord AddXRecord(string Keyword);

        string Handle { get; }

        string ObjectName { get; }

        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        string Name { get; set; }

        int Count { get; }
    }
}
