/*
 * Declares COM interfaces through which .NET code drives the host CAD application's spline,
 * subdivision-mesh, sub-entity, state, summary-info, surface and swept-surface objects. Each
 * interface is marked ComImport with a Guid, so casting a runtime-callable wrapper to it makes the
 * runtime query the COM object for that identifier, and calls then go through the object's vtable.
 * A ComImport interface inherits no slots from its base interfaces, so each derived interface here
 * repeats its bases' members first, in one fixed order, and then adds its own. Reordering,
 * inserting or deleting any member shifts every later slot and sends calls to the wrong native
 * method.
 */
namespace Mirilix.Interop.acad;

/// <summary>
/// Spline entity interface. The runtime uses the Guid as the identifier when a wrapper is cast to
/// this type, and the members follow the same entity prefix used by IAcadSubDMesh, IAcadSurface and
/// IAcadSweptSurface before the spline-specific part begins at NumberOfControlPoints.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("FCEC9D4D-1511-46EC-8974-52E8DD8D0833")]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
public interface IAcadSpline : IAcadEntity, IAcadObject
{
    /// <summary>
    /// Handle through color repeat the IAcadObject and IAcadEntity members in the order shared by
    /// every entity interface in this file; these copies, not the base declarations, supply the
    /// slots the runtime calls through, so they must stay in this exact order.
    /// </summary>
    string Handle { get; }

    string ObjectName { get; }

    /// <summary>
    /// ObjectID and OwnerID are C# long, a 64-bit value, so callers must not narrow them to int.
    /// </summary>
    long ObjectID { get; }

    object Application { get; }

    AcadDatabase Database { get; }

    bool HasExtensionDictionary { get; }

    long OwnerID { get; }

    object Document { get; }

    /// <summary>
    /// TrueColor and color are separate members: the first carries an AcadAcCmColor object, the
    /// second an ACAD_COLOR value, and each has its own getter and setter slot.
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
    /// The point collections are typed object, which interop marshals as a VARIANT; the element
    /// layout is not declared here, so callers must cast the returned value themselves.
    /// </summary>
    int NumberOfControlPoints { get; }

    object ControlPoints { get; set; }

    int NumberOfFitPoints { get; }

    object FitPoints { get; set; }

    /// <summary>
    /// Degree and Closed are read-only, while Degree2 and Closed2 further down are settable; the
    /// two pairs are distinct members with their own slots.
    /// </summary>
    int Degree { get; }

    bool Closed { get; }

    bool IsPlanar { get; }

    bool IsRational { get; }

    bool IsPeriodic { get; }

    object StartTangent { get; set; }

    object EndTangent { get; set; }

    double FitTolerance { get; set; }

    double Area { get; }

    /// <summary>
    /// Knots and Weights are also exchanged as untyped objects, unlike the per-index SetWeight and
    /// GetWeight below, which take and return a double.
    /// </summary>
    object Knots { get; set; }

    object Weights { get; set; }

    AcSplineKnotParameterizationType KnotParameterization { get; set; }

    AcSplineFrameType SplineFrame { get; set; }

    AcSplineMethodType SplineMethod { get; set; }

    /// <summary>
    /// Degree2 and Closed2 sit after SplineMethod; moving them next to Degree or Closed would
    /// change the slot layout.
    /// </summary>
    int Degree2 { get; set; }

    bool Closed2 { get; set; }

    /// <summary>
    /// GetXData hands back two values through out parameters, and SetXData takes the same two-part
    /// shape, so a value read by one can be passed straight to the other.
    /// </summary>
    [System.Runtime.InteropServices.DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);

    [System.Runtime.InteropServices.DispId(1027)]
    void SetXData(object XDataType, object XDataValue);

    [System.Runtime.InteropServices.DispId(1028)]
    void Delete();

    [System.Runtime.InteropServices.DispId(1033)]
    AcadDictionary GetExtensionDictionary();

    /// <summary>
    /// Erase carries an extra TypeLibFunc flag that Delete does not; the flag does not change its
    /// slot, which comes from declaration order.
    /// </summary>
    [System.Runtime.InteropServices.DispId(1141)]
    [System.Runtime.InteropServices.TypeLibFunc((short)64)]
    void Erase();

