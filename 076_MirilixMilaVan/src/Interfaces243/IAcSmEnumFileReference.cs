/*
 * Declares an IUnknown-based COM enumerator yielding one IAcSmFileReference per Next call, with an
 * argument-free Reset. Their declaration order fixes their vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("1B49F4DC-20F0-4360-AAC9-4B26BADAF024"), ComImport, InterfaceType(1)]
    public interface IAcSmEnumFileReference
    { 
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmFileReference Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
