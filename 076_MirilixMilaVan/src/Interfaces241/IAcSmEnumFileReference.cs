/*
 * Declares an IUnknown-based COM enumerator. Next hands out one IAcSmFileReference interface
 * pointer per call, and Reset follows it; the declaration order fixes both vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("1B49F4DC-20F0-4360-AAC9-4B26BADAF024"), InterfaceType((short)1)]
    public interface IAcSmEnumFileReference
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmFileReference Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
