/*
 * Declares the managed view of a COM dimension object placed by two extension-line points, so
 * callers drive it through interop marshaling and every call lands in the server. Beyond the
 * members it shares with the angular dimension interfaces, it adds primary and alternate unit
 * formatting, rounding, zero suppression for feet and inches, a linear scale factor and sub-unit
 * suffixes. Member order is the vtable layout: the four sub-unit members at the end take the last
 * slots, and moving any member ahead of them shifts every call that follows.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType 0x1040 combines the dual and dispatchable flags, so the interface can be called
    /// through its vtable or late-bound through IDispatch.
    /// </summary>
    [ComImport, TypeLibType((short) 0x1040), Guid("BF401A57-D8A1-4830-8D1E-4E50AADF8B00")]
    public interface IAcadDimAligned : IAcadDimension, IAcadEntity, IAcadObject
    {
        /// <summary>
        /// The object and entity methods are repeated in the same order as in the other dimension
        /// interfaces because the runtime does not merge the slots of inherited interfaces into
        /// this one.
        /// </summary>
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        [DispId(1028)]
        void Delete();
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// Erase keeps the hidden-function flag, which affects only tools that read the type
        /// library and not whether managed code can call it.
        /// </summary>
        [DispId(0x475), TypeLibFunc((short) 0x40)]
        void Erase();
        [DispId(0x505)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
        /// <summary>
        /// All six counts and spacings travel by value, and the result is an untyped VARIANT, so
        /// callers cast it to whatever the server puts in it.
        /// </summary>
        [DispId(0x506)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
        [DispId(0x507)]
        void Highlight(bool HighlightFlag);
        [DispId(0x508)]
        object Copy();
        /// <summary>
        /// Points such as FromPoint are object parameters, so anything convertible to a VARIANT
        /// compiles and only the server rejects a wrong shape.
        /// </summary>
        [DispId(0x509)]
        void Move(object FromPoint, object ToPoint);
        [DispId(0x50a)]
        void Rotate(object BasePoint, double RotationAngle);
        [DispId(0x50b)]
        void Rotate3D(object Point1, object Point2, double RotationAngle);
        [DispId(0x50c)]
        object Mirror(object Point1, object Point2);
        [DispId(0x50d)]
        object Mirror3D(object Point1, object Point2, object point3);
        [DispId(0x50e)]
        void ScaleEntity(object BasePoint, double ScaleFactor);
        [DispId(0x50f)]
        void TransformBy(object TransformationMatrix);
        [DispId(0x510)]
        void Update();
        [DispId(0x511)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        /// <summary>
        /// The second argument is an enum passed as its underlying integer, and the result comes
        /// back as an untyped object.
        /// </summary>
        [DispId(0x512)]
        object IntersectWith(object IntersectObject, AcExtendOption option);

        /// <summary>
        /// Strings marshal as BSTR by default, so each read of Handle produces a new managed string
        /// converted from the returned BSTR.
        /// </summary>
        string Handle { get; }

        string ObjectName { get; }

        long ObjectID { get; }

        object Application { get; }

        /// <summary>
        /// Database returns a typed interop wrapper, while Application and Document return plain
        /// object, so those two need a cast before use.
        /// </summary>
        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        AcadAcCmColor TrueColor { get; set; }

        string Layer { get; set; }

        string Linetype { get; set; }

        double LinetypeScale { get; set; }

        bool Visible { get; set; }

        string PlotStyleName { get; set; }

        ACAD_LWEIGHT Lineweight { get; set; }

        string EntityTransparency { get; set; }

        AcadHyperlinks Hyperlinks { get; }

        string Material { get; set; }

        string EntityName { get; }

        int EntityType { get; }

        ACAD_COLOR color { get; set; }

        object Normal { get; set; }

        double Rotation { get; set; }

        object TextPosition { get; set; }

        double TextRotation { get; set; }

        string TextOverride { get; set; }

        string StyleName { get; set; }

        ACAD_COLOR TextColor { get; set; }

        string DecimalSeparator { get; set; }

        double TextGap { get; set; }

        string TextPrefix { get; set; }

        string TextSuffix { get; set; }

        double ScaleFactor { get; set; }

        AcDimVerticalJustification VerticalTextPosition { get; set; }

        AcDimPrecision TolerancePrecision { get; set; }

        double ToleranceHeightScale { get; set; }

        double ToleranceLowerLimit { get; set; }

        AcDimTextMovement TextMovement { get; set; }

        AcDimToleranceMethod ToleranceDisplay { get; set; }

        AcDimToleranceJustify ToleranceJustification { get; set; }

        double ToleranceUpperLimit { get; set; }

        string TextStyle { get; set; }

        double TextHeight { get; set; }

        bool SuppressLeadingZeros { get; set; }

        bool SuppressTrailingZeros { get; set; }

        bool ToleranceSuppressLeadingZeros { get; set; }

        bool ToleranceSuppressTrailingZeros { get; set; }

        bool TextFill { get; set; }

        ACAD_COLOR TextFillColor { get; set; }

        bool DimTxtDirection { get; set; }

        /// <summary>
        /// These two points are object-typed like the other geometry members, so a wrong value is
        /// rejected only by the server.
        /// </summary>
        object ExtLine1Point { get; set; }

        object ExtLine2Point { get; set; }

        /// <summary>
        /// AltUnits opens the alternate-unit group, and each setting down to AltTextSuffix is a
        /// separate server property from its primary counterpart.
        /// </summary>
        bool AltUnits { get; set; }

        AcDimPrecision AltUnitsPrecision { get; set; }

        double AltUnitsScale { get; set; }

        double AltRoundDistance { get; set; }

        AcDimPrecision AltTolerancePrecision { get; set; }

        AcDimUnits AltUnitsFormat { get; set; }

        string AltTextPrefix { get; set; }

        string AltTextSuffix { get; set; }

        ACAD_COLOR DimensionLineColor { get; set; }

        ACAD_COLOR ExtensionLineColor { get; set; }

        AcDimPrecision PrimaryUnitsPrecision { get; set; }

        double DimensionLineExtend { get; set; }

        double ExtensionLineExtend { get; set; }

        AcDimFit Fit { get; set; }

        AcDimFractionType FractionFormat { get; set; }

        AcDimHorizontalJustification HorizontalTextPosition { get; set; }

        double LinearScaleFactor { get; set; }

        AcDimLUnits UnitsFormat { get; set; }

        ACAD_LWEIGHT ExtensionLineWeight { get; set; }

        double RoundDistance { get; set; }

        bool DimLine1Suppress { get; set; }

        bool DimLine2Suppress { get; set; }

        bool ExtLine1Suppress { get; set; }

        bool ExtLine2Suppress { get; set; }

        bool DimLineInside { get; set; }

        bool TextInsideAlign { get; set; }

        bool TextInside { get; set; }

        bool ForceLineInside { get; set; }

        bool TextOutsideAlign { get; set; }

        double ExtensionLineOffset { get; set; }

        bool AltSuppressLeadingZeros { get; set; }

        bool AltSuppressTrailingZeros { get; set; }

        /// <summary>
        /// The feet-and-inches suppression flags come in four pairs (alternate, alternate
        /// tolerance, primary and primary tolerance), and each flag is a separate VARIANT_BOOL
        /// property.
        /// </summary>
        bool AltSuppressZeroFeet { get; set; }

        bool AltSuppressZeroInches { get; set; }

        bool AltToleranceSuppressLeadingZeros { get; set; }

        bool AltToleranceSuppressTrailingZeros { get; set; }

        bool AltToleranceSuppressZeroFeet { get; set; }

        bool AltToleranceSuppressZeroInches { get; set; }

        bool SuppressZeroFeet { get; set; }

        bool SuppressZeroInches { get; set; }

        bool ToleranceSuppressZeroFeet { get; set; }

        bool ToleranceSuppressZeroInches { get; set; }

        ACAD_LWEIGHT DimensionLineWeight { get; set; }

        double ArrowheadSize { get; set; }

        AcDimArrowheadType Arrowhead1Type { get; set; }

        AcDimArrowheadType Arrowhead2Type { get; set; }

        /// <summary>
        /// Measurement is get-only, so it takes one vtable slot where each settable property takes
        /// two.
        /// </summary>
        double Measurement { get; }

        string Arrowhead1Block { get; set; }

        string Arrowhead2Block { get; set; }

        string DimensionLinetype { get; set; }

        string ExtLine1Linetype { get; set; }

        string ExtLine2Linetype { get; set; }

        bool ExtLineFixedLenSuppress { get; set; }

        double ExtLineFixedLen { get; set; }

        bool DimConstrForm { get; set; }

        bool DimConstrReference { get; set; }

        string DimConstrName { get; set; }

        string DimConstrExpression { get; set; }

        string DimConstrValue { get; set; }

        string DimConstrDesc { get; set; }

        /// <summary>
        /// The sub-unit suffix and factor pairs close the interface, with the primary pair first
        /// and the alternate pair second.
        /// </summary>
        string SubUnitsSuffix { get; set; }

        double SubUnitsFactor { get; set; }

        string AltSubUnitsSuffix { get; set; }

        double AltSubUnitsFactor { get; set; }
    }
}
