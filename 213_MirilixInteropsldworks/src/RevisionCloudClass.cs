/*
 * Forwards each extern member to a COM coclass by DispId and holds no managed state. GetNext and
 * GetAnnotation return IDispatch objects, and their I-prefixed forms return typed RevisionCloud
 * and Annotation interfaces. Path points are addressed by an int Index; they are read as a VARIANT
 * or a single double and written as three doubles.
 */
namespace Mirilix.Interop.sldworks
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Mirilix.Interop.sldworks;

    [ComImport, Guid("04BF7D2A-4DBE-48A9-98C8-29F72AE545FF"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RevisionCloudClass : IRevisionCloud, RevisionCloud
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object GetNext();
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual RevisionCloud IGetNext();
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object GetAnnotation();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual Annotation IGetAnnotation();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetPathPointCount();
        /// <summary>
        /// The caller must unpack the VARIANT result; IGetPathPointAtIndex returns a plain double
        /// instead.
        /// </summary>
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetPathPointAtIndex([In] int Index);
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual double IGetPathPointAtIndex([In] int Index);
        /// <summary>
        /// The point goes in as separate X, Y and Z doubles for the given Index, and success is
        /// reported as a bool.
        /// </summary>
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool SetPathPointAtIndex([In] int Index, [In] double X, [In] double Y, [In] double Z);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool Finalize();
    }
}
