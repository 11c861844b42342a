/*
 * Declares the dual COM interface for a planar surface entity. Shared object and entity properties
 * come first, then surface-specific ones such as isoline densities and associativity settings,
 * then the editing methods. Every call is forwarded to the host server, and no state is kept on
 * the .NET side.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Runtime.InteropServices;

	/// <summary>
	/// The base-interface members below are repeated because a ComImport interface gets no vtable
	/// slots from its bases. Declaration order fixes each slot, so the order must match the
	/// server's layout.
	/// </summary>
	[ComImport]
	[Guid("D7E669B3-B7F6-4F09-8AC8-0C2F6BFE9E39")]
	[TypeLibType((short)4160)]
	public interface IAcadPlaneSurface : IAcadSurface, IAcadEntity, IAcadObject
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
		string SurfaceType { get; }
		int UIsolineDensity { get; set; }
		int VIsolineDensity { get; set; }
		AcWireframeType WireframeType { get; set; }
		int MaintainAssociativity { get; set; }
		bool ShowAssociativity { get; set; }
		object EdgeExtensionDistances { get; set; }
		object SurfTrimAssociativity { get; set; }
		
		[DispId(1026)]
		void GetXData(string AppName, out object XDataType, out object XDataValue);

		[DispId(1027)]
		void SetXData(object XDataType, object XDataValue);

		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		[DispId(1141)]
		[TypeLibFunc((short)64)]
		void Erase();

		/// <summary>
		/// Array, copy and mirror methods return object, so whatever the server hands back arrives
		/// as a VARIANT and must be cast by the caller.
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
		/// The two corner points come back through out parameters typed object. Their layout is
		/// known only at run time.
		/// </summary>
		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
    }
}
