/*
 * Declares the COM-imported menu bar as an enumerable collection of popup menus. Item, with DispId
 * 0 and DefaultMember, looks a menu up by a VARIANT index, and Count gives its size.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [TypeLibType(4160)]
    [Guid("a704fe5b-8ba2-484e-90fd-7ac8af48a380")]
    [DefaultMember("Item")]
    [ComImport]
    public interface IAcadMenuBar : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM enumerator id, which foreach reaches through the runtime's
        /// wrapper.
        /// </summary>
        [TypeLibFunc(0x41), DispId(-4)]
        IEnumerator GetEnumerator();

        int Count { get; }

        AcadApplication Application { get; }

        AcadApplication Parent { get; }

        [DispId(0)]
        AcadPopupMenu Item([MarshalAs(UnmanagedType.Struct), In] object Index);
    }
}
