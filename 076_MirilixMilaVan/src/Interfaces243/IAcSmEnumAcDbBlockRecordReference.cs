/*
 * Declares an IUnknown-based COM enumerator whose Next returns one block-record reference wrapper
 * per call and whose Reset takes no arguments. Their order fixes their vtable slots, so it must
 * not change.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [Guid("69520E4B-34A4-4E5F-A1A4-69362E818751"), ComImport, InterfaceType(1)]
    public interface IAcSmEnumAcDbBlockRecordReference
    { 
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmAcDbBlockRecordReference Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
