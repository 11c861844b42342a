/*
 * Declares a COM interface for a block that holds drawing entities. Through it a client reads and
 * sets block properties, looks up and enumerates the entities already in the block, and creates
 * new ones. Every call goes to the COM server, not to .NET code. Each Add method builds an entity
 * on the server and returns a wrapper for it. The members shared with IAcadObject and IAcadBlock
 * are declared again first, because a ComImport interface takes its slot layout only from its own
 * declaration, so their order must not change.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;


namespace Mirilix.Interop.acad {
	/// <summary>
	/// The Guid is the interface ID the runtime asks for in QueryInterface. TypeLibType 4160
	/// combines the dual and dispatchable flags, so calls can bind through the vtable or through
	/// IDispatch using the DispId values below.
	/// </summary>
	[Guid("34BD05D6-AC90-4409-8D22-D7B3C820E32B")]
	[TypeLibType(4160)]
	[DefaultMember("Item")]
	[ComImport]
	public interface IAcadModelSpace : IAcadBlock, IAcadObject, IEnumerable
	{
		/// <summary>
		/// The members up to Erase repeat IAcadObject in the same order. Removing or reordering any
		/// of them would shift every later slot and send calls to the wrong server method.
		/// </summary>
		string Handle { get; }

		string ObjectName { get; }

		long ObjectID { get; }

		object Application { get; }

		AcadDatabase Database { get; }

		bool HasExtensionDictionary { get; }

		long OwnerID { get; }

		object Document { get; }

		/// <summary>
		/// Count begins the block-level members, which sit after the object members and before the
		/// Add methods; their order is also part of the slot layout.
		/// </summary>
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
		/// DispId values must match the server's type library, since late-bound calls are
		/// dispatched by these numbers. GetXData hands back both results through out parameters
		/// typed object, which marshal as VARIANTs.
		/// </summary>
		[DispId(1026)]
		void GetXData([In][MarshalAs(UnmanagedType.BStr)] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

		[DispId(1027)]
		void SetXData([In] object XDataType, [In] object XDataValue);

		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		/// <summary>
		/// TypeLibFunc 64 is the hidden flag, which only keeps Erase out of object browsers; the
		/// method stays callable.
		/// </summary>
		[TypeLibFunc(64)]
		[DispId(1141)]
		void Erase();

		/// <summary>
		/// DispId 0 makes Item the default value member, matching DefaultMember on the interface.
		/// Index is an object marshaled as a VARIANT, so the server decides which kinds of index it
		/// accepts.
		/// </summary>
		[DispId(0)]
		AcadEntity Item([In] object Index);

		/// <summary>
		/// DispId -4 is the standard new-enum ID, which lets the runtime wrap the server's
		/// enumerator as the IEnumerator that foreach uses. Flag 65 marks it hidden and restricted.
		/// </summary>
		[TypeLibFunc(65)]
		[DispId(-4)]
		IEnumerator GetEnumerator();

		/// <summary>
		/// From here on, each Add method asks the server to create one entity inside this block and
		/// returns its wrapper. Point and list parameters typed object travel as VARIANTs with no
		/// checking on the .NET side.
		/// </summary>
		[DispId(1539)]
		object AddCustomObject([In][MarshalAs(UnmanagedType.BStr)] string ClassName);

		[DispId(1540)]
		Acad3DFace Add3DFace([In] object Point1, [In] object Point2, [In] object point3, [In] object Point4);

		[DispId(1541)]
		AcadPolygonMesh Add3DMesh([In] int M, [In] int N, [In] object PointsMatrix);

		[DispId(1542)]
		Acad3DPolyline Add3DPoly([In] object PointsArray);

		[DispId(1543)]
		AcadArc AddArc([In] object Center, [In] double Radius, [In] double StartAngle, [In] double EndAngle);

		[DispId(1544)]
		AcadAttribute AddAttribute([In] double Height, [In] AcAttributeMode Mode, [In][MarshalAs(UnmanagedType.BStr)] string Prompt, [In] object InsertionPoint, [In][MarshalAs(UnmanagedType.BStr)] string Tag, [In][MarshalAs(UnmanagedType.BStr)] string Value);

		[DispId(1545)]
		Acad3DSolid AddBox([In] object Origin, [In] double Length, [In] double Width, [In] double Height);

		[DispId(1546)]
		AcadCircle AddCircle([In] object Center, [In] double Radius);

		[DispId(1547)]
		Acad3DSolid AddCone([In] object Center, [In] double BaseRadius, [In] double Height);

		[DispId(1548)]
		Acad3DSolid AddCylinder([In] object Center, [In] double Radius, [In] double Height);

		[DispId(1549)]
		AcadDimAligned AddDimAligned([In] object ExtLine1Point, [In] object ExtLine2Point, [In] object TextPosition);

		[DispId(1550)]
		AcadDimAngular AddDimAngular([In] object AngleVertex, [In] object FirstEndPoint, [In] object SecondEndPoint, [In] object TextPoint);

		[DispId(1551)]
		AcadDimDiametric AddDimDiametric([In] object ChordPoint, [In] object FarChordPoint, [In] double LeaderLength);

		[DispId(1552)]
		AcadDimRotated AddDimRotated([In] object ExtLine1Point, [In] object ExtLine2Point, [In] object DimLineLocation, [In] double RotationAngle);

		[DispId(1553)]
		AcadDimOrdinate AddDimOrdinate([In] object DefinitionPoint, [In] object LeaderEndPoint, [In] int UseXAxis);

		[DispId(1554)]
		AcadDimRadial AddDimRadial([In] object Center, [In] object ChordPoint, [In] double LeaderLength);

		[DispId(1555)]
		AcadEllipse AddEllipse([In] object Center, [In] object MajorAxis, [In] double RadiusRatio);

		[DispId(1556)]
		Acad3DSolid AddEllipticalCone([In] object Center, [In] double MajorRadius, [In] double MinorRadius, [In] double Height);

		[DispId(1557)]
		Acad3DSolid AddEllipticalCylinder([In] object Center, [In] double MajorRadius, [In] double MinorRadius, [In] double Height);

		[DispId(1558)]
		Acad3DSolid AddExtrudedSolid([In] AcadRegion Profile, [In] double Height, [In] double TaperAngle);

		[DispId(1559)]
		Acad3DSolid AddExtrudedSolidAlongPath([In] AcadRegion Profile, [In] object Path);

		[DispId(1560)]
		AcadLeader AddLeader([In] object PointsArray, [In] AcadEntity Annotation, [In] AcLeaderType Type);

		[DispId(1561)]
		AcadMText AddMText([In] object InsertionPoint, [In] double Width, [In][MarshalAs(UnmanagedType.BStr)] string Text);

		[DispId(1562)]
		AcadPoint AddPoint([In] object Point);

		[DispId(1563)]
		AcadLWPolyline AddLightWeightPolyline([In] object VerticesList);

		[DispId(1564)]
		AcadPolyline AddPolyline([In] object VerticesList);

		[DispId(1565)]
		AcadRay AddRay([In] object Point1, [In] object Point2);

		/// <summary>
		/// ObjectList is marshaled explicitly as a VARIANT. The result comes back as a plain object
		/// rather than a typed wrapper, so callers must cast or inspect it.
		/// </summary>
		[DispId(1566)]
		object AddRegion([In][MarshalAs(UnmanagedType.Struct)] object ObjectList);

		[DispId(1567)]
		Acad3DSolid AddRevolvedSolid([In] AcadRegion Profile, [In] object AxisPoint, [In] object AxisDir, [In] double Angle);

		[DispId(1568)]
		AcadShape AddShape([In][MarshalAs(UnmanagedType.BStr)] string Name, [In] object InsertionPoint, [In] double ScaleFactor, [In] double RotationAngle);

		[DispId(1569)]
		AcadSolid AddSolid([In] object Point1, [In] object Point2, [In] object point3, [In] object Point4);

		[DispId(1570)]
		Acad3DSolid AddSphere([In] object Center, [In] double Radius);

		[DispId(1571)]
		AcadSpline AddSpline([In] object PointsArray, [In] object StartTangent, [In] object EndTangent);

		[DispId(1572)]
		AcadText AddText([In][MarshalAs(UnmanagedType.BStr)] string TextString, [In] object InsertionPoint, [In] double Height);

		[DispId(1573)]
		AcadTolerance AddTolerance([In][MarshalAs(UnmanagedType.BStr)] string Text, [In] object InsertionPoint, [In] object Direction);

		[DispId(1574)]
		Acad3DSolid AddTorus([In] object Center, [In] double TorusRadius, [In] double TubeRadius);

		[DispId(1575)]
		AcadTrace AddTrace([In] object PointsArray);

		[DispId(1576)]
		Acad3DSolid AddWedge([In] object Center, [In] double Length, [In] double Width, [In] double Height);

		[DispId(1577)]
		AcadXline AddXline([In] object Point1, [In] object Point2);

		[DispId(1578)]
		AcadBlockReference InsertBlock([In] object InsertionPoint, [In][MarshalAs(UnmanagedType.BStr)] string Name, [In] double Xscale, [In] double Yscale, [In] double Zscale, [In] double Rotation, [In] object Password);

		[DispId(1579)]
		AcadHatch AddHatch([In] int PatternType, [In][MarshalAs(UnmanagedType.BStr)] string PatternName, [In] bool Associativity, [In] object HatchObjectType);

		[DispId(1580)]
		AcadRasterImage AddRaster([In][MarshalAs(UnmanagedType.BStr)] string imageFileName, [In] object InsertionPoint, [In] double ScaleFactor, [In] double RotationAngle);

		[DispId(1581)]
		AcadLine AddLine([In] object StartPoint, [In] object EndPoint);

		[DispId(1585)]
		AcadMInsertBlock AddMInsertBlock([In] object InsertionPoint, [In][MarshalAs(UnmanagedType.BStr)] string Name, [In] double Xscale, [In] double Yscale, [In] double Zscale, [In] double Rotation, [In] int NumRows, [In] int NumColumns, [In] int RowSpacing, [In] int ColumnSpacing, [In] object Password);

		[DispId(1586)]
		AcadPolyfaceMesh AddPolyfaceMesh([In] object VertexList, [In] object FaceList);

		[DispId(1587)]
		AcadMLine AddMLine([In] object VertexList);

		[DispId(1588)]
		AcadDim3PointAngular AddDim3PointAngular([In] object AngleVertex, [In] object FirstEndPoint, [In] object SecondEndPoint, [In] object TextPoint);

		/// <summary>
		/// bOverlay is a .NET bool, which default COM interop marshaling sends as a VARIANT_BOOL.
		/// </summary>
		[DispId(1590)]
		AcadExternalReference AttachExternalReference([In][MarshalAs(UnmanagedType.BStr)] string PathName, [In][MarshalAs(UnmanagedType.BStr)] string Name, [In] object InsertionPoint, [In] double Xscale, [In] double Yscale, [In] double Zscale, [In] double Rotation, [In] bool bOverlay, [In] object Password);

		[DispId(1591)]
		void Unload();

		[DispId(1592)]
		void Reload();

		[DispId(1593)]
		void Bind([In] bool bPrefixName);

		[DispId(1594)]
		void Detach();

		[DispId(1595)]
		AcadTable AddTable([In] object InsertionPoint, [In] int NumRows, [In] int NumColumns, [In] double RowHeight, [In] double ColWidth);

		/// <summary>
		/// The DispIds skip from 1595 to 1602 here. The numbers are fixed by the server and must
		/// not be made consecutive.
		/// </summary>
		[DispId(1602)]
		AcadDimArcLength AddDimArc([In] object ArcCenter, [In] object FirstEndPoint, [In] object SecondEndPoint, [In] object ArcPoint);

		[DispId(1603)]
		AcadDimRadialLarge AddDimRadialLarge([In] object Center, [In] object ChordPoint, [In] object OverrideCenter, [In] object JogPoint, [In] double JogAngle);

		/// <summary>
		/// AddSection returns the IAcadSection interface itself rather than a class wrapper.
		/// </summary>
		[DispId(1604)]
		IAcadSection AddSection([In] object FromPoint, [In] object ToPoint, [In] object planeVector);

		/// <summary>
		/// AddMLeader returns the new leader and also writes an index through leaderLineIndex, so
		/// callers need an out variable even if they ignore the index.
		/// </summary>
		[DispId(1605)]
		AcadMLeader AddMLeader([In] object PointsArray, [Out] out int leaderLineIndex);
	}
}
