/*
 * Declares an IUnknown-based COM enumerator whose Next returns nothing directly. It writes two out
 * values instead: the property name as a BSTR and its AcSmCustomPropertyValue wrapper. Reset
 * follows, and this order fixes their vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    [ComImport, Guid("2EC24760-C507-4504-A035-90FE8A07E476"), InterfaceType(1)]
    public interface IAcSmEnumProperty
    { 
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next([MarshalAs(UnmanagedType.BStr)] out string propname, [MarshalAs(UnmanagedType.Interface)] out AcSmCustomPropertyValue ppValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }
}
