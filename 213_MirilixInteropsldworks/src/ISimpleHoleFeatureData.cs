using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// Declared as dual, so early-bound callers use the vtable; the member order below must
    /// match the COM interface exactly or calls land on the wrong slot.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual)]
    [Guid("1D06FD54-96DD-11D3-AEAA-00C04F683CBA")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISimpleHoleFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        bool AccessSelections([In][MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In][MarshalAs(UnmanagedType.IDispatch)] object Component);

        /// <summary>
        /// Typed twin of AccessSelections, taking ModelDoc and Component directly instead of
        /// IDispatch objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        bool IAccessSelections([In][MarshalAs(UnmanagedType.Interface)] ModelDoc TopDoc, [In][MarshalAs(UnmanagedType.Interface)] Component Component);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void ReleaseSelectionAccess();
    }
}
