/*
 * Declares an IUnknown-based COM enumerator. Next hands out one AcSmAcDbBlockRecordReference
 * interface pointer per call, and Reset follows it; that order fixes their vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Mirilix.Interop.acad;

    [ComImport, InterfaceType((short)1), Guid("69520E4B-34A4-4E5F-A1A4-69362E818751")]
    public interface IAcSmEnumAcDbBlockRecordReference
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmAcDbBlockRecordReference Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
