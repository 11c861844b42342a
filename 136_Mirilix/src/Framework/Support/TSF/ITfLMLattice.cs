/*
 * Declares the TSF lattice interface: QueryType reports whether a lattice type GUID is supported,
 * and EnumLatticeElements enumerates elements of that type starting at frame dwFrameStart.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("D4236675-A5BF-4570-9D42-5D6D7B02D59B")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfLMLattice
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void QueryType([In] ref Guid rguidType, [MarshalAs(UnmanagedType.Bool)] out bool pfSupported);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void EnumLatticeElements([In] uint dwFrameStart, [In] ref Guid rguidType, [MarshalAs(UnmanagedType.Interface)] out IEnumTfLatticeElements ppEnum);
}