    /// <summary>
    /// ArrayPolar, ArrayRectangular, Copy, Mirror and Mirror3D return plain object, so the caller
    /// must cast the result.
    /// </summary>
    [System.Runtime.InteropServices.DispId(1285)]
    object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);

    [System.Runtime.InteropServices.DispId(1286)]
    object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);

    [System.Runtime.InteropServices.DispId(1287)]
    void Highlight(bool HighlightFlag);

    [System.Runtime.InteropServices.DispId(1288)]
    object Copy();

    [System.Runtime.InteropServices.DispId(1289)]
    void Move(object FromPoint, object ToPoint);

    [System.Runtime.InteropServices.DispId(1290)]
    void Rotate(object BasePoint, double RotationAngle);

    [System.Runtime.InteropServices.DispId(1291)]
    void Rotate3D(object Point1, object Point2, double RotationAngle);

    [System.Runtime.InteropServices.DispId(1292)]
    object Mirror(object Point1, object Point2);

    [System.Runtime.InteropServices.DispId(1293)]
    object Mirror3D(object Point1, object Point2, object point3);

    [System.Runtime.InteropServices.DispId(1294)]
    void ScaleEntity(object BasePoint, double ScaleFactor);

    [System.Runtime.InteropServices.DispId(1295)]
    void TransformBy(object TransformationMatrix);

    [System.Runtime.InteropServices.DispId(1296)]
    void Update();

    /// <summary>
    /// GetBoundingBox returns its two corners only through out parameters, so callers need two
    /// object locals to receive them.
    /// </summary>
    [System.Runtime.InteropServices.DispId(1297)]
    void GetBoundingBox(out object MinPoint, out object MaxPoint);

    [System.Runtime.InteropServices.DispId(1298)]
    object IntersectWith(object IntersectObject, AcExtendOption option);

    /// <summary>
    /// The spline-specific methods use dispatch ids 14 to 25, apart from the entity operations
    /// numbered from 1026 upward that are repeated unchanged in every entity interface here.
    /// </summary>
    [System.Runtime.InteropServices.DispId(14)]
    void SetControlPoint(int Index, object controlPoint);

    [System.Runtime.InteropServices.DispId(15)]
    object GetControlPoint(int Index);

    [System.Runtime.InteropServices.DispId(16)]
    void SetFitPoint(int Index, object fitPoint);

    [System.Runtime.InteropServices.DispId(17)]
    object GetFitPoint(int Index);

    [System.Runtime.InteropServices.DispId(18)]
    void SetWeight(int Index, double weight);

    [System.Runtime.InteropServices.DispId(19)]
    double GetWeight(int Index);

    /// <summary>
    /// AddFitPoint and DeleteFitPoint take the same int index as the get and set accessors above
    /// them.
    /// </summary>
    [System.Runtime.InteropServices.DispId(20)]
    void AddFitPoint(int Index, object fitPoint);

    [System.Runtime.InteropServices.DispId(21)]
    void DeleteFitPoint(int Index);

    [System.Runtime.InteropServices.DispId(22)]
    void ElevateOrder(int Order);

    /// <summary>
    /// Offset takes only a distance and returns an untyped object that the caller must cast.
    /// </summary>
    [System.Runtime.InteropServices.DispId(23)]
    object Offset(double Distance);

    [System.Runtime.InteropServices.DispId(24)]
    void PurgeFitData();

    [System.Runtime.InteropServices.DispId(25)]
    void Reverse();
}

/// <summary>
/// Standalone interface with no base: its slots are only the read-only Application and IsQuiescent
/// getters, in that order.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("935B3D12-E5A3-46F8-8CBC-24646D46FAD8")]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
public interface IAcadState
{
    AcadApplication Application { get; }
    bool IsQuiescent { get; }
}

