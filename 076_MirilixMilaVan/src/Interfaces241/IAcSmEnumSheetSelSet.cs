/*
 * Declares an IUnknown-based COM enumerator. Next hands out one AcSmSheetSelSet interface pointer
 * per call, and Reset follows it; the declaration order fixes both vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("709B2AC1-146C-431D-8BB2-00DEF5161824"), InterfaceType((short) 1), ComImport]
    public interface IAcSmEnumSheetSelSet
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheetSelSet Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
