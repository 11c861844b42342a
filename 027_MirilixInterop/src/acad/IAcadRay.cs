using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define a Ray object.</summary>
	[ComImport, TypeLibType((short)4160), Guid("FC0BDEB2-8060-4E6E-B8E0-3718DFD47DC3")]
	public interface IAcadRay : IAcadEntity, IAcadObject
	{
		/// <summary>Gets the handle assigned to the COM object by AutoCAD.</summary>
		string Handle { get; }

		/// <summary>Gets the object name.</summary>
		string ObjectName { get; }

		/// <summary>Gets the object ID.</summary>
		long ObjectID { get; }

		/// <summary>Gets a reference to Application object that represents the current instance of the AutoCAD application.</summary>
		object Application { get; }

		/// <summary>Gets a reference to the current drawing file. </summary>
		AcadDatabase Database { get; }

		/// <summary>Gets whether or not the extension dictionary exists.</summary>
		bool HasExtensionDictionary { get; }

		/// <summary>Gets the owner ID.</summary>
		long OwnerID { get; }

		/// <summary>Gets a reference to the associated document.</summary>
		object Document { get; }

		/// <summary>Gets or sets the color of the object, display settings, or both.</summary>
		AcadAcCmColor TrueColor { get; set; }

		/// <summary>Gets or sets the layer of the object.</summary>
		string Layer { get; set; }

		/// <summary>Gets or sets the linetype of the object.</summary>
		string Linetype { get; set; }

		/// <summary>Gets or sets the linetype scale of the object.</summary>
		double LinetypeScale { get; set; }

		/// <summary>Gets or sets whether or not the object is visible.</summary>
		bool Visible { get; set; }

		/// <summary>Gets or sets the plot style name of the object.</summary>
		string PlotStyleName { get; set; }

		/// <summary>Gets or sets the lineweight of the object.</summary>
		ACAD_LWEIGHT Lineweight { get; set; }

		/// <summary>Gets or sets the transparency of the object.</summary>
		string EntityTransparency { get; set; }

		/// <summary>Gets a collection of Hyperlink objects associated with a group of other objects.</summary>
		AcadHyperlinks Hyperlinks { get; }

		/// <summary>Gets or sets the material of the object.</summary>
		string Material { get; set; }

		/// <summary>Gets the entity name.</summary>
		string EntityName { get; }

		/// <summary>Gets the entity type.</summary>
		int EntityType { get; }

		/// <summary>Gets or sets the color of the object.</summary>
		ACAD_COLOR color { get; set; }

		/// <summary>Gets or sets the starting point of the specified Ray object.</summary>
		object BasePoint { get; set; }

		/// <summary>Gets or sets the second point of the specified Ray object.</summary>
		object SecondPoint { get; set; }

		/// <summary>Gets or sets the direction vector from the base point of the specified Ray object.</summary>
		object DirectionVector { get; set; }

		/// <summary>
		/// Reads the extended data stored under the given registered application name into two
		/// parallel arrays of type codes and values.
		/// </summary>
		[DispId(1026)]
		void GetXData(string AppName, out object XDataType, out object XDataValue);

		/// <summary>
		/// Type codes and values must be parallel arrays of the same length.
		/// </summary>
		[DispId(1027)]
		void SetXData(object XDataType, object XDataValue);

		/// <summary>
		/// Removes the ray from its drawing.
		/// </summary>
		[DispId(1028)]
		void Delete();

		/// <summary>
		/// Returns the extension dictionary for the ray.
		/// </summary>
		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		/// <summary>
		/// Hidden from browsers by the TypeLibFunc flag, and kept at dispatch ID 1141 so late-bound
		/// calls still resolve.
		/// </summary>
		[TypeLibFunc((short)64), DispId(1141)]
		void Erase();

		/// <summary>
		/// Returns the new copies as a boxed array of objects.
		/// </summary>
		[DispId(1285)]
		object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);

		/// <summary>
		/// Returns the new copies as a boxed array of objects.
		/// </summary>
		[DispId(1286)]
		object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);

		[DispId(1287)]
		void Highlight(bool HighlightFlag);

		/// <summary>
		/// Returns the copy as an object, which the caller casts to the matching entity interface.
		/// </summary>
		[DispId(1288)]
		object Copy();

		[DispId(1289)]
		void Move(object FromPoint, object ToPoint);

		[DispId(1290)]
		void Rotate(object BasePoint, double RotationAngle);

		[DispId(1291)]
		void Rotate3D(object Point1, object Point2, double RotationAngle);

		/// <summary>
		/// Returns the mirrored copy and leaves the ray itself unchanged.
		/// </summary>
		[DispId(1292)]
		object Mirror(object Point1, object Point2);

		[DispId(1293)]
		object Mirror3D(object Point1, object Point2, object point3);

		[DispId(1294)]
		void ScaleEntity(object BasePoint, double ScaleFactor);

		/// <summary>
		/// The matrix is passed as a boxed four by four array of doubles.
		/// </summary>
		[DispId(1295)]
		void TransformBy(object TransformationMatrix);

		[DispId(1296)]
		void Update();

		/// <summary>
		/// Both corners come back as boxed point arrays.
		/// </summary>
		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		/// <summary>
		/// Returns the intersection points as a boxed array of coordinates, and the option decides
		/// which of the two objects are extended.
		/// </summary>
		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
	}
}
