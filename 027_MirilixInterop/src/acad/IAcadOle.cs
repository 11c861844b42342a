/*
 * Declares the COM interface of an OLE item placed as an entity. It covers the shared object and
 * entity members, the item's placement, size, scale and aspect settings, its type, plot quality
 * and source application, and the entity editing methods. All calls go to the COM server, with
 * members listed in slot order and base members first.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [Guid("49B9397A-4EFD-4087-A188-06ABF76AA9C5")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadOle : IAcadEntity, IAcadObject {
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
        /// The members from InsertionPoint on belong to this interface only. InsertionPoint is an
        /// object marshaled as a VARIANT, unlike the double-typed size and scale members.
        /// </summary>
        object InsertionPoint { get; set; }

        double Rotation { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        /// <summary>
        /// ScaleWidth and ScaleHeight are separate settable doubles beside Width and Height, and
        /// LockAspectRatio is a plain flag. Nothing in this interface links them, so any coupling
        /// happens on the server.
        /// </summary>
        double ScaleWidth { get; set; }

        double ScaleHeight { get; set; }

        bool LockAspectRatio { get; set; }

        AcOleType OleItemType { get; set; }

        AcOlePlotQuality OlePlotQuality { get; set; }

        string OleSourceApp { get; set; }

        [DispId(1026)]
        void GetXData([In][MarshalAs(UnmanagedType.BStr)] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        void Delete();

        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();

        [DispId(1141)]
        [TypeLibFunc(64)]
        void Erase();

        /// <summary>
        /// DispIds 1285 to 1298 number the entity editing methods the same way as in the other
        /// entity interfaces here, so late-bound calls reach the same server methods.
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

        [DispId(1297)]
        void GetBoundingBox([Out] out object MinPoint, [Out] out object MaxPoint);

        [DispId(1298)]
        object IntersectWith([In] object IntersectObject, [In] AcExtendOption option);
    }
}
