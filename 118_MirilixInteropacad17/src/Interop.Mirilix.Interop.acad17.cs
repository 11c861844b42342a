/*
 * Declares managed wrappers for COM classes, so .NET code can create and drive the server's
 * viewport collection, view collection, extended record and construction-line objects. Each class
 * is marked ComImport, and every method is an extern InternalCall with no managed body. The
 * runtime sends each call to the matching slot of the wrapped COM object and marshals the
 * arguments as the attributes say. Point-like and data arguments travel as VARIANTs typed object,
 * so the caller must build and unpack them. Each class lists IAcadObjectEvents as its source
 * interface, and IAcadObjectEvents_Event is how managed handlers subscribe to that object's
 * events.
 */
namespace Mirilix.Interop.acad17 {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Reflection;

    /// <summary>
    /// Because of ComImport, constructing this class asks COM to create the coclass with this Guid,
    /// and the result is a runtime callable wrapper rather than a managed object.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("2709544A-5B24-4F9F-A5DA-CEC7297D3A4E")]
    [ClassInterfaceAttribute(((short)0))]
    [DefaultMemberAttribute("Item")]
    [ComSourceInterfacesAttribute("Mirilix.Interop.acad17.IAcadObjectEvents\0\0")]
    public class AcadViewportsClass : IAcadViewports, AcadViewports, IAcadObjectEvents_Event, System.Collections.IEnumerable {

