/*
 * Declares COM-imported interfaces that let .NET code drive a drawing application's automation
 * objects: block definitions and their collection, block references and a compared-reference
 * variant, circles, the drawing database with its preferences, and the dictionaries collection.
 * None of the interfaces is implemented in .NET code; the runtime builds wrappers that forward
 * each call to the COM server. Control usually runs from the database's collection properties to
 * collections, whose Item and enumerator return single objects and whose Add methods create new
 * ones. Calls bind by declaration order, so every member list has to keep the exact order of the
 * server's type library.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// A block definition. ComImport without an InterfaceType attribute defaults to a dual
    /// interface, and TypeLibType 4160 is TypeLibTypeFlags.FDispatchable combined with FDual, so
    /// early-bound calls use vtable slots in declaration order. DefaultMember("Item") together with
    /// DispId 0 on Item makes Item the default member. The IEnumerable base lets foreach walk the
    /// block's entities through the enumerator declared below.
    /// </summary>
    [ComImport, TypeLibType((short)4160), DefaultMember("Item"), Guid("B77B7E91-EDDE-4AEA-A36E-A478DE36C405")]
    public interface IAcadBlock : IAcadObject, System.Collections.IEnumerable
    {
        /// <summary>
        /// The members inherited from IAcadObject are declared again so that they fill the first
        /// slots of this interface's vtable. Each accessor takes its own slot, so adding or
        /// dropping a getter or setter moves every later member onto the wrong server function.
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
        /// <summary>
        /// Origin is typed object, so it marshals as a VARIANT. The points taken by the Add methods
        /// below travel the same way, and the compiler checks nothing about their shape.
        /// </summary>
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
        /// GetXData fills both out parameters with VARIANTs for the named application, and SetXData
        /// takes the same type and value pair back in.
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
        /// TypeLibFunc 64 is TypeLibFuncFlags.FHidden. It hides Erase from browsing tools but does
        /// not change how it is called, and Erase keeps its slot after GetExtensionDictionary.
        /// </summary>
        [TypeLibFunc(64)]
        [DispId(1141)]
        void Erase();
        /// <summary>
        /// DispId 0 is the standard DISPID_VALUE, which makes Item the default member for
        /// late-bound callers. Index is an object, so whatever key the server accepts is passed as
        /// a VARIANT, and the result is typed as AcadEntity.
        /// </summary>
        [DispId(0)]
        AcadEntity Item(object Index);
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM, and TypeLibFunc 65 adds FRestricted to FHidden. The runtime
        /// adapts the server's enumerator to System.Collections.IEnumerator, which satisfies the
        /// IEnumerable base, so foreach yields each entity as an object to cast.
        /// </summary>
        [TypeLibFunc(65)]
        [DispId(-4)]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// AddCustomObject returns a plain object rather than a typed wrapper, so the caller casts
        /// the result to whatever interface the named class provides.
        /// </summary>
        [DispId(1539)]
        object AddCustomObject(string ClassName);
        [DispId(1540)]
        Acad3DFace Add3DFace(object Point1, object Point2, object point3, object Point4);
        /// <summary>
        /// M and N are passed as ints beside the PointsMatrix VARIANT, and nothing on the .NET side
        /// relates the two.
        /// </summary>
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
        /// Unlike most Add methods here, AddRegion returns a plain object, so its result arrives as
        /// a VARIANT for the caller to unpack.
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
        /// <summary>
        /// Password is an object, so it is passed as a VARIANT. The X, Y and Z scale factors and
        /// the rotation are positional doubles, so a call has to supply them in exactly this order.
        /// </summary>
        [DispId(1578)]
        AcadBlockReference InsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, object Password);
        [DispId(1579)]
        AcadHatch AddHatch(int PatternType, string PatternName, bool Associativity, object HatchObjectType);
        [DispId(1580)]
        AcadRasterImage AddRaster(string imageFileName, object InsertionPoint, double ScaleFactor, double RotationAngle);
        [DispId(1581)]
        AcadLine AddLine(object StartPoint, object EndPoint);
        /// <summary>
        /// The argument order is fixed: insertion point, name, three scales, rotation, row and
        /// column counts, row and column spacings as ints, then Password.
        /// </summary>
        [DispId(1585)]
        AcadMInsertBlock AddMInsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, int NumRows, int NumColumns, int RowSpacing, int ColumnSpacing, object Password);
        [DispId(1586)]
        AcadPolyfaceMesh AddPolyfaceMesh(object VertexList, object FaceList);
        [DispId(1587)]
        AcadMLine AddMLine(object VertexList);
        [DispId(1588)]
        AcadDim3PointAngular AddDim3PointAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint);
        /// <summary>
        /// The leading arguments follow InsertBlock with PathName placed first, and the bOverlay
        /// flag comes just before Password.
        /// </summary>
        [DispId(1590)]
        AcadExternalReference AttachExternalReference(string PathName, string Name, object InsertionPoint, double Xscale, double Yscale, double Zscale, double Rotation, bool bOverlay, object Password);
        /// <summary>
        /// Unload, Reload, Bind and Detach hold consecutive DispIds and consecutive vtable slots,
        /// so their relative order has to stay as declared.
        /// </summary>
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
        /// Besides returning the new leader, AddMLeader writes a leader line index through the out
        /// parameter, so callers need a local int to receive it.
        /// </summary>
        [DispId(1605)]
        AcadMLeader AddMLeader(object PointsArray, out int leaderLineIndex);
    }

    /// <summary>
    /// A block reference. Its list repeats the object and entity members first, then the
    /// block-specific properties, then the shared entity methods, then the block-reference methods.
    /// All of it must match the server's vtable order, just as in IAcadBlock.
    /// </summary>
    [ComImport, Guid("456EC1A0-3735-49AE-A57B-D474A826DCDC"), TypeLibType((short)4160)]
    public interface IAcadBlockReference : IAcadEntity
    {
        string Handle { get; }
        string ObjectName { get; }
        long ObjectID { get; }
        object Application { get; }
        AcadDatabase Database { get; }
        bool HasExtensionDictionary { get; }
        long OwnerID { get; }
        object Document { get; }
        /// <summary>
        /// The properties from TrueColor through color are the entity properties shared with
        /// IAcadCircle and IAcadComparedReference, declared in the same order in each.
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
        /// InsertionPoint and Normal are VARIANTs. Rotation and each scale factor are doubles with
        /// separate getter and setter slots.
        /// </summary>
        object InsertionPoint { get; set; }
        string Name { get; set; }
        object Normal { get; set; }
        double Rotation { get; set; }
        double XScaleFactor { get; set; }
        double YScaleFactor { get; set; }
        double ZScaleFactor { get; set; }
        bool HasAttributes { get; }
        string EffectiveName { get; }
        bool IsDynamicBlock { get; }
        /// <summary>
        /// The effective scale factors are a second settable trio after the plain X, Y and Z
        /// factors, each taking its own pair of slots.
        /// </summary>
        double XEffectiveScaleFactor { get; set; }
        double YEffectiveScaleFactor { get; set; }
        double ZEffectiveScaleFactor { get; set; }
        string InsUnits { get; }
        double InsUnitsFactor { get; }

        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        [DispId(1028)]
        void Delete();
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        [TypeLibFunc(64), DispId(1141)]
        void Erase();
        /// <summary>
        /// ArrayPolar and ArrayRectangular return object, so the copies they create come back
        /// inside a VARIANT that the caller unpacks.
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
        /// GetBoundingBox returns its two corners through out parameters, each an object carrying a
        /// VARIANT.
        /// </summary>
        [DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        [DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        /// <summary>
        /// DispIds 8, 9 and 10 are numbered within this interface; IAcadCircle uses 8 for Offset.
        /// The same number names different members on different interfaces, so late-bound lookups
        /// are per interface.
        /// </summary>
        [DispId(8)]
        object Explode();
        /// <summary>
        /// GetAttributes and GetConstantAttributes both return object, so the attribute sets arrive
        /// untyped and the caller unpacks them.
        /// </summary>
        [DispId(9)]
        object GetAttributes();
        [DispId(10)]
        object GetConstantAttributes();
        [DispId(514)]
        object GetDynamicBlockProperties();
        [DispId(515)]
        void ResetBlock();
        [DispId(516)]
        void ConvertToAnonymousBlock();
        [DispId(517)]
        void ConvertToStaticBlock(string newBlockName);
    }

    /// <summary>
    /// The collection of block definitions. Item with DispId 0 is the default member for late
    /// binding, and the IEnumerable base plus the hidden DISPID_NEWENUM enumerator lets foreach
    /// visit each AcadBlock.
    /// </summary>
    [ComImport, Guid("6DC49550-9FE8-4456-9751-BCCB9C436FF3"), TypeLibType((short)4160), DefaultMember("Item")]
    public interface IAcadBlocks : IAcadObject, System.Collections.IEnumerable
    {
        string Handle { get; }
        string ObjectName { get; }
        long ObjectID { get; }
        object Application { get; }
        AcadDatabase Database { get; }
        bool HasExtensionDictionary { get; }
        long OwnerID { get; }
        object Document { get; }
        int Count { get; }

        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        [DispId(1028)]
        void Delete();
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        [TypeLibFunc(64), DispId(1141)]
        void Erase();
        [DispId(0)]
        AcadBlock Item(object Index);
        [TypeLibFunc(65), DispId(-4)]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Add takes the insertion point as a VARIANT and the new block's name, and returns the
        /// created AcadBlock; IAcadBlock's Add methods can then fill in its entities.
        /// </summary>
        [DispId(2)]
        AcadBlock Add(object InsertionPoint, string Name);
    }

    /// <summary>
    /// A circle entity, with the same dual, vtable-ordered layout as the block reference. The
    /// circle's geometric properties follow the shared entity properties, and Offset is its one
    /// method beyond the shared entity methods.
    /// </summary>
    [ComImport, TypeLibType((short)4160), Guid("36BB03E5-4534-4F21-9C9C-0C09C0DC1CF7")]
    public interface IAcadCircle : IAcadEntity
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
        object Center { get; set; }
        double Radius { get; set; }
        /// <summary>
        /// Diameter, Circumference and Area are each declared with a setter as well as a getter, so
        /// each takes two slots after Radius.
        /// </summary>
        double Diameter { get; set; }
        double Circumference { get; set; }
        double Area { get; set; }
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
        [TypeLibFunc(64), DispId(1141)]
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
        /// Offset takes a distance and returns object, so any resulting entities come back in a
        /// VARIANT.
        /// </summary>
        [DispId(8)]
        object Offset(double Distance);
    }

    /// <summary>
    /// Derives from IAcadExternalReference and repeats the whole IAcadBlockReference member list in
    /// the same order. Path and LayerPropertyOverrides are added after InsUnitsFactor, so
    /// everything up to InsUnitsFactor is declared exactly as in IAcadBlockReference.
    /// </summary>
    [ComImport, Guid("781C96D4-FE49-4731-A765-9F7B4FA35EFF"), TypeLibType((short)4160)]
    public interface IAcadComparedReference : IAcadExternalReference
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
        object InsertionPoint { get; set; }
        string Name { get; set; }
        object Normal { get; set; }
        double Rotation { get; set; }
        double XScaleFactor { get; set; }
        double YScaleFactor { get; set; }
        double ZScaleFactor { get; set; }
        bool HasAttributes { get; }
        string EffectiveName { get; }
        bool IsDynamicBlock { get; }
        double XEffectiveScaleFactor { get; set; }
        double YEffectiveScaleFactor { get; set; }
        double ZEffectiveScaleFactor { get; set; }
        string InsUnits { get; }
        double InsUnitsFactor { get; }
        /// <summary>
        /// Path is read-write and LayerPropertyOverrides is read-only, so a single getter slot
        /// follows Path's setter before the methods begin.
        /// </summary>
        string Path { get; set; }
        bool LayerPropertyOverrides { get; }

        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        [DispId(1028)]
        void Delete();
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        [TypeLibFunc(64), DispId(1141)]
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
        [DispId(8)]
        object Explode();
        [DispId(9)]
        object GetAttributes();
        [DispId(10)]
        object GetConstantAttributes();
        [DispId(514)]
        object GetDynamicBlockProperties();
        [DispId(515)]
        void ResetBlock();
        [DispId(516)]
        void ConvertToAnonymousBlock();
        [DispId(517)]
        void ConvertToStaticBlock(string newBlockName);
    }

    /// <summary>
    /// The drawing database. No base interface is listed, so its own members start right after the
    /// IDispatch methods of the dual layout. Its read-only collection properties lead to the other
    /// objects, such as Blocks returning AcadBlocks and Dictionaries returning AcadDictionaries.
    /// </summary>
    [ComImport, Guid("3280D375-1DE4-4DA2-89EE-591E860056DC"), TypeLibType((short)4160)]
    public interface IAcadDatabase
    {
        AcadModelSpace ModelSpace { get; }
        AcadPaperSpace PaperSpace { get; }
        AcadBlocks Blocks { get; }
        AcadGroups Groups { get; }
        AcadDimStyles DimStyles { get; }
        AcadLayers Layers { get; }
        AcadLineTypes Linetypes { get; }
        AcadDictionaries Dictionaries { get; }
        AcadRegisteredApplications RegisteredApplications { get; }
        AcadTextStyles TextStyles { get; }
        AcadUCSs UserCoordinateSystems { get; }
        AcadViews Views { get; }
        AcadViewports Viewports { get; }
        /// <summary>
        /// ElevationModelSpace, ElevationPaperSpace and Limits are the only settable properties of
        /// the database, and Limits is a VARIANT.
        /// </summary>
        double ElevationModelSpace { get; set; }
        double ElevationPaperSpace { get; set; }
        object Limits { get; set; }
        AcadLayouts Layouts { get; }
        AcadPlotConfigurations PlotConfigurations { get; }
        AcadDatabasePreferences Preferences { get; }
        AcadSummaryInfo SummaryInfo { get; }
        AcadSectionManager SectionManager { get; }
        AcadMaterials Materials { get; }

        /// <summary>
        /// IdPairs is passed by ref, so its VARIANT goes to the server and can come back replaced.
        /// Objects and Owner are plain VARIANTs, and the copies are returned as object.
        /// </summary>
        [DispId(4)]
        object CopyObjects(object Objects, object Owner, ref object IdPairs);
        /// <summary>
        /// HandleToObject and ObjectIdToObject both return object for the caller to cast. They take
        /// the string Handle and long ObjectID exposed by the block, reference, circle and
        /// collection interfaces.
        /// </summary>
        [DispId(18)]
        object HandleToObject(string Handle);
        [DispId(19)]
        object ObjectIdToObject(long ObjectID);
    }

    /// <summary>
    /// Drawing-level settings with no base interface. Every member is a property and each has a
    /// setter except Application, so each setting takes a getter slot and then a setter slot, in
    /// this order.
    /// </summary>
    [ComImport, TypeLibType((short)4160), Guid("150F3C7A-A584-403E-93E8-98DB3D0A3485")]
    public interface IAcadDatabasePreferences
    {
        object Application { get; }
        bool SolidFill { get; set; }
        bool XRefEdit { get; set; }
        bool XRefLayerVisibility { get; set; }
        bool OLELaunch { get; set; }
        bool AllowLongSymbolNames { get; set; }
        bool ObjectSortBySelection { get; set; }
        bool ObjectSortBySnap { get; set; }
        bool ObjectSortByRedraws { get; set; }
        bool ObjectSortByRegens { get; set; }
        bool ObjectSortByPlotting { get; set; }
        bool ObjectSortByPSOutput { get; set; }
        int ContourLinesPerSurface { get; set; }
        bool DisplaySilhouette { get; set; }
        int MaxActiveViewports { get; set; }
        double RenderSmoothness { get; set; }
        int SegmentPerPolyline { get; set; }
        bool TextFrameDisplay { get; set; }
        /// <summary>
        /// Lineweight is typed AcLineWeight here, a different type from the ACAD_LWEIGHT used by
        /// the entity interfaces.
        /// </summary>
        AcLineWeight Lineweight { get; set; }
        bool LineWeightDisplay { get; set; }
    }

    /// <summary>
    /// The collection of named dictionaries, built like IAcadBlocks: Item is the default member
    /// with DispId 0, a hidden DISPID_NEWENUM enumerator serves foreach, and Add creates a new
    /// entry.
    /// </summary>
    [ComImport, Guid("3ADFB200-A04C-434F-975E-3A3F978786A2"), TypeLibType((short)4160), DefaultMember("Item")]
    public interface IAcadDictionaries : IAcadObject, System.Collections.IEnumerable
    {
        string Handle { get; }
        string ObjectName { get; }
        long ObjectID { get; }
        object Application { get; }
        AcadDatabase Database { get; }
        bool HasExtensionDictionary { get; }
        long OwnerID { get; }
        object Document { get; }
        int Count { get; }

        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        [DispId(1028)]
        void Delete();
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        [TypeLibFunc(64), DispId(1141)]
        void Erase();
        /// <summary>
        /// Item returns the general AcadObject rather than AcadDictionary, so a caller expecting a
        /// dictionary casts the result.
        /// </summary>
        [DispId(0)]
        AcadObject Item(object Index);
        [TypeLibFunc(65), DispId(-4)]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Add needs only the name and returns the created entry as AcadDictionary, the same type
        /// that GetExtensionDictionary returns.
        /// </summary>
        [DispId(2)]
        AcadDictionary Add(string Name);
    }
}
