/*
 * Wraps a COM collection so .NET code can look up, add and enumerate entries, with each call
 * forwarded by dispatch identifier and no managed logic. Item is both the default member and
 * dispatch identifier 0, so indexer-style and late-bound default access reach it. GetEnumerator
 * hands back a custom-marshalled enumerator, which lets a foreach loop walk the collection.
 */
namespace Mirilix.Interop.acad17 {
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.Expando;

    #pragma warning disable 1591

    [Guid("713C0E8A-5AE8-4695-B442-5ED6C4FE5C42")]
    [DefaultMember("Item")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class AcadRegisteredApplicationsClass : IAcadRegisteredApplications, AcadRegisteredApplications, IAcadObjectEvents_Event, IEnumerable {

        // Methods:
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x402)]
        public virtual extern void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x403)]
        public virtual extern void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x404)]
        public virtual extern void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x409)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadDictionary GetExtensionDictionary();
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x475)]
        public virtual extern void Erase();
        /// <summary>
        /// Index is a VARIANT, so the caller may pass any value the COM side accepts; a lookup it
        /// refuses comes back as an exception from the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadRegisteredApplication Item([In, MarshalAs(UnmanagedType.Struct)] object Index);
        /// <summary>
        /// Dispatch identifier -4 is the standard new-enumerator slot, and the custom marshaler
        /// turns the returned IEnumVARIANT into an IEnumerator. The hidden and restricted flags
        /// keep this member out of type-library browsing without blocking calls from .NET.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// Name is sent as a BSTR, and the result comes back as an interface reference rather than
        /// a late-bound object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadRegisteredApplication Add([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }
}
