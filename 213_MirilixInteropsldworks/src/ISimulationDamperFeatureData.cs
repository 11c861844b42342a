/*
 * Declares the COM interface for a damper's end points. GetEndPoints fills two IDispatch
 * references and their type codes through out parameters, and SetEndPoints takes two references
 * back in; both return a bool.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("0D637236-51BB-4559-9FDC-866321C599CB")]
    [ComImport]
    public interface ISimulationDamperFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        bool GetEndPoints([MarshalAs(UnmanagedType.IDispatch)] out object PDirDisp1, [MarshalAs(UnmanagedType.IDispatch)] out object PDirDisp2, out int Type1, out int Type2);

        /// <summary>
        /// Only the two references are passed in, with no type codes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        bool SetEndPoints([In][MarshalAs(UnmanagedType.IDispatch)] object PDirDisp1, [In][MarshalAs(UnmanagedType.IDispatch)] object PDirDisp2);
    }
}
