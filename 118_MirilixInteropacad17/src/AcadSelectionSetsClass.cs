/*
 * Wraps a COM collection of selection sets. Item is the default member with DispId 0 and takes a
 * VARIANT index, and GetEnumerator supports foreach through the enum-variant marshaler. Add
 * forwards a name as a BSTR and returns an AcadSelectionSet interface pointer.
 */
namespace Mirilix.Interop.acad17
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ClassInterface((short) 0), DefaultMember("Item"), Guid("2F6DB935-F865-4709-808C-ADA241F7E592"), ComImport]
    public class AcadSelectionSetsClass : IAcadSelectionSets, AcadSelectionSets, IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadSelectionSet Item([In, MarshalAs(UnmanagedType.Struct)] object Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-4), TypeLibFunc((short) 0x41)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// Name is marshalled as a BSTR. The returned interface has the same AcadSelectionSet type
        /// that Item returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadSelectionSet Add([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }
}
