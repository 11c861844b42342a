/*
 * Declares an IUnknown-based COM enumerator. Next hands out one AcSmViewCategory interface pointer
 * per call, and Reset follows in the next vtable slot.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

[Guid("AC36D755-1390-4B33-84A0-897E3C2945EB"), ComImport, InterfaceType((short) 1)]
public interface IAcSmEnumViewCategory
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmViewCategory Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
