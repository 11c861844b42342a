/*
 * Describes to the .NET runtime the COM interface of a radial dimension object, so that an object
 * reference received from COM can be cast to it and its members called directly. The member list
 * repeats what the inherited interfaces already declare: general object members such as Handle,
 * OwnerID and the extended-data calls, then entity editing and appearance members, then the
 * dimension text, tolerance, unit and arrowhead properties. It ends with center-mark, leader and
 * DimConstr settings. Calls bind by declaration position, so the order of members here has to
 * follow the layout that the COM object exposes.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With ComImport the runtime supplies no implementation. Casting a COM object to this type
    /// asks the object for the interface ID given in Guid, and if the object does not return it the
    /// cast throws InvalidCastException, so the Guid must not be edited.
    /// </summary>
    [Guid("5AAA0A70-CE46-43EC-A642-0097C50B57CA"), TypeLibType((short) 0x1040), ComImport]
    public interface IAcadDimRadial : IAcadDimension, IAcadEntity, IAcadObject
    {
        /// <summary>
        /// The base-interface members are declared again here because an imported interface does
        /// not take its vtable slots from its bases. Inserting, removing or moving any method or
        /// property accessor in this file shifts every later slot, and calls would then reach the
        /// wrong function on the COM object. In ArrayPolar the two counts pass by value, while
        /// CenterPoint, typed object, is marshalled as a VARIANT, and the return comes back as a
        /// VARIANT that the caller has to cast.
        /// </summary>
        [DispId(0x505)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, [In] object CenterPoint);
        [DispId(0x506)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
        /// <summary>
        /// The copy comes back as a plain object. Using it as a dimension needs a cast, which
        /// performs its own interface query on the new COM object.
        /// </summary>
        [DispId(0x508)]
        object Copy();
        [DispId(0x404)]
        void Delete();
        /// <summary>
        /// TypeLibFunc only records flags imported from the type library and does not change how C#
        /// calls Erase. Likewise, DispId gives each member its dispatch identifier, while calls
        /// made through this interface are bound by slot position.
        /// </summary>
        [TypeLibFunc(0x40), DispId(0x475)]
        void Erase();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// AppName goes out as a BSTR, the default string form on COM interfaces, and the server
        /// fills XDataType and XDataValue as two VARIANTs. The declaration fixes no element type
        /// for either, so callers must check what they receive before casting.
        /// </summary>
        [DispId(0x402)]
        void GetXData([In] string AppName, out object XDataType, out object XDataValue);
        /// <summary>
        /// The type and value halves go in as two separate VARIANTs, the same split that GetXData
        /// uses for its two out parameters.
        /// </summary>
        [DispId(0x403)]
        void SetXData(object XDataType, object XDataValue);
        /// <summary>
        /// On COM interfaces a bool is marshalled as a VARIANT_BOOL by default, so true reaches the
        /// server as -1 and false as 0.
        /// </summary>
        [DispId(0x507)]
        void Highlight([In] bool HighlightFlag);
        /// <summary>
        /// Mirror and Mirror3D return their result as a VARIANT, while Move, Rotate, Rotate3D,
        /// ScaleEntity and TransformBy below return nothing.
        /// </summary>
        [DispId(0x50c)]
        object Mirror([In] object Point1, [In] object Point2);
        [DispId(0x50d)]
        object Mirror3D([In] object Point1, [In] object Point2, [In] object point3);
        [DispId(0x509)]
        void Move([In] object FromPoint, [In] object ToPoint);
        [DispId(0x50a)]
        void Rotate([In] object BasePoint, double RotationAngle);
        [DispId(0x50b)]
        void Rotate3D([In] object Point1, [In] object Point2, double RotationAngle);
        [DispId(0x50e)]
        void ScaleEntity([In] object BasePoint, double ScaleFactor);
        /// <summary>
        /// TransformationMatrix lacks [In], but a by-value object parameter is still marshalled
        /// into the call only. Nothing in this declaration checks the matrix shape before it
        /// reaches the server.
        /// </summary>
        [DispId(0x50f)]
        void TransformBy(object TransformationMatrix);
        [DispId(0x510)]
        void Update();
        /// <summary>
        /// Both corners come back through out VARIANTs rather than a return value, so a caller
        /// needs two locals and has to cast each one.
        /// </summary>
        [DispId(0x511)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        /// <summary>
        /// The option argument crosses the boundary as the enum's underlying integer. The
        /// intersection result returns as a VARIANT whose content the declaration leaves open.
        /// </summary>
        [DispId(0x512)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        /// <summary>
        /// Properties declared with only a get accessor cannot be assigned from C#. Every accessor
        /// still takes its own slot, so property order matters as much as method order.
        /// </summary>
        object Document { [DispId(102), TypeLibFunc(0x50)] get; }
        string Handle { [DispId(0x55), TypeLibFunc(80)] get; }
        string ObjectName { [TypeLibFunc(80), DispId(5)] get; }
        /// <summary>
        /// ObjectID and OwnerID are long, a 64-bit integer in C#; changing either to int would
        /// change the signature of that slot.
        /// </summary>
        long ObjectID { [TypeLibFunc(80), DispId(0xa8)] get; }
        object Application { [DispId(0x69), TypeLibFunc(80)] get; }
        AcadDatabase Database { [DispId(0x6a), TypeLibFunc(80)] get; }
        long OwnerID { [DispId(0xab), TypeLibFunc(80)] get; }
        bool HasExtensionDictionary { [DispId(0x83), TypeLibFunc(80)] get; }
        /// <summary>
        /// Both accessors marshal the color as a COM interface pointer, so TrueColor exchanges an
        /// object reference with the server rather than a numeric value.
        /// </summary>
        AcadAcCmColor TrueColor { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x1c3), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.Interface), In] [DispId(0x1c3), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// The setter's MarshalAs BStr states the default string form explicitly, so the string
        /// read and the string written use the same BSTR representation.
        /// </summary>
        string Layer { [DispId(0x1c5), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x1c5), TypeLibFunc(0x40)] set; }
        string Linetype { [DispId(0x1cd), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x1cd), TypeLibFunc(0x40)] set; }
        double LinetypeScale { [DispId(0x1ce), TypeLibFunc(0x40)] get; [param: In] [DispId(0x1ce), TypeLibFunc(0x40)] set; }
        bool Visible { [DispId(0x1c8), TypeLibFunc(0x40)] get; [param: In] [DispId(0x1c8), TypeLibFunc(0x40)] set; }
        string Material { [return: MarshalAs(UnmanagedType.BStr)] [DispId(450), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(450), TypeLibFunc(0x40)] set; }
        string PlotStyleName { [DispId(0x1d7), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x1d7), TypeLibFunc(0x40)] set; }
        ACAD_LWEIGHT Lineweight { [DispId(0x1d8), TypeLibFunc(0x40)] get; [param: In] [DispId(0x1d8), TypeLibFunc(0x40)] set; }
        string EntityTransparency { [DispId(0x1d9), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x1d9), TypeLibFunc(0x40)] set; }
        AcadHyperlinks Hyperlinks { [DispId(0x1db), TypeLibFunc(0x40)] get; }
        int EntityType { [DispId(10), TypeLibFunc(0x40)] get; }
        string EntityName { [DispId(9), TypeLibFunc(0x40)] get; }
        /// <summary>
        /// Unlike TrueColor, color is an ACAD_COLOR enum and passes as its underlying integer in
        /// both directions.
        /// </summary>
        ACAD_COLOR color { [DispId(500), TypeLibFunc(0x40)] get; [param: In] [DispId(500), TypeLibFunc(0x40)] set; }
        object Normal { [DispId(0xb9), TypeLibFunc(0x40)] get; [param: In] [DispId(0xb9), TypeLibFunc(0x40)] set; }
        double Rotation { [DispId(0xc4), TypeLibFunc(0x40)] get; [param: In] [DispId(0xc4), TypeLibFunc(0x40)] set; }
        object TextPosition { [DispId(0xc5), TypeLibFunc(0x40)] get; [param: In] [DispId(0xc5), TypeLibFunc(0x40)] set; }
        double TextRotation { [DispId(0xc6), TypeLibFunc(0x40)] get; [param: In] [DispId(0xc6), TypeLibFunc(0x40)] set; }
        string TextOverride { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0xc7), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0xc7), TypeLibFunc(0x40)] set; }
        string StyleName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0xca), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0xca), TypeLibFunc(0x40)] set; }
        ACAD_COLOR TextColor { [DispId(0xcc), TypeLibFunc(0x40)] get; [param: In] [DispId(0xcc), TypeLibFunc(0x40)] set; }
        string DecimalSeparator { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0xcf), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0xcf), TypeLibFunc(0x40)] set; }
        double TextGap { [DispId(0xd0), TypeLibFunc(0x40)] get; [param: In] [DispId(0xd0), TypeLibFunc(0x40)] set; }
        string TextPrefix { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0xd1), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0xd1), TypeLibFunc(0x40)] set; }
        string TextSuffix { [return: MarshalAs(UnmanagedType.BStr)] [DispId(210), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(210), TypeLibFunc(0x40)] set; }
        double ScaleFactor { [DispId(0xd3), TypeLibFunc(0x40)] get; [param: In] [DispId(0xd3), TypeLibFunc(0x40)] set; }
        AcDimVerticalJustification VerticalTextPosition { [DispId(0xd4), TypeLibFunc(0x40)] get; [param: In] [DispId(0xd4), TypeLibFunc(0x40)] set; }
        AcDimPrecision TolerancePrecision { [DispId(0xd5), TypeLibFunc(0x40)] get; [param: In] [DispId(0xd5), TypeLibFunc(0x40)] set; }
        double ToleranceHeightScale { [DispId(0xd6), TypeLibFunc(0x40)] get; [param: In] [DispId(0xd6), TypeLibFunc(0x40)] set; }
        double ToleranceLowerLimit { [DispId(0xd7), TypeLibFunc(0x40)] get; [param: In] [DispId(0xd7), TypeLibFunc(0x40)] set; }
        AcDimTextMovement TextMovement { [DispId(0xcb), TypeLibFunc(0x40)] get; [param: In] [DispId(0xcb), TypeLibFunc(0x40)] set; }
        AcDimToleranceMethod ToleranceDisplay { [DispId(0xd8), TypeLibFunc(0x40)] get; [param: In] [DispId(0xd8), TypeLibFunc(0x40)] set; }
        AcDimToleranceJustify ToleranceJustification { [DispId(0xd9), TypeLibFunc(0x40)] get; [param: In] [DispId(0xd9), TypeLibFunc(0x40)] set; }
        double ToleranceUpperLimit { [DispId(0xda), TypeLibFunc(0x40)] get; [param: In] [DispId(0xda), TypeLibFunc(0x40)] set; }
        string TextStyle { [DispId(0xdd), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0xdd), TypeLibFunc(0x40)] set; }
        double TextHeight { [DispId(0xde), TypeLibFunc(0x40)] get; [param: In] [DispId(0xde), TypeLibFunc(0x40)] set; }
        bool SuppressLeadingZeros { [DispId(0xdf), TypeLibFunc(0x40)] get; [param: In] [DispId(0xdf), TypeLibFunc(0x40)] set; }
        bool SuppressTrailingZeros { [DispId(0xe0), TypeLibFunc(0x40)] get; [param: In] [DispId(0xe0), TypeLibFunc(0x40)] set; }
        bool ToleranceSuppressLeadingZeros { [DispId(0xe1), TypeLibFunc(0x40)] get; [param: In] [DispId(0xe1), TypeLibFunc(0x40)] set; }
        bool ToleranceSuppressTrailingZeros { [DispId(0xe2), TypeLibFunc(0x40)] get; [param: In] [DispId(0xe2), TypeLibFunc(0x40)] set; }
        bool TextFill { [DispId(0xe3), TypeLibFunc(0x40)] get; [param: In] [DispId(0xe3), TypeLibFunc(0x40)] set; }
        ACAD_COLOR TextFillColor { [DispId(0xe4), TypeLibFunc(0x40)] get; [param: In] [DispId(0xe4), TypeLibFunc(0x40)] set; }
        bool DimTxtDirection { [DispId(0xe8), TypeLibFunc(0x40)] get; [param: In] [DispId(0xe8), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// LeaderLength declares only a setter, so C# can assign it but cannot read it through this
        /// interface. That one accessor still fills a slot and must stay where it is.
        /// </summary>
        double LeaderLength { [param: In] [DispId(0xea), TypeLibFunc(0x40)] set; }
        bool AltUnits { [DispId(0x4e9), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4e9), TypeLibFunc(0x40)] set; }
        AcDimPrecision AltUnitsPrecision { [DispId(0x4ea), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4ea), TypeLibFunc(0x40)] set; }
        double AltUnitsScale { [DispId(0x4ec), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4ec), TypeLibFunc(0x40)] set; }
        double AltRoundDistance { [DispId(0x4ed), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4ed), TypeLibFunc(0x40)] set; }
        AcDimPrecision AltTolerancePrecision { [DispId(0x4ee), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4ee), TypeLibFunc(0x40)] set; }
        AcDimUnits AltUnitsFormat { [DispId(0x4ef), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4ef), TypeLibFunc(0x40)] set; }
        string AltTextPrefix { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x4f0), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x4f0), TypeLibFunc(0x40)] set; }
        string AltTextSuffix { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x4f1), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x4f1), TypeLibFunc(0x40)] set; }
        AcDimCenterType CenterType { [DispId(0x4f3), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4f3), TypeLibFunc(0x40)] set; }
        double CenterMarkSize { [DispId(0x4f5), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4f5), TypeLibFunc(0x40)] set; }
        ACAD_COLOR DimensionLineColor { [DispId(0x4f6), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4f6), TypeLibFunc(0x40)] set; }
        AcDimPrecision PrimaryUnitsPrecision { [DispId(0x4f7), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4f7), TypeLibFunc(0x40)] set; }
        AcDimFractionType FractionFormat { [DispId(0x4f9), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4f9), TypeLibFunc(0x40)] set; }
        AcDimFit Fit { [DispId(0x4fa), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4fa), TypeLibFunc(0x40)] set; }
        double LinearScaleFactor { [DispId(0x4fb), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4fb), TypeLibFunc(0x40)] set; }
        AcDimLUnits UnitsFormat { [DispId(0x4fc), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4fc), TypeLibFunc(0x40)] set; }
        double RoundDistance { [DispId(0x4fd), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4fd), TypeLibFunc(0x40)] set; }
        bool DimLineSuppress { [DispId(0x4ff), TypeLibFunc(0x40)] get; [param: In] [DispId(0x4ff), TypeLibFunc(0x40)] set; }
        bool TextInsideAlign { [DispId(0x501), TypeLibFunc(0x40)] get; [param: In] [DispId(0x501), TypeLibFunc(0x40)] set; }
        bool TextInside { [DispId(0x502), TypeLibFunc(0x40)] get; [param: In] [DispId(0x502), TypeLibFunc(0x40)] set; }
        bool ForceLineInside { [DispId(0x503), TypeLibFunc(0x40)] get; [param: In] [DispId(0x503), TypeLibFunc(0x40)] set; }
        bool TextOutsideAlign { [DispId(0x504), TypeLibFunc(0x40)] get; [param: In] [DispId(0x504), TypeLibFunc(0x40)] set; }
        bool AltSuppressLeadingZeros { [DispId(0x506), TypeLibFunc(0x40)] get; [param: In] [DispId(0x506), TypeLibFunc(0x40)] set; }
        bool AltSuppressTrailingZeros { [DispId(0x506), TypeLibFunc(0x40)] get; [param: In] [DispId(0x506), TypeLibFunc(0x40)] set; }
        bool AltSuppressZeroFeet { [DispId(0x508), TypeLibFunc(0x40)] get; [param: In] [DispId(0x508), TypeLibFunc(0x40)] set; }
        bool AltSuppressZeroInches { [DispId(0x508), TypeLibFunc(0x40)] get; [param: In] [DispId(0x508), TypeLibFunc(0x40)] set; }
        bool AltToleranceSuppressLeadingZeros { [DispId(0x50b), TypeLibFunc(0x40)] get; [param: In] [DispId(0x50b), TypeLibFunc(0x40)] set; }
        bool AltToleranceSuppressTrailingZeros { [DispId(0x50b), TypeLibFunc(0x40)] get; [param: In] [DispId(0x50b), TypeLibFunc(0x40)] set; }
        bool AltToleranceSuppressZeroFeet { [DispId(0x50d), TypeLibFunc(0x40)] get; [param: In] [DispId(0x50d), TypeLibFunc(0x40)] set; }
        bool AltToleranceSuppressZeroInches { [DispId(0x50d), TypeLibFunc(0x40)] get; [param: In] [DispId(0x50d), TypeLibFunc(0x40)] set; }
        bool SuppressZeroFeet { [DispId(0x515), TypeLibFunc(0x40)] get; [param: In] [DispId(0x515), TypeLibFunc(0x40)] set; }
        bool SuppressZeroInches { [DispId(0x515), TypeLibFunc(0x40)] get; [param: In] [DispId(0x515), TypeLibFunc(0x40)] set; }
        bool ToleranceSuppressZeroFeet { [DispId(0x519), TypeLibFunc(0x40)] get; [param: In] [DispId(0x519), TypeLibFunc(0x40)] set; }
        bool ToleranceSuppressZeroInches { [DispId(0x519), TypeLibFunc(0x40)] get; [param: In] [DispId(0x519), TypeLibFunc(0x40)] set; }
        ACAD_LWEIGHT DimensionLineWeight { [DispId(0x51c), TypeLibFunc(0x40)] get; [param: In] [DispId(0x51c), TypeLibFunc(0x40)] set; }
        double ArrowheadSize { [DispId(0x51d), TypeLibFunc(0x40)] get; [param: In] [DispId(0x51d), TypeLibFunc(0x40)] set; }
        AcDimArrowheadType ArrowheadType { [DispId(0x51f), TypeLibFunc(0x40)] get; [param: In] [DispId(0x51f), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// Measurement has a getter as its only accessor, so the value can be read but never
        /// assigned through this interface.
        /// </summary>
        double Measurement { [DispId(0x525), TypeLibFunc(0x40)] get; }
        string ArrowheadBlock { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x520), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x520), TypeLibFunc(0x40)] set; }
        string DimensionLinetype { [DispId(0x515), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x515), TypeLibFunc(0x40)] set; }
        /// <summary>
        /// The DimConstr properties close the interface. Anything appended after them would need a
        /// matching slot at that position on the COM object.
        /// </summary>
        bool DimConstrForm { [DispId(0x537), TypeLibFunc(0x40)] get; [param: In] [DispId(0x537), TypeLibFunc(0x40)] set; }
        bool DimConstrReference { [DispId(0x538), TypeLibFunc(0x40)] get; [param: In] [DispId(0x538), TypeLibFunc(0x40)] set; }
        string DimConstrName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x539), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x539), TypeLibFunc(0x40)] set; }
        string DimConstrExpression { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x53a), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x53a), TypeLibFunc(0x40)] set; }
        string DimConstrValue { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x53b), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x53b), TypeLibFunc(0x40)] set; }
        string DimConstrDesc { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x53c), TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x53c), TypeLibFunc(0x40)] set; }
    }
}
