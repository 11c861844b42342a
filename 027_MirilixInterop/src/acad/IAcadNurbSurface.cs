/*
 * Declares the COM interface of a surface entity. It covers the object and entity members shared
 * with the other entity interfaces here, settings for isoline density, wireframe, associativity
 * and hull display, and the entity editing methods. Every member forwards to the COM server.
 * Members are listed in slot order with base members first, so the runtime can bind a call by
 * vtable position or by DispId.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [Guid("2471D82E-4288-49EB-8DEB-8344868B8E98")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadNurbSurface : IAcadSurface, IAcadEntity, IAcadObject {
        string Handle { get; }

        string ObjectName { get; }

        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        /// <summary>
        /// TrueColor through color are the entity members also declared in IAcadOle and
        /// IAcadPViewport, in the same order, right after the object members.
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
        /// Among the interfaces here, the members from SurfaceType on appear only in this one and
        /// follow the entity block. EdgeExtensionDistances and SurfTrimAssociativity are plain
        /// objects that marshal as VARIANTs.
        /// </summary>
        string SurfaceType { get; }

        int UIsolineDensity { get; set; }

        int VIsolineDensity { get; set; }

        AcWireframeType WireframeType { get; set; }

        int MaintainAssociativity { get; set; }

        bool ShowAssociativity { get; set; }

        object EdgeExtensionDistances { get; set; }

        object SurfTrimAssociativity { get; set; }

        bool CvHullDisplay { get; set; }

        [DispId(1026)]
        void GetXData([In][MarshalAs(UnmanagedType.BStr)] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        void Delete();

        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();

        [TypeLibFunc(64)]
        [DispId(1141)]
        void Erase();

        /// <summary>
        /// ArrayPolar, ArrayRectangular, Copy, the two mirror methods and IntersectWith return
        /// their results as object, marshaled from VARIANT, so the caller has to cast them.
        /// </summary>
        [DispId(1285)]
        object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [In] object CenterPoint);

        [DispId(1286)]
        object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);

        [DispId(1287)]
        void Highlight([In] bool HighlightFlag);

        [DispId(1288)]
        object Copy();

        [DispId(1289)]
        void Move([In] object FromPoint, [In] object ToPoint);

        [DispId(1290)]
        void Rotate([In] object BasePoint, [In] double RotationAngle);

        [DispId(1291)]
        void Rotate3D([In] object Point1, [In] object Point2, [In] double RotationAngle);

        [DispId(1292)]
        object Mirror([In] object Point1, [In] object Point2);

        [DispId(1293)]
        object Mirror3D([In] object Point1, [In] object Point2, [In] object point3);

        [DispId(1294)]
        void ScaleEntity([In] object BasePoint, [In] double ScaleFactor);

        [DispId(1295)]
        void TransformBy([In] object TransformationMatrix);

        [DispId(1296)]
        void Update();

        /// <summary>
        /// GetBoundingBox hands back both corner points through out parameters typed object.
        /// </summary>
        [DispId(1297)]
        void GetBoundingBox([Out] out object MinPoint, [Out] out object MaxPoint);

        [DispId(1298)]
        object IntersectWith([In] object IntersectObject, [In] AcExtendOption option);
    }
}
