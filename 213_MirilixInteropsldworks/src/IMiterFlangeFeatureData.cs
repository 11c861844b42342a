/*
 * Declares a hidden dual COM interface, identified by its Guid, for another feature data COM
 * object, with every member forwarded to COM through InternalCall. Selection access again comes as
 * an IDispatch form and typed ModelDoc or ModelDoc2 forms. Edges are exposed only as untyped
 * IDispatch objects with a separate count, and a CustomBendAllowance can be read and replaced.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport()]
    [Guid("E6194F72-0CEC-11D5-AEDD-00C04FA0AC51")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMiterFlangeFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        bool AccessSelections ([In, MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In, MarshalAs(UnmanagedType.IDispatch)] object Component);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        bool IAccessSelections ([In, MarshalAs(UnmanagedType.Interface)] ModelDoc TopDoc, [In, MarshalAs(UnmanagedType.Interface)] Component Component);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void ReleaseSelectionAccess ();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        int IGetEdgesCount ();

        /// <summary>
        /// Marshaled as IDispatch, so the caller receives a plain object and must cast it before
        /// use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(6)]
        object IGetEdges ();

        /// <summary>
        /// The edge count is passed separately from the IDispatch reference, so the two must agree.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void ISetEdges ([In] int EdgeCount, [In, MarshalAs(UnmanagedType.IDispatch)] ref object EdgeArray);

        /// <summary>
        /// DispIds need not be contiguous, but each must match the DispId the COM object itself
        /// exposes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        bool IAccessSelections2 ([In, MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In, MarshalAs(UnmanagedType.Interface)] Component2 Component);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(21)]
        CustomBendAllowance GetCustomBendAllowance ();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        void SetCustomBendAllowance ([In, MarshalAs(UnmanagedType.Interface)] CustomBendAllowance PBendData);
    }
}
