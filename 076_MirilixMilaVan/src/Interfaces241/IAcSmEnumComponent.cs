/*
 * Declares an IUnknown-based COM enumerator. Next hands out one IAcSmComponent interface pointer
 * per call, and Reset follows in the next vtable slot.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

[ComImport, InterfaceType((short)1), Guid("18509CA0-169A-4554-B954-96179381382E")]
public interface IAcSmEnumComponent
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmComponent Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
