/*
 * Declares an IUnknown-based COM enumerator. Next hands out one AcSmDatabase interface pointer per
 * call, and Reset follows in the next vtable slot.
 */
namespace Mirilix.MilaVan.Interfaces241
{
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, Guid("05F995EC-1FE5-4876-8581-EF49A9CEE7BD"), InterfaceType((short) 1)]
public interface IAcSmEnumDatabase
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmDatabase Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
