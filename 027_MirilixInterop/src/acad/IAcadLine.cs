/*
 * Declares the dual COM interface for a line entity. It repeats the IAcadObject and IAcadEntity
 * members in slot order, then adds the end-point geometry and derived measurements, and ends with
 * Offset. All points and vectors travel as object VARIANTs, which the caller packs and unpacks.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("2577B2D6-F859-45D6-99A7-051D482D02BC")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAcadLine : IAcadEntity, IAcadObject
    {
        /// <summary>
        /// Declaration order is the vtable order for this ComImport interface, so these inherited
        /// members must keep their positions.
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
        /// StartPoint, EndPoint and Normal are settable points. Delta, Length and Angle below have
        /// no setters.
        /// </summary>
        new object StartPoint { get; set; }
        new object EndPoint { get; set; }
        new object Normal { get; set; }
        new double Thickness { get; set; }
        new object Delta { get; }
        new double Length { get; }
        new double Angle { get; }

        [DispId(1026)]
        new void GetXData([In] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        new void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

        [DispId(1141)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new void Erase();

        /// <summary>
        /// Entity methods carry the shared ids 1285 to 1298, so late-bound callers reach them the
        /// same way on every entity interface.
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

        /// <summary>
        /// GetBoundingBox returns both corners through out parameters, each a VARIANT point.
        /// </summary>
        [DispId(1297)]
        new void GetBoundingBox([Out] out object MinPoint, [Out] out object MaxPoint);

        [DispId(1298)]
        new object IntersectWith([In] object IntersectObject, [In] AcExtendOption option);

        /// <summary>
        /// Offset here has no new modifier and DispId 5, while the polyline's Offset uses new and
        /// DispId 11. The ids differ per interface, so each must stay as declared.
        /// </summary>
        [DispId(5)]
        object Offset([In] double Distance);
    }
}
