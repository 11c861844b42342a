/*
 * Maps ISlicingData's four bounding-box direction setters and four matching getters onto a COM
 * object. Every member is an InternalCall extern with no managed body, so the runtime forwards
 * each call to the COM object behind this GUID. Setters and getters share a numeric suffix, so
 * Direction2 written through one is read through the other.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// Shares its GUID with the SlicingData interface, and that shared GUID is what links the
    /// CoClass attribute to this class for activation.
    /// </summary>
    [ComImport]
    [Guid("02D447E2-C40F-4DAA-A635-D5BB6263A5A6")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SlicingDataClass : ISlicingData, SlicingData
    {
        /// <summary>
        /// Each setter passes one double and returns the bool from the COM side; setters use
        /// dispatch IDs 6 to 9 and getters 11 to 14, so suffix 1 maps to 6 and 11.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern bool SetBoundingBoxDirection1([In] double Direction);
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool SetBoundingBoxDirection2([In] double Direction);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern bool SetBoundingBoxDirection3([In] double Direction);
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool SetBoundingBoxDirection4([In] double Direction);
        /// <summary>
        /// Getters take no argument and return a double from the COM object for the direction with
        /// the same suffix.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern double GetBoundingBoxDirection1();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern double GetBoundingBoxDirection2();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern double GetBoundingBoxDirection3();
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern double GetBoundingBoxDirection4();
    }
}
