/*
 * Wraps a creatable COM object for point feature data with the same selection members as
 * RefPlaneFeatureDataClass. The DispIds differ after 3: the count is at 8, get at 9 and set at 10.
 * Each extern method forwards straight to the COM object, and the wrapper keeps no state between
 * AccessSelections, the get and set calls, and ReleaseSelectionAccess.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("22245747-0420-4D86-9171-750E6F32C1A8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class RefPointFeatureDataClass : IRefPointFeatureData, RefPointFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        public extern virtual bool AccessSelections([In][MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In][MarshalAs(UnmanagedType.IDispatch)] object Component);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual bool IAccessSelections([In][MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In][MarshalAs(UnmanagedType.Interface)] Component2 Component);

        /// <summary>
        /// Returns void, so nothing comes back to say whether the release succeeded.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void ReleaseSelectionAccess();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(8)]
        public extern virtual int GetSelectionsCount();

        /// <summary>
        /// Count is sent by value and the result is one IDispatch object typed as object, so
        /// callers must cast it.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object IGetSelections([In] int Count);

        /// <summary>
        /// Entities goes as one object passed by reference and marshalled as IDispatch, with Count
        /// passed separately. The call returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(10)]
        public extern virtual void ISetSelections([In] int Count, [In][MarshalAs(UnmanagedType.IDispatch)] ref object Entities);
    }
}
