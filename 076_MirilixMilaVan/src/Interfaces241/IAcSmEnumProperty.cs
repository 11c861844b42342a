/*
 * Declares an IUnknown-based COM enumerator over named values. Each Next call fills two out
 * parameters, a BSTR name and an AcSmCustomPropertyValue interface pointer, and Reset follows in
 * the next slot.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [InterfaceType((short)1), Guid("2EC24760-C507-4504-A035-90FE8A07E476"), ComImport]
    public interface IAcSmEnumProperty
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next([MarshalAs(UnmanagedType.BStr)] out string propname, [MarshalAs(UnmanagedType.Interface)] out AcSmCustomPropertyValue ppValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
