/*
 * Declares the COM interface for a section entity. It exposes the section's state, its viewing and
 * vertical directions, its height limits and its vertex list, and adds operations to edit
 * vertices, hit-test the section and generate geometry from another entity. All calls go to the
 * COM object behind the interface. Because it is ComImport, slot order follows declaration order,
 * so the repeated object and entity members must stay ahead of the section members, and no member
 * may be moved or inserted in between.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define a Section object.</summary>
	[ComImport, Guid("44EFC9AF-C41B-4EA9-905E-694D1F8D3500"), TypeLibType((short)4160)]
	public interface IAcadSection : IAcadEntity, IAcadObject
	{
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

		string Name { get; set; }

		/// <summary>
		/// State uses the AcSectionState enum, so only that enum's values can be passed.
		/// </summary>
		AcSectionState State { get; set; }

		object ViewingDirection { get; set; }

		object VerticalDirection { get; set; }

		object Normal { get; }

		bool LiveSectionEnabled { get; set; }

		int IndicatorTransparency { get; set; }

		AcadAcCmColor IndicatorFillColor { get; set; }

		double Elevation { get; set; }

		double TopHeight { get; set; }

		double BottomHeight { get; set; }

		/// <summary>
		/// NumVertices is read-only; the vertex count changes through AddVertex and RemoveVertex or
		/// by assigning Vertices.
		/// </summary>
		int NumVertices { get; }

		object Vertices { get; set; }

		/// <summary>
		/// Coordinate is an indexed property, which C# cannot declare on an interface, so it
		/// appears as a get_ and set_ method pair that must stay next to each other in this order.
		/// </summary>
		object get_Coordinate(int Index);
		void set_Coordinate(int Index, object pVal);

		/// <summary>
		/// Settings returns an AcadSectionSettings object rather than a value.
		/// </summary>
		AcadSectionSettings Settings { get; }

		[DispId(1026)]
		void GetXData(string AppName, out object XDataType, out object XDataValue);

		[DispId(1027)]
		void SetXData(object XDataType, object XDataValue);

		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		[TypeLibFunc((short)64), DispId(1141)]
		void Erase();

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

		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);

		/// <summary>
		/// AddVertex takes the insertion position as nIndex and the point as a VARIANT.
		/// </summary>
		[DispId(15)]
		void AddVertex(int nIndex, object val);

		[DispId(16)]
		void RemoveVertex(int nIndex);

		/// <summary>
		/// HitTest reports through four out parameters: whether the point hit, which segment it
		/// hit, the matching point on that segment and which sub-item was hit.
		/// </summary>
		[DispId(17)]
		void HitTest(object varPtHit, out bool pHit, out int pSegmentIndex, out object pPtOnSegment, out AcSectionSubItem pSubItem);

		/// <summary>
		/// CreateJog takes a single point as a VARIANT.
		/// </summary>
		[DispId(18)]
		void CreateJog(object varPt);

		/// <summary>
		/// GenerateSectionGeometry takes an entity and returns five groups of result objects
		/// through out parameters, each group a VARIANT that the caller must unpack.
		/// </summary>
		[DispId(20)]
		void GenerateSectionGeometry(AcadEntity pEntity, out object pIntersectionBoundaryObjs, out object pIntersectionFillObjs, out object pBackgroudnObjs, out object pForegroudObjs, out object pCurveTangencyObjs);
	}
}
