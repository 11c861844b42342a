/*
 * Declares a COM enumerator whose Next returns nothing directly but fills two out parameters per
 * call, a property name as a BSTR and its AcSmCustomPropertyValue, with a parameterless Reset.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("2EC24760-C507-4504-A035-90FE8A07E476")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumProperty
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next([MarshalAs(UnmanagedType.BStr)] out string propname, [MarshalAs(UnmanagedType.Interface)] out AcSmCustomPropertyValue ppValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
