/*
 * Declares an IUnknown-based COM enumerator. Next hands out one AcSmSheetView interface pointer
 * per call, and Reset follows in the next vtable slot.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("24B9DF7E-CB5F-4646-B948-79ABAD3D36CA"), ComImport, InterfaceType((short)1)]
    public interface IAcSmEnumSheetView
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheetView Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
