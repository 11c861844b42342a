/*
 * Declares a ComImport interface for a single menu entry, called through its vtable in declaration
 * order. Label, tag, enabled and checked flags, macro and help text are read-write. Type, submenu,
 * index and caption are read-only. A Delete method sits between the help text and the read-write
 * EndSubMenuLevel. Flags cross as VARIANT_BOOL and text as BSTR.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)4160)]
    [Guid("BCAD59F8-0E34-4B8D-9AEC-09589AC2EE80")]
    public interface IAcadPopupMenuItem {
        AcadApplication Application
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Parent is typed as AcadPopupMenu but marshalled as IDispatch. The runtime wraps the
        /// returned dispatch pointer, and the conversion to the declared type is a QueryInterface
        /// on that wrapper.
        /// </summary>
        AcadPopupMenu Parent
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        string Label
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(3)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string TagString
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(4)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        bool Enable
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(5)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool Check
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(6)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// The item type enum is read-only and crosses as its 32-bit value.
        /// </summary>
        AcMenuItemType Type
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        AcadPopupMenu SubMenu
        {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        string Macro
        {
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(9)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Index is read-only and comes back as a 32-bit integer.
        /// </summary>
        int Index
        {
            [DispId(11)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        string Caption
        {
            [DispId(12)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string HelpString
        {
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(10)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Delete is the only method in this interface. Its position between HelpString and
        /// EndSubMenuLevel fixes its slot, so it must stay there.
        /// </summary>
        [DispId(1610743826)]
        void Delete();

        int EndSubMenuLevel
        {
            [DispId(13)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(13)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }
    }
}
