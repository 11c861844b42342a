/*
 * Declares the COM interface for a revolved surface entity, layered on the surface, entity and
 * object interfaces it lists. Every call is forwarded to the COM object, and the interface holds
 * no state of its own. Because it is ComImport, member order fixes slot positions, so the
 * inherited members are repeated first in their base order, then the surface members, then the
 * revolution members, and any change to that order misroutes calls. Members that carry a DispId
 * can also be reached by that id through late binding.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define a RevolvedSurface object.</summary>
	[ComImport, TypeLibType((short)4160), Guid("4CFA1519-2BDA-414D-BDEA-CD0653BE5F5B")]
	public interface IAcadRevolvedSurface : IAcadSurface, IAcadEntity, IAcadObject
	{
		/// <summary>
		/// Handle opens the repeated object members; it must stay first so that the later slots
		/// line up with the base layout.
		/// </summary>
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
		/// SurfaceType has only a getter, so the surface kind can be read but not assigned through
		/// this interface.
		/// </summary>
		string SurfaceType { get; }

		int UIsolineDensity { get; set; }

		int VIsolineDensity { get; set; }

		AcWireframeType WireframeType { get; set; }

		/// <summary>
		/// MaintainAssociativity is an int rather than an enum, so its accepted values are set by
		/// the COM side.
		/// </summary>
		int MaintainAssociativity { get; set; }

		bool ShowAssociativity { get; set; }

		/// <summary>
		/// EdgeExtensionDistances and SurfTrimAssociativity are typed object and therefore travel
		/// as VARIANTs whose contents the caller must build.
		/// </summary>
		object EdgeExtensionDistances { get; set; }

		object SurfTrimAssociativity { get; set; }

		/// <summary>
		/// RevolutionAngle is a plain double.
		/// </summary>
		double RevolutionAngle { get; set; }

		/// <summary>
		/// AxisPosition can be set, but AxisDirection below is read-only, so the axis direction
		/// cannot be changed through this interface.
		/// </summary>
		object AxisPosition { get; set; }

		object AxisDirection { get; }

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

		/// <summary>
		/// MinPoint and MaxPoint are returned as VARIANT out parameters.
		/// </summary>
		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
	}
}
