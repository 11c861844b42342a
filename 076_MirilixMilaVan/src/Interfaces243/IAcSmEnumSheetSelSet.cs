/*
 * Declares an IUnknown-based COM enumerator whose Next returns one AcSmSheetSelSet wrapper per
 * call, followed by an argument-free Reset. Their declaration order fixes their vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("709B2AC1-146C-431D-8BB2-00DEF5161824"), ComImport, InterfaceType(1)]
    public interface IAcSmEnumSheetSelSet
    { 
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheetSelSet Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
