/*
 * Declares a COM interface, imported from a type library rather than implemented in managed code,
 * that reads and writes one object's section generation settings through paired get and set
 * accessors. A caller gets an instance from the COM server, and each property access becomes a
 * call into that object. Early-bound calls go through the interface's vtable, and late-bound calls
 * go through IDispatch using the listed DISPID. The properties form blocks by DISPID range:
 * generation and destination first, then intersection boundary, intersection fill, background
 * lines, foreground lines and curve tangency lines, each block sharing many of the same display
 * attributes. No state lives on the managed side; every value is held by the COM object.
 */
namespace Mirilix.Interop.acad18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The GUID is the interface identifier the runtime asks for when a COM object is cast to this
    /// type, so it must match the server's IID exactly. The TypeLibType value combines the dual and
    /// dispatchable flags, so the interface can be called both through its vtable and through
    /// IDispatch. Because of ComImport, the vtable follows the order of declaration here, each
    /// getter followed by its setter as written. Inserting, removing or reordering a property
    /// shifts every later slot and sends early-bound calls to the wrong method.
    /// </summary>
    [Guid("B3B0361E-6D90-4C66-AD49-BA597FAA24B3")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadSectionTypeSettings
    {
        /// <summary>
        /// InternalCall marks each accessor as having no managed body; the runtime routes the call
        /// to the COM object, so no member here can be given an implementation. The enum crosses as
        /// its underlying integer, so any integer cast to the enum compiles and is sent unchanged,
        /// and the COM object alone decides whether to accept it.
        /// </summary>
        [DispId(1)]
        AcSectionGeneration GenerationOptions { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] [param: In] set; }
        /// <summary>
        /// UnmanagedType.Struct maps object to a COM VARIANT. The getter converts whatever the
        /// variant holds into a managed object, and the setter wraps its value into a variant, so
        /// the static type gives no check on what is passed.
        /// </summary>
        [DispId(2)]
        object SourceObjects { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        /// <summary>
        /// Uses the same VARIANT marshaling as SourceObjects, so a caller must cast the returned
        /// object to whatever type the server actually put in the variant.
        /// </summary>
        [DispId(3)]
        object DestinationBlock { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        /// <summary>
        /// Strings cross as BSTR. The marshaler allocates a BSTR for each set and, on get, copies
        /// the received BSTR into a managed string and frees it; a null managed string is sent as a
        /// null BSTR.
        /// </summary>
        [DispId(4)]
        string DestinationFile { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(4)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// DISPIDs jump here from 4 to 0x33, and later blocks start at 0x47, 0x5b, 0x6f and 0x83.
        /// Late-bound callers depend on these exact numbers, so each DispId must keep the server's
        /// value regardless of the property's position. Colors cross as COM interface pointers, so
        /// the getter yields a runtime callable wrapper around the server's color object.
        /// </summary>
        [DispId(0x33)]
        AcadAcCmColor IntersectionBoundaryColor { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x33)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x33)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(0x34)]
        string IntersectionBoundaryLayer { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x34)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x34)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x35)]
        string IntersectionBoundaryLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x35)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x35)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// ComAliasName only records the type library's alias name for the value. It does not
        /// change marshaling, so the value still crosses as a plain double with no unit conversion.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        [DispId(0x36)]
        double IntersectionBoundaryLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x36)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x36)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }
        [DispId(0x37)]
        string IntersectionBoundaryPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x37)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x37)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// The lineweight crosses as the integer value of ACAD_LWEIGHT; the alias attribute again
        /// only records the type library name.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        [DispId(0x38)]
        ACAD_LWEIGHT IntersectionBoundaryLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x38)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x38)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }
        /// <summary>
        /// A bool on a COM interface member without MarshalAs is marshaled by default as
        /// VARIANT_BOOL, where true is sent as -1 and false as 0.
        /// </summary>
        [DispId(0x39)]
        bool IntersectionBoundaryDivisionLines { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x39)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x39)] [param: In] set; }
        [DispId(0x47)]
        bool IntersectionFillVisible { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x47)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x47)] [param: In] set; }
        [DispId(0x48)]
        AcPatternType IntersectionFillHatchPatternType { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x48)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x48)] [param: In] set; }
        [DispId(0x49)]
        string IntersectionFillHatchPatternName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x49)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x49)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// The ANGLE alias performs no conversion, so the double is passed in whatever angular unit
        /// the server expects.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")]
        [DispId(0x4a)]
        double IntersectionFillHatchAngle { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4a)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4a)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")] set; }
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        [DispId(0x4b)]
        double IntersectionFillHatchScale { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4b)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4b)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }
        /// <summary>
        /// Unlike the hatch scale, the spacing has no alias attribute; it is still a plain double
        /// passed unchanged.
        /// </summary>
        [DispId(0x4c)]
        double IntersectionFillHatchSpacing { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4c)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4c)] [param: In] set; }
        [DispId(0x4d)]
        AcadAcCmColor IntersectionFillColor { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4d)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4d)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(0x4e)]
        string IntersectionFillLayer { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4e)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4e)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x4f)]
        string IntersectionFillLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4f)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x4f)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Decimal 80 equals 0x50, so this DISPID falls in sequence between 0x4f and 0x51 despite
        /// the different notation; rewriting it in hex must keep the value 0x50.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        [DispId(80)]
        double IntersectionFillLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(80)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(80)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }
        [DispId(0x51)]
        string IntersectionFillPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x51)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x51)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        [DispId(0x52)]
        ACAD_LWEIGHT IntersectionFillLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x52)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x52)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }
        /// <summary>
        /// The transparency crosses as a raw 32-bit integer with no range check on the managed
        /// side; any limits are the server's to enforce.
        /// </summary>
        [DispId(0x53)]
        int IntersectionFillFaceTransparency { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x53)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x53)] [param: In] set; }
        /// <summary>
        /// The background block runs from 0x5b to 0x62 in this order: visibility, hidden line,
        /// color, layer, linetype, linetype scale, plot style, lineweight.
        /// </summary>
        [DispId(0x5b)]
        bool BackgroundLinesVisible { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5b)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5b)] [param: In] set; }
        [DispId(0x5c)]
        bool BackgroundLinesHiddenLine { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5c)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5c)] [param: In] set; }
        [DispId(0x5d)]
        AcadAcCmColor BackgroundLinesColor { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5d)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5d)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(0x5e)]
        string BackgroundLinesLayer { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5e)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5e)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x5f)]
        string BackgroundLinesLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5f)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x5f)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        [DispId(0x60)]
        double BackgroundLinesLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x60)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x60)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }
        [DispId(0x61)]
        string BackgroundLinesPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x61)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x61)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        [DispId(0x62)]
        ACAD_LWEIGHT BackgroundLinesLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x62)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x62)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }
        /// <summary>
        /// The foreground block repeats the background block's attributes at DISPIDs offset by
        /// 0x14: 0x5b becomes 0x6f and 0x62 becomes 0x76. It then adds two transparency values at
        /// 0x77 and 0x78.
        /// </summary>
        [DispId(0x6f)]
        bool ForegroundLinesVisible { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x6f)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x6f)] [param: In] set; }
        [DispId(0x70)]
        bool ForegroundLinesHiddenLine { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x70)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x70)] [param: In] set; }
        [DispId(0x71)]
        AcadAcCmColor ForegroundLinesColor { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x71)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x71)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(0x72)]
        string ForegroundLinesLayer { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x72)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x72)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x73)]
        string ForegroundLinesLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x73)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x73)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        [DispId(0x74)]
        double ForegroundLinesLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x74)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x74)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }
        [DispId(0x75)]
        string ForegroundLinesPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x75)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x75)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        [DispId(0x76)]
        ACAD_LWEIGHT ForegroundLinesLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x76)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x76)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }
        /// <summary>
        /// Like the fill face transparency, this is an unchecked 32-bit integer sent as is.
        /// </summary>
        [DispId(0x77)]
        int ForegroundLinesFaceTransparency { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x77)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x77)] [param: In] set; }
        /// <summary>
        /// Decimal 120 equals 0x78, the slot directly after the face transparency's 0x77.
        /// </summary>
        [DispId(120)]
        int ForegroundLinesEdgeTransparency { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(120)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(120)] [param: In] set; }
        /// <summary>
        /// The curve tangency block has no hidden line or transparency members. Its color at 0x84
        /// through its lineweight at 0x89 follow the same order as the other line blocks.
        /// </summary>
        [DispId(0x83)]
        bool CurveTangencyLinesVisible { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x83)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x83)] [param: In] set; }
        [DispId(0x84)]
        AcadAcCmColor CurveTangencyLinesColor { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x84)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x84)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(0x85)]
        string CurveTangencyLinesLayer { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x85)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x85)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x86)]
        string CurveTangencyLinesLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x86)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x86)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        [DispId(0x87)]
        double CurveTangencyLinesLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x87)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x87)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }
        [DispId(0x88)]
        string CurveTangencyLinesPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x88)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x88)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// As the last declared member, it ends the vtable this declaration describes. A member
        /// added after it only works if the server's interface has a matching slot there.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        [DispId(0x89)]
        ACAD_LWEIGHT CurveTangencyLinesLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x89)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x89)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }
    }
}
