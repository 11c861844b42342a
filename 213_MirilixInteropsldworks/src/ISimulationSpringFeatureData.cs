/*
 * Declares the COM interface for a spring's end points. GetEndPoints fills two IDispatch
 * references and two integer type codes through out parameters, and SetEndPoints passes two
 * references back in. Unlike the linear spring version, both methods return a bool.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("C4799CD9-D4CE-4452-BE95-64FC26016DD0")]
    [ComImport]
    public interface ISimulationSpringFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        bool GetEndPoints([MarshalAs(UnmanagedType.IDispatch)] out object PDirDisp1, [MarshalAs(UnmanagedType.IDispatch)] out object PDirDisp2, out int Type1, out int Type2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        bool SetEndPoints([In][MarshalAs(UnmanagedType.IDispatch)] object PDirDisp1, [In][MarshalAs(UnmanagedType.IDispatch)] object PDirDisp2);
    }
}
