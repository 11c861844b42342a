/*
 * Wraps a COM section entity for .NET. It has the same object and entity members, with the same
 * dispatch identifiers, as the revolved-surface wrapper, plus five members at identifiers 15 to 19
 * whose signatures take indices, points and an IUnknown reference. Every method is an extern
 * forwarded through the runtime's COM layer, so all checks and errors come from the COM object and
 * surface as exceptions. Points enter as VARIANT objects, COM objects in results return as
 * IDispatch references, and the listed event interface lets .NET handlers attach to the object's
 * events.
 */
namespace Mirilix.Interop.acad17 {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.Expando;

    #pragma warning disable 1591

    [Guid("7C239DAB-BC87-45F3-B7B1-FCC1541A235B")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class AcadSectionClass : IAcadSection, AcadSection, IAcadObjectEvents_Event {

        // Methods:
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x402)]
        public virtual extern void GetXData([MarshalAs(UnmanagedType.BStr), In] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x403)]
        public virtual extern void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x404)]
        public virtual extern void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x409)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// Erase is flagged hidden in the type library, so browsers omit it, but .NET code can
        /// still call it like any other member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x475), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Erase();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x505)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [In, MarshalAs(UnmanagedType.Struct)] object CenterPoint);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x506)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);
        /// <summary>
        /// HighlightFlag has no MarshalAs, so it uses the default COM interop marshalling for bool,
        /// a VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x507)]
        public virtual extern void Highlight([In] bool HighlightFlag);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x508)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Copy();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x509)]
        public virtual extern void Move([In, MarshalAs(UnmanagedType.Struct)] object FromPoint, [In, MarshalAs(UnmanagedType.Struct)] object ToPoint);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50a)]
        public virtual extern void Rotate([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double RotationAngle);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50b)]
        public virtual extern void Rotate3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In] double RotationAngle);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50c)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Mirror([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50d)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Mirror3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In, MarshalAs(UnmanagedType.Struct)] object point3);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50e)]
        public virtual extern void ScaleEntity([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double ScaleFactor);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50f)]
        public virtual extern void TransformBy([In, MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x510)]
        public virtual extern void Update();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x511)]
        public virtual extern void GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x512)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object IntersectWith([In, MarshalAs(UnmanagedType.IDispatch)] object IntersectObject, [In] AcExtendOption option);
        /// <summary>
        /// nIndex is a 32-bit integer and val a VARIANT. The wrapper does no range check, so an
        /// index the COM side rejects fails as an exception from the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        public virtual extern void AddVertex([In] int nIndex, [In, MarshalAs(UnmanagedType.Struct)] object val);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        public virtual extern void RemoveVertex([In] int nIndex);
        /// <summary>
        /// Four results come back through out parameters: a flag, a segment index, a point as a
        /// VARIANT object and an AcSectionSubItem value. The input point is also a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        public virtual extern void HitTest([In, MarshalAs(UnmanagedType.Struct)] object varPtHit, out bool pHit, out int pSegmentIndex, [MarshalAs(UnmanagedType.Struct)] out object pPtOnSegment, out AcSectionSubItem pSubItem);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)]
        public virtual extern void CreateJog([In, MarshalAs(UnmanagedType.Struct)] object varPt);
        /// <summary>
        /// pUnk is passed by reference as IUnknown, so the COM side can read the reference the
        /// caller supplies and replace it. After the call, the caller sees whichever reference the
        /// COM side left there.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        public virtual extern void GetSettings([In, MarshalAs(UnmanagedType.IUnknown)] ref object pUnk);
    }
}
