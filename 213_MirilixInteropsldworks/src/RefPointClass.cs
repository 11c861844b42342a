/*
 * Wraps a creatable COM point object whose one method, GetRefPoint, forwards to the server under
 * DispId 1 and returns a typed MathPoint interface reference with no managed processing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F5E056B0-9FE6-4D5B-8BB6-0E2D53D99FA5")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RefPointClass : IRefPoint, RefPoint
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual MathPoint GetRefPoint();
    }
}
