/*
 * Exposes a native COM section-settings object to managed code. The runtime creates the native
 * object from the class GUID. Every property here is an extern accessor with no managed body, so
 * each get or set is forwarded by the runtime to the native object through the
 * IAcadSectionTypeSettings interface. Per each accessor's attributes, strings cross the boundary
 * as BSTRs, object-typed values as VARIANTs and colors as COM interface pointers. Event handlers
 * attach through the declared source interface, and a one-member enum with its own GUID sits
 * beside the class.
 */
namespace Mirilix.Interop.acad18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with Guid makes constructing this class ask COM to activate the coclass registered
    /// under that CLSID, so creation throws a COMException when no such class is registered. The
    /// ComSourceInterfaces string is a null-separated list of event interface names ending in a
    /// double null, and the runtime uses it to wire delegates added through IAcadObjectEvents_Event
    /// to the native object's connection points. ClassInterfaceType.None stops the runtime from
    /// generating a class interface, so COM callers see only the listed interfaces.
    /// </summary>
    [ComImport, Guid("9AAC1B61-6489-4646-9DEA-AF5BA23EC296"), ComSourceInterfaces("Mirilix.Interop.acad18.IAcadObjectEvents\0\0"), ClassInterface(ClassInterfaceType.None)]
    public class AcadSectionTypeSettingsClass : IAcadSectionTypeSettings2, AcadSectionTypeSettings, IAcadObjectEvents_Event, IAcadSectionTypeSettings
    {
        /// <summary>
        /// extern with MethodImplOptions.InternalCall means the accessor has no managed body and
        /// the runtime routes the call to the native object. Because it is an explicit interface
        /// implementation, callers reach it only through a reference typed as
        /// IAcadSectionTypeSettings, for example after a cast. The enum crosses the boundary as its
        /// underlying integer, and [param: In] marshals the assigned value in one direction only.
        /// </summary>
        extern AcSectionGeneration IAcadSectionTypeSettings.GenerationOptions { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// UnmanagedType.Struct on an object marshals it as a VARIANT, so the getter returns
        /// whatever the native side placed in the variant and callers must cast it themselves. On
        /// set, the managed object is converted to a VARIANT before the call.
        /// </summary>
        extern object IAcadSectionTypeSettings.SourceObjects { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }

        /// <summary>
        /// Marshaled as a VARIANT in the same way as SourceObjects, so the managed type of the
        /// returned value depends on what the native object supplies.
        /// </summary>
        extern object IAcadSectionTypeSettings.DestinationBlock { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }

        /// <summary>
        /// UnmanagedType.BStr copies the managed string into a BSTR for the setter and converts the
        /// returned BSTR back into a new managed string for the getter.
        /// </summary>
        extern string IAcadSectionTypeSettings.DestinationFile { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// UnmanagedType.Interface passes a COM interface pointer, so the getter yields a runtime
        /// wrapper around a native color object rather than a managed value copy, and the setter
        /// hands over the pointer of the supplied color object.
        /// </summary>
        extern AcadAcCmColor IAcadSectionTypeSettings.IntersectionBoundaryColor { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }

        extern string IAcadSectionTypeSettings.IntersectionBoundaryLayer { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        extern string IAcadSectionTypeSettings.IntersectionBoundaryLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// ComAliasName only records the type library alias of the double. Marshaling is that of a
        /// plain double, with no conversion or range check on the managed side.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        extern double IAcadSectionTypeSettings.IntersectionBoundaryLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }

        extern string IAcadSectionTypeSettings.IntersectionBoundaryPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The lineweight crosses the boundary as the underlying integer of ACAD_LWEIGHT, and the
        /// alias attribute adds no conversion. A value outside the enum's named members is not
        /// rejected here, so any check happens in the native object.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        extern ACAD_LWEIGHT IAcadSectionTypeSettings.IntersectionBoundaryLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }

        extern bool IAcadSectionTypeSettings.IntersectionBoundaryDivisionLines { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// This flag opens the intersection fill group. The accessors from here to the fill
        /// transparency repeat the boundary group's pattern of color, layer, linetype, scale, plot
        /// style and lineweight, with hatch settings added.
        /// </summary>
        extern bool IAcadSectionTypeSettings.IntersectionFillVisible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        extern AcPatternType IAcadSectionTypeSettings.IntersectionFillHatchPatternType { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        extern string IAcadSectionTypeSettings.IntersectionFillHatchPatternName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The ACAD_ANGLE alias carries no unit conversion. The double reaches the native object
        /// exactly as assigned, so whatever angle unit applies is fixed on the native side.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")]
        extern double IAcadSectionTypeSettings.IntersectionFillHatchAngle { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        extern double IAcadSectionTypeSettings.IntersectionFillHatchScale { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }

        /// <summary>
        /// Unlike the hatch scale and angle, the spacing carries no alias attribute and is
        /// marshaled as a bare double.
        /// </summary>
        extern double IAcadSectionTypeSettings.IntersectionFillHatchSpacing { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        extern AcadAcCmColor IAcadSectionTypeSettings.IntersectionFillColor { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }

        extern string IAcadSectionTypeSettings.IntersectionFillLayer { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        extern string IAcadSectionTypeSettings.IntersectionFillLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        extern double IAcadSectionTypeSettings.IntersectionFillLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }

        extern string IAcadSectionTypeSettings.IntersectionFillPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        extern ACAD_LWEIGHT IAcadSectionTypeSettings.IntersectionFillLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }

        /// <summary>
        /// A plain int with no managed range check. If the native object rejects a value, the
        /// failing HRESULT surfaces as an exception from the setter.
        /// </summary>
        extern int IAcadSectionTypeSettings.IntersectionFillFaceTransparency { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// This flag opens the background lines group, which reuses the same marshaling pattern:
        /// BSTR strings, interface-pointer color, aliased double scale and lineweight enum.
        /// </summary>
        extern bool IAcadSectionTypeSettings.BackgroundLinesVisible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// The hidden-line flag is a separate boolean from the Visible flag above. Each crosses the
        /// boundary on its own, so setting one does nothing to the other on the managed side.
        /// </summary>
        extern bool IAcadSectionTypeSettings.BackgroundLinesHiddenLine { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        extern AcadAcCmColor IAcadSectionTypeSettings.BackgroundLinesColor { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }

        extern string IAcadSectionTypeSettings.BackgroundLinesLayer { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        extern string IAcadSectionTypeSettings.BackgroundLinesLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        extern double IAcadSectionTypeSettings.BackgroundLinesLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }

        extern string IAcadSectionTypeSettings.BackgroundLinesPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        extern ACAD_LWEIGHT IAcadSectionTypeSettings.BackgroundLinesLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }

        /// <summary>
        /// This flag opens the foreground lines group. It mirrors the background group and adds the
        /// face and edge transparency integers at its end.
        /// </summary>
        extern bool IAcadSectionTypeSettings.ForegroundLinesVisible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        extern bool IAcadSectionTypeSettings.ForegroundLinesHiddenLine { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        extern AcadAcCmColor IAcadSectionTypeSettings.ForegroundLinesColor { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }

        extern string IAcadSectionTypeSettings.ForegroundLinesLayer { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        extern string IAcadSectionTypeSettings.ForegroundLinesLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        extern double IAcadSectionTypeSettings.ForegroundLinesLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }

        extern string IAcadSectionTypeSettings.ForegroundLinesPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        extern ACAD_LWEIGHT IAcadSectionTypeSettings.ForegroundLinesLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }

        /// <summary>
        /// A separate int from the edge transparency two accessors below, so the face and edge
        /// values are set independently.
        /// </summary>
        extern int IAcadSectionTypeSettings.ForegroundLinesFaceTransparency { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// The setter is written before the getter here. In C# the order of accessor declarations
        /// carries no meaning, so it has no effect on which native call each accessor reaches.
        /// </summary>
        extern int IAcadSectionTypeSettings.ForegroundLinesEdgeTransparency { [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; [MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// This flag opens the curve tangency lines group, which has its own visibility, color,
        /// layer, linetype, scale, plot style and lineweight. It declares no hidden-line flag and
        /// no transparency.
        /// </summary>
        extern bool IAcadSectionTypeSettings.CurveTangencyLinesVisible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        extern AcadAcCmColor IAcadSectionTypeSettings.CurveTangencyLinesColor { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }

        extern string IAcadSectionTypeSettings.CurveTangencyLinesLayer { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        extern string IAcadSectionTypeSettings.CurveTangencyLinesLinetype { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        extern double IAcadSectionTypeSettings.CurveTangencyLinesLinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }

        extern string IAcadSectionTypeSettings.CurveTangencyLinesPlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        extern ACAD_LWEIGHT IAcadSectionTypeSettings.CurveTangencyLinesLineweight { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }
    }

    /// <summary>
    /// The Guid attribute tags the enum with its type library identity. The constant itself still
    /// travels to native calls as a plain integer.
    /// </summary>
    [Guid("5928B5DB-EA00-497B-86D5-E1121694EFE0")]
    public enum AcadSecurityParamsConstants
    {
        /// <summary>
        /// Native code receives only the integer, not the member name. Renaming the member is
        /// harmless, but changing the value changes what the native side is given.
        /// </summary>
        ACADSECURITYPARAMS_ALGID_RC4 = 0x6801
    }
}
