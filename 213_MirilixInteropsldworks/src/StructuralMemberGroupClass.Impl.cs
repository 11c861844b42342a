/*
 * Forwards a structural member group's segment list to a COM object as a count, a getter that
 * takes an int, and a setter that takes an int and a reference.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8B067348-20B0-40B4-9352-C75A8B488D16")]
    public class StructuralMemberGroupClass : IStructuralMemberGroup, StructuralMemberGroup
    {
        /// <summary>
        /// Returns an int that callers can pass as Count to IGetSegments and ISetSegments.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetSegmentsCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern SketchSegment IGetSegments([In] int Count);
        /// <summary>
        /// SegArr is passed by reference as a SketchSegment interface pointer; Count goes through
        /// unchanged.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ISetSegments([In] int Count, [In] [MarshalAs(UnmanagedType.Interface)] ref SketchSegment SegArr);
    }
}
