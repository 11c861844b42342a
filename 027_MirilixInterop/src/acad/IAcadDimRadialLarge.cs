/*
 * Describes the COM interface of a large radial dimension, so that a COM object reference can be
 * cast to it and its members called directly. Like the other dimension interfaces, it restates the
 * inherited object and entity members and the shared text, tolerance, unit and arrowhead
 * properties. It then adds point and angle properties for an override center, jog location, jog
 * angle, center and chord point, and ends with DimensionLinetype. It has no LeaderLength or
 * DimConstr members, and the declaration order of each accessor fixes which slot a call uses.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This Guid is a different interface ID from that of IAcadDimRadial, so a COM object that
    /// exposes only one of the two makes a cast to the other throw, even though most member names
    /// match.
    /// </summary>
    [TypeLibType(0x1040), Guid("BE187C5A-C4A2-4962-9F35-8EFD546BF5D2"), ComImport]
    public interface IAcadDimRadialLarge : IAcadDimension, IAcadEntity, IAcadObject
    {
        /// <summary>
        /// ArrayPolar through IntersectWith restate the inherited entity methods so that they hold
        /// their own slots at the start of this interface. Their positions, not their DispIds,
        /// decide which slot each call uses.
        /// </summary>
        [DispId(0x505)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, [In] object CenterPoint);
        /// <summary>
        /// The three counts are ints and the three spacings are doubles, all passed by value; only
        /// the returned VARIANT carries objects back.
        /// </summary>
        [DispId(0x506)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
        [DispId(0x508)]
        object Copy();
        [DispId(0x404)]
        void Delete();
        /// <summary>
        /// The attributes on Erase are listed in the opposite order from IAcadDimRadial. Attribute
        /// order has no effect on the call; only member order does.
        /// </summary>
        [DispId(0x475), TypeLibFunc(0x40)]
        void Erase();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// AppName has no explicit MarshalAs here, unlike in IAcadDimStyle, yet the default COM
        /// string marshalling already passes it as a BSTR.
        /// </summary>
        [DispId(0x402)]
        void GetXData([In] string AppName, out object XDataType, out object XDataValue);
        [DispId(0x403)]
        void SetXData(object XDataType, object XDataValue);
        [DispId(0x507)]
        void Highlight([In] bool HighlightFlag);
        [DispId(0x50c)]
        object Mirror([In] object Point1, [In] object Point2);
        /// <summary>
        /// Mirror3D takes three points, each an [In] VARIANT, where Mirror takes two. Both hand
        /// back their result as a VARIANT.
        /// </summary>
        [DispId(0x50d)]
        object Mirror3D([In] object Point1, [In] object Point2, [In] object point3);
        [DispId(0x509)]
        void Move([In] object FromPoint, [In] object ToPoint);
        [DispId(0x50a)]
        void Rotate([In] object BasePoint, double RotationAngle);
        [DispId(0x50b)]
        void Rotate3D([In] object Point1, [In] object Point2, double RotationAngle);
        /// <summary>
        /// ScaleFactor here is a method argument passed by value. It is unrelated to the
        /// ScaleFactor property declared further down, which has its own slots.
        /// </summary>
        [DispId(0x50e)]
        void ScaleEntity([In] object BasePoint, double ScaleFactor);
        [DispId(0x50f)]
        void TransformBy(object TransformationMatrix);
        [DispId(0x510)]
        void Update();
        /// <summary>
        /// The server writes the two corners into out VARIANTs, so neither local needs to be
        /// initialized before the call.
        /// </summary>
        [DispId(0x511)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        [DispId(0x512)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        /// <summary>
        /// Handle, ObjectName, ObjectID, Document, Application, Database, OwnerID and
        /// HasExtensionDictionary have only getters. These identity and ownership values can be
        /// read but not assigned through this interface.
        /// </summary>
        string Handle { [DispId(0x55), TypeLibFunc(80)] get; }
        string ObjectName { [TypeLibFunc(80), DispId(5)] get; }
        long ObjectID { [TypeLibFunc(80), DispId(0xa8)] get; }
        object Document { [TypeLibFunc(0x50), DispId(0x66)] get; }
        object Application { [TypeLibFunc(80), DispId(0x69)] get; }
        AcadDatabase Database { [TypeLibFunc(80), DispId(0x6a)] get; }
        long OwnerID { [TypeLibFunc(80), DispId(0xab)] get; }
        bool HasExtensionDictionary { [TypeLibFunc(80), DispId(0x83)] get; }
        /// <summary>
        /// The color object travels as an interface pointer in both directions, so the getter
        /// returns a COM reference that the runtime wraps for managed use.
        /// </summary>
        AcadAcCmColor TrueColor { [return: MarshalAs(UnmanagedType.Interface)] [TypeLibFunc(0x40), DispId(0x1c3)] get; [param: MarshalAs(UnmanagedType.Interface), In] [TypeLibFunc(0x40), DispId(0x1c3)] set; }
        string Layer { [TypeLibFunc(0x40), DispId(0x1c5)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x1c5)] set; }
        string Linetype { [TypeLibFunc(0x40), DispId(0x1cd)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x1cd)] set; }
        double LinetypeScale { [TypeLibFunc(0x40), DispId(0x1ce)] get; [param: In] [TypeLibFunc(0x40), DispId(0x1ce)] set; }
        bool Visible { [TypeLibFunc(0x40), DispId(0x1c8)] get; [param: In] [TypeLibFunc(0x40), DispId(0x1c8)] set; }
        string Material { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(450)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(450)] set; }
        string PlotStyleName { [TypeLibFunc(0x40), DispId(0x1d7)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x1d7)] set; }
        /// <summary>
        /// Lineweight crosses as the enum's underlying integer, as do the other enum-typed
        /// properties such as VerticalTextPosition, ToleranceDisplay and ArrowheadType.
        /// </summary>
        ACAD_LWEIGHT Lineweight { [TypeLibFunc(0x40), DispId(0x1d8)] get; [param: In] [TypeLibFunc(0x40), DispId(0x1d8)] set; }
        string EntityTransparency { [TypeLibFunc(0x40), DispId(0x1d9)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x1d9)] set; }
        /// <summary>
        /// Hyperlinks has no setter; the getter hands back a collection interface reference.
        /// </summary>
        AcadHyperlinks Hyperlinks { [TypeLibFunc(0x40), DispId(0x1db)] get; }
        int EntityType { [TypeLibFunc(0x40), DispId(10)] get; }
        string EntityName { [TypeLibFunc(0x40), DispId(9)] get; }
        ACAD_COLOR color { [TypeLibFunc(0x40), DispId(500)] get; [param: In] [TypeLibFunc(0x40), DispId(500)] set; }
        /// <summary>
        /// Normal and TextPosition are typed object and pass as VARIANTs, so the declaration does
        /// not fix their layout, and callers must cast what the getter returns.
        /// </summary>
        object Normal { [TypeLibFunc(0x40), DispId(0xb9)] get; [param: In] [TypeLibFunc(0x40), DispId(0xb9)] set; }
        double Rotation { [TypeLibFunc(0x40), DispId(0xc4)] get; [param: In] [TypeLibFunc(0x40), DispId(0xc4)] set; }
        object TextPosition { [TypeLibFunc(0x40), DispId(0xc5)] get; [param: In] [TypeLibFunc(0x40), DispId(0xc5)] set; }
        double TextRotation { [TypeLibFunc(0x40), DispId(0xc6)] get; [param: In] [TypeLibFunc(0x40), DispId(0xc6)] set; }
        string TextOverride { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0xc7)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0xc7)] set; }
        string StyleName { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0xca)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0xca)] set; }
        ACAD_COLOR TextColor { [TypeLibFunc(0x40), DispId(0xcc)] get; [param: In] [TypeLibFunc(0x40), DispId(0xcc)] set; }
        /// <summary>
        /// DecimalSeparator is a string rather than a char, so its BSTR can carry any length; the
        /// interface itself imposes no limit.
        /// </summary>
        string DecimalSeparator { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0xcf)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0xcf)] set; }
        double TextGap { [TypeLibFunc(0x40), DispId(0xd0)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd0)] set; }
        string TextPrefix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0xd1)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0xd1)] set; }
        string TextSuffix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(210)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(210)] set; }
        double ScaleFactor { [TypeLibFunc(0x40), DispId(0xd3)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd3)] set; }
        AcDimVerticalJustification VerticalTextPosition { [TypeLibFunc(0x40), DispId(0xd4)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd4)] set; }
        AcDimPrecision TolerancePrecision { [TypeLibFunc(0x40), DispId(0xd5)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd5)] set; }
        double ToleranceHeightScale { [TypeLibFunc(0x40), DispId(0xd6)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd6)] set; }
        /// <summary>
        /// ToleranceLowerLimit and ToleranceUpperLimit are independent pairs of double accessors;
        /// nothing in this interface ties one to the other.
        /// </summary>
        double ToleranceLowerLimit { [TypeLibFunc(0x40), DispId(0xd7)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd7)] set; }
        AcDimTextMovement TextMovement { [TypeLibFunc(0x40), DispId(0xcb)] get; [param: In] [TypeLibFunc(0x40), DispId(0xcb)] set; }
        AcDimToleranceMethod ToleranceDisplay { [TypeLibFunc(0x40), DispId(0xd8)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd8)] set; }
        AcDimToleranceJustify ToleranceJustification { [TypeLibFunc(0x40), DispId(0xd9)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd9)] set; }
        double ToleranceUpperLimit { [TypeLibFunc(0x40), DispId(0xda)] get; [param: In] [TypeLibFunc(0x40), DispId(0xda)] set; }
        string TextStyle { [TypeLibFunc(0x40), DispId(0xdd)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0xdd)] set; }
        double TextHeight { [TypeLibFunc(0x40), DispId(0xde)] get; [param: In] [TypeLibFunc(0x40), DispId(0xde)] set; }
        bool SuppressLeadingZeros { [TypeLibFunc(0x40), DispId(0xdf)] get; [param: In] [TypeLibFunc(0x40), DispId(0xdf)] set; }
        bool SuppressTrailingZeros { [TypeLibFunc(0x40), DispId(0xe0)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe0)] set; }
        bool ToleranceSuppressLeadingZeros { [TypeLibFunc(0x40), DispId(0xe1)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe1)] set; }
        bool ToleranceSuppressTrailingZeros { [TypeLibFunc(0x40), DispId(0xe2)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe2)] set; }
        bool TextFill { [TypeLibFunc(0x40), DispId(0xe3)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe3)] set; }
        ACAD_COLOR TextFillColor { [TypeLibFunc(0x40), DispId(0xe4)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe4)] set; }
        /// <summary>
        /// Unlike IAcadDimRadial, no LeaderLength setter follows DimTxtDirection here, so the
        /// AltUnits accessors come straight after it.
        /// </summary>
        bool DimTxtDirection { [TypeLibFunc(0x40), DispId(0xe8)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe8)] set; }
        bool AltUnits { [TypeLibFunc(0x40), DispId(0x4e9)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4e9)] set; }
        AcDimPrecision AltUnitsPrecision { [TypeLibFunc(0x40), DispId(0x4ea)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ea)] set; }
        double AltUnitsScale { [TypeLibFunc(0x40), DispId(0x4ec)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ec)] set; }
        double AltRoundDistance { [TypeLibFunc(0x40), DispId(0x4ed)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ed)] set; }
        AcDimPrecision AltTolerancePrecision { [TypeLibFunc(0x40), DispId(0x4ee)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ee)] set; }
        AcDimUnits AltUnitsFormat { [TypeLibFunc(0x40), DispId(0x4ef)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ef)] set; }
        string AltTextPrefix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x4f0)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x4f0)] set; }
        string AltTextSuffix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x4f1)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x4f1)] set; }
        AcDimCenterType CenterType { [TypeLibFunc(0x40), DispId(0x4f3)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4f3)] set; }
        double CenterMarkSize { [TypeLibFunc(0x40), DispId(0x4f5)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4f5)] set; }
        ACAD_COLOR DimensionLineColor { [TypeLibFunc(0x40), DispId(0x4f6)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4f6)] set; }
        AcDimPrecision PrimaryUnitsPrecision { [TypeLibFunc(0x40), DispId(0x4f7)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4f7)] set; }
        AcDimFractionType FractionFormat { [TypeLibFunc(0x40), DispId(0x4f9)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4f9)] set; }
        AcDimFit Fit { [TypeLibFunc(0x40), DispId(0x4fa)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4fa)] set; }
        double LinearScaleFactor { [TypeLibFunc(0x40), DispId(0x4fb)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4fb)] set; }
        AcDimLUnits UnitsFormat { [TypeLibFunc(0x40), DispId(0x4fc)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4fc)] set; }
        double RoundDistance { [TypeLibFunc(0x40), DispId(0x4fd)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4fd)] set; }
        bool DimLineSuppress { [TypeLibFunc(0x40), DispId(0x4ff)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ff)] set; }
        bool TextInsideAlign { [TypeLibFunc(0x40), DispId(0x501)] get; [param: In] [TypeLibFunc(0x40), DispId(0x501)] set; }
        bool TextInside { [TypeLibFunc(0x40), DispId(0x502)] get; [param: In] [TypeLibFunc(0x40), DispId(0x502)] set; }
        bool ForceLineInside { [TypeLibFunc(0x40), DispId(0x503)] get; [param: In] [TypeLibFunc(0x40), DispId(0x503)] set; }
        bool TextOutsideAlign { [TypeLibFunc(0x40), DispId(0x504)] get; [param: In] [TypeLibFunc(0x40), DispId(0x504)] set; }
        bool AltSuppressLeadingZeros { [TypeLibFunc(0x40), DispId(0x506)] get; [param: In] [TypeLibFunc(0x40), DispId(0x506)] set; }
        bool AltSuppressTrailingZeros { [TypeLibFunc(0x40), DispId(0x506)] get; [param: In] [TypeLibFunc(0x40), DispId(0x506)] set; }
        bool AltSuppressZeroFeet { [TypeLibFunc(0x40), DispId(0x508)] get; [param: In] [TypeLibFunc(0x40), DispId(0x508)] set; }
        bool AltSuppressZeroInches { [TypeLibFunc(0x40), DispId(0x508)] get; [param: In] [TypeLibFunc(0x40), DispId(0x508)] set; }
        bool AltToleranceSuppressLeadingZeros { [TypeLibFunc(0x40), DispId(0x50b)] get; [param: In] [TypeLibFunc(0x40), DispId(0x50b)] set; }
        bool AltToleranceSuppressTrailingZeros { [TypeLibFunc(0x40), DispId(0x50b)] get; [param: In] [TypeLibFunc(0x40), DispId(0x50b)] set; }
        bool AltToleranceSuppressZeroFeet { [TypeLibFunc(0x40), DispId(0x50d)] get; [param: In] [TypeLibFunc(0x40), DispId(0x50d)] set; }
        bool AltToleranceSuppressZeroInches { [TypeLibFunc(0x40), DispId(0x50d)] get; [param: In] [TypeLibFunc(0x40), DispId(0x50d)] set; }
        bool SuppressZeroFeet { [TypeLibFunc(0x40), DispId(0x515)] get; [param: In] [TypeLibFunc(0x40), DispId(0x515)] set; }
        bool SuppressZeroInches { [TypeLibFunc(0x40), DispId(0x515)] get; [param: In] [TypeLibFunc(0x40), DispId(0x515)] set; }
        bool ToleranceSuppressZeroFeet { [TypeLibFunc(0x40), DispId(0x519)] get; [param: In] [TypeLibFunc(0x40), DispId(0x519)] set; }
        bool ToleranceSuppressZeroInches { [TypeLibFunc(0x40), DispId(0x519)] get; [param: In] [TypeLibFunc(0x40), DispId(0x519)] set; }
        ACAD_LWEIGHT DimensionLineWeight { [TypeLibFunc(0x40), DispId(0x51c)] get; [param: In] [TypeLibFunc(0x40), DispId(0x51c)] set; }
        double ArrowheadSize { [TypeLibFunc(0x40), DispId(0x51d)] get; [param: In] [TypeLibFunc(0x40), DispId(0x51d)] set; }
        AcDimArrowheadType ArrowheadType { [TypeLibFunc(0x40), DispId(0x51f)] get; [param: In] [TypeLibFunc(0x40), DispId(0x51f)] set; }
        /// <summary>
        /// Measurement has only a getter, so the measured value is readable but cannot be set
        /// through this interface.
        /// </summary>
        double Measurement { [DispId(0x525), TypeLibFunc(0x40)] get; }
        string ArrowheadBlock { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x520), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x520), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// OverrideCenter, JogLocation, Center and ChordPoint are typed object and travel as
        /// VARIANTs in both directions. Each setter accepts whatever the caller passes, and this
        /// declaration performs no check on the value's shape.
        /// </summary>
        object OverrideCenter { [TypeLibFunc(0x40), DispId(0x509)] get; [param: In] [TypeLibFunc(0x40), DispId(0x509)] set; }
        object JogLocation { [DispId(0x50a), TypeLibFunc(0x40)] get; [param: In] [DispId(0x50a), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// JogAngle is the only plain number among the jog and point properties; it passes by value
        /// as a double.
        /// </summary>
        double JogAngle { [TypeLibFunc(0x40), DispId(0x50c)] get; [param: In] [DispId(0x50c), TypeLibFunc(0x40)] set; }
        object Center { [TypeLibFunc(0x40), DispId(0x511)] get; [param: In] [DispId(0x511), TypeLibFunc(0x40)] set; }
        object ChordPoint { [TypeLibFunc(0x40), DispId(0x516)] get; [param: In] [TypeLibFunc(0x40), DispId(0x516)] set; }
        /// <summary>
        /// DimensionLinetype is the last member, so it maps to the final slot of this interface.
        /// Anything declared after it would need a slot that the COM object provides at that
        /// position.
        /// </summary>
        string DimensionLinetype { [DispId(0x515), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x515), TypeLibFunc(0x40)] set; }
    }
}
