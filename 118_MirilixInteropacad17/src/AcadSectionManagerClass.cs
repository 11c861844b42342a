/*
 * Exposes a COM section-manager object to managed code: every method is an extern runtime call
 * that the CLR forwards to the COM class with this GUID. Strings are marshalled as BSTRs, objects
 * as VARIANTs and returned objects as interface pointers. Because the class implements IEnumerable
 * and carries DefaultMember("Item"), callers can loop over it with foreach and index it directly.
 * The class declares IAcadObjectEvents as its event source.
 */
namespace Mirilix.Interop.acad17
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [DefaultMember("Item"), ClassInterface((short) 0), ComImport, ComSourceInterfaces(typeof(IAcadObjectEvents)), Guid("8795DA35-54AA-4DCB-A065-E7397C8568A9")]
    public class AcadSectionManagerClass : IAcadSectionManager, AcadSectionManager, IAcadObjectEvents_Event, IEnumerable
    {
        /// <summary>
        /// Both results come back as VARIANTs through out parameters, so callers receive them as
        /// object and must cast them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x402)]
        public virtual extern void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x403)]
        public virtual extern void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x404)]
        public virtual extern void Delete();
        /// <summary>
        /// DispId -4 marks this as the COM new-enum member, and the custom marshaler wraps the
        /// returned IEnumVARIANT in an IEnumerator, which is what lets foreach walk the collection.
        /// TypeLibFunc 0x41 flags the method as restricted and hidden.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc((short) 0x41)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x421)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadDictionary GetExtensionDictionary();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadSection GetLiveSection();
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetUniqueSectionName([In, MarshalAs(UnmanagedType.BStr)] string pBaseName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x44d), TypeLibFunc((short) 0x40)]
        public virtual extern void Erase();
        /// <summary>
        /// DispId 0 together with DefaultMember makes Item the default member. Index is passed as a
        /// VARIANT, so any boxed value can be sent, and the COM object decides how to read it.
        /// </summary>
        [DispId(0)][return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern AcadSection Item([In, MarshalAs(UnmanagedType.Struct)] object Index);
    }
}
