/*
 * Declares a hidden dual COM interface, identified by its Guid, through which managed code drives
 * a feature data COM object. No member has a managed body, since InternalCall hands each call to
 * the COM object by vtable slot or DispId. Selection access comes as one IDispatch form and two
 * typed forms, one taking ModelDoc with Component and one taking ModelDoc2 with Component2. The
 * remaining members read a body count, get and set Body2 data, and return a MathTransform.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// ComImport makes the runtime query the COM object for this Guid on a cast, and because the
    /// interface is dual, reordering members would shift vtable slots away from the COM layout.
    /// </summary>
    [ComImport()]
    [Guid("E9172718-836B-11D4-AEB7-00C04FA0AC51")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMirrorSolidFeatureData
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
        bool IAccessSelections2 ([In, MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In, MarshalAs(UnmanagedType.Interface)] Component2 Component);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        int GetPatternBodyCount ();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(8)]
        Body2 IGetPatternBodyArray ();

        /// <summary>
        /// The count travels beside a single Body2 passed by reference, so the count and the
        /// reference must describe the same data.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void ISetPatternBodyArray ([In] int BodyCount, [In, MarshalAs(UnmanagedType.Interface)] ref Body2 ArrayDataIn);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(13)]
        MathTransform GetTransform ();
    }
}
