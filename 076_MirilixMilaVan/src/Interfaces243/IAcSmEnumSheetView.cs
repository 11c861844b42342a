/*
 * Declares an IUnknown-based COM enumerator whose Next returns one AcSmSheetView wrapper per call,
 * followed by an argument-free Reset. Their declaration order fixes their vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("24B9DF7E-CB5F-4646-B948-79ABAD3D36CA"), ComImport, InterfaceType(1)]
    public interface IAcSmEnumSheetView
    { 
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheetView Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
