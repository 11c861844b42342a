/*
 * Declares the single-method callback interface that IAcSmDatabase.Register accepts. OnChanged
 * takes the same event code and component that NotifyRegisteredEventHandlers is given.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("281DC0F8-F04D-42AE-8889-C7F2A8F18101"), ComImport, InterfaceType(1)]
    public interface IAcSmEvents
    { 
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnChanged([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
    }
}
