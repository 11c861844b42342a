/*
 * Wraps a creatable COM options object through a runtime-callable wrapper. Its one method,
 * UpdateGraphics, forwards to the COM object under DispId 35 and returns nothing, so no result
 * reaches the caller.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("F37229F4-2896-4294-9267-B5B530F1DF0B")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RayTraceRendererOptionsClass : IRayTraceRendererOptions, RayTraceRendererOptions
    {
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void UpdateGraphics();
    }
}
