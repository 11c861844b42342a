/*
 * Wraps a creatable COM class that reports a feature and its table annotations. Each extern method
 * forwards straight to the COM object with no managed logic in between.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("75D3F005-2255-4B11-9C14-5F2296DE6A9B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class PunchTableClass : IPunchTable, PunchTable
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual Feature GetFeature();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        public extern virtual int GetTableAnnotationCount();

        /// <summary>
        /// Struct marshalling returns the result as a VARIANT, so the object may hold an array or
        /// other variant content that the caller must cast.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetTableAnnotations();

        /// <summary>
        /// Count goes in by value, and the result comes back as one PunchTableAnnotation interface
        /// reference, not as an array.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual PunchTableAnnotation IGetTableAnnotations([In] int Count);
    }
}
