/*
 * Lets managed code use a COM coclass as if it were a .NET class. Because of ComImport and the
 * Guid, constructing it asks COM to create the object, and the runtime forwards each extern
 * InternalCall method to the COM member named by its DispId. There are no fields, so all state
 * lives in the COM object. Several members come in two shapes: one returns an object marshaled as
 * IDispatch, and an I-prefixed one returns a typed Edge interface.
 */
namespace Mirilix.Interop.sldworks
{
    using Mirilix.Interop.sldworks;
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("83A33DA4-27C5-11CE-BFD4-00400513BB57"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class ReferenceCurveClass : IReferenceCurve, ReferenceCurve
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetSegmentCount();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual object GetFirstSegment();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual Edge IGetFirstSegment();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object GetNextSegment();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual Edge IGetNextSegment();
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool SetColor([In] int ColorIn);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool SetVisible([In] bool Visible);
        /// <summary>
        /// The result is a VARIANT, so callers must unpack and cast it themselves.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetSegments();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual Edge IGetSegments([In] int NumSegments);
    }
}