/// <summary>
/// Subdivision-mesh entity interface: the shared entity prefix, then Smoothness, the vertex
/// coordinates and the counts, followed by the same entity methods and dispatch ids as IAcadSpline.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("BEBAFDBD-8551-4EC5-99C3-03F9670FF756")]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
public interface IAcadSubDMesh : IAcadEntity, IAcadObject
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

    /// <summary>
    /// Smoothness is an int with both getter and setter.
    /// </summary>
    int Smoothness { get; set; }

    object Coordinates { get; set; }

    /// <summary>
    /// C# cannot declare a named indexed property, so the indexed coordinate accessor appears as
    /// two explicit methods, getter then setter, keeping the two slots in that order between
    /// Coordinates and VertexCount.
    /// </summary>
    object get_Coordinate(int Index);
    void set_Coordinate(int Index, object pVal);

    /// <summary>
    /// VertexCount and FaceCount are read-only ints.
    /// </summary>
    int VertexCount { get; }

    int FaceCount { get; }

    [System.Runtime.InteropServices.DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);

    [System.Runtime.InteropServices.DispId(1027)]
    void SetXData(object XDataType, object XDataValue);

    [System.Runtime.InteropServices.DispId(1028)]
    void Delete();

    [System.Runtime.InteropServices.DispId(1033)]
    AcadDictionary GetExtensionDictionary();

    [System.Runtime.InteropServices.DispId(1141)]
    [System.Runtime.InteropServices.TypeLibFunc((short)64)]
    void Erase();

    [System.Runtime.InteropServices.DispId(1285)]
    object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);

    [System.Runtime.InteropServices.DispId(1286)]
    object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);

    [System.Runtime.InteropServices.DispId(1287)]
    void Highlight(bool HighlightFlag);

    [System.Runtime.InteropServices.DispId(1288)]
    object Copy();

    [System.Runtime.InteropServices.DispId(1289)]
    void Move(object FromPoint, object ToPoint);

    [System.Runtime.InteropServices.DispId(1290)]
    void Rotate(object BasePoint, double RotationAngle);

    [System.Runtime.InteropServices.DispId(1291)]
    void Rotate3D(object Point1, object Point2, double RotationAngle);

    [System.Runtime.InteropServices.DispId(1292)]
    object Mirror(object Point1, object Point2);

    [System.Runtime.InteropServices.DispId(1293)]
    object Mirror3D(object Point1, object Point2, object point3);

    [System.Runtime.InteropServices.DispId(1294)]
    void ScaleEntity(object BasePoint, double ScaleFactor);

    [System.Runtime.InteropServices.DispId(1295)]
    void TransformBy(object TransformationMatrix);

    [System.Runtime.InteropServices.DispId(1296)]
    void Update();

    [System.Runtime.InteropServices.DispId(1297)]
    void GetBoundingBox(out object MinPoint, out object MaxPoint);

    [System.Runtime.InteropServices.DispId(1298)]
    object IntersectWith(object IntersectObject, AcExtendOption option);
}

/// <summary>
/// Mesh-edge sub-entity: the eight IAcadSubEntity properties and OnModified are repeated first,
/// then CreaseType and CreaseLevel are added.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
[System.Runtime.InteropServices.Guid("5E51A0FB-A791-4AEE-BC8F-78093B618965")]
public interface IAcadSubDMeshEdge : IAcadSubEntity
{
    string ObjectName { get; }

    /// <summary>
    /// Here color is a settable AcadAcCmColor, while Layer, Linetype and the other style values are
    /// read-only, unlike the settable versions on the entity interfaces.
    /// </summary>
    AcadAcCmColor color { get; set; }

    string Layer { get; }

    string Linetype { get; }

    double LinetypeScale { get; }

    string PlotStyleName { get; }

    ACAD_LWEIGHT Lineweight { get; }

    AcadHyperlinks Hyperlinks { get; }

    AcMeshCreaseType CreaseType { get; set; }

    double CreaseLevel { get; set; }

    /// <summary>
    /// OnModified has dispatch id 1024 and the same TypeLibFunc flag in every sub-entity interface
    /// in this file.
    /// </summary>
    [System.Runtime.InteropServices.DispId(1024)]
    [System.Runtime.InteropServices.TypeLibFunc((short)1024)]
    void OnModified();
}

/// <summary>
/// Mesh-face sub-entity: the same base members plus Material and the two crease settings.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("FCA86C51-0DFC-43D9-9C67-B814833C65F6")]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
public interface IAcadSubDMeshFace : IAcadSubEntity
{
    string ObjectName { get; }

    AcadAcCmColor color { get; set; }

    string Layer { get; }

    string Linetype { get; }

    double LinetypeScale { get; }

    string PlotStyleName { get; }

    ACAD_LWEIGHT Lineweight { get; }

    AcadHyperlinks Hyperlinks { get; }

    string Material { get; set; }

    AcMeshCreaseType CreaseType { get; set; }

