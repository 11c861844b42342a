/*
 * Declares the managed view of a COM dual interface for an arc-length dimension entity, so .NET
 * code can read and set its arc geometry, text, tolerance and unit formatting and call the shared
 * object and entity operations on it. When a reference is cast to this type, the runtime binds it
 * to the underlying COM object by the GUID below. Early-bound calls then go to vtable slots in
 * declaration order: the properties first, then the object-level methods, then the entity edit
 * methods. Members of the listed base interfaces are declared again here because a .NET interface
 * does not inherit vtable slots from the interfaces it lists.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// This is the interface identifier the runtime asks the COM object for on a cast; if the
	/// object does not support it, the cast fails with an InvalidCastException.
	/// </summary>
	[Guid("669A72CD-B533-4881-8866-040F1E16C05B")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	public interface IAcadDimArcLength : IAcadDimension, IAcadEntity, IAcadObject
	{
		/// <summary>
		/// The position of each member is its vtable slot, so moving, adding or removing one shifts
		/// every slot after it and sends calls to the wrong native member. Handle comes back as a
		/// string, while ObjectID and OwnerID below are 64-bit long values.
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
		/// Properties typed object, such as Normal, TextPosition and the point properties further
		/// down, are marshalled as COM VARIANTs, so what they hold is checked at run time on the
		/// COM side rather than by the compiler.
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
		/// Measurement has only a getter, so the measured value can be read but not assigned
		/// through this interface.
		/// </summary>
		double Measurement { get; }

		string Arrowhead1Block { get; set; }

		string Arrowhead2Block { get; set; }

		object ArcPoint { get; set; }

		object ExtLine1Point { get; set; }

		object ExtLine2Point { get; set; }

		object CenterPoint { get; set; }

		object Leader1Point { get; set; }

		object Leader2Point { get; set; }

		bool IsPartial { get; set; }

		/// <summary>
		/// ArcStartParam and ArcEndParam are plain doubles next to IsPartial, and no range is
		/// enforced on the managed side; if the COM object rejects a value, the failing HRESULT
		/// surfaces as an exception from the setter.
		/// </summary>
		double ArcStartParam { get; set; }

		double ArcEndParam { get; set; }

		bool HasLeader { get; set; }

		AcDimArcLengthSymbol SymbolPosition { get; set; }

		string DimensionLinetype { get; set; }

		string ExtLine1Linetype { get; set; }

		string ExtLine2Linetype { get; set; }

		bool ExtLineFixedLenSuppress { get; set; }

		double ExtLineFixedLen { get; set; }

		string SubUnitsSuffix { get; set; }

		double SubUnitsFactor { get; set; }

		string AltSubUnitsSuffix { get; set; }

		double AltSubUnitsFactor { get; set; }

		/// <summary>
		/// DispId fixes the member id that late-bound IDispatch callers use, while early-bound
		/// calls still go by slot position. GetXData returns both results only through out
		/// parameters typed object, so the caller must cast or unpack them.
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
		/// FHidden only hides Erase from type-library browsers: the method keeps its slot and stays
		/// callable, and removing it would shift every slot below it.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(1141)]
		void Erase();

		/// <summary>
		/// ArrayPolar, and ArrayRectangular below, hand back their result as a single untyped
		/// object rather than a typed collection, so callers must inspect or cast it.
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
		/// GetBoundingBox reports its two corners only through out parameters, both as VARIANT
		/// objects.
		/// </summary>
		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		/// <summary>
		/// IntersectWith is the last slot, and it takes the extend mode as an enum value and
		/// returns an untyped object.
		/// </summary>
		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
	}
}
