/*
 * Declares a COM enumerator whose Next hands back one AcSmAcDbBlockRecordReference per call as its
 * retval, beside a Reset that takes nothing; member order fixes the vtable slots.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("69520E4B-34A4-4E5F-A1A4-69362E818751")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumAcDbBlockRecordReference
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbBlockRecordReference Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
