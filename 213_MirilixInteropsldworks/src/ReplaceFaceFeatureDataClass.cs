/*
 * Forwards each extern member to a COM coclass by DispId and keeps no managed state. There are two
 * selection entry points under different DispIds: IAccessSelections takes typed ModelDoc2 and
 * Component2 pointers, while AccessSelections takes the same roles as IDispatch objects.
 * Replacement surfaces and faces for replacement each follow one pattern, a count getter plus
 * I-prefixed get and set members that take an int Count.
 */
namespace Mirilix.Interop.sldworks
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Mirilix.Interop.sldworks;

    [ComImport, Guid("489F09C4-02DB-4E6B-A787-094BAF521EE3"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class ReplaceFaceFeatureDataClass : IReplaceFaceFeatureData, ReplaceFaceFeatureData
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool IAccessSelections([In, MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In, MarshalAs(UnmanagedType.Interface)] Component2 Component);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool AccessSelections([In, MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In, MarshalAs(UnmanagedType.IDispatch)] object Component);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ReleaseSelectionAccess();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetReplacementSurfacesCount();
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual Feature IGetReplacementSurfaces([In] int Count);
        /// <summary>
        /// SurfDisp is declared as one Feature passed by reference next to Count, not as a managed
        /// array, and the COM side may replace it.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ISetReplacementSurfaces([In] int Count, [In, MarshalAs(UnmanagedType.Interface)] ref Feature SurfDisp);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetFacesForReplacementCount();
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual Face2 IGetFacesForReplacement([In] int Count);
        /// <summary>
        /// Same shape as ISetReplacementSurfaces, but with a Face2 reference.
        /// </summary>
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ISetFacesForReplacement([In] int Count, [In, MarshalAs(UnmanagedType.Interface)] ref Face2 SurfDisp);
    }
}
