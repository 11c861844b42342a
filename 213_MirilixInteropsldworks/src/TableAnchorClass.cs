/*
 * Declares a managed class that wraps a COM object for a table anchor. It keeps no state, and its
 * extern members are forwarded through COM interop to return a typed Feature and to get and set a
 * position held as a double.
 */
namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// ComImport with the Guid lets new create the registered COM object, and
    /// ClassInterfaceType.None means the members are reached through the implemented interfaces.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("3B6E83F4-E4E5-4378-88A4-385A43E0DF71")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class TableAnchorClass : TableAnchor, ITableAnchor
    {
        [global::System.Runtime.InteropServices.DispId(2)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Feature GetFeature();

        [global::System.Runtime.InteropServices.DispId(4)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern double IGetPosition();

        /// <summary>
        /// Position is passed by reference, so the caller must supply a variable and the callee may
        /// write a new value into it. This differs from IGetPosition, which returns the value
        /// directly.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(5)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ISetPosition([global::System.Runtime.InteropServices.In] ref double Position);
    }
}
