/*
 * Declares the COM interface for a simulation feature. Through it, managed code gets the feature
 * object, resets components, checks whether an animation is playing and starts one, with each call
 * forwarded by the runtime to the COM object. The gaps in the DispIds do not shift vtable slots,
 * which follow declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("B2A77CEC-857C-43BE-9E28-106201212B43")]
    [ComImport]
    public interface ISimulation
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Feature GetFeature();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        bool ResetComponents();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        bool IsAnimationPlaying();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Animation PlayAnimation();
    }
}
