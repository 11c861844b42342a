/*
 * Declares a COM enumerator whose Next returns one IAcSmFileReference per call as its retval, with
 * a parameterless Reset; the two members must keep this vtable order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("1B49F4DC-20F0-4360-AAC9-4B26BADAF024")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumFileReference
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmFileReference Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