    double CreaseLevel { get; set; }

    [System.Runtime.InteropServices.DispId(1024)]
    [System.Runtime.InteropServices.TypeLibFunc((short)1024)]
    void OnModified();
}

/// <summary>
/// Mesh-vertex sub-entity: the base members, then a settable Coordinates, then the crease settings.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
[System.Runtime.InteropServices.Guid("68DBCC59-ED28-45F6-9A34-27B3391ED962")]
public interface IAcadSubDMeshVertex : IAcadSubEntity
{
    string ObjectName { get; }

    AcadAcCmColor color { get; set; }

    string Layer { get; }

    string Linetype { get; }

    double LinetypeScale { get; }

    string PlotStyleName { get; }

    ACAD_LWEIGHT Lineweight { get; }

    AcadHyperlinks Hyperlinks { get; }

    object Coordinates { get; set; }

    AcMeshCreaseType CreaseType { get; set; }

    double CreaseLevel { get; set; }

    /// <summary>
    /// The two attributes appear in the other order here; attribute order has no effect on the
    /// member or its slot.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibFunc((short)1024)]
    [System.Runtime.InteropServices.DispId(1024)]
    void OnModified();
}

/// <summary>
/// Adds nothing to IAcadSubEntity; only its Guid sets it apart, so the cast succeeds only when the
/// COM object answers for that identifier.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
[System.Runtime.InteropServices.Guid("E8C6F338-1641-4C3E-92AC-3A0C8AD47222")]
public interface IAcadSubEntSolidEdge : IAcadSubEntity
{
    string ObjectName { get; }

    AcadAcCmColor color { get; set; }

    string Layer { get; }

    string Linetype { get; }

    double LinetypeScale { get; }

    string PlotStyleName { get; }

    ACAD_LWEIGHT Lineweight { get; }

    AcadHyperlinks Hyperlinks { get; }

    [System.Runtime.InteropServices.DispId(1024)]
    [System.Runtime.InteropServices.TypeLibFunc((short)1024)]
    void OnModified();
}

/// <summary>
/// Solid-face sub-entity: the base members plus a settable Material string.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
[System.Runtime.InteropServices.Guid("86553635-FF8C-4DA4-A4B4-AA43575E1626")]
public interface IAcadSubEntSolidFace : IAcadSubEntity
{
    string ObjectName { get; }

    AcadAcCmColor color { get; set; }

    string Layer { get; }

    string Linetype { get; }

    double LinetypeScale { get; }

    string PlotStyleName { get; }

    ACAD_LWEIGHT Lineweight { get; }

    AcadHyperlinks Hyperlinks { get; }

    string Material { get; set; }

    [System.Runtime.InteropServices.DispId(1024)]
    [System.Runtime.InteropServices.TypeLibFunc((short)1024)]
    void OnModified();
}

/// <summary>
/// Same members as IAcadSubEntity; the Guid is the only distinction.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
[System.Runtime.InteropServices.Guid("09BE77A2-8D4A-4572-ADAB-668A7FE7C78B")]
public interface IAcadSubEntSolidNode : IAcadSubEntity
{
    string ObjectName { get; }

    AcadAcCmColor color { get; set; }

    string Layer { get; }

    string Linetype { get; }

    double LinetypeScale { get; }

    string PlotStyleName { get; }

    ACAD_LWEIGHT Lineweight { get; }

    AcadHyperlinks Hyperlinks { get; }

    [System.Runtime.InteropServices.TypeLibFunc((short)1024)]
    [System.Runtime.InteropServices.DispId(1024)]
    void OnModified();
}

/// <summary>
/// Same members as IAcadSubEntity; the Guid is the only distinction.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
[System.Runtime.InteropServices.Guid("F5E8E5E6-FC93-422C-90B8-FADDFFAA05F6")]
public interface IAcadSubEntSolidVertex : IAcadSubEntity
{
    string ObjectName { get; }

    AcadAcCmColor color { get; set; }

    string Layer { get; }

    string Linetype { get; }

    double LinetypeScale { get; }

    string PlotStyleName { get; }

    ACAD_LWEIGHT Lineweight { get; }

    AcadHyperlinks Hyperlinks { get; }

    [System.Runtime.InteropServices.DispId(1024)]
    [System.Runtime.InteropServices.TypeLibFunc((short)1024)]
    void OnModified();
}

