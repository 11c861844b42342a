/*
 * Declares a COM enumerator whose Next returns one AcSmDatabase per call as its retval, with a
 * parameterless Reset; the two members must keep this vtable order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("05F995EC-1FE5-4876-8581-EF49A9CEE7BD")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumDatabase
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
