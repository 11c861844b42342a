/*
 * Declares IAcadBlock2, a COM-imported interface through which .NET code reads and sets the
 * properties of a block, reaches the entities it holds through Item or foreach, and adds new
 * entities to it with the Add and Insert methods. No .NET logic runs here: the runtime's interop
 * layer forwards every call to the COM server object and turns failed HRESULTs into exceptions.
 * Each member inherited from IAcadBlock and IAcadObject is declared again with new, so this single
 * list gives the complete slot order the runtime calls through. Points, arrays and other loosely
 * typed values are declared as object and cross the boundary as VARIANTs.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Reflection;
    
    
    /// <summary>
    /// DefaultMember names Item for late-bound and reflection callers, but C# makes no indexer from
    /// a method, so C# code calls Item(index) by name. The attributes below tie the interface to
    /// its COM GUID and mark it ComImport, so the runtime never supplies an implementation and only
    /// forwards calls. No InterfaceType attribute is given, so it is treated as dual, and calls go
    /// through vtable slots placed after the three IUnknown and four IDispatch entries.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    [System.Runtime.InteropServices.GuidAttribute("3CD13397-6102-4990-8BE9-6BF9330F3528")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IAcadBlock2 : IAcadBlock, IAcadObject, IEnumerable {
        
        /// <summary>
        /// This is the first of the redeclared inherited members. A COM-imported interface lays out
        /// only the members it declares itself, so inherited ones must be repeated here in the
        /// server's order. Moving, adding or removing any member shifts every later slot, and calls
        /// then reach the wrong server method with no compile-time error.
        /// </summary>
        new string Handle {
            get;
        }
        
        new string ObjectName {
            get;
        }
        
        /// <summary>
        /// ObjectID and OwnerID are typed long (64-bit), while ObjectID32 and OwnerID32 further
        /// down are separate slots typed int. Code that stores these values has to keep to
        /// whichever width it read.
        /// </summary>
        new long ObjectID {
            get;
        }
        
        /// <summary>
        /// Application and Document are typed object, so the caller gets an untyped wrapper and
        /// must cast it or use dynamic before calling members on it.
        /// </summary>
        new object Application {
            get;
        }
        
        new AcadDatabase Database {
            get;
        }
        
        new bool HasExtensionDictionary {
            get;
        }
        
        new long OwnerID {
            get;
        }
        
        new object Document {
            get;
        }
        
        new int ObjectID32 {
            get;
        }
        
        new int OwnerID32 {
            get;
        }
        
        int Count {
            get;
        }
        
        /// <summary>
        /// Each read-write property takes two consecutive slots, the getter and then the setter.
        /// Adding or dropping a set accessor therefore shifts the layout just as adding a member
        /// would.
        /// </summary>
        new string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Origin is an object in both directions. Whatever is assigned is marshalled as a VARIANT
        /// without any .NET type check, so a wrongly shaped value is rejected only by the server,
        /// as a COMException.
        /// </summary>
        new object Origin {
            get;
            set;
        }
        
        new bool IsLayout {
            get;
        }
        
        new AcadLayout Layout {
            get;
        }
        
        new bool IsXRef {
            get;
        }
        
        new AcadDatabase XRefDatabase {
            get;
        }
        
        new string Path {
            get;
            set;
        }
        
        new string Comments {
            get;
            set;
        }
        
        /// <summary>
        /// Enum-typed properties cross the boundary as their integral value, so AcInsertUnits and
        /// AcBlockScaling must keep the server's numbering.
        /// </summary>
        new AcInsertUnits Units {
            get;
            set;
        }
        
        new bool Explodable {
            get;
            set;
        }
        
        new AcBlockScaling BlockScaling {
            get;
            set;
        }
        
        new bool IsDynamicBlock {
            get;
        }
        
        /// <summary>
        /// Results come back through two out parameters, not a return value. Both are object and
        /// hold whatever VARIANTs the server writes, so the caller inspects or casts them after the
        /// call. SetXData takes a pair of values of the same kind.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1026)]
        new void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [System.Runtime.InteropServices.DispIdAttribute(1027)]
        new void SetXData(object XDataType, object XDataValue);
        
        [System.Runtime.InteropServices.DispIdAttribute(1028)]
        new void Delete();
        
        [System.Runtime.InteropServices.DispIdAttribute(1033)]
        new AcadDictionary GetExtensionDictionary();
        
        /// <summary>
        /// TypeLibFunc value 64 is TypeLibFuncFlags.FHidden. It hides Erase in type-library
        /// browsers but does not stop calls through this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1141)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        new void Erase();
        
        /// <summary>
        /// DispId 0 is the COM default-value member, which matches the DefaultMember attribute.
        /// Index is object, so any key the server accepts can be passed as a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        AcadEntity Item(object Index);
        
        /// <summary>
        /// DispId -4 is the standard new-enumerator ID. The runtime wraps the COM enumerator
        /// returned here as an IEnumerator, and foreach over the block uses that. The flag value 65
        /// adds FRestricted to FHidden.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(65)]
        new IEnumerator GetEnumerator();
        
        /// <summary>
        /// AddCustomObject returns object, not a typed wrapper, so the caller must cast the result
        /// to the interface it expects.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1539)]
        object AddCustomObject(string ClassName);
        
        /// <summary>
        /// From here the creation methods carry DispIds from 1539 upward, with gaps at 1582–1584,
        /// 1589 and 1596–1601. DispIds only identify methods for IDispatch calls. The vtable slot
        /// comes from the declaration position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1540)]
        Acad3DFace Add3DFace(object Point1, object Point2, object point3, object Point4);
        
        /// <summary>
        /// The int values M and N are passed beside PointsMatrix, which is an untyped VARIANT.
        /// Nothing on the .NET side checks PointsMatrix against M and N, so any mismatch surfaces
        /// only as an error from the server.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1541)]
        AcadPolygonMesh Add3DMesh(int M, int N, object PointsMatrix);
        
        [System.Runtime.InteropServices.DispIdAttribute(1542)]
        Acad3DPolyline Add3DPoly(object PointsArray);
        
        /// <summary>
        /// Only Center is a VARIANT point. Radius and both angles are plain doubles passed by
        /// value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1543)]
        AcadArc AddArc(object Center, double Radius, double StartAngle, double EndAngle);
        
        /// <summary>
        /// The order is Height, Mode, Prompt, InsertionPoint, Tag, Value. Prompt, Tag and Value are
        /// all strings, so swapping them still compiles, and named arguments guard against that.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1544)]
        AcadAttribute AddAttribute(double Height, AcAttributeMode Mode, string Prompt, object InsertionPoint, string Tag, string Value);
        
        [System.Runtime.InteropServices.DispIdAttribute(1545)]
        Acad3DSolid AddBox(object Origin, double Length, double Width, double Height);
        
        [System.Runtime.InteropServices.DispIdAttribute(1546)]
        AcadCircle AddCircle(object Center, double Radius);
        
        [System.Runtime.InteropServices.DispIdAttribute(1547)]
        Acad3DSolid AddCone(object Center, double BaseRadius, double Height);
        
        [System.Runtime.InteropServices.DispIdAttribute(1548)]
        Acad3DSolid AddCylinder(object Center, double Radius, double Height);
        
        [System.Runtime.InteropServices.DispIdAttribute(1549)]
        AcadDimAligned AddDimAligned(object ExtLine1Point, object ExtLine2Point, object TextPosition);
        
        [System.Runtime.InteropServices.DispIdAttribute(1550)]
        AcadDimAngular AddDimAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint);
        
        [System.Runtime.InteropServices.DispIdAttribute(1551)]
        AcadDimDiametric AddDimDiametric(object ChordPoint, object FarChordPoint, double LeaderLength);
        
        [System.Runtime.InteropServices.DispIdAttribute(1552)]
        AcadDimRotated AddDimRotated(object ExtLine1Point, object ExtLine2Point, object DimLineLocation, double RotationAngle);
        
        /// <summary>
        /// UseXAxis is declared int, not bool, so a numeric flag is passed and the interface puts
        /// no limit on its value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1553)]
        AcadDimOrdinate AddDimOrdinate(object DefinitionPoint, object LeaderEndPoint, int UseXAxis);
        
        [System.Runtime.InteropServices.DispIdAttribute(1554)]
        AcadDimRadial AddDimRadial(object Center, object ChordPoint, double LeaderLength);
        
        [System.Runtime.InteropServices.DispIdAttribute(1555)]
        AcadEllipse AddEllipse(object Center, object MajorAxis, double RadiusRatio);
        
        [System.Runtime.InteropServices.DispIdAttribute(1556)]
        Acad3DSolid AddEllipticalCone(object Center, double MajorRadius, double MinorRadius, double Height);
        
        [System.Runtime.InteropServices.DispIdAttribute(1557)]
        Acad3DSolid AddEllipticalCylinder(object Center, double MajorRadius, double MinorRadius, double Height);
        
        /// <summary>
        /// Profile is typed AcadRegion, so a region wrapper is required at compile time. Path in
        /// AddExtrudedSolidAlongPath below is plain object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1558)]
        Acad3DSolid AddExtrudedSolid(AcadRegion Profile, double Height, double TaperAngle);
        
        [System.Runtime.InteropServices.DispIdAttribute(1559)]
        Acad3DSolid AddExtrudedSolidAlongPath(AcadRegion Profile, object Path);
        
        [System.Runtime.InteropServices.DispIdAttribute(1560)]
        AcadLeader AddLeader(object PointsArray, AcadEntity Annotation, AcLeaderType Type);
        
        [System.Runtime.InteropServices.DispIdAttribute(1561)]
        AcadMText AddMText(object InsertionPoint, double Width, string Text);
        
        [System.Runtime.InteropServices.DispIdAttribute(1562)]
        AcadPoint AddPoint(object Point);
        
        [System.Runtime.InteropServices.DispIdAttribute(1563)]
        AcadLWPolyline AddLightWeightPolyline(object VerticesList);
        
        [System.Runtime.InteropServices.DispIdAttribute(1564)]
        AcadPolyline AddPolyline(object VerticesList);
        
        [System.Runtime.InteropServices.DispIdAttribute(1565)]
        AcadRay AddRay(object Point1, object Point2);
        
        /// <summary>
        /// AddRegion returns object rather than a typed entity, so the caller must inspect or cast
        /// the VARIANT result before using it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1566)]
        object AddRegion(object ObjectList);
        
        [System.Runtime.InteropServices.DispIdAttribute(1567)]
        Acad3DSolid AddRevolvedSolid(AcadRegion Profile, object AxisPoint, object AxisDir, double Angle);
        
        [System.Runtime.InteropServices.DispIdAttribute(1568)]
        AcadShape AddShape(string Name, object InsertionPoint, double ScaleFactor, double RotationAngle);
        
        [System.Runtime.InteropServices.DispIdAttribute(1569)]
        AcadSolid AddSolid(object Point1, object Point2, object point3, object Point4);
        
        [System.Runtime.InteropServices.DispIdAttribute(1570)]
        Acad3DSolid AddSphere(object Center, double Radius);
        
        [System.Runtime.InteropServices.DispIdAttribute(1571)]
        AcadSpline AddSpline(object PointsArray, object StartTangent, object EndTangent);
        
        [System.Runtime.InteropServices.DispIdAttribute(1572)]
        AcadText AddText(string TextString, object InsertionPoint, double Height);
        
        [System.Runtime.InteropServices.DispIdAttribute(1573)]
        AcadTolerance AddTolerance(string Text, object InsertionPoint, object Direction);
        
        [System.Runtime.InteropServices.DispIdAttribute(1574)]
        Acad3DSolid AddTorus(object Center, double TorusRadius, double TubeRadius);
        
        [System.Runtime.InteropServices.DispIdAttribute(1575)]
        AcadTrace AddTrace(object PointsArray);
        
        [System.Runtime.InteropServices.DispIdAttribute(1576)]
        Acad3DSolid AddWedge(object Center, double Length, double Width, double Height);
        
        [System.Runtime.InteropServices.DispIdAttribute(1577)]
        AcadXline AddXline(object Point1, object Point2);
        
        /// <summary>
        /// The three scale factors come in X, Y, Z order before Rotation. All four are doubles and
        /// a swap compiles silently. Password is object, so it travels as a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1578)]
        AcadBlockReference InsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, object Password);
        
        [System.Runtime.InteropServices.DispIdAttribute(1579)]
        AcadHatch AddHatch(int PatternType, string PatternName, bool Associativity, object HatchObjectType);
        
        [System.Runtime.InteropServices.DispIdAttribute(1580)]
        AcadRasterImage AddRaster(string imageFileName, object InsertionPoint, double ScaleFactor, double RotationAngle);
        
        [System.Runtime.InteropServices.DispIdAttribute(1581)]
        AcadLine AddLine(object StartPoint, object EndPoint);
        
        /// <summary>
        /// This method takes eleven positional parameters. NumRows, NumColumns, RowSpacing and
        /// ColumnSpacing are four adjacent ints that compile in any order, so named arguments keep
        /// them aligned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1585)]
        AcadMInsertBlock AddMInsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, int NumRows, int NumColumns, int RowSpacing, int ColumnSpacing, object Password);
        
        [System.Runtime.InteropServices.DispIdAttribute(1586)]
        AcadPolyfaceMesh AddPolyfaceMesh(object VertexList, object FaceList);
        
        [System.Runtime.InteropServices.DispIdAttribute(1587)]
        AcadMLine AddMLine(object VertexList);
        
        [System.Runtime.InteropServices.DispIdAttribute(1588)]
        AcadDim3PointAngular AddDim3PointAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint);
        
        [System.Runtime.InteropServices.DispIdAttribute(1590)]
        AcadExternalReference AttachExternalReference(string PathName, string Name, object InsertionPoint, double Xscale, double Yscale, double Zscale, double Rotation, bool bOverlay, object Password);
        
        /// <summary>
        /// Unload, Reload, Bind and Detach are inherited members placed among the creation methods.
        /// Their place in the list is part of the slot order and must stay as it is.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1591)]
        new void Unload();
        
        [System.Runtime.InteropServices.DispIdAttribute(1592)]
        new void Reload();
        
        [System.Runtime.InteropServices.DispIdAttribute(1593)]
        new void Bind(bool bPrefixName);
        
        [System.Runtime.InteropServices.DispIdAttribute(1594)]
        new void Detach();
        
        [System.Runtime.InteropServices.DispIdAttribute(1595)]
        AcadTable AddTable(object InsertionPoint, int NumRows, int NumColumns, double RowHeight, double ColWidth);
        
        [System.Runtime.InteropServices.DispIdAttribute(1602)]
        AcadDimArcLength AddDimArc(object ArcCenter, object FirstEndPoint, object SecondEndPoint, object ArcPoint);
        
        [System.Runtime.InteropServices.DispIdAttribute(1603)]
        AcadDimRadialLarge AddDimRadialLarge(object Center, object ChordPoint, object OverrideCenter, object JogPoint, double JogAngle);
        
        [System.Runtime.InteropServices.DispIdAttribute(1604)]
        AcadSection AddSection(object FromPoint, object ToPoint, object planeVector);
        
        /// <summary>
        /// AddMLeader is declared last and carries DispId 1, unlike the 15xx and 16xx numbers
        /// above; because position fixes its slot, it stays at the end. The new leader is the
        /// return value, and leaderLineIndex comes back as an out int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        AcadMLeader AddMLeader(object PointsArray, out int leaderLineIndex);
    }
}
