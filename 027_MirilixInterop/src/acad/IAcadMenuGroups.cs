/*
 * Declares the COM-imported collection of menu groups. Item (DispId 0) looks a group up by a
 * VARIANT index, GetEnumerator (DispId -4) supports foreach, and Load adds a group from a menu
 * file.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("b6ad6c44-3524-477d-b5c5-2cba04e7d410")]
    [TypeLibType(4160)]
    [ComImport]
    [DefaultMember("Item")]
    public interface IAcadMenuGroups : IEnumerable
    {
        [TypeLibFunc(0x41), DispId(-4)]
        IEnumerator GetEnumerator();
        /// <summary>
        /// Load sends the file name as a BSTR and BaseMenu as a VARIANT, then returns the loaded
        /// group.
        /// </summary>
        [DispId(0x60020005)]
        AcadMenuGroup Load([In, MarshalAs(UnmanagedType.BStr)] string MenuFileName, [In, MarshalAs(UnmanagedType.Struct)] object BaseMenu);

        int Count { get; }

        AcadApplication Application { get; }

        AcadApplication Parent { get; }

        [DispId(0)]
        AcadMenuGroup Item([In, MarshalAs(UnmanagedType.Struct)] object Index);
    }
}
