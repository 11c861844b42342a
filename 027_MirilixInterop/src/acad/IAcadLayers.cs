/*
 * Declares the dual COM collection interface for layers. The shared IAcadObject members come first
 * in slot order. They are followed by Count, the Item lookup, enumeration, Add by name and
 * GenerateUsageData.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// DefaultMember("Item") matches Item's DispId 0, so languages with default-property syntax can
    /// index the collection directly.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("955BD2D0-D331-4E04-B50D-D3632BCAF5F2")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IAcadLayers : IAcadObject, IEnumerable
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

        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(1141)]
        new void Erase();

        /// <summary>
        /// Index is typed object, so whatever VARIANT the caller passes reaches the server
        /// unchanged, and the server decides how to read it.
        /// </summary>
        [DispId(0)]
        AcadLayer Item([In] object Index);

        /// <summary>
        /// DispId -4 is the standard COM enumerator id. With IEnumerable it lets foreach walk the
        /// layers through the server's enumerator. FRestricted hides it from clients that would
        /// call it by name.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted)]
        [DispId(-4)]
        new IEnumerator GetEnumerator();

        [DispId(2)]
        AcadLayer Add([In] string Name);

        [DispId(3)]
        void GenerateUsageData();
    }
}
