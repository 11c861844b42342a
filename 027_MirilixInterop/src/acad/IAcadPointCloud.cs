/*
 * Declares the dual COM interface for a point-cloud entity. It repeats the shared object and
 * entity members, then adds placement, size, colouring, clipping and unit properties, then the
 * usual editing methods. Every member is forwarded to the host server, and nothing is stored on
 * the .NET side.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Runtime.InteropServices;

	/// <summary>
	/// Attribute order carries no meaning in C#, so listing TypeLibType before Guid changes
	/// nothing.
	/// </summary>
	[ComImport]
	[TypeLibType((short)4160)]
	[Guid("1BDD8CBB-3E79-4AE7-82E4-036E5BF4C92C")]
	public interface IAcadPointCloud : IAcadEntity, IAcadObject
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
		AcPointCloudColorType UseEntityColor { get; set; }
		bool ShowIntensity { get; set; }
		AcPointCloudIntensityStyle IntensityColorScheme { get; set; }
		object InsertionPoint { get; set; }
		double Rotation { get; set; }
		double Width { get; set; }
		double Length { get; set; }
		double Height { get; set; }
		double scale { get; set; }
		/// <summary>
		/// Name and Path have no setter here, so callers can only read them through this interface.
		/// </summary>
		string Name { get; }
		string Path { get; }
		bool ShowClipped { get; set; }
		bool Locked { get; set; }
		AcPointCloudStylizationType Stylization { get; set; }
		/// <summary>
		/// Unit and UnitFactor are read-only, so the unit information cannot be changed through
		/// this interface.
		/// </summary>
		string Unit { get; }
		double UnitFactor { get; }
		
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

		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		/// <summary>
		/// The intersection points come back as an object VARIANT, and the extend option selects
		/// which of the two entities the server may extend.
		/// </summary>
		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
    }
}
