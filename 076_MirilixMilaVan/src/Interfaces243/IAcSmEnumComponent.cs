/*
 * Declares an IUnknown-based COM enumerator yielding one IAcSmComponent per Next call, with an
 * argument-free Reset. Their declaration order fixes their vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("18509CA0-169A-4554-B954-96179381382E"), ComImport, InterfaceType(1)]
    public interface IAcSmEnumComponent
    { 
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmComponent Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
