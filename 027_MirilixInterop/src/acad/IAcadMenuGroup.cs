/*
 * Declares the COM-imported interface of a loaded menu group: Unload, Save in a chosen file type,
 * and SaveAs to a new file name. Its properties expose the owning collection, the name, type and
 * file, and its popup menus and toolbars.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("945be914-0b8c-49cb-b61a-6c4b9abc3281")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadMenuGroup
    {
        [DispId(0x60020007)]
        void Unload();
        /// <summary>
        /// Save and SaveAs both take an AcMenuFileType, and SaveAs also sends the target file name
        /// as a BSTR.
        /// </summary>
        [DispId(0x60020008)]
        void Save(AcMenuFileType MenuFileType);
        [DispId(0x60020009)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string MenuFileName, AcMenuFileType MenuFileType);

        AcadApplication Application { get; }

        AcadMenuGroups Parent { get; }

        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

        AcMenuGroupType Type { get; }

        string MenuFileName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        AcadPopupMenus Menus { [return: MarshalAs(UnmanagedType.Interface)] get; }

        AcadToolbars Toolbars { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
