/*
 * Declares early-bound COM interop interfaces through which managed code drives objects from a
 * drawing application's automation type library: several entity kinds, group and hyperlink
 * collections, and an id pair record. Each interface is marked ComImport with a fixed Guid, so the
 * runtime never implements it. Instead, a runtime callable wrapper obtained from the host is cast
 * to the interface through that IID, and each call is forwarded to the matching COM slot. A
 * ComImport interface gets no vtable slots from the interfaces it derives from, so each list
 * repeats the shared object and entity members and must hold every member in slot order. Point,
 * array and selection arguments travel as object, which the marshaler passes as VARIANT.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Collections;

    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("C9CE2A9F-AA7A-4D4B-A712-3A911F1933CF")]
    public interface IAcadExtrudedSurface : IAcadSurface, IAcadEntity, IAcadObject {
        /// <summary>
        /// These properties carry no DispId, so early-bound calls depend only on their position.
        /// For a dual interface, Handle's getter takes the first slot after the three IUnknown and
        /// four IDispatch slots. Inserting, removing or reordering any member shifts every later
        /// slot and sends calls to the wrong COM method.
        /// </summary>
        string Handle { get; }
        string ObjectName { get; }
        /// <summary>
        /// ObjectID and OwnerID are declared as 64-bit long here and in every interface below that
        /// repeats them.
        /// </summary>
        long ObjectID { get; }
        object Application { get; }
        AcadDatabase Database { get; }
        bool HasExtensionDictionary { get; }
        long OwnerID { get; }
        object Document { get; }
        /// <summary>
        /// A property with both accessors takes two consecutive slots, getter first and then
        /// setter. A get-only property takes one slot, so changing an accessor list also moves the
        /// later slots.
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
        /// <summary>
        /// The lowercase name color is kept as it stands. It takes the ACAD_COLOR enum, while
        /// TrueColor above takes an AcadAcCmColor object.
        /// </summary>
        ACAD_COLOR color { get; set; }
        string SurfaceType { get; }
        int UIsolineDensity { get; set; }
        int VIsolineDensity { get; set; }
        AcWireframeType WireframeType { get; set; }
        int MaintainAssociativity { get; set; }
        bool ShowAssociativity { get; set; }
        /// <summary>
        /// This property and SurfTrimAssociativity are typed object, so their values cross as
        /// VARIANT. The caller has to cast whatever comes back.
        /// </summary>
        object EdgeExtensionDistances { get; set; }
        object SurfTrimAssociativity { get; set; }
        double Height { get; set; }
        double TaperAngle { get; set; }
        /// <summary>
        /// Direction has only a getter on this interface, whereas Height and TaperAngle can also be
        /// set.
        /// </summary>
        object Direction { get; }
        
        /// <summary>
        /// Both out parameters are marshaled as VARIANT pointers and arrive as object. The caller
        /// casts them to the array types it expects, and SetXData takes the same pair of values
        /// back.
        /// </summary>
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        
        [DispId(1028)]
        void Delete();
        
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        
        /// <summary>
        /// TypeLibFuncFlags 0x40 is FHidden. It hides Erase from type library browsers but does not
        /// stop callers from invoking it.
        /// </summary>
        [DispId(1141)]
        [TypeLibFunc((short)0x40)]
        void Erase();
        
        /// <summary>
        /// The result is returned as an object VARIANT and must be cast by the caller. The same
        /// holds for ArrayRectangular, Copy, Mirror and Mirror3D below.
        /// </summary>
        [DispId(1285)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
        
        [DispId(1286)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, 
            double DistBetweenCols, double DistBetweenLevels);
        
        [DispId(1287)]
        void Highlight(bool HighlightFlag);
        
        [DispId(1288)]
        object Copy();
        
        [DispId(1289)]
        void Move(object FromPoint, object ToPoint);
        
        [DispId(1290)]
        void Rotate(object BasePoint, double RotationAngle);
        
        [DispId(1291)]
        void Rotate3D(object Point1, object Point2, double RotationAngle);
        
        [DispId(1292)]
        object Mirror(object Point1, object Point2);
        
        [DispId(1293)]
        object Mirror3D(object Point1, object Point2, object point3);
        
        [DispId(1294)]
        void ScaleEntity(object BasePoint, double ScaleFactor);
        
        /// <summary>
        /// The matrix is passed as object, so whatever array the caller supplies is wrapped in a
        /// VARIANT on the way in.
        /// </summary>
        [DispId(1295)]
        void TransformBy(object TransformationMatrix);
        
        [DispId(1296)]
        void Update();
        
        /// <summary>
        /// Both corners come back through out VARIANTs and must be cast by the caller.
        /// </summary>
        [DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        
        /// <summary>
        /// The other entity is passed as object. The AcExtendOption value is marshaled as its
        /// underlying integer.
        /// </summary>
        [DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
    }
    
    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("BE68B4F4-B0A3-4DCD-A5CA-7B0E0DA68D2D")]
    public interface IAcadGeoPositionMarker : IAcadEntity, IAcadObject {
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
        /// Position is an object VARIANT and can be both read and set.
        /// </summary>
        object Position { get; set; }
        string TextString { get; set; }
        string TextStyleName { get; set; }
        AcAttachmentPoint TextJustify { get; set; }
        AcDrawingDirection DrawingDirection { get; set; }
        double TextWidth { get; set; }
        double Height { get; set; }
        double Rotation { get; set; }
        double LineSpacingFactor { get; set; }
        double LineSpacingDistance { get; set; }
        AcLineSpacingStyle LineSpacingStyle { get; set; }
        bool BackgroundFill { get; set; }
        double LandingGap { get; set; }
        double Radius { get; set; }
        bool TextFrameDisplay { get; set; }
        /// <summary>
        /// Latitude and Longitude are exchanged as strings, while Altitude is a double.
        /// </summary>
        string Latitude { get; set; }
        string Longitude { get; set; }
        double Altitude { get; set; }
        string Notes { get; set; }
        
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        
        [DispId(1028)]
        void Delete();
        
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        
        [DispId(1141)]
        [TypeLibFunc((short)0x40)]
        void Erase();
        
        [DispId(1285)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
        
        [DispId(1286)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, 
            double DistBetweenCols, double DistBetweenLevels);
        
        [DispId(1287)]
        void Highlight(bool HighlightFlag);
        
        [DispId(1288)]
        object Copy();
        
        [DispId(1289)]
        void Move(object FromPoint, object ToPoint);
        
        [DispId(1290)]
        void Rotate(object BasePoint, double RotationAngle);
        
        [DispId(1291)]
        void Rotate3D(object Point1, object Point2, double RotationAngle);
        
        [DispId(1292)]
        object Mirror(object Point1, object Point2);
        
        [DispId(1293)]
        object Mirror3D(object Point1, object Point2, object point3);
        
        [DispId(1294)]
        void ScaleEntity(object BasePoint, double ScaleFactor);
        
        [DispId(1295)]
        void TransformBy(object TransformationMatrix);
        
        [DispId(1296)]
        void Update();
        
        [DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        
        [DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
    }
    
    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("D77A260E-F577-4650-8ED9-FF204B7039DC")]
    public interface IAcadGeomapImage : IAcadRasterImage, IAcadEntity, IAcadObject {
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
        int Brightness { get; set; }
        int Contrast { get; set; }
        int Fade { get; set; }
        object Origin { get; set; }
        double Rotation { get; set; }
        double ImageWidth { get; set; }
        double ImageHeight { get; set; }
        string Name { get; set; }
        string ImageFile { get; set; }
        bool ImageVisibility { get; set; }
        bool ClippingEnabled { get; set; }
        /// <summary>
        /// The lowercase name transparency is kept as it stands.
        /// </summary>
        bool transparency { get; set; }
        /// <summary>
        /// Height and Width are get-only, while ImageHeight and ImageWidth above can also be set.
        /// </summary>
        double Height { get; }
        double Width { get; }
        bool ShowRotation { get; set; }
        double ScaleFactor { get; set; }
        int GeoImageBrightness { get; set; }
        int GeoImageContrast { get; set; }
        int GeoImageFade { get; set; }
        /// <summary>
        /// GeoImagePosition, GeoImageWidth and GeoImageHeight are get-only, while the three
        /// GeoImage brightness, contrast and fade values can be set.
        /// </summary>
        object GeoImagePosition { get; }
        double GeoImageWidth { get; }
        double GeoImageHeight { get; }
        
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        
        [DispId(1028)]
        void Delete();
        
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        
        [DispId(1141)]
        [TypeLibFunc((short)0x40)]
        void Erase();
        
        [DispId(1285)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
        
        [DispId(1286)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, 
            double DistBetweenCols, double DistBetweenLevels);
        
        [DispId(1287)]
        void Highlight(bool HighlightFlag);
        
        [DispId(1288)]
        object Copy();
        
        [DispId(1289)]
        void Move(object FromPoint, object ToPoint);
        
        [DispId(1290)]
        void Rotate(object BasePoint, double RotationAngle);
        
        [DispId(1291)]
        void Rotate3D(object Point1, object Point2, double RotationAngle);
        
        [DispId(1292)]
        object Mirror(object Point1, object Point2);
        
        [DispId(1293)]
        object Mirror3D(object Point1, object Point2, object point3);
        
        [DispId(1294)]
        void ScaleEntity(object BasePoint, double ScaleFactor);
        
        [DispId(1295)]
        void TransformBy(object TransformationMatrix);
        
        [DispId(1296)]
        void Update();
        
        [DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        
        [DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        
        /// <summary>
        /// DispIds are scoped to a single interface, so this 13 does not clash with SetPattern's 13
        /// in IAcadHatch. The boundary is passed as object, and the parameter name boundry is kept
        /// as it stands.
        /// </summary>
        [DispId(13)]
        void ClipBoundary(object boundry);
    }
    
    [ComImport()]
    [DefaultMember("Item")]
    [TypeLibType((short)4160)]
    [Guid("2DB9C67E-2834-4616-9AED-C436300148A2")]
    public interface IAcadGroup : IAcadObject, IEnumerable {
        string Handle { get; }
        string ObjectName { get; }
        long ObjectID { get; }
        object Application { get; }
        AcadDatabase Database { get; }
        bool HasExtensionDictionary { get; }
        long OwnerID { get; }
        object Document { get; }
        int Count { get; }
        /// <summary>
        /// These properties have only setters, so nothing can be read back through this interface.
        /// Each still takes one slot, which keeps later members in place.
        /// </summary>
        AcadAcCmColor TrueColor { set; }
        string Layer { set; }
        string Linetype { set; }
        double LinetypeScale { set; }
        bool Visible { set; }
        string PlotStyleName { set; }
        ACAD_LWEIGHT Lineweight { set; }
        string Name { get; set; }
        string Material { set; }
        /// <summary>
        /// Unlike the entity interfaces, this interface types color as AcColor.
        /// </summary>
        AcColor color { set; }
        
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        
        [DispId(1028)]
        void Delete();
        
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        
        [DispId(1141)]
        [TypeLibFunc((short)0x40)]
        void Erase();
        
        /// <summary>
        /// DispId 0 is DISPID_VALUE, the default member for IDispatch callers. Index is an object
        /// VARIANT, so the caller chooses what kind of key to pass.
        /// </summary>
        [DispId(0)]
        AcadEntity Item(object Index);
        
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The runtime adapts the returned IEnumVARIANT to
        /// IEnumerator. TypeLibFuncFlags 0x41 is FRestricted | FHidden.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc((short)0x41)]
        IEnumerator GetEnumerator();
        
        /// <summary>
        /// Highlight has DispId 7 here but 1287 on the entity interfaces, because each interface
        /// numbers its own members.
        /// </summary>
        [DispId(7)]
        void Highlight(bool HighlightFlag);
        
        /// <summary>
        /// The objects to add or remove are passed as a single object VARIANT, so a managed array
        /// is wrapped before it crosses. RemoveItems follows the same pattern.
        /// </summary>
        [DispId(11)]
        void AppendItems(object Objects);
        
        [DispId(12)]
        void RemoveItems(object Objects);
        
        [DispId(14)]
        void Update();
    }
    
    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("257DF530-AE46-4A50-8948-54948B2AB045")]
    [DefaultMember("Item")]
    public interface IAcadGroups : IAcadObject, IEnumerable {
        string Handle { get; }
        string ObjectName { get; }
        long ObjectID { get; }
        object Application { get; }
        AcadDatabase Database { get; }
        bool HasExtensionDictionary { get; }
        long OwnerID { get; }
        object Document { get; }
        int Count { get; }
        
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        
        [DispId(1028)]
        void Delete();
        
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        
        [DispId(1141)]
        [TypeLibFunc((short)0x40)]
        void Erase();
        
        /// <summary>
        /// Item looks up a group through an object VARIANT index and returns AcadGroup, not an
        /// entity.
        /// </summary>
        [DispId(0)]
        AcadGroup Item(object Index);
        
        [DispId(-4)]
        [TypeLibFunc((short)0x41)]
        IEnumerator GetEnumerator();
        
        /// <summary>
        /// The name is passed as a BSTR, and the new group comes back typed as AcadGroup.
        /// </summary>
        [DispId(2)]
        AcadGroup Add(string Name);
    }
    
    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("BE6851C4-0977-4A73-8DEC-A9E3A24ABAD2")]
    public interface IAcadHatch : IAcadEntity, IAcadObject {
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
        object Normal { get; set; }
        /// <summary>
        /// NumberOfLoops, PatternType and PatternName have only getters. Changing the pattern type
        /// and name goes through SetPattern.
        /// </summary>
        int NumberOfLoops { get; }
        AcPatternType PatternType { get; }
        string PatternName { get; }
        double PatternAngle { get; set; }
        double PatternScale { get; set; }
        double PatternSpace { get; set; }
        AcISOPenWidth ISOPenWidth { get; set; }
        bool PatternDouble { get; set; }
        double Elevation { get; set; }
        bool AssociativeHatch { get; set; }
        AcHatchStyle HatchStyle { get; set; }
        AcadAcCmColor GradientColor1 { get; set; }
        AcadAcCmColor GradientColor2 { get; set; }
        double GradientAngle { get; set; }
        bool GradientCentered { get; set; }
        string GradientName { get; set; }
        AcHatchObjectType HatchObjectType { get; set; }
        /// <summary>
        /// Area is get-only, while Origin and BackgroundColor below can also be set.
        /// </summary>
        double Area { get; }
        object Origin { get; set; }
        AcadAcCmColor BackgroundColor { get; set; }
        
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        
        [DispId(1028)]
        void Delete();
        
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        
        [DispId(1141)]
        [TypeLibFunc((short)0x40)]
        void Erase();
        
        [DispId(1285)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
        
        [DispId(1286)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, 
            double DistBetweenCols, double DistBetweenLevels);
        
        [DispId(1287)]
        void Highlight(bool HighlightFlag);
        
        [DispId(1288)]
        object Copy();
        
        [DispId(1289)]
        void Move(object FromPoint, object ToPoint);
        
        [DispId(1290)]
        void Rotate(object BasePoint, double RotationAngle);
        
        [DispId(1291)]
        void Rotate3D(object Point1, object Point2, double RotationAngle);
        
        [DispId(1292)]
        object Mirror(object Point1, object Point2);
        
        [DispId(1293)]
        object Mirror3D(object Point1, object Point2, object point3);
        
        [DispId(1294)]
        void ScaleEntity(object BasePoint, double ScaleFactor);
        
        [DispId(1295)]
        void TransformBy(object TransformationMatrix);
        
        [DispId(1296)]
        void Update();
        
        [DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        
        [DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
        
        /// <summary>
        /// The pattern type is taken as int, while the PatternType property returns AcPatternType.
        /// An enum value must be cast to int when it is passed in.
        /// </summary>
        [DispId(13)]
        void SetPattern(int PatternType, string PatternName);
        
        /// <summary>
        /// Each loop is given as one object VARIANT holding the boundary objects. AppendInnerLoop
        /// and InsertLoopAt use the same form.
        /// </summary>
        [DispId(14)]
        void AppendOuterLoop(object ObjectArray);
        
        [DispId(15)]
        void AppendInnerLoop(object ObjectArray);
        
        /// <summary>
        /// InsertLoopAt takes a position, the loop kind as AcLoopType and the boundary objects.
        /// GetLoopAt reads a loop back through an out VARIANT.
        /// </summary>
        [DispId(16)]
        void InsertLoopAt(int Index, AcLoopType LoopType, object ObjectArray);
        
        [DispId(17)]
        void GetLoopAt(int Index, out object ObjectArray);
        
        /// <summary>
        /// Evaluate takes no arguments and returns nothing.
        /// </summary>
        [DispId(18)]
        void Evaluate();
    }
    
    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("9E48F748-72FE-4FAB-9765-A662B3AC37CE")]
    public interface IAcadHelix : IAcadEntity, IAcadObject {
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
        object Position { get; set; }
        /// <summary>
        /// Constrain and Twist are enum-typed and are marshaled as their underlying integers.
        /// </summary>
        AcHelixConstrainType Constrain { get; set; }
        double Height { get; set; }
        double Turns { get; set; }
        double TurnHeight { get; set; }
        double BaseRadius { get; set; }
        double TopRadius { get; set; }
        AcHelixTwistType Twist { get; set; }
        /// <summary>
        /// TurnSlope and TotalLength are get-only, while Height, Turns, TurnHeight and both radii
        /// can be set.
        /// </summary>
        double TurnSlope { get; }
        double TotalLength { get; }
        
        [DispId(1026)]
        void GetXData(string AppName, out object XDataType, out object XDataValue);
        
        [DispId(1027)]
        void SetXData(object XDataType, object XDataValue);
        
        [DispId(1028)]
        void Delete();
        
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        
        [DispId(1141)]
        [TypeLibFunc((short)0x40)]
        void Erase();
        
        [DispId(1285)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
        
        [DispId(1286)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, 
            double DistBetweenCols, double DistBetweenLevels);
        
        [DispId(1287)]
        void Highlight(bool HighlightFlag);
        
        [DispId(1288)]
        object Copy();
        
        [DispId(1289)]
        void Move(object FromPoint, object ToPoint);
        
        [DispId(1290)]
        void Rotate(object BasePoint, double RotationAngle);
        
        [DispId(1291)]
        void Rotate3D(object Point1, object Point2, double RotationAngle);
        
        [DispId(1292)]
        object Mirror(object Point1, object Point2);
        
        [DispId(1293)]
        object Mirror3D(object Point1, object Point2, object point3);
        
        [DispId(1294)]
        void ScaleEntity(object BasePoint, double ScaleFactor);
        
        [DispId(1295)]
        void TransformBy(object TransformationMatrix);
        
        [DispId(1296)]
        void Update();
        
        [DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);
        
        [DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);
    }
    
    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("842D073F-0DEE-4B16-8932-9633BA72B6A5")]
    public interface IAcadHyperlink {
        string URL { get; set; }
        string URLDescription { get; set; }
        object Application { get; }
        string URLNamedLocation { get; set; }
        
        [DispId(4)]
        void Delete();
    }
    
    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("5175757D-927E-47BD-8F7A-17B9A4C69E0B")]
    [DefaultMember("Item")]
    public interface IAcadHyperlinks : IEnumerable {
        int Count { get; }
        object Application { get; }
        
        [DispId(0)]
        AcadHyperlink Item(int Index);
        
        [DispId(-4)]
        [TypeLibFunc((short)0x41)]
        IEnumerator GetEnumerator();
        
        /// <summary>
        /// Name is a string, but Description and NamedLocation are object VARIANTs. The new
        /// hyperlink is returned typed as AcadHyperlink.
        /// </summary>
        [DispId(3)]
        AcadHyperlink Add(string Name, object Description, object NamedLocation);
    }
    
    [ComImport()]
    [TypeLibType((short)4160)]
    [Guid("0AAE4A11-8E81-4A97-A589-1017E1217D34")]
    public interface IAcadIdPair {
        bool IsCloned { get; }
        bool IsOwnerXlated { get; }
        bool IsPrimary { get; }
        long key { get; }
        long Value { get; }
        object Application { get; }
    }
}
