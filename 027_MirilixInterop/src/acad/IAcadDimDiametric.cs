using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// If the COM object does not support this interface identifier, the cast throws an
	/// InvalidCastException.
	/// </summary>
	[Guid("89E4CABE-481C-498A-83A1-E60A97DB1634")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	public interface IAcadDimDiametric : IAcadDimension, IAcadEntity, IAcadObject
	{
		/// <summary>
		/// Members cannot be sorted or regrouped: each one's position is its slot, and any shift
		/// misroutes every call after it.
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

		/// <summary>
		/// Normal and TextPosition are typed object and travel as VARIANTs, so their contents are
		/// checked by the COM side at run time rather than at compile time.
		/// </summary>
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
		/// LeaderLength has a setter but no getter, so it is write-only from managed code and its
		/// current value cannot be read back through this interface.
		/// </summary>
		double LeaderLength { set; }

		bool AltUnits { get; set; }

		AcDimPrecision AltUnitsPrecision { get; set; }

		double AltUnitsScale { get; set; }

		double AltRoundDistance { get; set; }

		AcDimPrecision AltTolerancePrecision { get; set; }

		AcDimUnits AltUnitsFormat { get; set; }

		string AltTextPrefix { get; set; }

		string AltTextSuffix { get; set; }

		ACAD_COLOR DimensionLineColor { get; set; }

		AcDimPrecision PrimaryUnitsPrecision { get; set; }

		AcDimFractionType FractionFormat { get; set; }

		AcDimFit Fit { get; set; }

		double LinearScaleFactor { get; set; }

		AcDimLUnits UnitsFormat { get; set; }

		double RoundDistance { get; set; }

		bool DimLine1Suppress { get; set; }

		bool DimLine2Suppress { get; set; }

		bool TextInsideAlign { get; set; }

		bool TextInside { get; set; }

		bool ForceLineInside { get; set; }

		bool TextOutsideAlign { get; set; }

		/// <summary>
		/// CenterType and CenterMarkSize are present here and absent from the arc-length and
		/// ordinate interfaces, so the slot lists of these interfaces differ and one cannot stand
		/// in for another.
		/// </summary>
		AcDimCenterType CenterType { get; set; }

		double CenterMarkSize { get; set; }

		bool AltSuppressLeadingZeros { get; set; }

		bool AltSuppressTrailingZeros { get; set; }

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
		/// Measurement has only a getter and cannot be assigned here.
		/// </summary>
		double Measurement { get; }

		string Arrowhead1Block { get; set; }

		string Arrowhead2Block { get; set; }

		string DimensionLinetype { get; set; }

		/// <summary>
		/// The DimConstr properties are plain bool and string members with no managed-side checks;
		/// if the COM object rejects an assigned value, the failing HRESULT surfaces as an
		/// exception from the setter.
		/// </summary>
		bool DimConstrForm { get; set; }

		bool DimConstrReference { get; set; }

		string DimConstrName { get; set; }

		string DimConstrExpression { get; set; }

		string DimConstrValue { get; set; }

		string DimConstrDesc { get; set; }

		/// <summary>
		/// The DispId attributes give late-bound IDispatch callers fixed member ids and do not
		/// change vtable order. GetXData returns its two results only as out objects that the
		/// caller must cast.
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
		/// Erase is hidden from type-library browsers only; it still occupies a slot and must stay
		/// in place.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(1141)]
		void Erase();

		[DispId(1285)]
		object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);

		/// <summary>
		/// ArrayRectangular takes the counts as int and the spacings as double, and returns its
		/// result as one untyped object.
		/// </summary>
		[DispId(1286)]
		object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);

		[DispId(1287)]
		void Highlight(bool HighlightFlag);

		[DispId(1288)]
		object Copy();

		[DispId(1289)]
		void Move(object FromPoint, object ToPoint);

		[DispId(1290)]
		void Rotate(object BasePoint, double RotationAngle);

		[DispId(1291)]
		void Rotate3D(object Point1, object Point2, double RotationAngle);

		[DispId(1292)]
		object Mirror(object Point1, object Point2);

		[DispId(1293)]
		object Mirror3D(object Point1, object Point2, object point3);

		[DispId(1294)]
		void ScaleEntity(object BasePoint, double ScaleFactor);

		[DispId(1295)]
		void TransformBy(object TransformationMatrix);

		[DispId(1296)]
		void Update();

		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		/// <summary>
		/// IntersectWith, the last slot, takes the extend mode as an enum value and returns an
		/// untyped object that callers must unpack.
		/// </summary>
		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
	}
}
