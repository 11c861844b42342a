/*
 * Forwards split-line feature data calls to a COM object. Selection access is opened with a
 * document and component and closed with ReleaseSelectionAccess. Faces, contours, split tools and
 * split targets each follow the same pattern: a Count method, an I-prefixed getter that takes an
 * int, and an I-prefixed setter that takes an int and a reference. Faces are typed as Face2, and
 * the other three travel as IDispatch objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("78072827-B489-4F93-8906-E25800850899")]
    public class SplitLineFeatureDataClass : ISplitLineFeatureData, SplitLineFeatureData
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
        /// Declares an int-returning GetType that hides object.GetType on this class; calls through
        /// a SplitLineFeatureDataClass reference reach the COM member, and a cast to object reaches
        /// the runtime type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern int GetType();
        /// <summary>
        /// Returns an int that callers can pass as Count to IGetFaces and ISetFaces.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetFacesCount();
        /// <summary>
        /// Unlike the contour, tool and target getters, this one returns a typed Face2 interface
        /// rather than a bare IDispatch object.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Face2 IGetFaces([In] int Count);
        /// <summary>
        /// EntIn is passed by reference as an interface pointer with Count, and nothing managed
        /// compares the two.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void ISetFaces([In] int Count, [In] [MarshalAs(UnmanagedType.Interface)] ref Face2 EntIn);
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetContoursCount();
        /// <summary>
        /// Returns an IDispatch-marshaled object, so callers must cast to the expected contour
        /// type.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object IGetContours([In] int Count);
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ISetContours([In] int Count, [In] [MarshalAs(UnmanagedType.IDispatch)] ref object Contours);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern int GetSplitToolsCount();
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object IGetSplitTools([In] int Count);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void ISetSplitTools([In] int Count, [In] [MarshalAs(UnmanagedType.IDispatch)] ref object DispArr);
        /// <summary>
        /// Split targets repeat the tool pattern at dispatch IDs 25 to 27: count, IDispatch getter,
        /// by-reference setter.
        /// </summary>
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetSplitTargetsCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object IGetSplitTargets([In] int Count);
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ISetSplitTargets([In] int Count, [In] [MarshalAs(UnmanagedType.IDispatch)] ref object DispArr);
    }
}
