/*
 * Declares the dual COM collection interface for linetypes. The shared IAcadObject members come
 * first in slot order, then Count, the Item lookup, enumeration, Add by name and Load from a file.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// DefaultMember("Item") matches Item's DispId 0, making Item the collection's default member.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("2EB8451D-2CFB-4F35-A9D9-24323AB74350")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IAcadLineTypes : IAcadObject, IEnumerable
    {
        new string Handle { get; }
        new string ObjectName { get; }
        new long ObjectID { get; }
        new object Application { get; }
        new AcadDatabase Database { get; }
        new bool HasExtensionDictionary { get; }
        new long OwnerID { get; }
        new object Document { get; }
        int Count { get; }

        [DispId(1026)]
        new void GetXData([In] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        new void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

        [DispId(1141)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new void Erase();

        /// <summary>
        /// Index is an object VARIANT, passed to the server as given.
        /// </summary>
        [DispId(0)]
        AcadLineType Item([In] object Index);

        /// <summary>
        /// DispId -4 marks the standard enumerator, which foreach uses through IEnumerable.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted)]
        [DispId(-4)]
        new IEnumerator GetEnumerator();

        [DispId(2)]
        AcadLineType Add([In] string Name);

        /// <summary>
        /// Load takes both a linetype name and a file name, whereas Add takes only a name.
        /// </summary>
        [DispId(3)]
        void Load([In] string Name, [In] string FileName);
    }
}
