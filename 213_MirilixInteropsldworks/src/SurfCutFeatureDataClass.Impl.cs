/*
 * Forwards surface cut feature data calls to a COM object. It offers two ways to open selection
 * access, one with typed interfaces and one with IDispatch objects, and one ReleaseSelectionAccess
 * to close it. It also reads a kept-body index and reads or writes feature scope bodies through a
 * count and I-prefixed accessors.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("0E16C025-301F-414B-92D3-53833F9998D6")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SurfCutFeatureDataClass : ISurfaceCutFeatureData, SurfCutFeatureData
    {
        /// <summary>
        /// Takes typed ModelDoc2 and Component2 interface pointers under dispatch ID 1.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool IAccessSelections([In] [MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In] [MarshalAs(UnmanagedType.Interface)] Component2 Component);
        /// <summary>
        /// Takes the same two arguments as IDispatch objects under dispatch ID 2, for callers that
        /// hold only untyped COM references.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool AccessSelections([In] [MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In] [MarshalAs(UnmanagedType.IDispatch)] object Component);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ReleaseSelectionAccess();
        /// <summary>
        /// Returns a short index from the COM side; the shown code does not say which collection it
        /// indexes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern short GetBodyIndexKept();
        /// <summary>
        /// Returns an int that callers can pass as Count to IGetFeatureScopeBodies and
        /// ISetFeatureScopeBodies, whose elements are Body2.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetFeatureScopeBodiesCount();
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Body2 IGetFeatureScopeBodies([In] int Count);
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ISetFeatureScopeBodies([In] int Count, [In] [MarshalAs(UnmanagedType.Interface)] ref Body2 BodyArr);
    }
}
