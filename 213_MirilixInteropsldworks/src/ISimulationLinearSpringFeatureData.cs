/*
 * Declares the COM interface for a linear spring's end points. It has the same get-and-set shape
 * as the spring and damper data interfaces, except that both methods return void, so no success
 * flag comes back.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("3C9C2BA4-B021-4BB8-A992-500575B08E72")]
    [ComImport]
    public interface ISimulationLinearSpringFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void GetEndPoints([MarshalAs(UnmanagedType.IDispatch)] out object PDirDisp1, [MarshalAs(UnmanagedType.IDispatch)] out object PDirDisp2, out int Type1, out int Type2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void SetEndPoints([In][MarshalAs(UnmanagedType.IDispatch)] object PDirDisp1, [In][MarshalAs(UnmanagedType.IDispatch)] object PDirDisp2);
    }
}