/// <summary>
/// Base sub-entity interface repeated at the head of every sub-entity interface above; any change
/// here must be copied into each of them in the same position.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("FE717DFA-1F61-41FE-A514-BCE84CA99189")]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
public interface IAcadSubEntity
{
    string ObjectName { get; }

    AcadAcCmColor color { get; set; }

    string Layer { get; }

    string Linetype { get; }

    double LinetypeScale { get; }

    string PlotStyleName { get; }

    ACAD_LWEIGHT Lineweight { get; }

    AcadHyperlinks Hyperlinks { get; }

    [System.Runtime.InteropServices.TypeLibFunc((short)1024)]
    [System.Runtime.InteropServices.DispId(1024)]
    void OnModified();
}

/// <summary>
/// Summary-info interface: eight settable string properties, then methods that reach custom entries
/// by position or by key.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("709B6D13-62D3-49D2-9431-91BD88A7DCEC")]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
public interface IAcadSummaryInfo
{
    string Author { get; set; }

    string Comments { get; set; }

    string HyperlinkBase { get; set; }

    string Keywords { get; set; }

    string LastSavedBy { get; set; }

    string RevisionNumber { get; set; }

    string Subject { get; set; }

    string Title { get; set; }

    /// <summary>
    /// NumCustomInfo is a method rather than a property, so it takes a method slot and is called
    /// with parentheses.
    /// </summary>
    [System.Runtime.InteropServices.DispId(9)]
    int NumCustomInfo();

    /// <summary>
    /// Key and value come back through out strings rather than a return value.
    /// </summary>
    [System.Runtime.InteropServices.DispId(10)]
    void GetCustomByIndex(int Index, out string pKey, out string pValue);

    [System.Runtime.InteropServices.DispId(11)]
    void GetCustomByKey(string key, out string pValue);

    [System.Runtime.InteropServices.DispId(12)]
    void SetCustomByIndex(int Index, string key, string Value);

    [System.Runtime.InteropServices.DispId(13)]
    void SetCustomByKey(string key, string Value);

    [System.Runtime.InteropServices.DispId(14)]
    void AddCustomInfo(string key, string Value);

    [System.Runtime.InteropServices.DispId(15)]
    void RemoveCustomByIndex(int Index);

    [System.Runtime.InteropServices.DispId(16)]
    void RemoveCustomByKey(string key);
}

/// <summary>
/// Surface entity interface: the shared entity prefix, then the surface properties from SurfaceType
/// to SurfTrimAssociativity, then the entity methods with the same dispatch ids as the other
/// entities.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
[System.Runtime.InteropServices.Guid("724F09CB-3840-4EFE-AE5E-46633F2BEE21")]
public interface IAcadSurface : IAcadEntity, IAcadObject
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

    string SurfaceType { get; }

    int UIsolineDensity { get; set; }

    int VIsolineDensity { get; set; }

    AcWireframeType WireframeType { get; set; }

    /// <summary>
    /// MaintainAssociativity is an int while ShowAssociativity is a bool; the types differ even
    /// though the names pair up.
    /// </summary>
    int MaintainAssociativity { get; set; }

    bool ShowAssociativity { get; set; }

    /// <summary>
    /// EdgeExtensionDistances and SurfTrimAssociativity are untyped objects that the caller must
    /// cast.
    /// </summary>
    object EdgeExtensionDistances { get; set; }

    object SurfTrimAssociativity { get; set; }

    [System.Runtime.InteropServices.DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);

    [System.Runtime.InteropServices.DispId(1027)]
    void SetXData(object XDataType, object XDataValue);

    [System.Runtime.InteropServices.DispId(1028)]
    void Delete();

    [System.Runtime.InteropServices.DispId(1033)]
    AcadDictionary GetExtensionDictionary();

    [System.Runtime.InteropServices.DispId(1141)]
    [System.Runtime.InteropServices.TypeLibFunc((short)64)]
    void Erase();

    [System.Runtime.InteropServices.DispId(1285)]
    object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);

    [System.Runtime.InteropServices.DispId(1286)]
    object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);

    [System.Runtime.InteropServices.DispId(1287)]
    void Highlight(bool HighlightFlag);

    [System.Runtime.InteropServices.DispId(1288)]
    object Copy();

    [System.Runtime.InteropServices.DispId(1289)]
    void Move(object FromPoint, object ToPoint);

    [System.Runtime.InteropServices.DispId(1290)]
    void Rotate(object BasePoint, double RotationAngle);

    [System.Runtime.InteropServices.DispId(1291)]
    void Rotate3D(object Point1, object Point2, double RotationAngle);

    [System.Runtime.InteropServices.DispId(1292)]
    object Mirror(object Point1, object Point2);

    [System.Runtime.InteropServices.DispId(1293)]
    object Mirror3D(object Point1, object Point2, object point3);

    [System.Runtime.InteropServices.DispId(1294)]
    void ScaleEntity(object BasePoint, double ScaleFactor);

    [System.Runtime.InteropServices.DispId(1295)]
    void TransformBy(object TransformationMatrix);

    [System.Runtime.InteropServices.DispId(1296)]
    void Update();

    [System.Runtime.InteropServices.DispId(1297)]
    void GetBoundingBox(out object MinPoint, out object MaxPoint);

    [System.Runtime.InteropServices.DispId(1298)]
    object IntersectWith(object IntersectObject, AcExtendOption option);
}

