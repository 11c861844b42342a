using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define a Region object.</summary>
	[ComImport, Guid("03E7FB76-5FE2-40E0-B791-73C4D7288703"), TypeLibType((short)4160)]
	public interface IAcadRegion : IAcadEntity, IAcadObject
	{
		/// <summary>Gets the handle assigned to the COM object by AutoCAD.</summary>
		string Handle { get; }

		/// <summary>Gets the object name.</summary>
		string ObjectName { get; }

		/// <summary>Gets the object ID.</summary>
		long ObjectID { get; }

		/// <summary>Gets a reference to Application object that represents the current instance of the AutoCAD application.</summary>
		object Application { get; }

		/// <summary>Gets a reference to the current drawing file.</summary>
		AcadDatabase Database { get; }

		/// <summary>Gets whether or not the extension dictionary exists.</summary>
		bool HasExtensionDictionary { get; }

		/// <summary>Gets the owner ID.</summary>
		long OwnerID { get; }

		/// <summary>Gets a reference to the associated document.</summary>
		object Document { get; }

		/// <summary>
		/// Gets or sets the color of the object, display settings, or both.
		/// </summary>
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
		/// Area and the mass properties below are read only, worked out by AutoCAD from the
		/// region's current shape.
		/// </summary>
		double Area { get; }

		/// <summary>
		/// The centroid comes back as a boxed point array.
		/// </summary>
		object Centroid { get; }

		object MomentOfInertia { get; }

		object Normal { get; }

		double Perimeter { get; }

		/// <summary>
		/// Principal directions and moments come back as boxed arrays of values.
		/// </summary>
		object PrincipalDirections { get; }

		object PrincipalMoments { get; }

		double ProductOfInertia { get; }

		object RadiiOfGyration { get; }

		[DispId(1026)]
		void GetXData(string AppName, out object XDataType, out object XDataValue);

		[DispId(1027)]
		void SetXData(object XDataType, object XDataValue);

		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		[DispId(1141), TypeLibFunc((short)64)]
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
		/// Combines another region into this one using the chosen union, intersection or
		/// subtraction.
		/// </summary>
		[DispId(10)]
		void Boolean(AcBooleanType Operation, AcadRegion Object);

		/// <summary>
		/// Returns the pieces as a boxed array of objects.
		/// </summary>
		[DispId(11)]
		object Explode();
	}
}
