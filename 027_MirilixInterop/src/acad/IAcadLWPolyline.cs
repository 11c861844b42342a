/*
 * Declares the dual COM interface for a lightweight polyline entity, so managed code can call it
 * through the vtable or late-bound through IDispatch. The members inherited from IAcadObject and
 * IAcadEntity are repeated first, followed by the polyline's own properties and methods. Every
 * call goes straight to the COM object, which holds the vertex, bulge and width data; nothing is
 * cached on the managed side. AddVertex, GetBulge, SetBulge, GetWidth and SetWidth each take an
 * int Index naming a vertex, the same kind of argument the Coordinate indexer takes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// ComImport with this Guid makes the runtime ask the COM object for this interface id rather
    /// than build a managed type. InterfaceIsDual lets one declaration serve both vtable and
    /// IDispatch callers.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("8D9D7C6F-EB3F-41DA-BD16-369AFB031500")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAcadLWPolyline : IAcadEntity, IAcadObject
    {
        /// <summary>
        /// The redeclared base members must stay first and in this order. A ComImport interface
        /// takes its vtable layout only from its own declarations, so moving, dropping or inserting
        /// a member shifts every later call onto the wrong slot.
        /// </summary>
        new string Handle { get; }
        new string ObjectName { get; }
        new long ObjectID { get; }
        new object Application { get; }
        new AcadDatabase Database { get; }
        new bool HasExtensionDictionary { get; }
        new long OwnerID { get; }
        new object Document { get; }

        new AcadAcCmColor TrueColor { get; set; }
        new string Layer { get; set; }
        new string Linetype { get; set; }
        new double LinetypeScale { get; set; }
        new bool Visible { get; set; }
        new string PlotStyleName { get; set; }
        new ACAD_LWEIGHT Lineweight { get; set; }
        new string EntityTransparency { get; set; }
        new AcadHyperlinks Hyperlinks { get; }
        new string Material { get; set; }
        new string EntityName { get; }
        new int EntityType { get; }
        new ACAD_COLOR color { get; set; }

        /// <summary>
        /// Points such as Coordinates and Normal travel as object, which carries a VARIANT; the
        /// caller builds and unpacks the array itself.
        /// </summary>
        new object Coordinates { get; set; }
        new object Normal { get; set; }
        new double Thickness { get; set; }
        new double ConstantWidth { get; set; }
        /// <summary>
        /// Elevation, Area, Length and the members between them have no new modifier, unlike the
        /// properties above. Area and Length have no setter.
        /// </summary>
        double Elevation { get; set; }
        double Area { get; }
        /// <summary>
        /// Coordinate takes a vertex Index, so it marshals as a parameterized VARIANT
        /// property.
        /// </summary>
        [IndexerName("Coordinate")]
        object this[int Index] { get; set; }
        bool Closed { get; set; }
        bool LinetypeGeneration { get; set; }
        double Length { get; }

        /// <summary>
        /// These dispatch ids (1026, 1027, 1028, 1033, 1141) are the same in each
        /// IAcadObject-derived interface in these files, so late-bound calls reach the shared
        /// members under one id.
        /// </summary>
        [DispId(1026)]
        new void GetXData([In] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        new void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

        /// <summary>
        /// FHidden keeps Erase out of type-library browsers but does not stop it from being called.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(1141)]
        new void Erase();

        [DispId(1285)]
        new object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [In] object CenterPoint);

        [DispId(1286)]
        new object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);

        [DispId(1287)]
        new void Highlight([In] bool HighlightFlag);

        [DispId(1288)]
        new object Copy();

        [DispId(1289)]
        new void Move([In] object FromPoint, [In] object ToPoint);

        [DispId(1290)]
        new void Rotate([In] object BasePoint, [In] double RotationAngle);

        [DispId(1291)]
        new void Rotate3D([In] object Point1, [In] object Point2, [In] double RotationAngle);

        [DispId(1292)]
        new object Mirror([In] object Point1, [In] object Point2);

        [DispId(1293)]
        new object Mirror3D([In] object Point1, [In] object Point2, [In] object point3);

        [DispId(1294)]
        new void ScaleEntity([In] object BasePoint, [In] double ScaleFactor);

        [DispId(1295)]
        new void TransformBy([In] object TransformationMatrix);

        [DispId(1296)]
        new void Update();

        [DispId(1297)]
        new void GetBoundingBox([Out] out object MinPoint, [Out] out object MaxPoint);

        [DispId(1298)]
        new object IntersectWith([In] object IntersectObject, [In] AcExtendOption option);

        [DispId(4)]
        new void AddVertex([In] int Index, [In] object vertex);

        [DispId(5)]
        new object Explode();

        /// <summary>
        /// Bulge and width are per-vertex values, read and written in Get/Set pairs with the same
        /// Index. GetWidth returns both widths in one call through out parameters.
        /// </summary>
        [DispId(6)]
        new double GetBulge([In] int Index);

        [DispId(7)]
        new void SetBulge([In] int Index, [In] double bulge);

        [DispId(8)]
        new void GetWidth([In] int Index, [Out] out double StartWidth, [Out] out double EndWidth);

        [DispId(9)]
        new void SetWidth([In] int Index, [In] double StartWidth, [In] double EndWidth);

        /// <summary>
        /// Offset returns object rather than a typed entity, so the caller must unpack the result.
        /// </summary>
        [DispId(11)]
        new object Offset([In] double Distance);
    }
}