        /// <summary>
        /// Both results come back through out VARIANTs, so the caller gets untyped objects and must
        /// cast or index them.
        /// </summary>
        [DispIdAttribute(((int)(1026)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  GetXData([InAttribute()][MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        
        /// <summary>
        /// Type and value go in as two separate VARIANT arguments, mirroring the out pair that
        /// GetXData returns.
        /// </summary>
        [DispIdAttribute(((int)(1027)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  SetXData([InAttribute()][MarshalAs(UnmanagedType.Struct)] object XDataType, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object XDataValue);
        
        [DispIdAttribute(((int)(1028)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  Delete();

        [DispIdAttribute(((int)(1033)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern AcadDictionary GetExtensionDictionary();

        /// <summary>
        /// TypeLibFuncFlags value 64 is FHidden, which hides Erase from object browsers; it can
        /// still be called normally.
        /// </summary>
        [TypeLibFuncAttribute(((short)64))]
        [DispIdAttribute(((int)(1141)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  Erase();
        
        /// <summary>
        /// DispId 0 is the standard DISPID_VALUE default member, and Index is a VARIANT, so
        /// whatever key type the server accepts passes through unchanged.
        /// </summary>
        [DispIdAttribute(((int)(0)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern AcadViewport Item([InAttribute()][MarshalAs(UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The custom marshaler wraps the returned IEnumVARIANT as an
        /// IEnumerator so foreach works, and flag 65 combines FRestricted with FHidden.
        /// </summary>
        [DispIdAttribute(((int)(-4)))]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeLibFuncAttribute(((short)65))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Returns the new element as an interface pointer wrapped for managed code; the name is
        /// sent as a BSTR.
        /// </summary>
        [DispIdAttribute(((int)(2)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern AcadViewport Add([InAttribute()][MarshalAs(UnmanagedType.BStr)] string Name);

        /// <summary>
        /// Removes items by name, unlike Delete, which takes no argument and acts on this
        /// collection object itself.
        /// </summary>
        [DispIdAttribute(((int)(3)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  DeleteConfiguration([InAttribute()][MarshalAs(UnmanagedType.BStr)] string Name);
    }

    /// <summary>
    /// Same collection pattern as AcadViewportsClass, but for AcadView items and without
    /// DeleteConfiguration.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("0B38CACA-3D3C-48EA-BEB5-7D95F4F6EE15")]
    [ClassInterfaceAttribute(((short)0))]
    [DefaultMemberAttribute("Item")]
    [ComSourceInterfacesAttribute("Mirilix.Interop.acad17.IAcadObjectEvents\0\0")]
    public class AcadViewsClass : IAcadViews, AcadViews, IAcadObjectEvents_Event, System.Collections.IEnumerable {

        /// <summary>
        /// The order of the attributes differs from the class above, but the order has no effect on
        /// marshaling or dispatch.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1026)))]
        public virtual extern void  GetXData([InAttribute()][MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1027)))]
        public virtual extern void  SetXData([InAttribute()][MarshalAs(UnmanagedType.Struct)] object XDataType, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object XDataValue);

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1028)))]
        public virtual extern void  Delete();

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1033)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadDictionary GetExtensionDictionary();

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1141)))]
        [TypeLibFuncAttribute(((short)64))]
        public virtual extern void  Erase();

        /// <summary>
        /// Same DISPID_VALUE indexer as the viewport collection, typed here to return AcadView.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(0)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadView Item([InAttribute()][MarshalAs(UnmanagedType.Struct)] object Index);

        /// <summary>
        /// Enumeration uses the same DISPID_NEWENUM and custom-marshaler path as the viewport
        /// collection.
        /// </summary>
        [TypeLibFuncAttribute(((short)65))]
        [DispIdAttribute(((int)(-4)))]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 2 is also used by the viewport collection's Add; DispIds are scoped to each
        /// interface, so the two do not clash.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(2)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadView Add([InAttribute()][MarshalAs(UnmanagedType.BStr)] string Name);
    }

    /// <summary>
    /// Has no DefaultMember and no IEnumerable, because this class has no Item or GetEnumerator to
    /// back them.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("F5522F0C-962A-48AC-9992-E81B07628F1F")]
    [ClassInterfaceAttribute(((short)0))]
    [ComSourceInterfacesAttribute("Mirilix.Interop.acad17.IAcadObjectEvents\0\0")]
    public class AcadXRecordClass : IAcadXRecord, AcadXRecord, IAcadObjectEvents_Event {

        [DispIdAttribute(((int)(1026)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  GetXData([InAttribute()][MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1027)))]
        public virtual extern void  SetXData([InAttribute()][MarshalAs(UnmanagedType.Struct)] object XDataType, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object XDataValue);

        [DispIdAttribute(((int)(1028)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  Delete();

        [DispIdAttribute(((int)(1033)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern AcadDictionary GetExtensionDictionary();

        [TypeLibFuncAttribute(((short)64))]
        [DispIdAttribute(((int)(1141)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  Erase();

        /// <summary>
        /// Like GetXData, this returns a parallel pair of out VARIANTs for type and value, which
        /// the caller must unpack.
        /// </summary>
        [DispIdAttribute(((int)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  GetXRecordData([MarshalAs(UnmanagedType.Struct)] out object XRecordDataType, [MarshalAs(UnmanagedType.Struct)] out object XRecordDataValue);

        /// <summary>
        /// Takes the same two-VARIANT shape that GetXRecordData returns, so data read out can be
        /// passed straight back in.
        /// </summary>
        [DispIdAttribute(((int)(3)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  SetXRecordData([InAttribute()][MarshalAs(UnmanagedType.Struct)] object XRecordDataType, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object XRecordDataValue);
    }

    /// <summary>
    /// Beyond the five shared object members (GetXData, SetXData, Delete, GetExtensionDictionary,
    /// Erase), this class carries the entity operations in the 1285–1298 DispId range plus Offset.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("2BCA857B-A18B-4AFA-B183-CC0E49C12058")]
    [ClassInterfaceAttribute(((short)0))]
    [ComSourceInterfacesAttribute("Mirilix.Interop.acad17.IAcadObjectEvents\0\0")]
    public class AcadXlineClass : IAcadXline, AcadXline, IAcadObjectEvents_Event {

        [DispIdAttribute(((int)(1026)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  GetXData([InAttribute()][MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1027)))]
        public virtual extern void  SetXData([InAttribute()][MarshalAs(UnmanagedType.Struct)] object XDataType, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object XDataValue);

        [DispIdAttribute(((int)(1028)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  Delete();

        [DispIdAttribute(((int)(1033)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern AcadDictionary GetExtensionDictionary();

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(((short)64))]
        [DispIdAttribute(((int)(1141)))]
        public virtual extern void  Erase();

        /// <summary>
        /// The result comes back as a VARIANT, and CenterPoint is passed as a VARIANT, so the
        /// caller supplies the point in whatever form the server expects.
        /// </summary>
        [DispIdAttribute(((int)(1285)))]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern object ArrayPolar([InAttribute()] int NumberOfObjects, [InAttribute()] double AngleToFill, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object CenterPoint);

        /// <summary>
        /// Takes three integer counts and three double spacings, and the results are returned as a
        /// single VARIANT object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1286)))]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object ArrayRectangular([InAttribute()] int NumberOfRows, [InAttribute()] int NumberOfColumns, [InAttribute()] int NumberOfLevels, [InAttribute()] double DistBetweenRows, [InAttribute()] double DistBetweenCols, [InAttribute()] double DistBetweenLevels);

        /// <summary>
        /// As a COM interop parameter without MarshalAs, the bool is marshaled as a VARIANT_BOOL.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1287)))]
        public virtual extern void  Highlight([InAttribute()] bool HighlightFlag);

        /// <summary>
        /// Returns the copy as an IDispatch wrapped in object, so the caller must cast it to the
        /// interface it needs.
        /// </summary>
        [DispIdAttribute(((int)(1288)))]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern object Copy();

        /// <summary>
        /// Both points are VARIANT arguments.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1289)))]
        public virtual extern void  Move([InAttribute()][MarshalAs(UnmanagedType.Struct)] object FromPoint, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object ToPoint);

        [DispIdAttribute(((int)(1290)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  Rotate([InAttribute()][MarshalAs(UnmanagedType.Struct)] object BasePoint, [InAttribute()] double RotationAngle);

        /// <summary>
        /// Point1 and Point2 travel as VARIANTs, and only the angle is a plain double.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1291)))]
        public virtual extern void  Rotate3D([InAttribute()][MarshalAs(UnmanagedType.Struct)] object Point1, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object Point2, [InAttribute()] double RotationAngle);

        /// <summary>
        /// Like Copy, this returns the mirrored result as IDispatch in an object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1292)))]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Mirror([InAttribute()][MarshalAs(UnmanagedType.Struct)] object Point1, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object Point2);

        /// <summary>
        /// Takes three VARIANT points and returns the result as IDispatch, the same way Mirror
        /// does.
        /// </summary>
        [DispIdAttribute(((int)(1293)))]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern object Mirror3D([InAttribute()][MarshalAs(UnmanagedType.Struct)] object Point1, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object Point2, [InAttribute()][MarshalAs(UnmanagedType.Struct)] object point3);

        /// <summary>
        /// The base point is a VARIANT, and the scale factor is passed as a plain double.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1294)))]
        public virtual extern void  ScaleEntity([InAttribute()][MarshalAs(UnmanagedType.Struct)] object BasePoint, [InAttribute()] double ScaleFactor);

        /// <summary>
        /// The matrix is passed as a single VARIANT, so its layout is whatever the caller builds
        /// into that object.
        /// </summary>
        [DispIdAttribute(((int)(1295)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  TransformBy([InAttribute()][MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);

        [DispIdAttribute(((int)(1296)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void  Update();

        /// <summary>
        /// Both corners come back through out VARIANTs, in the same way as the GetXData pair.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(((int)(1297)))]
        public virtual extern void  GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);

        /// <summary>
        /// IntersectObject is marshaled as IDispatch, so any COM object is accepted, and option
        /// crosses as the enum's underlying integer.
        /// </summary>
        [DispIdAttribute(((int)(1298)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object IntersectWith([InAttribute()][MarshalAs(UnmanagedType.IDispatch)] object IntersectObject, [InAttribute()] AcExtendOption option);

        /// <summary>
        /// DispId 4 sits on this interface's own numbering, separate from the collection classes,
        /// and the result returns as a VARIANT.
        /// </summary>
        [DispIdAttribute(((int)(4)))]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern object Offset([InAttribute()] double Distance);
    }
}
