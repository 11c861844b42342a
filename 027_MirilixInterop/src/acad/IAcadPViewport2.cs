/*
 * Declares IAcadPViewport2, a COM-imported interface for a viewport entity that exposes entity
 * styling, view geometry, snap and grid settings, scale and linked views, plus the common entity
 * editing methods. It redeclares with new every member of IAcadPViewport, IAcadEntity and
 * IAcadObject, so this list fixes the full vtable order the runtime calls through. Grid and snap
 * spacing are read through paired out doubles and written as two doubles, while points and
 * matrices are plain object VARIANTs.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;
    
    
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    [System.Runtime.InteropServices.GuidAttribute("9FDCDF4A-322A-4F2B-ACED-16438FEB61F8")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IAcadPViewport2 : IAcadPViewport, IAcadEntity, IAcadObject {
        
        /// <summary>
        /// Redeclared inherited members start here. A ComImport interface gets vtable slots only
        /// for what it declares, so each base member is repeated in the server's order, and any
        /// reordering misroutes later calls.
        /// </summary>
        new string Handle {
            get;
        }
        
        new string ObjectName {
            get;
        }
        
        new long ObjectID {
            get;
        }
        
        new object Application {
            get;
        }
        
        new AcadDatabase Database {
            get;
        }
        
        new bool HasExtensionDictionary {
            get;
        }
        
        new long OwnerID {
            get;
        }
        
        new object Document {
            get;
        }
        
        new int ObjectID32 {
            get;
        }
        
        new int OwnerID32 {
            get;
        }
        
        /// <summary>
        /// TrueColor returns a color wrapper object, while the color property further down goes
        /// through the ACAD_COLOR enum. They are separate slots with separate types.
        /// </summary>
        new AcadAcCmColor TrueColor {
            get;
            set;
        }
        
        new string Layer {
            get;
            set;
        }
        
        new string Linetype {
            get;
            set;
        }
        
        new double LinetypeScale {
            get;
            set;
        }
        
        new bool Visible {
            get;
            set;
        }
        
        new string PlotStyleName {
            get;
            set;
        }
        
        /// <summary>
        /// Enum values such as ACAD_LWEIGHT cross the boundary as integers, so the enum must match
        /// the server's numbering.
        /// </summary>
        new ACAD_LWEIGHT Lineweight {
            get;
            set;
        }
        
        new string EntityTransparency {
            get;
            set;
        }
        
        new AcadHyperlinks Hyperlinks {
            get;
        }
        
        new string Material {
            get;
            set;
        }
        
        new string EntityName {
            get;
        }
        
        new int EntityType {
            get;
        }
        
        new ACAD_COLOR color {
            get;
            set;
        }
        
        /// <summary>
        /// Center, Direction, SnapBasePoint and Target are object in both directions. Values are
        /// passed as VARIANTs and checked only by the server.
        /// </summary>
        new object Center {
            get;
            set;
        }
        
        new object Direction {
            get;
            set;
        }
        
        new bool GridOn {
            get;
            set;
        }
        
        new double Height {
            get;
            set;
        }
        
        new double Width {
            get;
            set;
        }
        
        new bool ViewportOn {
            get;
            set;
        }
        
        /// <summary>
        /// Clipped has only a getter, so this interface cannot set it.
        /// </summary>
        new bool Clipped {
            get;
        }
        
        new bool DisplayLocked {
            get;
            set;
        }
        
        /// <summary>
        /// StandardScale is an enum, and CustomScale is a separate double slot.
        /// </summary>
        new AcViewportScale StandardScale {
            get;
            set;
        }
        
        new double CustomScale {
            get;
            set;
        }
        
        new string StyleSheet {
            get;
            set;
        }
        
        new bool UCSPerViewport {
            get;
            set;
        }
        
        new object SnapBasePoint {
            get;
            set;
        }
        
        new bool SnapOn {
            get;
            set;
        }
        
        new double SnapRotationAngle {
            get;
            set;
        }
        
        new bool UCSIconOn {
            get;
            set;
        }
        
        new bool UCSIconAtOrigin {
            get;
            set;
        }
        
        new double TwistAngle {
            get;
            set;
        }
        
        new double LensLength {
            get;
            set;
        }
        
        new bool RemoveHiddenLines {
            get;
            set;
        }
        
        new object Target {
            get;
            set;
        }
        
        new int ArcSmoothness {
            get;
            set;
        }
        
        new int VisualStyle {
            get;
            set;
        }
        
        new int ShadePlot {
            get;
            set;
        }
        
        /// <summary>
        /// ModelView and SheetView can be set to AcadView wrappers. HasSheetView is a read-only
        /// flag in its own slot.
        /// </summary>
        new AcadView ModelView {
            get;
            set;
        }
        
        new AcadView SheetView {
            get;
            set;
        }
        
        /// <summary>
        /// LabelBlockId is a 64-bit long and LabelBlockId32 a separate int slot, and both are
        /// writable.
        /// </summary>
        new long LabelBlockId {
            get;
            set;
        }
        
        new bool HasSheetView {
            get;
        }
        
        new int LabelBlockId32 {
            get;
            set;
        }
        
        new bool LayerPropertyOverrides {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(1026)]
        new void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [System.Runtime.InteropServices.DispIdAttribute(1027)]
        new void SetXData(object XDataType, object XDataValue);
        
        [System.Runtime.InteropServices.DispIdAttribute(1028)]
        new void Delete();
        
        [System.Runtime.InteropServices.DispIdAttribute(1033)]
        new AcadDictionary GetExtensionDictionary();
        
        /// <summary>
        /// Flag 64 (TypeLibFuncFlags.FHidden) hides Erase from type-library tools only, and the
        /// method remains callable.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1141)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        new void Erase();
        
        /// <summary>
        /// ArrayPolar and ArrayRectangular return object, as do Copy, Mirror and Mirror3D. Callers
        /// must cast or inspect the VARIANT result before using it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1285)]
        new object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
        
        [System.Runtime.InteropServices.DispIdAttribute(1286)]
        new object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
        
        [System.Runtime.InteropServices.DispIdAttribute(1287)]
        new void Highlight(bool HighlightFlag);
        
        [System.Runtime.InteropServices.DispIdAttribute(1288)]
        new object Copy();
        
        [System.Runtime.InteropServices.DispIdAttribute(1289)]
        new void Move(object FromPoint, object ToPoint);
        
        [System.Runtime.InteropServices.DispIdAttribute(1290)]
        new void Rotate(object BasePoint, double RotationAngle);
        
        [System.Runtime.InteropServices.DispIdAttribute(1291)]
        new void Rotate3D(object Point1, object Point2, double RotationAngle);
        
        [System.Runtime.InteropServices.DispIdAttribute(1292)]
        new object Mirror(object Point1, object Point2);
        
        [System.Runtime.InteropServices.DispIdAttribute(1293)]
        new object Mirror3D(object Point1, object Point2, object point3);
        
        [System.Runtime.InteropServices.DispIdAttribute(1294)]
        new void ScaleEntity(object BasePoint, double ScaleFactor);
        
        [System.Runtime.InteropServices.DispIdAttribute(1295)]
        new void TransformBy(object TransformationMatrix);
        
        [System.Runtime.InteropServices.DispIdAttribute(1296)]
        new void Update();
        
        /// <summary>
        /// The two corners come back only through out object parameters, and both must be cast
        /// after the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1297)]
        new void GetBoundingBox(out object MinPoint, out object MaxPoint);
        
        /// <summary>
        /// The result is an untyped object. The AcExtendOption value is passed as its integer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1298)]
        new object IntersectWith(object IntersectObject, AcExtendOption option);

        /// <summary>
        /// These viewport methods use small DispIds from 18 to 22 and then 36, unlike the 12xx
        /// entity methods above. Their slots still follow declaration order. The getters write both
        /// spacings through out doubles, and the setters take the same X and Y order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        new void GetGridSpacing(out double XSpacing, out double YSpacing);

        [System.Runtime.InteropServices.DispIdAttribute(19)]
        new void SetGridSpacing(double XSpacing, double YSpacing);
        
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        new void GetSnapSpacing(out double XSpacing, out double YSpacing);
        
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        new void SetSnapSpacing(double XSpacing, double YSpacing);
        
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        new void Display(bool bStatus);

        [System.Runtime.InteropServices.DispIdAttribute(36)]
        new void SyncModelView();
    }
}
