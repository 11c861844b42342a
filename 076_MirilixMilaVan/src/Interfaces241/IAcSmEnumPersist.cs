/*
 * Declares the COM enumerator type that IAcSmDatabase.GetEnumerator returns. Next hands out one
 * IAcSmPersist interface pointer per call, and Reset follows in the next slot.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

[ComImport, Guid("8754C99A-C73A-4B82-9899-BE5965905042"), InterfaceType((short)1)]
public interface IAcSmEnumPersist
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmPersist Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
