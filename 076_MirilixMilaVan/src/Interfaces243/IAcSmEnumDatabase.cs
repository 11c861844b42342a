/*
 * Declares an IUnknown-based COM enumerator whose Next returns one AcSmDatabase wrapper per call,
 * followed by an argument-free Reset. Their declaration order fixes their vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("05F995EC-1FE5-4876-8581-EF49A9CEE7BD"), ComImport, InterfaceType(1)]
    public interface IAcSmEnumDatabase
    { 
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmDatabase Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
