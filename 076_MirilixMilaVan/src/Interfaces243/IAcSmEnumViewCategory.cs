/*
 * Declares an IUnknown-based COM enumerator whose Next returns one AcSmViewCategory wrapper per
 * call, followed by an argument-free Reset. Their declaration order fixes their vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("AC36D755-1390-4B33-84A0-897E3C2945EB"), InterfaceType(1), ComImport]
    public interface IAcSmEnumViewCategory
    { 
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmViewCategory Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
