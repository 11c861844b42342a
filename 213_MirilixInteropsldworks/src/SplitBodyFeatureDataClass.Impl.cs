/*
 * Forwards split-body feature data calls to a COM object. Selection access is opened with a
 * document and component and closed with ReleaseSelectionAccess. Trim tools and split bodies each
 * have a count method next to I-prefixed getters and setters that take that count. Split bodies
 * are also exchanged as parallel VARIANTs for bodies, paths and flags.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D05EED21-DC9D-495F-8032-C997392A7772")]
    public class SplitBodyFeatureDataClass : ISplitBodyFeatureData, SplitBodyFeatureData
    {
        /// <summary>
        /// Both arguments are marshaled as COM interface pointers, so they must be objects that
        /// expose ModelDoc2 and Component2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern bool AccessSelections([In] [MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In] [MarshalAs(UnmanagedType.Interface)] Component2 Component);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void ReleaseSelectionAccess();
        /// <summary>
        /// Returns an int that callers can pass as Count to IGetTrimTools and ISetTrimTools.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetTrimToolsCount();
        /// <summary>
        /// The result is marshaled as IDispatch and comes back as a plain object, so callers must
        /// cast it themselves.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object IGetTrimTools([In] int Count);
        /// <summary>
        /// DispArr is passed by reference as IDispatch together with Count; no managed code checks
        /// that the two agree.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void ISetTrimTools([In] int Count, [In] [MarshalAs(UnmanagedType.IDispatch)] ref object DispArr);
        /// <summary>
        /// Returns three VARIANTs through out parameters; bodies, paths and flags arrive
        /// separately, and the shown code does not relate their lengths.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void GetSplitBodies([MarshalAs(UnmanagedType.Struct)] out object BodyVar, [MarshalAs(UnmanagedType.Struct)] out object PathVar, [MarshalAs(UnmanagedType.Struct)] out object FlagVar);
        /// <summary>
        /// Takes only paths and flags, with no bodies; SetSplitBodies2 adds a third VARIANT,
        /// BodyOrigin.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void SetSplitBodies([In] [MarshalAs(UnmanagedType.Struct)] object PathVar, [In] [MarshalAs(UnmanagedType.Struct)] object FlagVar);
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetSplitBodiesCount();
        /// <summary>
        /// Returns one Body2, one BSTR path and one bool per call, with Count passed through
        /// unchanged.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void IGetSplitBodies([In] int Count, [MarshalAs(UnmanagedType.Interface)] out Body2 BodyArr, [MarshalAs(UnmanagedType.BStr)] out string PathArr, out bool FlagArr);
        /// <summary>
        /// Path and flag go in by reference as a BSTR and a bool, matching SetSplitBodies without a
        /// body argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void ISetSplitBodies([In] int Count, [In] [MarshalAs(UnmanagedType.BStr)] ref string PathArr, [In] ref bool FlagArr);
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetSplitBodies2([In] [MarshalAs(UnmanagedType.Struct)] object PathVar, [In] [MarshalAs(UnmanagedType.Struct)] object FlagVar, [In] [MarshalAs(UnmanagedType.Struct)] object BodyOrigin);
    }
}
