/*
 * Wraps a creatable COM renderer whose extern methods each forward one call to the COM object and
 * return the server's bool unchanged. The wrapper keeps no managed state and checks no call order
 * itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("915EFC97-1F1C-43E2-AC36-E9C15F4FF41F")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RayTraceRendererClass : IRayTraceRenderer, RayTraceRenderer
    {
        /// <summary>
        /// ImageFileName is marshalled as a BSTR, and Width and Height go as plain 32-bit ints. The
        /// wrapper checks neither for null nor for zero or negative sizes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        public extern virtual bool RenderToFile([In][MarshalAs(UnmanagedType.BStr)] string ImageFileName, [In] int Width, [In] int Height);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        public extern virtual bool CloseRayTraceRender();

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual bool DisplayPreviewWindow();

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual bool InvokeFinalRender();

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual bool AbortFinalRender();

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual bool CloseFinalRenderWindow();
    }
}
