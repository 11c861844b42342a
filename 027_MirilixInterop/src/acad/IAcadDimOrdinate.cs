using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// If the COM object lacks this interface identifier, the cast throws an InvalidCastException.
	/// </summary>
	[Guid("D54B1C6A-02CA-45B7-84D7-D668049259CC")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	public interface IAcadDimOrdinate : IAcadDimension, IAcadEntity, IAcadObject
	{
		/// <summary>
		/// Each member's position is its slot, so inserting or reordering members here misroutes
		/// every call that follows.
		/// </summary>
		string Handle { get; }

		string ObjectName { get; }

		/// <summary>
		/// ObjectID, and OwnerID below, are C# long, a 64-bit value, while Handle above is a
		/// string.
		/// </summary>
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
		/// Normal and TextPosition are typed object and pass as VARIANTs, so only the COM side
		/// checks what they contain.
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

		bool AltUnits { get; set; }

		AcDimPrecision AltUnitsPrecision { get; set; }

		double AltUnitsScale { get; set; }

		double AltRoundDistance { get; set; }

		AcDimPrecision AltTolerancePrecision { get; set; }

		AcDimUnits AltUnitsFormat { get; set; }

		string AltTextPrefix { get; set; }

		string AltTextSuffix { get; set; }

		ACAD_COLOR ExtensionLineColor { get; set; }

		AcDimPrecision PrimaryUnitsPrecision { get; set; }

		AcDimFractionType FractionFormat { get; set; }

		double LinearScaleFactor { get; set; }

		AcDimLUnits UnitsFormat { get; set; }

		ACAD_LWEIGHT ExtensionLineWeight { get; set; }

		double RoundDistance { get; set; }

		double ExtensionLineOffset { get; set; }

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

		double ArrowheadSize { get; set; }

		/// <summary>
		/// Measurement is read-only through this interface.
		/// </summary>
		double Measurement { get; }

		/// <summary>
		/// The fixed-length flag and the length are separate slots, so each one is set by its own
		/// call.
		/// </summary>
		bool ExtLineFixedLenSuppress { get; set; }

		double ExtLineFixedLen { get; set; }

		string SubUnitsSuffix { get; set; }

		double SubUnitsFactor { get; set; }

		string AltSubUnitsSuffix { get; set; }

		double AltSubUnitsFactor { get; set; }

		/// <summary>
		/// DispId gives late-bound IDispatch callers fixed ids, while early-bound calls still use
		/// the slot. GetXData returns its results only through out objects.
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
		/// Erase is only hidden from browsers; it keeps its slot and stays callable.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(1141)]
		void Erase();

		/// <summary>
		/// ArrayPolar returns its result as a single untyped object that callers must cast.
		/// </summary>
		[DispId(1285)]
		object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);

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

		/// <summary>
		/// GetBoundingBox reports its two corners only through out VARIANT objects.
		/// </summary>
		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		/// <summary>
		/// IntersectWith is the final slot and returns an untyped object.
		/// </summary>
		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
	}
}
