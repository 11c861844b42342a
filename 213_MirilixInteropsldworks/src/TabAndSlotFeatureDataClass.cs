/*
 * Declares a managed class that wraps a COM object for tab-and-slot feature data. It keeps no
 * state, and its extern members are forwarded through COM interop. Besides AccessSelections and
 * ReleaseSelectionAccess, it adds a selection group, returned as an IDispatch object, and reads
 * the groups, returned as a VARIANT.
 */
namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// ComImport with the Guid lets new create the registered COM object, and
    /// ClassInterfaceType.None exposes the members only through the implemented interfaces.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("42B74814-4E69-49D8-85E9-DD64CBC073FA")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class TabAndSlotFeatureDataClass : TabAndSlotFeatureData, ITabAndSlotFeatureData
    {
        [global::System.Runtime.InteropServices.DispId(1)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool AccessSelections([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object TopDoc, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Component);

        [global::System.Runtime.InteropServices.DispId(2)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ReleaseSelectionAccess();

        /// <summary>
        /// Each call returns an IDispatch object, which callers must cast or late-bind to work with
        /// the group.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(3)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object SelectionAddNewGroup();

        /// <summary>
        /// Comes back as a VARIANT, so the managed value may be an array converted from a SAFEARRAY
        /// or another boxed value, and its runtime type should be checked before casting.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(4)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object SelectionGetGroups();
    }
}
