/*
 * Declares a COM enumerator whose Next returns one IAcSmPersist per call as its retval, with a
 * parameterless Reset; IAcSmDatabase.GetEnumerator hands out this type.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("8754C99A-C73A-4B82-9899-BE5965905042")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
