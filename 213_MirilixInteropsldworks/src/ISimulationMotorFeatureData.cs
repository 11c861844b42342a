/*
 * Declares the COM interface for configuring a simulation motor. Four void methods each take their
 * own parameter set for a constant speed, an oscillation, a displacement over a start time and
 * duration, or interpolation chosen by two integer codes. LoadSplineData takes a BSTR string, and
 * GetInterpolatedValue returns one double for a given time.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("D06C413A-FA92-4147-85C5-47FE67C5879D")]
    [ComImport]
    public interface ISimulationMotorFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void ConstantSpeedMotor([In] double Speed);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void OscillatingMotor([In] double Displacement, [In] double Frequency);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void DistanceMotor([In] double Displacement, [In] double StartTime, [In] double Duration);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void InterpolatedMotor([In] int DriveType, [In] int InterpolationScheme);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        bool LoadSplineData([In][MarshalAs(UnmanagedType.BStr)] string Value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        double GetInterpolatedValue([In] double Time);
    }
}
