/*
 * Declares the dual COM collection interface for layouts. The shared IAcadObject members come
 * first in slot order, then Count, the Item lookup, enumeration and Add by name.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// DefaultMember("Item") pairs with Item's DispId 0 so the collection can be indexed as its
    /// default member.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("8C3EC56B-ADA0-4FC9-8AAA-3B864ED5B633")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IAcadLayouts : IAcadObject, IEnumerable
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

        /// <summary>
        /// The attributes here are listed in a different order from the other interfaces, which has
        /// no effect. Erase keeps id 1141 and stays hidden.
        /// </summary>
        [DispId(1141)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new void Erase();

        /// <summary>
        /// Index is passed as an object VARIANT, so the server interprets whatever value the caller
        /// supplies.
        /// </summary>
        [DispId(0)]
        AcadLayout Item([In] object Index);

        /// <summary>
        /// The enumerator id -4 together with IEnumerable is what lets foreach iterate the layouts.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted)]
        [DispId(-4)]
        new IEnumerator GetEnumerator();

        [DispId(2)]
        AcadLayout Add([In] string Name);
    }
}
