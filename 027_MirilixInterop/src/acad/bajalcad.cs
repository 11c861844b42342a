/*
 * Declares COM interfaces through which managed code drives a host drawing application's 3D
 * solids, color objects, application object and arcs. Each interface is marked ComImport with a
 * fixed GUID, so no managed code implements it: the runtime binds calls to the native object
 * exposing that GUID, and every property get, property set or method call goes into the host. The
 * member lists are the contract with the native type library. Declaration order sets the slot each
 * early-bound call uses, and the DispId attributes give the numbers used for late-bound dispatch,
 * so members cannot be reordered, dropped or renamed freely. Geometry passes as object, which
 * marshals as a COM VARIANT, and several methods return results through out parameters.
 */
namespace Mirilix.Interop.acad {
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("F3BF08F3-D4F1-4625-9A66-2AB64C2AB038")]
    [System.Runtime.InteropServices.TypeLibType((short)4160)]
    public interface IAcad3DSolid : IAcadEntity, IAcadObject {
        string Handle {
            get;
        }
        string ObjectName {
            get;
        }
        /// <summary>
        /// ObjectID and OwnerID are C# long, so the managed signature carries a 64-bit integer for
        /// both.
        /// </summary>
        long ObjectID {
            get;
        }
        /// <summary>
        /// Application and Document are typed object, so callers get a late-bound reference and
        /// must cast it to the interface they expect.
        /// </summary>
        object Application {
            get;
        }
        AcadDatabase Database {
            get;
        }
        bool HasExtensionDictionary {
            get;
        }
        long OwnerID {
            get;
        }
        object Document {
            get;
        }
        /// <summary>
        /// TrueColor returns the AcadAcCmColor wrapper type, while the lowercase color property
        /// further down uses the ACAD_COLOR enumeration. Both are separate members, and each keeps
        /// its place in the list.
        /// </summary>
        AcadAcCmColor TrueColor {
            get;
            set;
        }
        string Layer {
            get;
            set;
        }
        string Linetype {
            get;
            set;
        }
        double LinetypeScale {
            get;
            set;
        }
        bool Visible {
            get;
            set;
        }
        string PlotStyleName {
            get;
            set;
        }
        ACAD_LWEIGHT Lineweight {
            get;
            set;
        }
        string EntityTransparency {
            get;
            set;
        }
        AcadHyperlinks Hyperlinks {
            get;
        }
        string Material {
            get;
            set;
        }
        string EntityName {
            get;
        }
        int EntityType {
            get;
        }
        ACAD_COLOR color {
            get;
            set;
        }
        /// <summary>
        /// The mass-property members from Centroid through RadiiOfGyration are get-only and typed
        /// object, so their values arrive as VARIANTs the caller must inspect or cast. Volume is
        /// the only one in this group that comes back as a plain double.
        /// </summary>
        object Centroid {
            get;
        }
        object MomentOfInertia {
            get;
        }
        object PrincipalDirections {
            get;
        }
        object PrincipalMoments {
            get;
        }
        object ProductOfInertia {
            get;
        }
        object RadiiOfGyration {
            get;
        }
        double Volume {
            get;
        }
        string SolidType {
            get;
        }
        /// <summary>
        /// Position is settable and typed object, so an assignment passes whatever value the caller
        /// supplies to the host with no managed type check.
        /// </summary>
        object Position {
            get;
            set;
        }
        /// <summary>
        /// History and ShowHistory are both settable bools. The interface enforces no link between
        /// them.
        /// </summary>
        bool History {
            get;
            set;
        }
        bool ShowHistory {
            get;
            set;
        }

        /// <summary>
        /// GetXData returns nothing directly. The caller passes the application name, and both the
        /// type and value results come back only through the out parameters.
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
        /// Erase carries a TypeLibFunc attribute in addition to its DispId. That attribute records
        /// flags imported from the type library and does not change how the call is made from C#.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFunc((short)64)]
        [System.Runtime.InteropServices.DispId(1141)]
        void Erase();
        /// <summary>
        /// ArrayPolar, ArrayRectangular, Copy, Mirror and Mirror3D all return object, so their
        /// results come back untyped and must be cast by the caller.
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
        /// Both corners come back through out parameters as object values, and the method itself
        /// returns void.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        /// <summary>
        /// Takes the other object untyped plus an AcExtendOption value and returns object, so the
        /// caller must check what the VARIANT holds before using it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        /// <summary>
        /// Unlike most methods here, Boolean takes the other solid as the Acad3DSolid wrapper type
        /// rather than object, so only values typed that way compile as the argument.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        void Boolean(AcBooleanType Operation, Acad3DSolid SolidObject);
        /// <summary>
        /// Yields two separate results: the returned Acad3DSolid, and the SolidsInterfere flag set
        /// through the out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        Acad3DSolid CheckInterference(Acad3DSolid Object, bool CreateInterferenceSolid, out bool SolidsInterfere);
        /// <summary>
        /// SectionSolid and SliceSolid both take three untyped points. SectionSolid returns a
        /// region, while SliceSolid adds the Negative flag and returns a solid.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        AcadRegion SectionSolid(object Point1, object Point2, object point3);
        [System.Runtime.InteropServices.DispId(11)]
        Acad3DSolid SliceSolid(object Point1, object Point2, object point3, bool Negative);
    }

    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType((short)4160)]
    [System.Runtime.InteropServices.Guid("3C282526-B9FD-4131-9B76-CBCCE8B94ACF")]
    public interface IAcadAcCmColor {
        int EntityColor {
            get;
            set;
        }
        string ColorName {
            get;
        }
        string BookName {
            get;
        }
        /// <summary>
        /// Red, Blue and Green are get-only and declared in that order. This differs from SetRGB's
        /// Red, Green, Blue argument order. The property order fixes their slots and must stay as
        /// it is, and the components are changed only through SetRGB.
        /// </summary>
        int Red {
            get;
        }
        int Blue {
            get;
        }
        int Green {
            get;
        }
        AcColorMethod ColorMethod {
            get;
            set;
        }
        AcColor ColorIndex {
            get;
            set;
        }

        /// <summary>
        /// SetNames takes the color name first and the book name second, while SetColorBookColor
        /// takes the book name first. Passing the same two strings in the same positions to both
        /// methods swaps them in one of the calls.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        void SetNames(string ColorName, string BookName);
        [System.Runtime.InteropServices.DispId(5)]
        void Delete();
        [System.Runtime.InteropServices.DispId(9)]
        void SetRGB(int Red, int Green, int Blue);
        [System.Runtime.InteropServices.DispId(18)]
        void SetColorBookColor(string BookName, string ColorName);
    }

    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("52EE1CD2-A793-4DEC-9DF9-71CE75881F05")]
    [System.Runtime.InteropServices.TypeLibType((short)4160)]
    public interface IAcadApplication {
        bool Visible {
            get;
            set;
        }
        string Name {
            get;
        }
        string Caption {
            get;
        }
        AcadApplication Application {
            get;
        }
        AcadDocument ActiveDocument {
            get;
            set;
        }
        string FullName {
            get;
        }
        int Height {
            get;
            set;
        }
        int WindowLeft {
            get;
            set;
        }
        string Path {
            get;
        }
        int LocaleId {
            get;
        }
        int WindowTop {
            get;
            set;
        }
        string Version {
            get;
        }
        int Width {
            get;
            set;
        }
        AcadPreferences Preferences {
            get;
        }
        bool StatusId {
            get;
        }
        object VBE {
            get;
        }
        AcadMenuGroups MenuGroups {
            get;
        }
        AcadMenuBar MenuBar {
            get;
        }
        AcadDocuments Documents {
            get;
        }
        AcWindowState WindowState {
            get;
            set;
        }
        /// <summary>
        /// HWND is a C# long, giving a 64-bit managed value for the window handle.
        /// </summary>
        long HWND {
            get;
        }

        /// <summary>
        /// ListArx returns object, so the caller must cast the result to whatever collection the
        /// host puts in the VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(18)]
        object ListArx();
        [System.Runtime.InteropServices.DispId(19)]
        void LoadArx(string Name);
        /// <summary>
        /// GetInterfaceObject takes a ProgID string and returns an untyped object that the caller
        /// casts as needed.
        /// </summary>
        [System.Runtime.InteropServices.DispId(20)]
        object GetInterfaceObject(string ProgID);
        [System.Runtime.InteropServices.DispId(23)]
        void UnloadArx(string Name);
        [System.Runtime.InteropServices.DispId(24)]
        void Update();
        /// <summary>
        /// Quit is an ordinary call on the host. Members called after it depend on what the host
        /// does with the connection.
        /// </summary>
        [System.Runtime.InteropServices.DispId(25)]
        void Quit();
        /// <summary>
        /// Zoom passes vParams by ref, so the host may write back into the caller's variable. It
        /// also carries the TypeLibFunc attribute, as Erase does on the entity interfaces.
        /// </summary>
        [System.Runtime.InteropServices.DispId(26)]
        [System.Runtime.InteropServices.TypeLibFunc((short)64)]
        void Zoom(int Type, ref object vParams);
        [System.Runtime.InteropServices.DispId(30)]
        void LoadDVB(string Name);
        [System.Runtime.InteropServices.DispId(31)]
        void UnloadDVB(string Name);
        /// <summary>
        /// Eval takes the expression as a string and returns nothing, so no result value reaches
        /// the caller through this signature.
        /// </summary>
        [System.Runtime.InteropServices.DispId(33)]
        void Eval(string Expression);
        [System.Runtime.InteropServices.DispId(35)]
        void RunMacro(string MacroPath);
        [System.Runtime.InteropServices.DispId(36)]
        void ZoomExtents();
        [System.Runtime.InteropServices.DispId(37)]
        void ZoomAll();
        /// <summary>
        /// ZoomCenter and ZoomWindow take their points untyped as object. ZoomScaled pairs a double
        /// with an AcZoomScaleType value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(38)]
        void ZoomCenter(object Center, double Magnify);
        [System.Runtime.InteropServices.DispId(39)]
        void ZoomScaled(double scale, AcZoomScaleType ScaleType);
        [System.Runtime.InteropServices.DispId(40)]
        void ZoomWindow(object LowerLeft, object UpperRight);
        [System.Runtime.InteropServices.DispId(41)]
        void ZoomPickWindow();
        /// <summary>
        /// GetAcadState returns an AcadState wrapper, so its members can be read without casting.
        /// </summary>
        [System.Runtime.InteropServices.DispId(42)]
        AcadState GetAcadState();
        [System.Runtime.InteropServices.DispId(43)]
        void ZoomPrevious();
    }

    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType((short)4160)]
    [System.Runtime.InteropServices.Guid("87435401-D917-4FAE-9838-2CB7B0CAF3B1")]
    public interface IAcadArc : IAcadEntity, IAcadObject {
        string Handle {
            get;
        }
        string ObjectName {
            get;
        }
        long ObjectID {
            get;
        }
        object Application {
            get;
        }
        AcadDatabase Database {
            get;
        }
        bool HasExtensionDictionary {
            get;
        }
        long OwnerID {
            get;
        }
        object Document {
            get;
        }
        AcadAcCmColor TrueColor {
            get;
            set;
        }
        string Layer {
            get;
            set;
        }
        string Linetype {
            get;
            set;
        }
        double LinetypeScale {
            get;
            set;
        }
        bool Visible {
            get;
            set;
        }
        string PlotStyleName {
            get;
            set;
        }
        ACAD_LWEIGHT Lineweight {
            get;
            set;
        }
        string EntityTransparency {
            get;
            set;
        }
        AcadHyperlinks Hyperlinks {
            get;
        }
        string Material {
            get;
            set;
        }
        string EntityName {
            get;
        }
        int EntityType {
            get;
        }
        ACAD_COLOR color {
            get;
            set;
        }
        object StartPoint {
            get;
        }
        object Center {
            get;
            set;
        }
        object EndPoint {
            get;
        }
        double Radius {
            get;
            set;
        }
        double StartAngle {
            get;
            set;
        }
        double EndAngle {
            get;
            set;
        }
        double TotalAngle {
            get;
        }
        double ArcLength {
            get;
        }
        double Thickness {
            get;
            set;
        }
        double Area {
            get;
        }
        object Normal {
            get;
            set;
        }

        [System.Runtime.InteropServices.DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        [System.Runtime.InteropServices.DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        [System.Runtime.InteropServices.DispId(1028)]
        void Delete();
        [System.Runtime.InteropServices.DispId(1033)]
        AcadDictionary GetExtensionDictionary();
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
        /// <summary>
        /// Offset is the only arc-specific method and returns object. Its DispId 10 also appears on
        /// SectionSolid in the solid interface, which is allowed because dispatch ids are scoped to
        /// each interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        object Offset(double Distance);
    }
}
