/*
 * Declares the COM interface of a viewport entity. It covers the shared object and entity members,
 * and view settings such as center, direction, target, twist and lens length. It also covers grid
 * and snap state, scale, visual style and linked views, then the entity editing methods and a few
 * viewport-only methods. Calls go to the COM server, members are kept in slot order with base
 * members first, and the viewport-only methods use their own small DispIds.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [Guid("8E70F234-A6D0-4373-87C6-F041E6396E43")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadPViewport : IAcadEntity, IAcadObject {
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
        /// From Center on, the members belong to this interface only. Center, Direction,
        /// SnapBasePoint and Target are objects marshaled as VARIANTs.
        /// </summary>
        object Center { get; set; }

        object Direction { get; set; }

        bool GridOn { get; set; }

        double Height { get; set; }

        double Width { get; set; }

        bool ViewportOn { get; set; }

        /// <summary>
        /// Clipped, HasSheetView and LayerPropertyOverrides are read-only, and this interface gives
        /// no direct way to set what they report.
        /// </summary>
        bool Clipped { get; }

        bool DisplayLocked { get; set; }

        /// <summary>
        /// StandardScale is typed as the AcViewportScale enum, while StandardScale2 further down is
        /// a plain int; both are settable.
        /// </summary>
        AcViewportScale StandardScale { get; set; }

        double CustomScale { get; set; }

        string StyleSheet { get; set; }

        bool UCSPerViewport { get; set; }

        object SnapBasePoint { get; set; }

        bool SnapOn { get; set; }

        double SnapRotationAngle { get; set; }

        bool UCSIconOn { get; set; }

        bool UCSIconAtOrigin { get; set; }

        double TwistAngle { get; set; }

        double LensLength { get; set; }

        bool RemoveHiddenLines { get; set; }

        object Target { get; set; }

        int ArcSmoothness { get; set; }

        int VisualStyle { get; set; }

        int ShadePlot { get; set; }

        /// <summary>
        /// ModelView and SheetView take AcadView wrappers, so assigning one passes a COM interface
        /// pointer to the server.
        /// </summary>
        AcadView ModelView { get; set; }

        AcadView SheetView { get; set; }

        long LabelBlockId { get; set; }

        bool HasSheetView { get; }

        int StandardScale2 { get; set; }

        bool LayerPropertyOverrides { get; }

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

        /// <summary>
        /// Grid and snap spacing are read and written as X and Y pairs. The getters return both
        /// values through out parameters, and a single call such as SetGridSpacing(10, 5) sets both
        /// at once.
        /// </summary>
        [DispId(18)]
        void GetGridSpacing([Out] out double XSpacing, [Out] out double YSpacing);

        [DispId(19)]
        void SetGridSpacing([In] double XSpacing, [In] double YSpacing);

        [DispId(20)]
        void GetSnapSpacing([Out] out double XSpacing, [Out] out double YSpacing);

        [DispId(21)]
        void SetSnapSpacing([In] double XSpacing, [In] double YSpacing);

        /// <summary>
        /// DispIds 18 to 22 and 36 lie far below the shared 1026 to 1298 range. They must match the
        /// server's type library as given and must not be renumbered.
        /// </summary>
        [DispId(22)]
        void Display([In] bool bStatus);

        [DispId(36)]
        void SyncModelView();
    }
}
