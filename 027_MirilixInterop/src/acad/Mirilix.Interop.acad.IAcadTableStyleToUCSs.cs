/*
 * Declares COM interop interfaces through which managed code drives table styles, text, text
 * styles, tolerances, toolbars, traces and coordinate-system records of a drawing application,
 * plus their collections. Each interface is marked ComImport with a fixed Guid, so a COM object
 * cast to it is called through this shape, and it is dual, so members can be reached through the
 * vtable or by DispId through IDispatch. Object and entity interfaces restate the members of
 * IAcadObject and IAcadEntity ahead of their own, because a ComImport interface's vtable is built
 * only from what it declares itself. Collections pair Item at DispId 0 with an enumerator at
 * DispId -4, so default-member lookup and foreach both work.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad;

/// <summary>
/// Table-style object with two families of cell formatting calls: one keyed by row type, and one
/// with a 2 suffix keyed by cell style name.
/// </summary>
[ComImport]
[Guid("0FE4779E-AD2A-4119-BEA5-2CD6C1E46660")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface IAcadTableStyle : IAcadObject
{
    /// <summary>
    /// Members from Handle through Document, and GetXData through Erase below, restate IAcadObject.
    /// Keep the declaration order: a dual interface's vtable slots follow it, and moving one member
    /// shifts every later slot.
    /// </summary>
    string Handle { get; }
    string ObjectName { get; }
    long ObjectID { get; }
    object Application { get; }
    AcadDatabase Database { get; }
    bool HasExtensionDictionary { get; }
    long OwnerID { get; }
    object Document { get; }
    string Name { get; set; }
    string Description { get; set; }
    int BitFlags { get; set; }
    AcTableDirection FlowDirection { get; set; }
    double HorzCellMargin { get; set; }
    double VertCellMargin { get; set; }
    bool TitleSuppressed { get; set; }
    bool HeaderSuppressed { get; set; }
    /// <summary>
    /// NumCellStyles is read-only here; cell styles are added, renamed and removed through the
    /// CreateCellStyle to DeleteCellStyle methods below.
    /// </summary>
    int NumCellStyles { get; }
    /// <summary>
    /// The property setter takes only the id; SetTemplateId further down also takes an
    /// AcMergeCellStyleOption.
    /// </summary>
    long TemplateId { get; set; }

    /// <summary>
    /// GetXData through Erase keep the same DispIds, 1026 to 1141, in every object interface here.
    /// GetXData is void, so both values come back through out parameters typed object; SetXData
    /// takes the same pair.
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
    /// FHidden only hides Erase from type-library browsers; managed code can still call it.
    /// </summary>
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(1141)]
    void Erase();
    /// <summary>
    /// In the row-type family, each getter takes one AcRowType, while each matching setter takes an
    /// int named rowTypes, so callers convert the enum to int when setting.
    /// </summary>
    [DispId(9)]
    string GetTextStyle(AcRowType rowType);
    [DispId(10)]
    void SetTextStyle(int rowTypes, string bstrName);
    [DispId(11)]
    double GetTextHeight(AcRowType rowType);
    [DispId(12)]
    void SetTextHeight(int rowTypes, double TextHeight);
    [DispId(13)]
    AcCellAlignment GetAlignment(AcRowType rowType);
    [DispId(14)]
    void SetAlignment(int rowTypes, AcCellAlignment cellAlignment);
    [DispId(15)]
    AcadAcCmColor GetColor(AcRowType rowType);
    [DispId(16)]
    void SetColor(int rowTypes, AcadAcCmColor pColor);
    [DispId(17)]
    AcadAcCmColor GetBackgroundColor(AcRowType rowType);
    [DispId(18)]
    void SetBackgroundColor(int rowTypes, AcadAcCmColor pColor);
    [DispId(19)]
    bool GetBackgroundColorNone(AcRowType rowType);
    /// <summary>
    /// Unlike the other setters, SetBackgroundColorNone takes its flag by ref. C# callers must
    /// therefore pass a bool variable rather than a literal, and the callee may write back into it.
    /// </summary>
    [DispId(20)]
    void SetBackgroundColorNone(int rowTypes, ref bool bValue);
    /// <summary>
    /// Grid methods add an AcGridLineType to the row-type key. Again the getters take enums, while
    /// the setters take both keys as int.
    /// </summary>
    [DispId(21)]
    ACAD_LWEIGHT GetGridLineWeight(AcGridLineType gridLineType, AcRowType rowType);
    [DispId(22)]
    void SetGridLineWeight(int gridLineTypes, int rowTypes, ACAD_LWEIGHT Lineweight);
    [DispId(23)]
    AcadAcCmColor GetGridColor(AcGridLineType gridLineType, AcRowType rowType);
    [DispId(24)]
    void SetGridColor(int gridLineTypes, int rowTypes, AcadAcCmColor pColor);
    [DispId(25)]
    bool GetGridVisibility(AcGridLineType gridLineType, AcRowType rowType);
    [DispId(26)]
    void SetGridVisibility(int gridLineTypes, int rowTypes, bool bValue);
    /// <summary>
    /// GetDataType returns the data type and unit type together through out parameters; SetDataType
    /// takes the same pair in the same order.
    /// </summary>
    [DispId(27)]
    void GetDataType(AcRowType rowType, out AcValueDataType pDataType, out AcValueUnitType pUnitType);
    [DispId(28)]
    void SetDataType(int rowTypes, AcValueDataType nDataType, AcValueUnitType nUnitType);
    [DispId(29)]
    string GetFormat(AcRowType rowType);
    [DispId(30)]
    void SetFormat(int rowTypes, string val);
    [DispId(31)]
    void CreateCellStyle(string bstrCellStyle);
    /// <summary>
    /// The new style's name comes first and the source style's name second.
    /// </summary>
    [DispId(32)]
    void CreateCellStyleFromStyle(string bstrCellStyle, string bstrSourceCellStyle);
    [DispId(33)]
    void RenameCellStyle(string bstrOldName, string bstrNewName);
    [DispId(34)]
    void DeleteCellStyle(string bstrCellStyle);
    [DispId(35)]
    string GetUniqueCellStyleName(string pszBaseName);
    [DispId(36)]
    bool GetIsCellStyleInUse(string pszCellStyle);
    /// <summary>
    /// The method is void; the list comes back through the ref object argument, so pass an object
    /// variable and read it after the call.
    /// </summary>
    [DispId(38)]
    void GetCellStyles(ref object cellStylesArray);
    /// <summary>
    /// From here the 2-suffixed methods key each setting by cell style name instead of row type.
    /// Their setters take the same single string key as their getters.
    /// </summary>
    [DispId(39)]
    long GetTextStyleId(string bstrCellStyle);
    [DispId(40)]
    void SetTextStyleId(string bstrCellStyle, long val);
    [DispId(41)]
    double GetTextHeight2(string bstrCellStyle);
    [DispId(42)]
    void SetTextHeight2(string bstrCellStyle, double Height);
    [DispId(43)]
    AcCellAlignment GetAlignment2(string bstrCellStyle);
    [DispId(44)]
    void SetAlignment2(string bstrCellStyle, AcCellAlignment cellAlignment);
    [DispId(45)]
    AcadAcCmColor GetColor2(string bstrCellStyle);
    [DispId(46)]
    void SetColor2(string bstrCellStyle, AcadAcCmColor color);
    [DispId(47)]
    AcadAcCmColor GetBackgroundColor2(string bstrCellStyle);
    [DispId(48)]
    void SetBackgroundColor2(string bstrCellStyle, AcadAcCmColor color);
    [DispId(51)]
    void GetDataType2(string bstrCellStyle, out AcValueDataType pDataType, out AcValueUnitType pUnitType);
    [DispId(52)]
    void SetDataType2(string bstrCellStyle, AcValueDataType nDataType, AcValueUnitType nUnitType);
    /// <summary>
    /// GetFormat2 hands its result back through an out string, whereas GetFormat returns it.
    /// </summary>
    [DispId(53)]
    void GetFormat2(string bstrCellStyle, out string pbstrFormat);
    [DispId(54)]
    void SetFormat2(string bstrCellStyle, string bstrFormat);
    /// <summary>
    /// Cell class, rotation and merge-all are per cell style; EnableMergeAll is the setter that
    /// pairs with GetIsMergeAllEnabled.
    /// </summary>
    [DispId(1610809404)]
    int GetCellClass(string bstrCellStyle);
    [DispId(1610809405)]
    void SetCellClass(string bstrCellStyle, int cellClass);
    [DispId(1610809406)]
    double GetRotation(string bstrCellStyle);
    [DispId(1610809407)]
    void SetRotation(string bstrCellStyle, double Rotation);
    [DispId(1610809408)]
    bool GetIsMergeAllEnabled(string bstrCellStyle);
    [DispId(1610809409)]
    void EnableMergeAll(string bstrCellStyle, bool bEnable);
    /// <summary>
    /// Unlike the row-type grid setters, SetGridLineWeight2, SetGridColor2 and SetGridVisibility2
    /// take gridLineTypes typed as AcGridLineType rather than int.
    /// </summary>
    [DispId(55)]
    ACAD_LWEIGHT GetGridLineWeight2(string bstrCellStyle, AcGridLineType gridLineType);
    [DispId(56)]
    void SetGridLineWeight2(string bstrCellStyle, AcGridLineType gridLineTypes, ACAD_LWEIGHT Lineweight);
    [DispId(57)]
    AcadAcCmColor GetGridColor2(string bstrCellStyle, AcGridLineType gridLineType);
    [DispId(58)]
    void SetGridColor2(string bstrCellStyle, AcGridLineType gridLineTypes, AcadAcCmColor pColor);
    [DispId(59)]
    bool GetGridVisibility2(string bstrCellStyle, AcGridLineType gridLineType);
    [DispId(60)]
    void SetGridVisibility2(string bstrCellStyle, AcGridLineType gridLineTypes, bool bValue);
    /// <summary>
    /// Use this instead of the TemplateId setter when a merge option has to be passed with the id.
    /// </summary>
    [DispId(65)]
    void SetTemplateId(long val, AcMergeCellStyleOption option);
}

/// <summary>
/// Text entity: it restates the IAcadEntity and IAcadObject members ahead of its own text
/// properties, and FieldCode is its only method beyond the shared entity set.
/// </summary>
[ComImport]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[Guid("C55A31FC-EF95-428D-B7BB-083A692DFC8C")]
public interface IAcadText : IAcadEntity, IAcadObject
{
    string Handle { get; }
    string ObjectName { get; }
    long ObjectID { get; }
    object Application { get; }
    AcadDatabase Database { get; }
    bool HasExtensionDictionary { get; }
    long OwnerID { get; }
    object Document { get; }
    /// <summary>
    /// TrueColor through color, and ArrayPolar through IntersectWith below, restate IAcadEntity in
    /// the same order used by every entity interface here.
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
    string TextString { get; set; }
    string StyleName { get; set; }
    AcAlignment Alignment { get; set; }
    AcHorizontalAlignment HorizontalAlignment { get; set; }
    AcVerticalAlignment VerticalAlignment { get; set; }
    double Height { get; set; }
    double Rotation { get; set; }
    double ScaleFactor { get; set; }
    double ObliqueAngle { get; set; }
    /// <summary>
    /// TextAlignmentPoint, InsertionPoint and Normal are typed object. They cross as VARIANTs, so
    /// the caller supplies and unpacks the concrete value.
    /// </summary>
    object TextAlignmentPoint { get; set; }
    object InsertionPoint { get; set; }
    object Normal { get; set; }
    int TextGenerationFlag { get; set; }
    double Thickness { get; set; }
    bool UpsideDown { get; set; }
    bool Backward { get; set; }

    [DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);
    [DispId(1027)]
    void SetXData(object XDataType, object XDataValue);
    [DispId(1028)]
    void Delete();
    [DispId(1033)]
    AcadDictionary GetExtensionDictionary();
    [DispId(1141)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    void Erase();
    /// <summary>
    /// ArrayPolar, ArrayRectangular, Copy, Mirror and Mirror3D all return object, so callers cast
    /// the result to the type they expect.
    /// </summary>
    [DispId(1285)]
    object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
    [DispId(1286)]
    object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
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
    /// <summary>
    /// The two corners come back through out parameters, not as a return value.
    /// </summary>
    [DispId(1297)]
    void GetBoundingBox(out object MinPoint, out object MaxPoint);
    [DispId(1298)]
    object IntersectWith(object IntersectObject, AcExtendOption option);
    [DispId(17)]
    string FieldCode();
}

/// <summary>
/// Text style: the font is read and written as five values at once through GetFont and SetFont,
/// beside the fontFile and BigFontFile properties. Name is read-only here, unlike in
/// IAcadTableStyle.
/// </summary>
[ComImport]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[Guid("739F20C7-25D3-431E-88B7-B7824CA4D7BC")]
public interface IAcadTextStyle : IAcadObject
{
    string Handle { get; }
    string ObjectName { get; }
    long ObjectID { get; }
    object Application { get; }
    AcadDatabase Database { get; }
    bool HasExtensionDictionary { get; }
    long OwnerID { get; }
    object Document { get; }
    string BigFontFile { get; set; }
    string fontFile { get; set; }
    double Height { get; set; }
    double LastHeight { get; set; }
    string Name { get; }
    double ObliqueAngle { get; set; }
    int TextGenerationFlag { get; set; }
    double Width { get; set; }

    [DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);
    [DispId(1027)]
    void SetXData(object XDataType, object XDataValue);
    [DispId(1028)]
    void Delete();
    [DispId(1033)]
    AcadDictionary GetExtensionDictionary();
    [DispId(1141)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    void Erase();
    /// <summary>
    /// GetFont fills all five values through out parameters, and SetFont takes them in the same
    /// order. A round trip therefore reads with GetFont, changes one value, and writes all five
    /// back.
    /// </summary>
    [DispId(9)]
    void GetFont(out string TypeFace, out bool Bold, out bool Italic, out int Charset, out int PitchAndFamily);
    [DispId(16)]
    void SetFont(string TypeFace, bool Bold, bool Italic, int Charset, int PitchAndFamily);
}

/// <summary>
/// Text style collection: DefaultMember together with Item at DispId 0 makes Item the default
/// member for late-bound callers, and IEnumerable with GetEnumerator at DispId -4 lets foreach walk
/// the styles.
/// </summary>
[ComImport]
[DefaultMember("Item")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[Guid("6464273B-23A6-40D9-B408-6B7A3429892D")]
public interface IAcadTextStyles : IAcadObject, IEnumerable
{
    string Handle { get; }
    string ObjectName { get; }
    long ObjectID { get; }
    object Application { get; }
    AcadDatabase Database { get; }
    bool HasExtensionDictionary { get; }
    long OwnerID { get; }
    object Document { get; }
    /// <summary>
    /// Count is read-only; Add below is the member here that grows the collection.
    /// </summary>
    int Count { get; }

    [DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);
    [DispId(1027)]
    void SetXData(object XDataType, object XDataValue);
    [DispId(1028)]
    void Delete();
    [DispId(1033)]
    AcadDictionary GetExtensionDictionary();
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(1141)]
    void Erase();
    /// <summary>
    /// The key is typed object, so it crosses as a VARIANT; the COM object decides which kinds of
    /// key it accepts.
    /// </summary>
    [DispId(0)]
    AcadTextStyle Item(object Index);
    /// <summary>
    /// FRestricted and FHidden keep GetEnumerator out of scripting and browsers. The runtime still
    /// marshals the COM enumerator to IEnumerator, so foreach works.
    /// </summary>
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    IEnumerator GetEnumerator();
    /// <summary>
    /// Add takes only a name and returns an AcadTextStyle.
    /// </summary>
    [DispId(2)]
    AcadTextStyle Add(string Name);
}

/// <summary>
/// Tolerance entity: it restates the entity members and then adds text, colour and direction
/// properties, with no methods beyond the shared entity set.
/// </summary>
[ComImport]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[Guid("632D13BC-6146-4391-B198-01503A139B92")]
public interface IAcadTolerance : IAcadEntity, IAcadObject
{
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
    /// DirectionVector and InsertionPoint cross as object, like the other point values in this
    /// file.
    /// </summary>
    object DirectionVector { get; set; }
    object InsertionPoint { get; set; }
    object Normal { get; set; }
    string StyleName { get; set; }
    /// <summary>
    /// TextColor and DimensionLineColor use ACAD_COLOR, like color, rather than the AcadAcCmColor
    /// type returned by TrueColor.
    /// </summary>
    ACAD_COLOR TextColor { get; set; }
    string TextString { get; set; }
    string TextStyle { get; set; }
    double TextHeight { get; set; }
    double ScaleFactor { get; set; }
    ACAD_COLOR DimensionLineColor { get; set; }

    [DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);
    [DispId(1027)]
    void SetXData(object XDataType, object XDataValue);
    [DispId(1028)]
    void Delete();
    [DispId(1033)]
    AcadDictionary GetExtensionDictionary();
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(1141)]
    void Erase();
    [DispId(1285)]
    object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
    [DispId(1286)]
    object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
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

/// <summary>
/// Toolbar: a collection of AcadToolbarItem with layout properties. It does not derive from
/// IAcadObject, so it has no handle or XData members, and its Delete has its own DispId.
/// </summary>
[ComImport]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[DefaultMember("Item")]
[Guid("8B75685E-0AA7-403B-B602-C3386B4DEF16")]
public interface IAcadToolbar : IEnumerable
{
    int Count { get; }
    AcadApplication Application { get; }
    object Parent { get; }
    string Name { get; set; }
    bool Visible { get; set; }
    AcToolbarDockStatus DockStatus { get; }
    bool LargeButtons { get; }
    /// <summary>
    /// left and top can be set, while Width and Height are read-only. Float takes top before left,
    /// the reverse of these properties' order.
    /// </summary>
    int left { get; set; }
    int top { get; set; }
    int Width { get; }
    int Height { get; }
    int FloatingRows { get; set; }
    string HelpString { get; set; }
    string TagString { get; }

    /// <summary>
    /// Item takes its key as object, and AddToolbarButton and AddSeparator below also take an
    /// object Index.
    /// </summary>
    [DispId(0)]
    AcadToolbarItem Item(object Index);
    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    [DispId(-4)]
    IEnumerator GetEnumerator();
    /// <summary>
    /// FlyoutButton is typed object, so the value passed crosses as a VARIANT.
    /// </summary>
    [DispId(1610743829)]
    AcadToolbarItem AddToolbarButton(object Index, string Name, string HelpString, string Macro, object FlyoutButton);
    [DispId(1610743830)]
    AcadToolbarItem AddSeparator(object Index);
    /// <summary>
    /// Dock takes the same AcToolbarDockStatus type that DockStatus reports, so a value read from
    /// DockStatus can be passed back.
    /// </summary>
    [DispId(1610743831)]
    void Dock(AcToolbarDockStatus Side);
    [DispId(1610743832)]
    void Float(int top, int left, int NumberFloatRows);
    [DispId(1610743833)]
    void Delete();
}

/// <summary>
/// Toolbar item: like IAcadToolbar it does not derive from IAcadObject. Parent leads back to the
/// owning AcadToolbar, and Flyout returns an AcadToolbar reached from this item.
/// </summary>
[ComImport]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[Guid("088613D2-4917-4B78-94F3-781D0F5F08E8")]
public interface IAcadToolbarItem
{
    AcadApplication Application { get; }
    AcadToolbar Parent { get; }
    string Name { get; set; }
    string TagString { get; set; }
    AcToolbarItemType Type { get; }
    AcadToolbar Flyout { get; }
    string Macro { get; set; }
    int Index { get; }
    string HelpString { get; set; }
    string CommandDisplayName { get; set; }

    /// <summary>
    /// GetBitmaps returns both icon names through out parameters, and SetBitmaps takes them in the
    /// same order, small icon first.
    /// </summary>
    [DispId(1610743821)]
    void GetBitmaps(out string SmallIconName, out string LargeIconName);
    [DispId(1610743822)]
    void SetBitmaps(string SmallIconName, string LargeIconName);
    [DispId(1610743823)]
    void AttachToolbarToFlyout(string MenuGroupName, string ToolbarName);
    [DispId(1610743824)]
    void Delete();
}

/// <summary>
/// Toolbar collection with an AcadMenuGroup parent. It uses the same Item and enumerator
/// arrangement as the other collections, and Add takes a toolbar name.
/// </summary>
[ComImport]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[DefaultMember("Item")]
[Guid("DA8044CA-7817-4557-8055-A03564BCF6AF")]
public interface IAcadToolbars : IEnumerable
{
    int Count { get; }
    AcadApplication Application { get; }
    AcadMenuGroup Parent { get; }
    /// <summary>
    /// LargeButtons can be set here, whereas each IAcadToolbar exposes it read-only.
    /// </summary>
    bool LargeButtons { get; set; }

    [DispId(0)]
    AcadToolbar Item(object Index);
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    IEnumerator GetEnumerator();
    [DispId(1610743815)]
    AcadToolbar Add(string ToolbarName);
}

/// <summary>
/// Trace entity: the shared entity members plus Coordinates, Normal, Thickness and per-index
/// coordinate access.
/// </summary>
[ComImport]
[Guid("B5BF1FBC-DA40-4DB8-A739-6DF60E5634F8")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface IAcadTrace : IAcadEntity, IAcadObject
{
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
    object Coordinates { get; set; }
    object Normal { get; set; }
    double Thickness { get; set; }
    /// <summary>
    /// Coordinate is an indexed property, and C# has no named indexed properties. It therefore
    /// appears as get_Coordinate and set_Coordinate accessor methods, with the index as the first
    /// argument.
    /// </summary>
    object get_Coordinate(int Index);
    void set_Coordinate(int Index, object pVal);

    [DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);
    [DispId(1027)]
    void SetXData(object XDataType, object XDataValue);
    [DispId(1028)]
    void Delete();
    [DispId(1033)]
    AcadDictionary GetExtensionDictionary();
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(1141)]
    void Erase();
    [DispId(1285)]
    object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
    [DispId(1286)]
    object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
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

/// <summary>
/// Coordinate-system record: Origin, XVector and YVector are typed object and can be set, and
/// GetUCSMatrix returns the matrix as object.
/// </summary>
[ComImport]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[Guid("BFDBCCFC-E4F2-4C36-85FC-20595E28CD3B")]
public interface IAcadUCS : IAcadObject
{
    string Handle { get; }
    string ObjectName { get; }
    long ObjectID { get; }
    object Application { get; }
    AcadDatabase Database { get; }
    bool HasExtensionDictionary { get; }
    long OwnerID { get; }
    object Document { get; }
    string Name { get; set; }
    object Origin { get; set; }
    object XVector { get; set; }
    object YVector { get; set; }

    [DispId(1026)]
    void GetXData(string AppName, out object XDataType, out object XDataValue);
    [DispId(1027)]
    void SetXData(object XDataType, object XDataValue);
    [DispId(1028)]
    void Delete();
    [DispId(1033)]
    AcadDictionary GetExtensionDictionary();
    [DispId(1141)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    void Erase();
    /// <summary>
    /// The result is object, so callers unpack the matrix themselves.
    /// </summary>
    [DispId(5)]
    object GetUCSMatrix();
}

/// <summary>
/// Coordinate-system collection with the same default-member and enumerator arrangement as
/// IAcadTextStyles.
/// </summary>
[ComImport]
[Guid("EA8D9DB3-5546-45F6-BBF6-844CA5E3E73E")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[DefaultMember("Item")]
public interface IAcadUCSs : IAcadObject, IEnumerable
{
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
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    void Erase();
    [DispId(0)]
    AcadUCS Item(object Index);
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    IEnumerator GetEnumerator();
    /// <summary>
    /// Add takes three object-typed points and then the name, unlike IAcadTextStyles.Add, which
    /// takes a name alone. Positional callers must keep this argument order.
    /// </summary>
    [DispId(2)]
    AcadUCS Add(object Origin, object XAxisPoint, object YAxisPoint, string Name);
}
