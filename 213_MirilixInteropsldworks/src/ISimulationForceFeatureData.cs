/*
 * Declares the COM interface for a force feature's definition: step and harmonic function values,
 * end points, and spline data that can be sampled over time. Each Get method fills its out
 * parameters in the same order that its Set counterpart takes them, so values read from one can be
 * written back position for position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("131A6028-590B-4790-A36C-56CC84F5AF26")]
    [ComImport]
    public interface ISimulationForceFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        bool GetFunctionStepValues(out double F1InitialValue, out double T1StartStepTime, out double F2InitialValue, out double T2EndStepTime);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        bool SetFunctionStepValues([In] double F1InitialValue, [In] double T1StartStepTime, [In] double F2InitialValue, [In] double T2EndStepTime);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        bool GetFunctionHarmonicValues(out double Amplitude, out double Frequency, out double Average, out double PhaseShift);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        bool SetFunctionHarmonicValues([In] double Amplitude, [In] double Frequency, [In] double Average, [In] double PhaseShift);

        /// <summary>
        /// The DispIds jump to 14 here, yet this is the fifth method declared, so early-bound calls
        /// use the fifth slot after the IDispatch methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        bool GetEndPoints([MarshalAs(UnmanagedType.IDispatch)] out object PDirDisp1, [MarshalAs(UnmanagedType.IDispatch)] out object PDirDisp2, out int Type1, out int Type2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        bool SetEndPoints([In][MarshalAs(UnmanagedType.IDispatch)] object PDirDisp1, [In][MarshalAs(UnmanagedType.IDispatch)] object PDirDisp2);

        /// <summary>
        /// The spline data is passed as a single string, marshaled as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        bool LoadSplineData([In][MarshalAs(UnmanagedType.BStr)] string Value);

        /// <summary>
        /// Takes a time and returns one double, with no out parameters or status flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        double GetInterpolatedValue([In] double Time);
    }
}
