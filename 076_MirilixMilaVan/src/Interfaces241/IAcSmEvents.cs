/*
 * Declares the callback interface that IAcSmDatabase.Register accepts. Its single OnChanged slot
 * receives an event code and a component, the same pair that NotifyRegisteredEventHandlers takes.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("281DC0F8-F04D-42AE-8889-C7F2A8F18101"), InterfaceType((short) 1), ComImport]
    public interface IAcSmEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnChanged([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
    }
}
