/*
 * Forwards spline data reads and writes to a COM object in two styles. Get and Set members move
 * whole collections as a VARIANT held in an object. I-prefixed members take an explicit int Count
 * plus a double by reference. Control points and knot points can be both read and written, and
 * segments can only be read.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D2CA1D81-1538-4D9C-B17A-475C20AA6627")]
    public class SplineParamDataClass : ISplineParamData, SplineParamData
    {
        /// <summary>
        /// UnmanagedType.Struct marshals the out parameter as a VARIANT, so ControlPoints arrives
        /// as whatever object the COM side packs, and the bool reports the call's result.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetControlPoints([MarshalAs(UnmanagedType.Struct)] out object ControlPoints);
        /// <summary>
        /// Count is passed through unchanged, and the shown code checks it against nothing; the
        /// double comes back through the out parameter.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool IGetControlPoints([In] int Count, out double ControlPoints);
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetKnotPoints([MarshalAs(UnmanagedType.Struct)] out object KnotPoints);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern bool IGetKnotPoints([In] int Count, out double KnotPoints);
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetSegments([MarshalAs(UnmanagedType.Struct)] out object Segments);
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool IGetSegments([In] int Count, out double Segments);
        /// <summary>
        /// The object is marshaled into a VARIANT before the call, so it must hold a value COM can
        /// convert.
        /// </summary>
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool SetControlPoints([In] [MarshalAs(UnmanagedType.Struct)] object ControlPoints);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern bool SetKnotPoints([In] [MarshalAs(UnmanagedType.Struct)] object KnotPoints);
    }
}
