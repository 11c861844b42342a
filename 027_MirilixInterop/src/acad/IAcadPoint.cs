/*
 * Declares the dual COM interface for a point entity. It repeats the shared object and entity
 * members, then adds position, normal and thickness, then the transform and query methods. Every
 * member forwards to the host server through COM interop.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Runtime.InteropServices;

	[ComImport]
	[Guid("EBA657C9-D850-4172-B4C4-7925D6481D70")]
	[TypeLibType((short)4160)]
	public interface IAcadPoint : IAcadEntity, IAcadObject
	{
		/// <summary>
		/// Declaration order sets the vtable slot of each member, including those repeated from the
		/// base interfaces. Changing that order breaks early-bound calls.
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
		/// Coordinates and Normal are typed object, so both are read and written as VARIANTs that
		/// the server validates.
		/// </summary>
		object Coordinates { get; set; }
		object Normal { get; set; }
		double Thickness { get; set; }
		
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
		/// Extents come back through two out parameters typed object. TransformBy likewise takes
		/// its matrix as a VARIANT, so no size is checked at compile time.
		/// </summary>
		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
    }
}
