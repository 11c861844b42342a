/*
 * Wraps a COM selection-set object: every method is an extern call that the runtime forwards to
 * the COM class with this GUID. Item, with DispId 0 and DefaultMember, indexes the set and returns
 * AcadEntity interfaces, and GetEnumerator lets foreach walk it. Select, SelectByPolygon,
 * SelectAtPoint and SelectOnScreen take optional filter VARIANTs, and the first two also take an
 * AcSelect mode.
 */
namespace Mirilix.Interop.acad17
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ClassInterface((short) 0), DefaultMember("Item"), Guid("B4D2D9F3-C5D1-44AF-913A-BAFB1F357950"), ComImport]
    public class AcadSelectionSetClass : IAcadSelectionSet, AcadSelectionSet, IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadEntity Item([In, MarshalAs(UnmanagedType.Struct)] object Index);
        /// <summary>
        /// DispId -4 is the COM new-enum member, and the custom marshaler turns the returned
        /// IEnumVARIANT into an IEnumerator that foreach can use.
        /// </summary>
        [TypeLibFunc((short) 0x41), DispId(-4)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// With no MarshalAs attribute, a bool on a COM method is marshalled as a VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern void Highlight([In] bool bFlag);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void Erase();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern void Update();
        /// <summary>
        /// pSelSet is marshalled as a single VARIANT, so the caller boxes the items into one
        /// object.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AddItems([In, MarshalAs(UnmanagedType.Struct)] object pSelSet);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RemoveItems([In, MarshalAs(UnmanagedType.Struct)] object Objects);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Clear();
        /// <summary>
        /// FilterType and FilterData are separate VARIANTs passed side by side. When a C# caller
        /// omits an Optional object parameter, Type.Missing is sent, which reaches COM as a
        /// missing-argument VARIANT rather than as null.
        /// </summary>
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Select([In] AcSelect Mode, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Point1, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Point2, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterData);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern void SelectAtPoint([In, MarshalAs(UnmanagedType.Struct)] object Point, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterData);
        /// <summary>
        /// PointsList is a single VARIANT, so the polygon's points travel in one value rather than
        /// as separate arguments.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SelectByPolygon([In] AcSelect Mode, [In, MarshalAs(UnmanagedType.Struct)] object PointsList, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterData);
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SelectOnScreen([In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterData);
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Delete();
    }
}
