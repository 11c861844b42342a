/*
 * Declares the COM contract .NET code uses to reach a paper-space block held by a host drawing
 * server. It fixes each member's vtable position, dispatch id and marshaled signature. The object
 * can be read as a collection of entities, by index or by enumeration. Its many Add methods return
 * typed wrappers for what the server creates. No state lives on the .NET side: each property read
 * and method call crosses to the server through the runtime's COM interop. Arguments typed object
 * travel as VARIANTs, so the server checks their shape at run time, not the compiler.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Collections;

	/// <summary>
	/// ComImport and the Guid tie this interface to a COM object that exposes that interface id.
	/// The TypeLibType value sets the Dual and Dispatchable flags, so callers can bind through the
	/// vtable or through IDispatch. DefaultMember names Item as the member that late-bound callers
	/// reach by default.
	/// </summary>
	[ComImport]
	[Guid("BB92334B-CEBE-4C67-8E06-E4181B95F7B8")]
	[TypeLibType((short)4160)]
	[DefaultMember("Item")]
	public interface IAcadPaperSpace : IAcadBlock, IAcadObject, IEnumerable
	{
		/// <summary>
		/// Base-interface members are declared again because a ComImport interface takes no vtable
		/// slots from the interfaces it extends. Slots follow declaration order, so inserting,
		/// removing or reordering any member shifts every later slot for early-bound calls.
		/// </summary>
		string Handle { get; }
		string ObjectName { get; }
		long ObjectID { get; }
		object Application { get; }
		AcadDatabase Database { get; }
		bool HasExtensionDictionary { get; }
		long OwnerID { get; }
		object Document { get; }
		int Count { get; }
		string Name { get; set; }
		object Origin { get; set; }
		bool IsLayout { get; }
		AcadLayout Layout { get; }
		bool IsXRef { get; }
		AcadDatabase XRefDatabase { get; }
		string Path { get; set; }
		string Comments { get; set; }
		AcInsertUnits Units { get; set; }
		bool Explodable { get; set; }
		AcBlockScaling BlockScaling { get; set; }
		bool IsDynamicBlock { get; }

		/// <summary>
		/// Both results come back through out parameters typed object, so their element types are
		/// known only at run time and callers must cast them.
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
		/// The FHidden flag only keeps Erase out of type-library browsers; it stays callable like
		/// any other member.
		/// </summary>
		[DispId(1141)]
		[TypeLibFunc((short)64)]
		void Erase();

		/// <summary>
		/// DispId 0 is DISPID_VALUE, the default member, so late-bound indexing lands on Item.
		/// Index travels as a VARIANT, so the server decides which kinds of key it accepts.
		/// </summary>
		[DispId(0)]
		AcadEntity Item(object Index);

		/// <summary>
		/// DispId -4 is DISPID_NEWENUM. Together with the IEnumerable base it lets foreach walk the
		/// entities, with the interop marshaler wrapping the enumerator the server returns. The
		/// Restricted and Hidden flags keep it out of browsers, not out of reach.
		/// </summary>
		[DispId(-4)]
		[TypeLibFunc((short)65)]
		IEnumerator GetEnumerator();

		/// <summary>
		/// Point, list and matrix arguments of the Add methods below are typed object and marshal
		/// as VARIANTs. A wrong shape or element type therefore surfaces at run time as a
		/// COMException from the failed call, not as a compile error.
		/// </summary>
		[DispId(1539)]
		object AddCustomObject(string ClassName);

		[DispId(1540)]
		Acad3DFace Add3DFace(object Point1, object Point2, object point3, object Point4);

		[DispId(1541)]
		AcadPolygonMesh Add3DMesh(int M, int N, object PointsMatrix);

		[DispId(1542)]
		Acad3DPolyline Add3DPoly(object PointsArray);

		[DispId(1543)]
		AcadArc AddArc(object Center, double Radius, double StartAngle, double EndAngle);

		[DispId(1544)]
		AcadAttribute AddAttribute(double Height, AcAttributeMode Mode, string Prompt, object InsertionPoint, string Tag, string Value);

		[DispId(1545)]
		Acad3DSolid AddBox(object Origin, double Length, double Width, double Height);

		[DispId(1546)]
		AcadCircle AddCircle(object Center, double Radius);

		[DispId(1547)]
		Acad3DSolid AddCone(object Center, double BaseRadius, double Height);

		[DispId(1548)]
		Acad3DSolid AddCylinder(object Center, double Radius, double Height);

		[DispId(1549)]
		AcadDimAligned AddDimAligned(object ExtLine1Point, object ExtLine2Point, object TextPosition);

		[DispId(1550)]
		AcadDimAngular AddDimAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint);

		[DispId(1551)]
		AcadDimDiametric AddDimDiametric(object ChordPoint, object FarChordPoint, double LeaderLength);

		[DispId(1552)]
		AcadDimRotated AddDimRotated(object ExtLine1Point, object ExtLine2Point, object DimLineLocation, double RotationAngle);

		[DispId(1553)]
		AcadDimOrdinate AddDimOrdinate(object DefinitionPoint, object LeaderEndPoint, int UseXAxis);

		[DispId(1554)]
		AcadDimRadial AddDimRadial(object Center, object ChordPoint, double LeaderLength);

		[DispId(1555)]
		AcadEllipse AddEllipse(object Center, object MajorAxis, double RadiusRatio);

		[DispId(1556)]
		Acad3DSolid AddEllipticalCone(object Center, double MajorRadius, double MinorRadius, double Height);

		[DispId(1557)]
		Acad3DSolid AddEllipticalCylinder(object Center, double MajorRadius, double MinorRadius, double Height);

		[DispId(1558)]
		Acad3DSolid AddExtrudedSolid(AcadRegion Profile, double Height, double TaperAngle);

		[DispId(1559)]
		Acad3DSolid AddExtrudedSolidAlongPath(AcadRegion Profile, object Path);

		[DispId(1560)]
		AcadLeader AddLeader(object PointsArray, AcadEntity Annotation, AcLeaderType Type);

		[DispId(1561)]
		AcadMText AddMText(object InsertionPoint, double Width, string Text);

		[DispId(1562)]
		AcadPoint AddPoint(object Point);

		[DispId(1563)]
		AcadLWPolyline AddLightWeightPolyline(object VerticesList);

		[DispId(1564)]
		AcadPolyline AddPolyline(object VerticesList);

		[DispId(1565)]
		AcadRay AddRay(object Point1, object Point2);

		/// <summary>
		/// Returns object rather than a typed wrapper, so callers must inspect or cast the VARIANT
		/// that comes back.
		/// </summary>
		[DispId(1566)]
		object AddRegion(object ObjectList);

		[DispId(1567)]
		Acad3DSolid AddRevolvedSolid(AcadRegion Profile, object AxisPoint, object AxisDir, double Angle);

		[DispId(1568)]
		AcadShape AddShape(string Name, object InsertionPoint, double ScaleFactor, double RotationAngle);

		[DispId(1569)]
		AcadSolid AddSolid(object Point1, object Point2, object point3, object Point4);

		[DispId(1570)]
		Acad3DSolid AddSphere(object Center, double Radius);

		[DispId(1571)]
		AcadSpline AddSpline(object PointsArray, object StartTangent, object EndTangent);

		[DispId(1572)]
		AcadText AddText(string TextString, object InsertionPoint, double Height);

		[DispId(1573)]
		AcadTolerance AddTolerance(string Text, object InsertionPoint, object Direction);

		[DispId(1574)]
		Acad3DSolid AddTorus(object Center, double TorusRadius, double TubeRadius);

		[DispId(1575)]
		AcadTrace AddTrace(object PointsArray);

		[DispId(1576)]
		Acad3DSolid AddWedge(object Center, double Length, double Width, double Height);

		[DispId(1577)]
		AcadXline AddXline(object Point1, object Point2);

		[DispId(1578)]
		AcadBlockReference InsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, object Password);

		[DispId(1579)]
		AcadHatch AddHatch(int PatternType, string PatternName, bool Associativity, object HatchObjectType);

		[DispId(1580)]
		AcadRasterImage AddRaster(string imageFileName, object InsertionPoint, double ScaleFactor, double RotationAngle);

		[DispId(1581)]
		AcadLine AddLine(object StartPoint, object EndPoint);

		[DispId(1585)]
		AcadMInsertBlock AddMInsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, int NumRows, int NumColumns, int RowSpacing, int ColumnSpacing, object Password);

		[DispId(1586)]
		AcadPolyfaceMesh AddPolyfaceMesh(object VertexList, object FaceList);

		[DispId(1587)]
		AcadMLine AddMLine(object VertexList);

		[DispId(1588)]
		AcadDim3PointAngular AddDim3PointAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint);

		[DispId(1590)]
		AcadExternalReference AttachExternalReference(string PathName, string Name, object InsertionPoint, double Xscale, double Yscale, double Zscale, double Rotation, bool bOverlay, object Password);

		[DispId(1591)]
		void Unload();

		[DispId(1592)]
		void Reload();

		[DispId(1593)]
		void Bind(bool bPrefixName);

		[DispId(1594)]
		void Detach();

		[DispId(1595)]
		AcadTable AddTable(object InsertionPoint, int NumRows, int NumColumns, double RowHeight, double ColWidth);

		[DispId(1602)]
		AcadDimArcLength AddDimArc(object ArcCenter, object FirstEndPoint, object SecondEndPoint, object ArcPoint);

		[DispId(1603)]
		AcadDimRadialLarge AddDimRadialLarge(object Center, object ChordPoint, object OverrideCenter, object JogPoint, double JogAngle);

		[DispId(1604)]
		IAcadSection AddSection(object FromPoint, object ToPoint, object planeVector);

		/// <summary>
		/// Besides the returned entity, a leader line index comes back through the out int.
		/// </summary>
		[DispId(1605)]
		AcadMLeader AddMLeader(object PointsArray, out int leaderLineIndex);
	
		/// <summary>
		/// The dispatch id stands apart from the neighbouring range. Late-bound calls find members
		/// by these ids, so each must match the server's id exactly, while early-bound calls depend
		/// on this member's position as the last slot.
		/// </summary>
		[DispId(1)]
		AcadPViewport AddPViewport(object Center, double Width, double Height);
    }
}
