/*
 * Declares a COM enumerator whose Next returns one AcSmSheetSelSet per call as its retval, with a
 * parameterless Reset; the two members must keep this vtable order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("709B2AC1-146C-431D-8BB2-00DEF5161824")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumSheetSelSet
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSelSet Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
