/*
 * Describes the COM interface of a rotated dimension, so that a COM object reference can be cast
 * to it and called directly. Alongside the restated object, entity and shared dimension members,
 * it carries numbered first and second dimension-line, extension-line and arrowhead settings. It
 * also has extension-line color, weight, offset and fixed length, a horizontal text position, the
 * DimConstr group, and primary and alternate sub-unit suffixes and factors. Member order sets each
 * accessor's slot, and the formatting properties here sit in a different order from the radial
 * interfaces, so property blocks cannot be reused between these files.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The runtime asks the COM object for this Guid when a cast to IAcadDimRotated is made. An
    /// object that lacks this interface makes the cast throw InvalidCastException.
    /// </summary>
    [TypeLibType(0x1040), Guid("6F973F93-AE96-4B39-8138-A34F7D818D38"), ComImport]
    public interface IAcadDimRotated : IAcadDimension, IAcadEntity, IAcadObject
    {
        /// <summary>
        /// The entity methods from ArrayPolar to IntersectWith are restated so that they occupy
        /// their own slots at the start of this interface, ahead of all property accessors.
        /// </summary>
        [DispId(0x505)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, [In] object CenterPoint);
        [DispId(0x506)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
        [DispId(0x508)]
        object Copy();
        [DispId(0x404)]
        void Delete();
        [DispId(0x475), TypeLibFunc(0x40)]
        void Erase();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// XDataType and XDataValue are out parameters, so C# requires the caller to pass two
        /// variables, and the values the server writes replace whatever those variables held.
        /// </summary>
        [DispId(0x402)]
        void GetXData([In] string AppName, out object XDataType, out object XDataValue);
        [DispId(0x403)]
        void SetXData(object XDataType, object XDataValue);
        [DispId(0x507)]
        void Highlight([In] bool HighlightFlag);
        [DispId(0x50c)]
        object Mirror([In] object Point1, [In] object Point2);
        [DispId(0x50d)]
        object Mirror3D([In] object Point1, [In] object Point2, [In] object point3);
        /// <summary>
        /// Move takes both of its points as [In] VARIANTs and returns nothing.
        /// </summary>
        [DispId(0x509)]
        void Move([In] object FromPoint, [In] object ToPoint);
        /// <summary>
        /// Rotate and Rotate3D take the angle as a double passed by value, next to point arguments
        /// marshalled as VARIANTs.
        /// </summary>
        [DispId(0x50a)]
        void Rotate([In] object BasePoint, double RotationAngle);
        [DispId(0x50b)]
        void Rotate3D([In] object Point1, [In] object Point2, double RotationAngle);
        [DispId(0x50e)]
        void ScaleEntity([In] object BasePoint, double ScaleFactor);
        [DispId(0x50f)]
        void TransformBy(object TransformationMatrix);
        [DispId(0x510)]
        void Update();
        [DispId(0x511)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        [DispId(0x512)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        /// <summary>
        /// Document and Application are typed object, so callers get untyped wrappers back and must
        /// cast them to a concrete interface before using their members.
        /// </summary>
        object Document { [TypeLibFunc(0x50), DispId(0x66)] get; }
        string Handle { [TypeLibFunc(80), DispId(0x55)] get; }
        string ObjectName { [TypeLibFunc(80), DispId(5)] get; }
        long ObjectID { [TypeLibFunc(80), DispId(0xa8)] get; }
        object Application { [TypeLibFunc(80), DispId(0x69)] get; }
        AcadDatabase Database { [DispId(0x6a), TypeLibFunc(80)] get; }
        long OwnerID { [TypeLibFunc(80), DispId(0xab)] get; }
        bool HasExtensionDictionary { [TypeLibFunc(80), DispId(0x83)] get; }
        /// <summary>
        /// The getter and the setter each carry MarshalAs Interface, so both exchange the color as
        /// an interface pointer rather than as a VARIANT.
        /// </summary>
        AcadAcCmColor TrueColor { [return: MarshalAs(UnmanagedType.Interface)] [TypeLibFunc(0x40), DispId(0x1c3)] get; [param: MarshalAs(UnmanagedType.Interface), In] [DispId(0x1c3), TypeLibFunc(0x40)] set; }
        string Layer { [DispId(0x1c5), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x1c5)] set; }
        string Linetype { [DispId(0x1cd), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x1cd)] set; }
        double LinetypeScale { [DispId(0x1ce), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x1ce)] set; }
        bool Visible { [TypeLibFunc(0x40), DispId(0x1c8)] get; [param: In] [TypeLibFunc(0x40), DispId(0x1c8)] set; }
        string Material { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(450)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(450)] set; }
        string PlotStyleName { [DispId(0x1d7), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x1d7)] set; }
        /// <summary>
        /// Lineweight, like the other enum-typed properties here, crosses the boundary as the
        /// enum's underlying integer.
        /// </summary>
        ACAD_LWEIGHT Lineweight { [DispId(0x1d8), TypeLibFunc(0x40)] get; [param: In] [DispId(0x1d8), TypeLibFunc(0x40)] set; }
        string EntityTransparency { [DispId(0x1d9), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x1d9), TypeLibFunc(0x40)] set; }
        AcadHyperlinks Hyperlinks { [TypeLibFunc(0x40), DispId(0x1db)] get; }
        int EntityType { [TypeLibFunc(0x40), DispId(10)] get; }
        string EntityName { [TypeLibFunc(0x40), DispId(9)] get; }
        ACAD_COLOR color { [TypeLibFunc(0x40), DispId(500)] get; [param: In] [DispId(500), TypeLibFunc(0x40)] set; }
        object Normal { [TypeLibFunc(0x40), DispId(0xb9)] get; [param: In] [TypeLibFunc(0x40), DispId(0xb9)] set; }
        double Rotation { [DispId(0xc4), TypeLibFunc(0x40)] get; [param: In] [DispId(0xc4), TypeLibFunc(0x40)] set; }
        object TextPosition { [TypeLibFunc(0x40), DispId(0xc5)] get; [param: In] [TypeLibFunc(0x40), DispId(0xc5)] set; }
        double TextRotation { [TypeLibFunc(0x40), DispId(0xc6)] get; [param: In] [TypeLibFunc(0x40), DispId(0xc6)] set; }
        string TextOverride { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0xc7)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0xc7)] set; }
        string StyleName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0xca), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0xca), TypeLibFunc(0x40)] set; }
        ACAD_COLOR TextColor { [DispId(0xcc), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0xcc)] set; }
        string DecimalSeparator { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0xcf), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0xcf)] set; }
        double TextGap { [TypeLibFunc(0x40), DispId(0xd0)] get; [param: In] [DispId(0xd0), TypeLibFunc(0x40)] set; }
        string TextPrefix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0xd1)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0xd1)] set; }
        string TextSuffix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(210)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(210)] set; }
        double ScaleFactor { [TypeLibFunc(0x40), DispId(0xd3)] get; [param: In] [DispId(0xd3), TypeLibFunc(0x40)] set; }
        AcDimVerticalJustification VerticalTextPosition { [DispId(0xd4), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd4)] set; }
        AcDimPrecision TolerancePrecision { [DispId(0xd5), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd5)] set; }
        double ToleranceHeightScale { [TypeLibFunc(0x40), DispId(0xd6)] get; [param: In] [DispId(0xd6), TypeLibFunc(0x40)] set; }
        double ToleranceLowerLimit { [TypeLibFunc(0x40), DispId(0xd7)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd7)] set; }
        AcDimTextMovement TextMovement { [TypeLibFunc(0x40), DispId(0xcb)] get; [param: In] [TypeLibFunc(0x40), DispId(0xcb)] set; }
        AcDimToleranceMethod ToleranceDisplay { [TypeLibFunc(0x40), DispId(0xd8)] get; [param: In] [DispId(0xd8), TypeLibFunc(0x40)] set; }
        AcDimToleranceJustify ToleranceJustification { [TypeLibFunc(0x40), DispId(0xd9)] get; [param: In] [TypeLibFunc(0x40), DispId(0xd9)] set; }
        double ToleranceUpperLimit { [DispId(0xda), TypeLibFunc(0x40)] get; [param: In] [DispId(0xda), TypeLibFunc(0x40)] set; }
        string TextStyle { [DispId(0xdd), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0xdd), TypeLibFunc(0x40)] set; }
        double TextHeight { [TypeLibFunc(0x40), DispId(0xde)] get; [param: In] [DispId(0xde), TypeLibFunc(0x40)] set; }
        bool SuppressLeadingZeros { [TypeLibFunc(0x40), DispId(0xdf)] get; [param: In] [DispId(0xdf), TypeLibFunc(0x40)] set; }
        bool SuppressTrailingZeros { [TypeLibFunc(0x40), DispId(0xe0)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe0)] set; }
        bool ToleranceSuppressLeadingZeros { [DispId(0xe1), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe1)] set; }
        bool ToleranceSuppressTrailingZeros { [DispId(0xe2), TypeLibFunc(0x40)] get; [param: In] [DispId(0xe2), TypeLibFunc(0x40)] set; }
        bool TextFill { [DispId(0xe3), TypeLibFunc(0x40)] get; [param: In] [DispId(0xe3), TypeLibFunc(0x40)] set; }
        ACAD_COLOR TextFillColor { [TypeLibFunc(0x40), DispId(0xe4)] get; [param: In] [DispId(0xe4), TypeLibFunc(0x40)] set; }
        bool DimTxtDirection { [TypeLibFunc(0x40), DispId(0xe8)] get; [param: In] [TypeLibFunc(0x40), DispId(0xe8)] set; }
        bool AltUnits { [TypeLibFunc(0x40), DispId(0x4e9)] get; [param: In] [DispId(0x4e9), TypeLibFunc(0x40)] set; }
        AcDimPrecision AltUnitsPrecision { [DispId(0x4ea), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4ea), TypeLibFunc(0x40)] set; }
        double AltUnitsScale { [TypeLibFunc(0x40), DispId(0x4ec)] get; [param: In] [DispId(0x4ec), TypeLibFunc(0x40)] set; }
        double AltRoundDistance { [TypeLibFunc(0x40), DispId(0x4ed)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ed)] set; }
        AcDimPrecision AltTolerancePrecision { [DispId(0x4ee), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ee)] set; }
        AcDimUnits AltUnitsFormat { [TypeLibFunc(0x40), DispId(0x4ef)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4ef)] set; }
        string AltTextPrefix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x4f0)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x4f0)] set; }
        string AltTextSuffix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x4f1)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x4f1), TypeLibFunc(0x40)] set; }
        ACAD_COLOR DimensionLineColor { [DispId(0x4f6), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4f6), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// ExtensionLineColor uses the same enum as DimensionLineColor, so both pass as integers
        /// and accept the same set of values.
        /// </summary>
        ACAD_COLOR ExtensionLineColor { [DispId(0x4f7), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4f7), TypeLibFunc(0x40)] set; }
        AcDimPrecision PrimaryUnitsPrecision { [DispId(0x4f9), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4f9), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// DimensionLineExtend and ExtensionLineExtend are separate doubles, each with its own
        /// getter and setter slot.
        /// </summary>
        double DimensionLineExtend { [DispId(0x4fa), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4fa), TypeLibFunc(0x40)] set; }
        double ExtensionLineExtend { [DispId(0x4fb), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4fb), TypeLibFunc(0x40)] set; }
        AcDimFit Fit { [DispId(0x4fd), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4fd)] set; }
        AcDimFractionType FractionFormat { [TypeLibFunc(0x40), DispId(0x4fe)] get; [param: In] [TypeLibFunc(0x40), DispId(0x4fe)] set; }
        /// <summary>
        /// HorizontalTextPosition has no counterpart in the radial interfaces; it is an enum passed
        /// as its underlying integer.
        /// </summary>
        AcDimHorizontalJustification HorizontalTextPosition { [DispId(0x500), TypeLibFunc(0x40)] get; [param: In] [DispId(0x500), TypeLibFunc(0x40)] set; }
        double LinearScaleFactor { [DispId(0x506), TypeLibFunc(0x40)] get; [param: In] [DispId(0x506), TypeLibFunc(0x40)] set; }
        AcDimLUnits UnitsFormat { [DispId(0x508), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x508)] set; }
        ACAD_LWEIGHT ExtensionLineWeight { [DispId(0x50b), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x50b)] set; }
        double RoundDistance { [TypeLibFunc(0x40), DispId(0x50e)] get; [param: In] [DispId(0x50e), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// The suppress flags come in numbered pairs, 1 and 2, for the dimension lines and the
        /// extension lines, and each bool is sent as a VARIANT_BOOL.
        /// </summary>
        bool DimLine1Suppress { [TypeLibFunc(0x40), DispId(0x510)] get; [param: In] [DispId(0x510), TypeLibFunc(0x40)] set; }
        bool DimLine2Suppress { [DispId(0x511), TypeLibFunc(0x40)] get; [param: In] [DispId(0x511), TypeLibFunc(0x40)] set; }
        bool ExtLine1Suppress { [DispId(0x512), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x512)] set; }
        bool ExtLine2Suppress { [TypeLibFunc(0x40), DispId(0x513)] get; [param: In] [DispId(0x513), TypeLibFunc(0x40)] set; }
        bool DimLineInside { [TypeLibFunc(0x40), DispId(0x514)] get; [param: In] [DispId(0x514), TypeLibFunc(0x40)] set; }
        bool TextInsideAlign { [TypeLibFunc(0x40), DispId(0x516)] get; [param: In] [DispId(0x516), TypeLibFunc(0x40)] set; }
        bool TextInside { [DispId(0x518), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x518)] set; }
        bool ForceLineInside { [TypeLibFunc(0x40), DispId(0x519)] get; [param: In] [DispId(0x519), TypeLibFunc(0x40)] set; }
        bool TextOutsideAlign { [TypeLibFunc(0x40), DispId(0x51a)] get; [param: In] [TypeLibFunc(0x40), DispId(0x51a)] set; }
        /// <summary>
        /// ExtensionLineOffset is a double with its own accessors, set independently of the extend
        /// values above.
        /// </summary>
        double ExtensionLineOffset { [DispId(0x51c), TypeLibFunc(0x40)] get; [param: In] [DispId(0x51c), TypeLibFunc(0x40)] set; }
        bool AltSuppressLeadingZeros { [TypeLibFunc(0x40), DispId(0x51e)] get; [param: In] [DispId(0x51e), TypeLibFunc(0x40)] set; }
        bool AltSuppressTrailingZeros { [DispId(0x51e), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x51e)] set; }
        bool AltSuppressZeroFeet { [TypeLibFunc(0x40), DispId(0x51f)] get; [param: In] [TypeLibFunc(0x40), DispId(0x51f)] set; }
        bool AltSuppressZeroInches { [TypeLibFunc(0x40), DispId(0x51f)] get; [param: In] [DispId(0x51f), TypeLibFunc(0x40)] set; }
        bool AltToleranceSuppressLeadingZeros { [TypeLibFunc(0x40), DispId(0x520)] get; [param: In] [DispId(0x520), TypeLibFunc(0x40)] set; }
        bool AltToleranceSuppressTrailingZeros { [DispId(0x520), TypeLibFunc(0x40)] get; [param: In] [DispId(0x520), TypeLibFunc(0x40)] set; }
        bool AltToleranceSuppressZeroFeet { [TypeLibFunc(0x40), DispId(0x521)] get; [param: In] [DispId(0x521), TypeLibFunc(0x40)] set; }
        bool AltToleranceSuppressZeroInches { [TypeLibFunc(0x40), DispId(0x521)] get; [param: In] [DispId(0x521), TypeLibFunc(0x40)] set; }
        bool SuppressZeroFeet { [TypeLibFunc(0x40), DispId(0x522)] get; [param: In] [DispId(0x522), TypeLibFunc(0x40)] set; }
        bool SuppressZeroInches { [DispId(0x522), TypeLibFunc(0x40)] get; [param: In] [DispId(0x522), TypeLibFunc(0x40)] set; }
        bool ToleranceSuppressZeroFeet { [DispId(0x523), TypeLibFunc(0x40)] get; [param: In] [DispId(0x523), TypeLibFunc(0x40)] set; }
        bool ToleranceSuppressZeroInches { [DispId(0x523), TypeLibFunc(0x40)] get; [param: In] [DispId(0x523), TypeLibFunc(0x40)] set; }
        ACAD_LWEIGHT DimensionLineWeight { [TypeLibFunc(0x40), DispId(0x524)] get; [param: In] [DispId(0x524), TypeLibFunc(0x40)] set; }
        double ArrowheadSize { [DispId(0x525), TypeLibFunc(0x40)] get; [param: In] [DispId(0x525), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// Arrowhead1Type and Arrowhead2Type take the place of the single ArrowheadType of the
        /// radial interfaces. Arrowhead1Block and Arrowhead2Block below pair with them as BSTR
        /// names.
        /// </summary>
        AcDimArrowheadType Arrowhead1Type { [DispId(0x526), TypeLibFunc(0x40)] get; [param: In] [DispId(0x526), TypeLibFunc(0x40)] set; }
        AcDimArrowheadType Arrowhead2Type { [TypeLibFunc(0x40), DispId(0x527)] get; [param: In] [TypeLibFunc(0x40), DispId(0x527)] set; }
        /// <summary>
        /// Measurement is getter-only, so it can be read but not assigned through this interface.
        /// </summary>
        double Measurement { [DispId(0x528), TypeLibFunc(0x40)] get; }
        string Arrowhead1Block { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x529)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x529), TypeLibFunc(0x40)] set; }
        string Arrowhead2Block { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x52a), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x52a), TypeLibFunc(0x40)] set; }
        string DimensionLinetype { [TypeLibFunc(0x40), DispId(0x52b)] get; [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40), DispId(0x52b)] set; }
        /// <summary>
        /// ExtLine1Linetype and ExtLine2Linetype take names as BSTR strings, separate from
        /// DimensionLinetype above.
        /// </summary>
        string ExtLine1Linetype { [DispId(0x52c), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x52c), TypeLibFunc(0x40)] set; }
        string ExtLine2Linetype { [DispId(0x52d), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x52d), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// ExtLineFixedLenSuppress is a bool and ExtLineFixedLen is the double beside it. The
        /// interface sets no link between them; each is its own pair of accessors.
        /// </summary>
        bool ExtLineFixedLenSuppress { [TypeLibFunc(0x40), DispId(0x52e)] get; [param: In] [DispId(0x52e), TypeLibFunc(0x40)] set; }
        double ExtLineFixedLen { [DispId(0x52f), TypeLibFunc(0x40)] get; [param: In] [TypeLibFunc(0x40), DispId(0x52f)] set; }
        /// <summary>
        /// The DimConstr properties come before the sub-unit members here. Four of the six are BSTR
        /// strings and two are bools.
        /// </summary>
        bool DimConstrForm { [TypeLibFunc(0x40), DispId(0x537)] get; [param: In] [DispId(0x537), TypeLibFunc(0x40)] set; }
        bool DimConstrReference { [TypeLibFunc(0x40), DispId(0x538)] get; [param: In] [TypeLibFunc(0x40), DispId(0x538)] set; }
        string DimConstrName { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x539)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x539), TypeLibFunc(0x40)] set; }
        string DimConstrExpression { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x53a), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x53a), TypeLibFunc(0x40)] set; }
        string DimConstrValue { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x53b)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x53b), TypeLibFunc(0x40)] set; }
        string DimConstrDesc { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x53c)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x53c), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// SubUnitsSuffix and SubUnitsFactor pair a BSTR with a double for the primary units, and
        /// the two Alt members after them repeat that pairing for the alternate units.
        /// AltSubUnitsFactor takes the last slot of the interface.
        /// </summary>
        string SubUnitsSuffix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x548)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x548), TypeLibFunc(0x40)] set; }
        double SubUnitsFactor { [TypeLibFunc(0x40), DispId(0x549)] get; [param: In] [TypeLibFunc(0x40), DispId(0x549)] set; }
        string AltSubUnitsSuffix { [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40), DispId(0x54a)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x54a), TypeLibFunc(0x40)] set; }
        double AltSubUnitsFactor { [TypeLibFunc(0x40), DispId(0x54b)] get; [param: In] [DispId(0x54b), TypeLibFunc(0x40)] set; }
    }
}
