/*
 * Wraps a creatable COM object for plane feature data, covering three groups: selection access,
 * selection get and set by count, and three indexed properties. C# cannot declare named properties
 * that take parameters. Each property therefore appears as a SpecialName get_ and set_ method pair
 * that shares one DispId. Every call forwards to the COM object with no managed state in between.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("5EE2BF86-C159-4DCB-944A-99ACC772679E")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class RefPlaneFeatureDataClass : IRefPlaneFeatureData, RefPlaneFeatureData
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        public extern virtual bool AccessSelections([In][MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In][MarshalAs(UnmanagedType.IDispatch)] object Component);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        public extern virtual bool IAccessSelections([In][MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In][MarshalAs(UnmanagedType.Interface)] Component2 Component);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void ReleaseSelectionAccess();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(11)]
        public extern virtual int GetSelectionsCount();

        /// <summary>
        /// Takes only a count and returns one IDispatch object, with no out type array as in
        /// RefAxisFeatureData.IGetSelections.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object IGetSelections([In] int Count);

        /// <summary>
        /// Unlike RefAxisFeatureData.ISetSelections, this returns void, so the caller gets no bool
        /// back from the server.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void ISetSelections([In] int Count, [In][MarshalAs(UnmanagedType.IDispatch)] ref object Entities);

        /// <summary>
        /// get_Constraint and set_Constraint share DispId 18 because they are the read and write
        /// halves of one indexed property. Index picks the entry, and on the setter Retval is the
        /// value written.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(18)]
        [SpecialName]
        public extern virtual int get_Constraint([In] int Index);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(18)]
        [SpecialName]
        public extern virtual void set_Constraint([In] int Index, [In] int Retval);

        /// <summary>
        /// Index selects which entry is read, and the double comes back unchanged from the server.
        /// The setter under the same DispId 19 writes Retval at that Index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(19)]
        [SpecialName]
        public extern virtual double get_AngleOrDistance([In] int Index);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [SpecialName]
        public extern virtual void set_AngleOrDistance([In] int Index, [In] double Retval);

        /// <summary>
        /// ReferenceIndex picks the reference being read. get and set share DispId 22, and the
        /// setter passes the new bool as Retval.
        /// </summary>
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(22)]
        public extern virtual bool get_ReversedReferenceDirection([In] int ReferenceIndex);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(22)]
        [SpecialName]
        public extern virtual void set_ReversedReferenceDirection([In] int ReferenceIndex, [In] bool Retval);
    }
}
