/*
 * Wraps a creatable COM axis object and forwards each extern call to the COM server. Axis
 * parameters come back in two shapes: a VARIANT-wrapped object from GetRefAxisParams, or a single
 * double from IGetRefAxisParams.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("83A33D87-27C5-11CE-BFD4-00400513BB57")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RefAxisClass : IRefAxis, RefAxis
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetRefAxisParams();

        /// <summary>
        /// Only one double is returned, so this form carries a single value where GetRefAxisParams
        /// returns a variant.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        public extern virtual double IGetRefAxisParams();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(3)]
        public extern virtual bool IsTempAxis();

        /// <summary>
        /// The result is marshalled through IDispatch and typed as object, so callers must cast it
        /// or late-bind to it.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object GetTempAxisReferenceFace();
    }
}
