/*
 * Declares a COM enumerator whose Next returns one IAcSmComponent per call as its retval, with a
 * parameterless Reset; the two members must keep this vtable order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("18509CA0-169A-4554-B954-96179381382E")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumComponent
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmComponent Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
