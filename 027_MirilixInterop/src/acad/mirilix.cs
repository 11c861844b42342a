/*
 * Declares COM interfaces for attribute definitions and for attribute references placed in a
 * drawing. Both are ComImport interfaces with fixed GUIDs, so every member call goes through the
 * runtime into the host application. Each repeats the shared entity members in the same order,
 * then its own text and attribute properties, then the shared method set. Their text properties
 * are declared in different orders, so the two layouts are not interchangeable even where member
 * names match. In IAcadAttributeReference, Constant and LockPosition are read-only, while
 * IAcadAttribute lets both be set.
 */
namespace Mirilix.Interop.acad {
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("47315E42-4126-4102-863E-81C91B925579")]
    [System.Runtime.InteropServices.TypeLibType((short)4160)]
    public interface IAcadAttribute : IAcadEntity, IAcadObject {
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
        /// <summary>
        /// FieldLength and TextGenerationFlag are plain ints. Nothing in the managed signature
        /// limits their range, so invalid values surface only as errors from the host.
        /// </summary>
        int FieldLength {
            get;
            set;
        }
        /// <summary>
        /// TagString, PromptString and TextString are three separate settable strings. The
        /// interface keeps no link between them.
        /// </summary>
        string TagString {
            get;
            set;
        }
        string PromptString {
            get;
            set;
        }
        string TextString {
            get;
            set;
        }
        string StyleName {
            get;
            set;
        }
        /// <summary>
        /// Alignment, HorizontalAlignment and VerticalAlignment are all settable, each with its own
        /// enumeration type. The interface does not keep them consistent with each other.
        /// </summary>
        AcAlignment Alignment {
            get;
            set;
        }
        AcHorizontalAlignment HorizontalAlignment {
            get;
            set;
        }
        AcVerticalAlignment VerticalAlignment {
            get;
            set;
        }
        double Height {
            get;
            set;
        }
        double Rotation {
            get;
            set;
        }
        double ScaleFactor {
            get;
            set;
        }
        double ObliqueAngle {
            get;
            set;
        }
        /// <summary>
        /// TextAlignmentPoint, InsertionPoint and Normal are settable object values, so any value
        /// can be assigned without a managed type check.
        /// </summary>
        object TextAlignmentPoint {
            get;
            set;
        }
        object InsertionPoint {
            get;
            set;
        }
        object Normal {
            get;
            set;
        }
        int TextGenerationFlag {
            get;
            set;
        }
        double Thickness {
            get;
            set;
        }
        /// <summary>
        /// Mode is exposed as a plain int beside the separate bool flags that follow it. The
        /// interface itself enforces no relation between Mode and those flags.
        /// </summary>
        int Mode {
            get;
            set;
        }
        bool UpsideDown {
            get;
            set;
        }
        bool Backward {
            get;
            set;
        }
        bool Invisible {
            get;
            set;
        }
        bool Constant {
            get;
            set;
        }
        bool Verify {
            get;
            set;
        }
        bool Preset {
            get;
            set;
        }
        bool LockPosition {
            get;
            set;
        }
        /// <summary>
        /// The MText group (MTextAttribute, its content, boundary width and drawing direction) is
        /// settable. UpdateMTextAttribute at the end of the method list is a separate call.
        /// </summary>
        bool MTextAttribute {
            get;
            set;
        }
        string MTextAttributeContent {
            get;
            set;
        }
        double MTextBoundaryWidth {
            get;
            set;
        }
        AcDrawingDirection MTextDrawingDirection {
            get;
            set;
        }

        /// <summary>
        /// GetXData returns both results only through out parameters. The caller supplies just the
        /// application name.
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
        /// The TypeLibFunc attribute on Erase only records flags imported from the type library and
        /// does not alter how C# makes the call.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFunc((short)64)]
        [System.Runtime.InteropServices.DispId(1141)]
        void Erase();
        /// <summary>
        /// The array, copy and mirror methods return object, so callers cast their results
        /// themselves.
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
        /// Both bounding corners come back through out parameters as object values.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        [System.Runtime.InteropServices.DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        /// <summary>
        /// UpdateMTextAttribute uses DispId 28 here but 29 on the attribute reference interface.
        /// Dispatch ids are scoped to each interface, so the two values must not be copied between
        /// them.
        /// </summary>
        [System.Runtime.InteropServices.DispId(28)]
        void UpdateMTextAttribute();
    }

    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("CD91B81A-62B5-43A1-9E2D-82AC34CF505F")]
    [System.Runtime.InteropServices.TypeLibType((short)4160)]
    public interface IAcadAttributeReference : IAcadEntity, IAcadObject {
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
        /// <summary>
        /// Height, InsertionPoint, Normal and the other text properties here are settable, but
        /// their slot positions differ from the same-named members of the definition interface.
        /// </summary>
        double Height {
            get;
            set;
        }
        AcHorizontalAlignment HorizontalAlignment {
            get;
            set;
        }
        object InsertionPoint {
            get;
            set;
        }
        object Normal {
            get;
            set;
        }
        double ObliqueAngle {
            get;
            set;
        }
        double Rotation {
            get;
            set;
        }
        double ScaleFactor {
            get;
            set;
        }
        string StyleName {
            get;
            set;
        }
        string TagString {
            get;
            set;
        }
        object TextAlignmentPoint {
            get;
            set;
        }
        int TextGenerationFlag {
            get;
            set;
        }
        string TextString {
            get;
            set;
        }
        double Thickness {
            get;
            set;
        }
        AcVerticalAlignment VerticalAlignment {
            get;
            set;
        }
        /// <summary>
        /// FieldLength and Alignment come after the text properties here, not before them as in the
        /// definition interface.
        /// </summary>
        int FieldLength {
            get;
            set;
        }
        AcAlignment Alignment {
            get;
            set;
        }
        bool UpsideDown {
            get;
            set;
        }
        bool Backward {
            get;
            set;
        }
        bool Invisible {
            get;
            set;
        }
        /// <summary>
        /// Constant and LockPosition are get-only on references, so code that sets them through the
        /// definition interface cannot do the same here.
        /// </summary>
        bool Constant {
            get;
        }
        bool LockPosition {
            get;
        }
        bool MTextAttribute {
            get;
            set;
        }
        string MTextAttributeContent {
            get;
            set;
        }
        double MTextBoundaryWidth {
            get;
            set;
        }
        AcDrawingDirection MTextDrawingDirection {
            get;
            set;
        }

        /// <summary>
        /// GetXData again returns its type and value only through out parameters, matching the
        /// definition interface's DispId.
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
        /// The DispId and TypeLibFunc attributes on Erase appear in the opposite order from the
        /// definition interface. Attribute order has no effect on the call.
        /// </summary>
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
        /// <summary>
        /// IntersectWith takes the other object untyped and returns object, so callers must inspect
        /// the returned VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        /// <summary>
        /// UpdateMTextAttribute here uses DispId 29, unlike 28 in the definition interface.
        /// Late-bound callers must use the number belonging to this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(29)]
        void UpdateMTextAttribute();
    }
}
