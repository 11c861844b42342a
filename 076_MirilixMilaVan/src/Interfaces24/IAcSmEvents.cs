/*
 * Declares a one-method COM callback: a managed class implementing it can be passed to
 * IAcSmDatabase.Register, and OnChanged receives an event code plus the affected IAcSmPersist.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("281DC0F8-F04D-42AE-8889-C7F2A8F18101")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnChanged([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
    }
}
