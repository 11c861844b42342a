/*
 * Declares an IUnknown-based COM enumerator yielding one IAcSmPersist per Next call, the type
 * IAcSmDatabase.GetEnumerator hands out. Reset follows, and their declaration order fixes the
 * vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("8754C99A-C73A-4B82-9899-BE5965905042"), ComImport, InterfaceType(1)]
    public interface IAcSmEnumPersist
    { 
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmPersist Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