/// <summary>
/// Swept-surface interface: IAcadSurface's members are repeated in the same order, and five
/// swept-specific properties follow them.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("8907E3ED-865C-4866-B749-084866188561")]
[System.Runtime.InteropServices.TypeLibType((short)4160)]
public interface IAcadSweptSurface : IAcadSurface, IAcadEntity, IAcadObject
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

    string SurfaceType { get; }

    int UIsolineDensity { get; set; }

    int VIsolineDensity { get; set; }

    AcWireframeType WireframeType { get; set; }

    int MaintainAssociativity { get; set; }

    bool ShowAssociativity { get; set; }

    object EdgeExtensionDistances { get; set; }

    object SurfTrimAssociativity { get; set; }

    /// <summary>
    /// ProfileRotation, Bank, Twist and scale are settable and sit after the inherited surface
    /// properties, so adding members in front of them would move their slots.
    /// </summary>
    double ProfileRotation { get; set; }

    bool Bank { get; set; }

    double Twist { get; set; }

    double scale { get; set; }

    /// <summary>
    /// Length is read-only, unlike the four settable values above it.
    /// </summary>
    double Length { get; }

    [System.Runtime.InteropServices.DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);

    [System.Runtime.InteropServices.DispId(1027)]
    void SetXData(object XDataType, object XDataValue);

    [System.Runtime.InteropServices.DispId(1028)]
    void Delete();

    [System.Runtime.InteropServices.DispId(1033)]
    AcadDictionary GetExtensionDictionary();

    /// <summary>
    /// Attribute order is swapped here as well, with no effect on Erase or its slot.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibFunc((short)64)]
    [System.Runtime.InteropServices.DispId(1141)]
    void Erase();

    [System.Runtime.InteropServices.DispId(1285)]
    object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);

    [System.Runtime.InteropServices.DispId(1286)]
    object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);

    [System.Runtime.InteropServices.DispId(1287)]
    void Highlight(bool HighlightFlag);

    [System.Runtime.InteropServices.DispId(1288)]
    object Copy();

    [System.Runtime.InteropServices.DispId(1289)]
    void Move(object FromPoint, object ToPoint);

    [System.Runtime.InteropServices.DispId(1290)]
    void Rotate(object BasePoint, double RotationAngle);

    [System.Runtime.InteropServices.DispId(1291)]
    void Rotate3D(object Point1, object Point2, double RotationAngle);

    [System.Runtime.InteropServices.DispId(1292)]
    object Mirror(object Point1, object Point2);

    [System.Runtime.InteropServices.DispId(1293)]
    object Mirror3D(object Point1, object Point2, object point3);

    [System.Runtime.InteropServices.DispId(1294)]
    void ScaleEntity(object BasePoint, double ScaleFactor);

    [System.Runtime.InteropServices.DispId(1295)]
    void TransformBy(object TransformationMatrix);

    [System.Runtime.InteropServices.DispId(1296)]
    void Update();

    [System.Runtime.InteropServices.DispId(1297)]
    void GetBoundingBox(out object MinPoint, out object MaxPoint);

    [System.Runtime.InteropServices.DispId(1298)]
    object IntersectWith(object IntersectObject, AcExtendOption option);
}
