/*
 * Declares a COM enumerator whose Next returns one AcSmViewCategory per call as its retval, with a
 * parameterless Reset; the two members must keep this vtable order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("AC36D755-1390-4B33-84A0-897E3C2945EB")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumViewCategory
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmViewCategory Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
