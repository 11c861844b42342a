/*
 * Declares the managed view of a COM dimension object whose geometry is set by three point
 * properties, so callers edit it through the runtime's interop marshaling while no managed code
 * runs behind any member. The transform and query methods come first, then the object properties,
 * the entity display properties, the dimension text and tolerance settings, and last the point,
 * arrowhead and constraint members. Declaration order fixes each member's vtable slot, so
 * inserting, removing or reordering a member sends every later call to the wrong server function.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface ID the runtime asks the COM object for when it is cast to this
    /// type, and if the object does not answer to it the cast throws InvalidCastException.
    /// </summary>
    [ComImport, Guid("B59E1E38-FDB6-4A17-95BE-BB4D086AC515"), TypeLibType((short) 0x1040)]
    public interface IAcadDim3PointAngular : IAcadDimension, IAcadEntity, IAcadObject
    {
        /// <summary>
        /// Inherited members are declared again here because an imported interface gets vtable
        /// slots only from its own declarations, and GetXData hands both results back through out
        /// parameters marshaled as VARIANTs.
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
        /// 0x475 is 1141, the same dispatch ID the dictionary interface gives Erase, and the
        /// TypeLibFunc flag hides the member from type-library browsers while leaving it callable.
        /// </summary>
        [TypeLibFunc((short) 0x40), DispId(0x475)]
        void Erase();
        /// <summary>
        /// The result is typed object because it comes back as a VARIANT whose contents are
        /// whatever the server returns, and CenterPoint is likewise passed untyped.
        /// </summary>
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
        /// Both corners come back through out parameters, so the caller reads them after the call
        /// instead of from a return value.
        /// </summary>
        [DispId(0x511)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        [DispId(0x512)]
        object IntersectWith(object IntersectObject, AcExtendOption option);

        /// <summary>
        /// The properties carry no DispId, so they are reached only through their vtable position,
        /// and each getter and setter takes its own slot in declaration order.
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

        /// <summary>
        /// Setting an enum-typed property such as this one passes the enum's underlying integer to
        /// the server without any check on the managed side.
        /// </summary>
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

        /// <summary>
        /// Boolean properties marshal as VARIANT_BOOL by default in COM interop, so true crosses as
        /// -1 and false as 0.
        /// </summary>
        bool TextFill { get; set; }

        ACAD_COLOR TextFillColor { get; set; }

        bool DimTxtDirection { get; set; }

        object ExtLine1EndPoint { get; set; }

        object ExtLine2EndPoint { get; set; }

        /// <summary>
        /// This vertex and the two extension-line end points are the three point properties, and
        /// because each is object the layout of the value is enforced only by the server.
        /// </summary>
        object AngleVertex { get; set; }

        AcDimPrecision TextPrecision { get; set; }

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

        double ExtensionLineOffset { get; set; }

        ACAD_LWEIGHT DimensionLineWeight { get; set; }

        double ArrowheadSize { get; set; }

        AcDimArrowheadType Arrowhead1Type { get; set; }

        AcDimArrowheadType Arrowhead2Type { get; set; }

        /// <summary>
        /// Measurement has only a getter, so it can be read but assigning it does not compile.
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
    }
}
