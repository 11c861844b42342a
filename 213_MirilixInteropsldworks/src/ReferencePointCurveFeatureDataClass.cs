/*
 * Forwards each extern member to a COM coclass by DispId and holds no managed state.
 * AccessSelections takes typed ModelDoc2 and Component2 interface pointers and returns bool, while
 * ReleaseSelectionAccess takes nothing. Through-point data moves either as VARIANTs or, in the
 * I-prefixed pair, as an int count with an IDispatch object.
 */
namespace Mirilix.Interop.sldworks
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Mirilix.Interop.sldworks;

    [ComImport, Guid("1F440727-3A73-4128-8DA9-D20BAF341BBC"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class ReferencePointCurveFeatureDataClass : IReferencePointCurveFeatureData, ReferencePointCurveFeatureData
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool AccessSelections([In, MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In, MarshalAs(UnmanagedType.Interface)] Component2 Component);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ReleaseSelectionAccess();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetThroughPointCount();
        /// <summary>
        /// Gives two results in one call: the returned VARIANT and a second VARIANT written to the
        /// out parameter Type.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetThroughPoints([MarshalAs(UnmanagedType.Struct)] out object Type);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetThroughPoints([In, MarshalAs(UnmanagedType.Struct)] object Pts);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object IGetThroughPoints([In] int Count, out int Type);
        /// <summary>
        /// Pts is in/out, so after the call the caller's variable may refer to a different object.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ISetThroughPoints([In] int Count, [In, MarshalAs(UnmanagedType.IDispatch)] ref object Pts);
    }
}
