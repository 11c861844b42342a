/*
 * Declares a COM enumerator whose Next returns one AcSmSheetView per call as its retval, with a
 * parameterless Reset; the two members must keep this vtable order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("24B9DF7E-CB5F-4646-B948-79ABAD3D36CA")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumSheetView
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetView Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
