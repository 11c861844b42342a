/*
 * Wraps a creatable COM object for editing a selection list. Every extern method forwards to the
 * server and keeps no managed state. Access comes in two forms: AccessSelections takes untyped
 * IDispatch objects, while IAccessSelections takes typed ModelDoc2 and Component2 interfaces.
 * GetSelections and SetSelections move VARIANTs. The I-prefixed get and set forms take an explicit
 * count instead.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("0D7DD9CB-1536-4ADE-A97C-D2C70B0809BF")]
    public class RefAxisFeatureDataClass : IRefAxisFeatureData, RefAxisFeatureData
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual bool AccessSelections([In][MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In][MarshalAs(UnmanagedType.IDispatch)] object Component);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        public extern virtual bool IAccessSelections([In][MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In][MarshalAs(UnmanagedType.Interface)] Component2 Component);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(3)]
        public extern virtual void ReleaseSelectionAccess();

        /// <summary>
        /// EntitiesTypeVar is an out VARIANT filled beside the returned VARIANT, so one call yields
        /// two variants: the selections and a second value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetSelections([MarshalAs(UnmanagedType.Struct)] out object EntitiesTypeVar);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual bool SetSelections([In][MarshalAs(UnmanagedType.Struct)] object EntitiesVar);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(7)]
        public extern virtual int GetSelectionsCount();

        /// <summary>
        /// TypeArr is a single out int, and the return is one IDispatch object, even though Count
        /// is passed in.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object IGetSelections([In] int Count, out int TypeArr);

        /// <summary>
        /// EntArr is a single object passed by reference as IDispatch, with Count beside it. The
        /// wrapper does no check that ties the two together.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual bool ISetSelections([In] int Count, [In][MarshalAs(UnmanagedType.IDispatch)] ref object EntArr);
    }
}
