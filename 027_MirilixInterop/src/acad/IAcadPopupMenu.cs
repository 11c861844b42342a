/*
 * Declares a ComImport collection interface over menu entries. Managed code can index it through
 * Item or walk it with foreach. Entries, submenus and separators are added at a VARIANT index, and
 * the menu can be inserted into or removed from the menu bar. Declaration order sets the vtable
 * slots, beginning with Count, which has no DispId.
 */
using Mirilix.Interop.acad;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    /// <summary>
    /// This is a collection of menu items. DefaultMember "Item" lets late-bound callers index the
    /// menu directly, and DispId 0 belongs to Item alone.
    /// </summary>
    [ComImport]
    [DefaultMember("Item")]
    [TypeLibType((short)4160)]
    [Guid("CA20E9D5-7353-4B5E-9098-A66F741C2A72")]
    public interface IAcadPopupMenu : IEnumerable {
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

        object Parent
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        string Name
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(3)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string NameNoMnemonic
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        bool ShortcutMenu
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
        }

        bool OnMenuBar
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
        }

        /// <summary>
        /// The index crosses as a VARIANT, so the caller can pass any value the marshaler can wrap,
        /// such as an int or a string. Which kinds are accepted is up to the COM side, and a
        /// rejected index surfaces as an exception.
        /// </summary>
        [DispId(0)]
        AcadPopupMenuItem Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The new keyword hides
        /// IEnumerable.GetEnumerator, and the runtime wraps the returned COM enumerator as an
        /// IEnumerator, which is what lets foreach run over the menu.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(65)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// The VARIANT Index comes first, then Label and Macro as BSTRs. Label and Macro are both
        /// strings, so swapping them compiles.
        /// </summary>
        [DispId(1610743818)]
        AcadPopupMenuItem AddMenuItem([In, MarshalAs(UnmanagedType.Struct)] object Index, [In, MarshalAs(UnmanagedType.BStr)] string Label, [In, MarshalAs(UnmanagedType.BStr)] string Macro);

        [DispId(1610743819)]
        AcadPopupMenu AddSubMenu([In, MarshalAs(UnmanagedType.Struct)] object Index, [In, MarshalAs(UnmanagedType.BStr)] string Label);

        [DispId(1610743820)]
        AcadPopupMenuItem AddSeparator([In, MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(1610743821)]
        void InsertInMenuBar([In, MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(1610743822)]
        void RemoveFromMenuBar();

        string TagString
        {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
