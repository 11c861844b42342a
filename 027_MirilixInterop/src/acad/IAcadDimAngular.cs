/*
 * Declares the managed view of a COM dimension object whose geometry is set through four point
 * properties, a start and an end for each extension line, so callers configure it through interop
 * marshaling. Its members are those of the three-point interface, with these four points in place
 * of two end points and a vertex, except that TextPrecision sits in a different position.
 * Declaration order defines the vtable, so any change must follow the server's layout exactly.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface ID used when a COM object is cast to this type, so two interfaces
    /// with identical members but different Guids are not interchangeable.
    /// </summary>
    [ComImport, Guid("5E86D54E-B361-4D27-910C-4D7EA9CE007E"), TypeLibType((short) 0x1040)]
    public interface IAcadDimAngular : IAcadDimension, IAcadEntity, IAcadObject
    {
        /// <summary>
        /// Repeating the inherited members is required because the runtime builds this interface's
        /// vtable only from what is declared here, starting with GetXData.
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
        /// Erase has dispatch ID 0x475 (1141) and is hidden from type-library browsing, yet it
        /// remains an ordinary callable member.
        /// </summary>
        [DispId(0x475), TypeLibFunc((short) 0x40)]
        void Erase();
        [DispId(0x505)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
        [DispId(0x506)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
        [DispId(0x507)]
        void Highlight(bool HighlightFlag);
        [DispId(0x508)]
        object Copy();
        [DispId(0x509)]
        void Move(object FromPoint, object ToPoint);
        /// <summary>
        /// RotationAngle is a plain double passed by value, while BasePoint is an object that
        /// marshals as a VARIANT.
        /// </summary>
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
        /// <summary>
        /// The caller reads MinPoint and MaxPoint after the call, and their contents arrive from
        /// the server as VARIANTs.
        /// </summary>
        [DispId(0x511)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        [DispId(0x512)]
        object IntersectWith(object IntersectObject, AcExtendOption option);

        /// <summary>
        /// The property block has no DispIds, and each getter and setter takes its own vtable slot
        /// in the order written.
        /// </summary>
        string Handle { get; }

        string ObjectName { get; }

        long ObjectID { get; }

        object Application { get; }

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

        object ExtLine1StartPoint { get; set; }

        object ExtLine1EndPoint { get; set; }

        object ExtLine2StartPoint { get; set; }

        object ExtLine2EndPoint { get; set; }

        AcAngleUnits AngleFormat { get; set; }

        ACAD_COLOR DimensionLineColor { get; set; }

        ACAD_COLOR ExtensionLineColor { get; set; }

        double ExtensionLineExtend { get; set; }

        AcDimFit Fit { get; set; }

        AcDimHorizontalJustification HorizontalTextPosition { get; set; }

        ACAD_LWEIGHT ExtensionLineWeight { get; set; }

        bool DimLine1Suppress { get; set; }

        bool DimLine2Suppress { get; set; }

        bool ExtLine1Suppress { get; set; }

        bool ExtLine2Suppress { get; set; }

        bool DimLineInside { get; set; }

        bool TextInsideAlign { get; set; }

        bool TextInside { get; set; }

        bool ForceLineInside { get; set; }

        bool TextOutsideAlign { get; set; }

        /// <summary>
        /// TextPrecision sits after TextOutsideAlign here, later than in the three-point interface,
        /// so the two interfaces cannot share one member layout.
        /// </summary>
        AcDimPrecision TextPrecision { get; set; }

        double ExtensionLineOffset { get; set; }

        ACAD_LWEIGHT DimensionLineWeight { get; set; }

        double ArrowheadSize { get; set; }

        AcDimArrowheadType Arrowhead1Type { get; set; }

        AcDimArrowheadType Arrowhead2Type { get; set; }

        /// <summary>
        /// Measurement has no setter and is the only get-only member declared after EntityType.
        /// </summary>
        double Measurement { get; }

        string Arrowhead1Block { get; set; }

        string Arrowhead2Block { get; set; }

        string DimensionLinetype { get; set; }

        string ExtLine1Linetype { get; set; }

        string ExtLine2Linetype { get; set; }

        bool ExtLineFixedLenSuppress { get; set; }

        double ExtLineFixedLen { get; set; }

        /// <summary>
        /// The constraint members close the interface, two flags followed by four strings, each a
        /// separate get and put pair.
        /// </summary>
        bool DimConstrForm { get; set; }

        bool DimConstrReference { get; set; }

        string DimConstrName { get; set; }

        string DimConstrExpression { get; set; }

        string DimConstrValue { get; set; }

        string DimConstrDesc { get; set; }
    }
}
