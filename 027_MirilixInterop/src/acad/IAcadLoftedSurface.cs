/*
 * Declares the dual COM interface for a lofted surface. It derives from IAcadSurface, IAcadEntity
 * and IAcadObject, and redeclares with new every member it exposes, including the loft settings.
 * Those settings cover the cross-section and guide-path counts, the surface-normal mode, draft and
 * smoothing values at the start and end, and the closed and periodic flags. Every property reads
 * or writes the COM object directly, and the order fixes the vtable.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("CC870E22-AB07-4868-9F94-2F6A0F2F380C")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAcadLoftedSurface : IAcadSurface, IAcadEntity, IAcadObject
    {
        /// <summary>
        /// The IAcadObject members come first, then IAcadEntity, then IAcadSurface. A ComImport
        /// interface lays out its vtable only from these declarations, so this order must match the
        /// server's.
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
        /// The surface members start here with a read-only SurfaceType. The isoline densities and
        /// the wireframe type are settable.
        /// </summary>
        new string SurfaceType { get; }
        new int UIsolineDensity { get; set; }
        new int VIsolineDensity { get; set; }
        new AcWireframeType WireframeType { get; set; }
        new int MaintainAssociativity { get; set; }
        new bool ShowAssociativity { get; set; }
        /// <summary>
        /// EdgeExtensionDistances and SurfTrimAssociativity are passed as object VARIANTs, which
        /// the caller must pack and unpack.
        /// </summary>
        new object EdgeExtensionDistances { get; set; }
        new object SurfTrimAssociativity { get; set; }
        /// <summary>
        /// NumCrossSections and NumGuidePaths have no setters.
        /// </summary>
        new int NumCrossSections { get; }
        new int NumGuidePaths { get; }
        new AcLoftedSurfaceNormalType SurfaceNormals { get; set; }
        /// <summary>
        /// Draft is set separately at the start and end, each as an angle plus a magnitude.
        /// </summary>
        new double StartDraftAngle { get; set; }
        new double StartDraftMagnitude { get; set; }
        new double EndDraftAngle { get; set; }
        new double EndDraftMagnitude { get; set; }
        new bool Closed { get; set; }
        /// <summary>
        /// Smoothing also comes in start and end pairs: a double magnitude and an int continuity
        /// value for each end.
        /// </summary>
        new double StartSmoothMagnitude { get; set; }
        new double EndSmoothMagnitude { get; set; }
        new int StartSmoothContinuity { get; set; }
        new int EndSmoothContinuity { get; set; }
        new bool Periodic { get; set; }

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
        /// The entity methods keep ids 1285 to 1298, shared with the other entity interfaces.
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
        /// GetBoundingBox returns its two corners through out parameters as VARIANT points.
        /// </summary>
        [DispId(1297)]
        new void GetBoundingBox([Out] out object MinPoint, [Out] out object MaxPoint);

        /// <summary>
        /// IntersectWith takes the other object and an AcExtendOption, and returns the result as an
        /// object VARIANT.
        /// </summary>
        [DispId(1298)]
        new object IntersectWith([In] object IntersectObject, [In] AcExtendOption option);
    }
}
