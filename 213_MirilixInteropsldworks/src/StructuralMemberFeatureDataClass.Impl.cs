/*
 * Forwards structural member feature data calls to a COM object. Selection access is bracketed by
 * AccessSelections and ReleaseSelectionAccess. Path segments, connection points and groups each
 * have a Count method and I-prefixed accessors taking an int. Path segments and groups also have
 * setters, and connection points are read-only. Two lookups take a Body2 and return the sketch
 * geometry tied to it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("D1F5D09C-7509-4C45-97FF-ED1DBEC2E932")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class StructuralMemberFeatureDataClass : IStructuralMemberFeatureData, StructuralMemberFeatureData
    {
        /// <summary>
        /// Both arguments are marshaled as COM interface pointers to ModelDoc2 and Component2.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool AccessSelections([In] [MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In] [MarshalAs(UnmanagedType.Interface)] Component2 Component);
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ReleaseSelectionAccess();
        /// <summary>
        /// Returns an int that callers can pass as Count to IGetPathSegments and ISetPathSegments.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetPathSegmentsCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern SketchSegment IGetPathSegments([In] int Count);
        /// <summary>
        /// SegArr is passed by reference as an interface pointer with Count, and no managed check
        /// relates them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void ISetPathSegments([In] int Count, [In] [MarshalAs(UnmanagedType.Interface)] ref SketchSegment SegArr);
        /// <summary>
        /// Connection points are also available as one VARIANT here, beside the count and per-call
        /// IGetConnectionPoints forms.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetConnectionPoints();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern int GetConnectionPointsCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern SketchPoint IGetConnectionPoints([In] int Count);
        /// <summary>
        /// Returns a single SketchSegment for the given body, while GetSketchSegments returns a
        /// VARIANT for the same kind of input.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern SketchSegment GetPathSegmentAt([In] [MarshalAs(UnmanagedType.Interface)] Body2 PBodyIn);
        /// <summary>
        /// Returns an int that callers can pass as Count to IGetGroups and ISetGroups, whose
        /// elements are StructuralMemberGroup objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern int GetGroupsCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern StructuralMemberGroup IGetGroups([In] int Count);
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ISetGroups([In] int Count, [In] [MarshalAs(UnmanagedType.Interface)] ref StructuralMemberGroup SegGroups);
        /// <summary>
        /// PBodyIn is marshaled as an interface pointer, and the result comes back as a VARIANT
        /// object that callers must unpack.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetSketchSegments([In] [MarshalAs(UnmanagedType.Interface)] Body2 PBodyIn);
    }
}
