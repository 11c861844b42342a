/*
 * Declares the dual COM interface for a leader entity. The IAcadObject and IAcadEntity members are
 * redeclared in slot order, followed by the leader's geometry, arrowhead, dimension-line and
 * annotation settings, and finally Evaluate. Single vertices are reached through explicit
 * get_Coordinate and set_Coordinate methods rather than an indexer. The attached annotation is
 * exchanged as an AcadEntity.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("B317165E-E478-430D-8F78-4B43CF91E759")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAcadLeader : IAcadEntity, IAcadObject
    {
        /// <summary>
        /// These redeclarations fix the first vtable slots; reordering or removing one would
        /// misroute every later call on a leader.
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

        new object Coordinates { get; set; }
        /// <summary>
        /// Normal has no setter here, unlike the line and polyline interfaces.
        /// </summary>
        new object Normal { get; }
        string StyleName { get; set; }
        AcLeaderType Type { get; set; }
        /// <summary>
        /// The coordinate accessor is written as two explicit methods that take consecutive slots,
        /// getter before setter. That is the same pair shape the polyline's Coordinate indexer
        /// gives. Index selects the vertex and pVal carries a VARIANT point.
        /// </summary>
        object get_Coordinate(int Index);
        void set_Coordinate(int Index, object pVal);
        /// <summary>
        /// Annotation is typed AcadEntity, so any entity wrapper can be assigned, and the server
        /// decides which kinds it accepts.
        /// </summary>
        AcadEntity Annotation { get; set; }
        double ArrowheadSize { get; set; }
        AcDimArrowheadType ArrowheadType { get; set; }
        /// <summary>
        /// The dimension-line colour and weight use the ACAD_COLOR and ACAD_LWEIGHT enums rather
        /// than a true-colour object.
        /// </summary>
        ACAD_COLOR DimensionLineColor { get; set; }
        ACAD_LWEIGHT DimensionLineWeight { get; set; }
        double ScaleFactor { get; set; }
        AcDimVerticalJustification VerticalTextPosition { get; set; }
        double TextGap { get; set; }
        string ArrowheadBlock { get; set; }

        [DispId(1026)]
        new void GetXData([In] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        new void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(1141)]
        new void Erase();

        /// <summary>
        /// The entity methods use ids 1285 to 1298, the same as the other entity interfaces here.
        /// </summary>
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

        /// <summary>
        /// Evaluate uses DispId 66, outside the shared ranges. It takes no arguments and returns
        /// nothing.
        /// </summary>
        [DispId(66)]
        void Evaluate();
    }
}
