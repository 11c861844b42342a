/*
 * Declares the COM interface through which a raster image entity in a drawing is read and changed;
 * each member call goes straight to the COM object behind it, so nothing here runs managed code.
 * Because the interface is ComImport, declaration order fixes each member's slot, so reordering or
 * inserting members would shift every later slot and make calls reach the wrong member. The object
 * and entity members are declared again before the image members because interop does not lay out
 * base-interface members inside a derived COM interface.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define a RasterImage object.</summary>
	[ComImport, Guid("02F7BB04-BE9B-49BC-BD9E-ABBD208F40ED"), TypeLibType((short)4160)]
	public interface IAcadRasterImage : IAcadEntity, IAcadObject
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

		int Brightness { get; set; }

		int Contrast { get; set; }

		int Fade { get; set; }

		/// <summary>
		/// Origin is typed object, so it is marshalled as a VARIANT and the COM side decides which
		/// point forms it accepts.
		/// </summary>
		object Origin { get; set; }

		double Rotation { get; set; }

		double ImageWidth { get; set; }

		double ImageHeight { get; set; }

		string Name { get; set; }

		string ImageFile { get; set; }

		bool ImageVisibility { get; set; }

		bool ClippingEnabled { get; set; }

		bool transparency { get; set; }

		double Height { get; }

		double Width { get; }

		bool ShowRotation { get; set; }

		double ScaleFactor { get; set; }

		/// <summary>
		/// XDataType and XDataValue come back as VARIANT out parameters, and SetXData takes the
		/// same pair.
		/// </summary>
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

		/// <summary>
		/// Both corners are returned through out parameters rather than a return value.
		/// </summary>
		[DispId(1297)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);

		[DispId(1298)]
		object IntersectWith(object IntersectObject, AcExtendOption option);

		/// <summary>
		/// ClipBoundary has its own DispId and comes last, after the inherited entity members, so
		/// its slot follows all of theirs.
		/// </summary>
		[DispId(13)]
		void ClipBoundary(object boundry);
	}
}
