/*
 * Declares a ComImport collection interface over popup menus. It is indexable through Item and
 * enumerable with foreach through the standard new-enum DispId. Add creates a menu from a name.
 * The other two methods place a named menu on the menu bar at a VARIANT index, or remove one by
 * index.
 */
using Mirilix.Interop.acad;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    /// <summary>
    /// The collection of popup menus in a menu group. Item alone has DispId 0, and
    /// DefaultMember lets callers index the collection directly.
    /// </summary>
    [ComImport]
    [DefaultMember("Item")]
    [TypeLibType((short)4160)]
    [Guid("A14874CE-740A-4A1B-BB70-17D578F41913")]
    public interface IAcadPopupMenus : IEnumerable {
        int Count
        {
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        AcadApplication Application
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadMenuGroup Parent
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(0)]
        AcadPopupMenu Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        [TypeLibFunc(65)]
        [DispId(-4)]
        new IEnumerator GetEnumerator();

        [DispId(1610743813)]
        AcadPopupMenu Add([In, MarshalAs(UnmanagedType.BStr)] string MenuName);

        /// <summary>
        /// The BSTR MenuName comes first and the VARIANT Index second. Index accepts any value the
        /// marshaler can wrap.
        /// </summary>
        [DispId(1610743814)]
        void InsertMenuInMenuBar([In, MarshalAs(UnmanagedType.BStr)] string MenuName, [In, MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(1610743815)]
        void RemoveMenuFromMenuBar([In, MarshalAs(UnmanagedType.Struct)] object Index);
    }
}
