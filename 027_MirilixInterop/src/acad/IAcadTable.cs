/*
 * Declares the managed view of a COM table entity, so .NET code can drive the native drawing
 * object's table API through a runtime-callable wrapper. Alongside entity-wide members such as
 * handle, layer, color, transforms and extended data, it exposes table members for sizing,
 * inserting and merging cells, sub-selection, grid lines, formats and per-cell values. Callers get
 * an object implementing it from the COM server and cast it, since a ComImport interface cannot be
 * created directly. The interface holds no managed state: every getter, setter and method call
 * crosses into the native object.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// ComImport with this Guid turns a cast of a COM object to IAcadTable into a QueryInterface
    /// for that IID. TypeLibType 4160 is TypeLibTypeFlags.FDispatchable (4096) plus FDual (64), so
    /// the interface can be called through both IDispatch and the vtable. With no InterfaceType
    /// attribute the runtime treats it as dual, and vtable slots follow declaration order, so
    /// reordering, inserting or removing members sends early-bound calls to the wrong native slot.
    /// </summary>
    [ComImport]
    [Guid("C3F0E344-DAB6-47A3-B764-D6EFF61D8B5C")]
    [TypeLibType(4160)]
    public interface IAcadTable : IAcadEntity, IAcadObject
    {
        /// <summary>
        /// Entity-level members such as Handle, Layer and later Delete are declared in this body,
        /// because COM interop does not place inherited interface members in a derived interface's
        /// vtable.
        /// </summary>
        string Handle { get; }

        string ObjectName { get; }

        /// <summary>
        /// Object identifiers are 64-bit long here, in OwnerID and in every ...Id parameter and
        /// return below, so narrowing them to int can lose bits.
        /// </summary>
        long ObjectID { get; }

        /// <summary>
        /// Typed object, so the caller casts the result to the interface it expects or uses dynamic
        /// late binding.
        /// </summary>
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

        string StyleName { get; set; }

        /// <summary>
        /// Rows and Columns are settable counts, while InsertRows, DeleteRows and the matching
        /// column methods edit at a given index.
        /// </summary>
        int Rows { get; set; }

        int Columns { get; set; }

        AcTableDirection FlowDirection { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        double VertCellMargin { get; set; }

        double HorzCellMargin { get; set; }

        /// <summary>
        /// Points and vectors here, in Direction, Move, HitTest, Select and the other object-typed
        /// geometry parameters marshal as VARIANT, so the compiler checks nothing about their
        /// shape.
        /// </summary>
        object InsertionPoint { get; set; }

        /// <summary>
        /// ColumnWidth and RowHeight below have setters only; the read-side members declared here
        /// are GetColumnWidth(int) and GetRowHeight(int).
        /// </summary>
        double ColumnWidth { set; }

        double RowHeight { set; }

        double MinimumTableWidth { get; }

        double MinimumTableHeight { get; }

        object Direction { get; set; }

        bool TitleSuppressed { get; set; }

        bool HeaderSuppressed { get; set; }

        object TableStyleOverrides { get; }

        bool HasSubSelection { get; }

        bool RegenerateTableSuppressed { get; set; }

        /// <summary>
        /// Set-only; BreaksEnabled on the next line is the readable and writable member.
        /// </summary>
        bool EnableBreak { set; }

        bool BreaksEnabled { get; set; }

        bool RepeatTopLabels { get; set; }

        bool RepeatBottomLabels { get; set; }

        AcTableFlowDirection TableBreakFlowDirection { get; set; }

        bool AllowManualPositions { get; set; }

        bool AllowManualHeights { get; set; }

        double TableBreakHeight { get; set; }

        double BreakSpacing { get; set; }

        /// <summary>
        /// Each DispId is the number IDispatch callers use to find the member; changing one makes
        /// late-bound calls hit a different member, while early-bound calls depend only on
        /// position.
        /// </summary>
        [DispId(65528)]
        string GetColumnName(int nIndex);

        [DispId(65529)]
        void SetColumnName(int nIndex, string Name);

        [DispId(65530)]
        void SetToolTip(int nRow, int nCol, string tip);

        /// <summary>
        /// bValue is passed by reference, so the caller must pass a bool variable rather than a
        /// literal, and the native side may write back into it. The matching reader is GetAutoScale
        /// at the end of the interface.
        /// </summary>
        [DispId(78)]
        void SetAutoScale(int row, int col, ref bool bValue);

        [DispId(79)]
        long GetBlockTableRecordId(int row, int col);

        [DispId(80)]
        void SetBlockTableRecordId(int row, int col, long blkId, bool bAutoFit);

        [DispId(81)]
        double GetBlockScale(int row, int col);

        [DispId(82)]
        void SetBlockScale(int row, int col, double blkScale);

        [DispId(83)]
        double GetBlockRotation(int row, int col);

        [DispId(84)]
        void SetBlockRotation(int row, int col, double blkRotation);

        [DispId(112)]
        string GetBlockAttributeValue(int row, int col, long attdefId);

        [DispId(113)]
        void SetBlockAttributeValue(int row, int col, long attdefId, string bstrValue);

        [DispId(85)]
        ACAD_LWEIGHT GetCellGridLineWeight(int row, int col, AcCellEdgeMask edge);

        /// <summary>
        /// The setter takes edges as a plain int while GetCellGridLineWeight takes one
        /// AcCellEdgeMask, so callers cast enum values to int, combining them with | if the enum
        /// holds flags. SetCellGridColor and SetCellGridVisibility follow the same split.
        /// </summary>
        [DispId(86)]
        void SetCellGridLineWeight(int row, int col, int edges, ACAD_LWEIGHT Lineweight);

        [DispId(87)]
        AcadAcCmColor GetCellGridColor(int row, int col, AcCellEdgeMask edge);

        [DispId(88)]
        void SetCellGridColor(int row, int col, int edges, AcadAcCmColor pColor);

        [DispId(89)]
        bool GetCellGridVisibility(int row, int col, AcCellEdgeMask edge);

        [DispId(90)]
        void SetCellGridVisibility(int row, int col, int edges, bool bValue);

        /// <summary>
        /// Width is double and cols is int, so a swapped call such as InsertColumns(2, 3, 4) still
        /// compiles: the 3 widens to Width and 4 becomes the count. InsertRows has the same hazard.
        /// </summary>
        [DispId(95)]
        void InsertColumns(int col, double Width, int cols);

        [DispId(96)]
        void DeleteColumns(int col, int cols);

        [DispId(97)]
        void InsertRows(int row, double Height, int Rows);

        [DispId(98)]
        void DeleteRows(int row, int Rows);

        /// <summary>
        /// Bounds come as rows then columns, unlike the (row, col) pairs elsewhere. MergeCells(1,
        /// 2, 0, 0) names rows 1 to 2 in column 0, and IsMergedCell reports bounds in the same
        /// order.
        /// </summary>
        [DispId(99)]
        void MergeCells(int minRow, int maxRow, int minCol, int maxCol);

        [DispId(100)]
        void UnmergeCells(int minRow, int maxRow, int minCol, int maxCol);

        [DispId(101)]
        bool IsMergedCell(int row, int col, out int minRow, out int maxRow, out int minCol, out int maxCol);

        [DispId(114)]
        long GetFieldId(int row, int col);

        [DispId(115)]
        void SetFieldId(int row, int col, long fieldId);

        [DispId(102)]
        void GenerateLayout();

        [DispId(103)]
        void RecomputeTableBlock(bool bForceUpdate);

        /// <summary>
        /// The out indices are marshaled back whatever the result, so check the returned bool
        /// before using them.
        /// </summary>
        [DispId(104)]
        bool HitTest(object wpt, object wviewVec, out int resultRowIndex, out int resultColumnIndex);

        [DispId(105)]
        void Select(object wpt, object wvwVec, object wvwxVec, double wxaper, double wyaper, bool allowOutside, out int resultRowIndex, out int resultColumnIndex);

        /// <summary>
        /// SelectSubRegion returns the chosen row and column bounds through four out parameters.
        /// The same bounds shape is read and written by GetSubSelection and SetSubSelection.
        /// </summary>
        [DispId(106)]
        void SelectSubRegion(object wpt1, object wpt2, object wvwVec, object wvwxVec, AcSelectType seltype, bool bIncludeCurrentSelection, out int rowMin, out int rowMax, out int colMin, out int colMax);

        [DispId(107)]
        void ReselectSubRegion();

        [DispId(108)]
        void GetSubSelection(out int rowMin, out int rowMax, out int colMin, out int colMax);

        [DispId(109)]
        void SetSubSelection(int rowMin, int rowMax, int colMin, int colMax);

        [DispId(110)]
        void ClearSubSelection();

        /// <summary>
        /// The getter takes one AcRowType and SetDataType takes rowTypes as int, the same pattern
        /// used by SetFormat, SetAlignment, SetTextStyle and the other row-type setters below.
        /// </summary>
        [DispId(117)]
        void GetDataType(AcRowType rowType, out AcValueDataType pDataType, out AcValueUnitType pUnitType);

        [DispId(118)]
        void SetDataType(int rowTypes, AcValueDataType dataType, AcValueUnitType unitType);

        [DispId(119)]
        string GetFormat(AcRowType rowType);

        [DispId(120)]
        void SetFormat(int rowTypes, string pFormat);

        /// <summary>
        /// pVal is passed by reference in both directions: the string supplied goes to the server
        /// and the variable may hold a different string on return.
        /// </summary>
        [DispId(121)]
        void FormatValue(int row, int col, AcFormatOption nOption, ref string pVal);

        [DispId(1946)]
        void GetCellDataType(int row, int col, out AcValueDataType pDataType, out AcValueUnitType pUnitType);

        [DispId(1947)]
        void SetCellDataType(int row, int col, AcValueDataType dataType, AcValueUnitType unitType);

        [DispId(1948)]
        string GetCellFormat(int row, int col);

        [DispId(1949)]
        void SetCellFormat(int row, int col, string pFormat);

        /// <summary>
        /// The value travels as a VARIANT, so its runtime type depends on what the server stores;
        /// check it before casting.
        /// </summary>
        [DispId(1950)]
        object GetCellValue(int row, int col);

        [DispId(1951)]
        void SetCellValue(int row, int col, object val);

        [DispId(2208)]
        void SetCellValueFromText(int row, int col, string val, AcParseOption nOption);

        [DispId(2209)]
        void ResetCellValue(int row, int col);

        [DispId(2210)]
        bool IsEmpty(int nRow, int nCol);

        /// <summary>
        /// Returns an int, the same kind of value the nContent parameters of the methods below
        /// accept.
        /// </summary>
        [DispId(2213)]
        int CreateContent(int nRow, int nCol, int nIndex);

        [DispId(2214)]
        void MoveContent(int nRow, int nCol, int nFromIndex, int nToIndex);

        [DispId(2215)]
        void DeleteContent(int nRow, int nCol);

        [DispId(2217)]
        object GetValue(int nRow, int nCol, int nContent);

        [DispId(2224)]
        void SetValue(int nRow, int nCol, int nContent, object acValue);

        [DispId(2225)]
        void SetValueFromText(int nRow, int nCol, int nContent, string szText, AcParseOption nOption);

        [DispId(2227)]
        string GetDataFormat(int nRow, int nCol, int nContent);

        [DispId(2228)]
        void SetDataFormat(int nRow, int nCol, int nContent, string szFormat);

        [DispId(2229)]
        string GetTextString(int nRow, int nCol, int nContent);

        [DispId(2231)]
        void SetTextString(int nRow, int nCol, int nContent, string Text);

        /// <summary>
        /// COM type libraries cannot overload by name, so the versions that take a content index
        /// carry a 2 suffix instead of sharing the name of GetFieldId and its siblings.
        /// </summary>
        [DispId(2232)]
        long GetFieldId2(int nRow, int nCol, int nContent);

        [DispId(2233)]
        void SetFieldId2(int nRow, int nCol, int nContent, long acDbObjectId, AcCellOption nflag);

        [DispId(2241)]
        long GetBlockTableRecordId2(int nRow, int nCol, int nContent);

        [DispId(2242)]
        void SetBlockTableRecordId2(int nRow, int nCol, int nContent, long blkId, bool autoFit);

        [DispId(2243)]
        string GetBlockAttributeValue2(int nRow, int nCol, int nContent, long blkId);

        [DispId(2244)]
        void SetBlockAttributeValue2(int nRow, int nCol, int nContent, long blkId, string Value);

        /// <summary>
        /// Custom data comes back through an out object (VARIANT), so a key with no stored data can
        /// only be detected from what the server places there.
        /// </summary>
        [DispId(2247)]
        void GetCustomData(int nRow, int nCol, string szKey, out object pData);

        [DispId(2248)]
        void SetCustomData(int nRow, int nCol, string szKey, object data);

        [DispId(2249)]
        string GetCellStyle(int nRow, int nCol);

        [DispId(2256)]
        void SetCellStyle(int nRow, int nCol, string szCellStyle);

        [DispId(2260)]
        AcadAcCmColor GetContentColor2(int nRow, int nCol, int nContent);

        [DispId(2261)]
        void SetContentColor2(int nRow, int nCol, int nContent, AcadAcCmColor pColor);

        [DispId(2262)]
        void GetDataType2(int nRow, int nCol, int nContent, out AcValueDataType pDataType, out AcValueUnitType pUnitType);

        [DispId(2263)]
        void SetDataType2(int nRow, int nCol, int nContent, AcValueDataType dataType, AcValueUnitType unitType);

        [DispId(2264)]
        string GetTextStyle2(int nRow, int nCol, int nContent);

        [DispId(2265)]
        void SetTextStyle2(int nRow, int nCol, int nContent, string bstrStyleName);

        [DispId(2272)]
        double GetTextHeight2(int nRow, int nCol, int nContent);

        [DispId(2273)]
        void SetTextHeight2(int nRow, int nCol, int nContent, double Height);

        [DispId(36322)]
        double GetRotation(int nRow, int nCol, int nContent);

        [DispId(2275)]
        void SetRotation(int nRow, int nCol, int nContent, double Value);

        [DispId(2276)]
        bool GetAutoScale2(int nRow, int nCol, int nContent);

        [DispId(36325)]
        void SetAutoScale2(int nRow, int nCol, int nContent, bool bAutoFit);

        [DispId(2278)]
        double GetScale(int nRow, int nCol, int nContent);

        [DispId(2279)]
        void SetScale(int nRow, int nCol, int nContent, double scale);

        /// <summary>
        /// Takes only a cell address, with no content index, unlike the content-level Get/Set pairs
        /// around it.
        /// </summary>
        [DispId(2280)]
        void RemoveAllOverrides(int nRow, int nCol);

        [DispId(2281)]
        ACAD_LWEIGHT GetGridLineWeight2(int nRow, int nCol, AcGridLineType nGridLineType);

        [DispId(2288)]
        void SetGridLineWeight2(int nRow, int nCol, AcGridLineType nGridLineType, ACAD_LWEIGHT Lineweight);

        /// <summary>
        /// The linetype is returned and set as a 64-bit object id, not a name, unlike Linetype on
        /// the entity.
        /// </summary>
        [DispId(2289)]
        long GetGridLinetype(int nRow, int nCol, AcGridLineType nGridLineType);

        [DispId(2290)]
        void SetGridLinetype(int nRow, int nCol, AcGridLineType nGridLineType, long idLinetype);

        [DispId(2291)]
        AcadAcCmColor GetGridColor2(int nRow, int nCol, AcGridLineType nGridLineType);

        [DispId(2292)]
        void SetGridColor2(int nRow, int nCol, AcGridLineType nGridLineType, AcadAcCmColor pColor);

        [DispId(2293)]
        bool GetGridVisibility2(int nRow, int nCol, AcGridLineType nGridLineType);

        [DispId(2294)]
        void SetGridVisibility2(int nRow, int nCol, AcGridLineType nGridLineType, bool bVisible);

        [DispId(2295)]
        double GetGridDoubleLineSpacing(int nRow, int nCol, AcGridLineType nGridLineType);

        [DispId(2296)]
        void SetGridDoubleLineSpacing(int nRow, int nCol, AcGridLineType nGridLineType, double fSpacing);

        /// <summary>
        /// Break heights are addressed by a bare int index, separate from any row or column index.
        /// </summary>
        [DispId(2309)]
        double GetBreakHeight(int nIndex);

        [DispId(2310)]
        void SetBreakHeight(int nIndex, double Height);

        [DispId(2311)]
        AcCellContentType GetContentType(int nRow, int nCol);

        [DispId(2324)]
        double GetMargin(int nRow, int nCol, AcCellMargin nMargin);

        [DispId(2326)]
        void SetMargin(int nRow, int nCol, AcCellMargin nMargins, double fMargin);

        [DispId(2327)]
        AcCellContentLayout GetContentLayout(int row, int col);

        [DispId(2328)]
        void SetContentLayout(int row, int col, AcCellContentLayout nLayout);

        [DispId(2338)]
        AcCellProperty GetOverride(int nRow, int nCol, int nContent);

        [DispId(2339)]
        void SetOverride(int nRow, int nCol, int nContent, AcCellProperty nProp);

        [DispId(2340)]
        AcGridLineStyle GetGridLineStyle(int nRow, int nCol, AcGridLineType nGridLineType);

        [DispId(2341)]
        void SetGridLineStyle(int nRow, int nCol, AcGridLineType nGridLineTypes, AcGridLineStyle nLineStyle);

        /// <summary>
        /// All three arguments are int, so a swapped call such as InsertRowsAndInherit(3, 2, 1)
        /// instead of (3, 1, 2) compiles silently. InsertColumnsAndInherit has the same shape.
        /// </summary>
        [DispId(2345)]
        void InsertRowsAndInherit(int nIndex, int nInheritFrom, int nNumRows);

        [DispId(2353)]
        void InsertColumnsAndInherit(int col, int nInheritFrom, int nNumCols);

        [DispId(2354)]
        bool GetHasFormula(int nRow, int nCol, int nContent);

        [DispId(2355)]
        string GetFormula(int nRow, int nCol, int nContent);

        [DispId(2356)]
        void SetFormula(int nRow, int nCol, int nContent, string pszFormula);

        [DispId(2358)]
        bool IsContentEditable(int nRow, int nCol);

        [DispId(2359)]
        bool IsFormatEditable(int nRow, int nCol);

        [DispId(2360)]
        AcCellState GetCellState(int nRow, int nCol);

        [DispId(2361)]
        void SetCellState(int nRow, int nCol, AcCellState nLock);

        [DispId(2368)]
        void EnableMergeAll(int nRow, int nCol, bool bEnable);

        [DispId(2369)]
        bool IsMergeAllEnabled(int nRow, int nCol);

        /// <summary>
        /// The type codes and values come back as two separate VARIANTs, and SetXData takes them in
        /// the same two-object form.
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
        /// TypeLibFunc 64 is TypeLibFuncFlags.FHidden, which hides Erase from type-library browsers
        /// without stopping callers from invoking it.
        /// </summary>
        [DispId(1141)]
        [TypeLibFunc(64)]
        void Erase();

        /// <summary>
        /// Returns object (VARIANT), so the caller unpacks whatever the server hands back; Copy,
        /// Mirror and Mirror3D return the same way.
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
        /// Both corners come back as out object values, so they need casting before use.
        /// </summary>
        [DispId(1297)]
        void GetBoundingBox(out object MinPoint, out object MaxPoint);

        [DispId(1298)]
        object IntersectWith(object IntersectObject, AcExtendOption option);

        /// <summary>
        /// The per-index width and height methods take column or row indices only; they do not take
        /// a content index.
        /// </summary>
        [DispId(10)]
        double GetColumnWidth(int col);

        [DispId(11)]
        void SetColumnWidth(int col, double Width);

        [DispId(13)]
        double GetRowHeight(int row);

        [DispId(14)]
        void SetRowHeight(int row, double Height);

        [DispId(26)]
        double GetMinimumColumnWidth(int col);

        [DispId(27)]
        double GetMinimumRowHeight(int row);

        [DispId(33)]
        AcCellAlignment GetAlignment(AcRowType rowType);

        [DispId(34)]
        void SetAlignment(int rowTypes, AcCellAlignment cellAlignment);

        [DispId(35)]
        bool GetBackgroundColorNone(AcRowType rowType);

        /// <summary>
        /// bValue is by reference, as in SetAutoScale, so a variable is required.
        /// GetBackgroundColorNone returns a plain bool.
        /// </summary>
        [DispId(36)]
        void SetBackgroundColorNone(int rowTypes, ref bool bValue);

        [DispId(37)]
        AcadAcCmColor GetBackgroundColor(AcRowType rowType);

        [DispId(38)]
        void SetBackgroundColor(int rowTypes, AcadAcCmColor pColor);

        [DispId(39)]
        AcadAcCmColor GetContentColor(AcRowType rowType);

        [DispId(40)]
        void SetContentColor(int rowTypes, AcadAcCmColor pColor);

        [DispId(41)]
        string GetTextStyle(AcRowType rowType);

        [DispId(42)]
        void SetTextStyle(int rowTypes, string bstrName);

        [DispId(43)]
        double GetTextHeight(AcRowType rowType);

        [DispId(44)]
        void SetTextHeight(int rowTypes, double TextHeight);

        [DispId(45)]
        ACAD_LWEIGHT GetGridLineWeight(AcGridLineType gridLineType, AcRowType rowType);

        [DispId(46)]
        void SetGridLineWeight(int gridLineTypes, int rowTypes, ACAD_LWEIGHT Lineweight);

        [DispId(47)]
        AcadAcCmColor GetGridColor(AcGridLineType gridLineType, AcRowType rowType);

        [DispId(48)]
        void SetGridColor(int gridLineTypes, int rowTypes, AcadAcCmColor pColor);

        [DispId(49)]
        bool GetGridVisibility(AcGridLineType gridLineType, AcRowType rowType);

        [DispId(50)]
        void SetGridVisibility(int gridLineTypes, int rowTypes, bool bValue);

        /// <summary>
        /// flag is an untyped int, so no enum restricts what the caller may pass.
        /// </summary>
        [DispId(52)]
        void ClearTableStyleOverrides(int flag);

        [DispId(53)]
        AcCellType GetCellType(int row, int col);

        [DispId(54)]
        void SetCellType(int row, int col, AcCellType CellType);

        /// <summary>
        /// bOuterCell picks between two extents for the same cell, and the result is a VARIANT to
        /// unpack.
        /// </summary>
        [DispId(55)]
        object GetCellExtents(int row, int col, bool bOuterCell);

        [DispId(56)]
        object GetAttachmentPoint(int row, int col);

        [DispId(58)]
        AcCellAlignment GetCellAlignment(int row, int col);

        [DispId(59)]
        void SetCellAlignment(int row, int col, AcCellAlignment cellAlignment);

        [DispId(60)]
        bool GetCellBackgroundColorNone(int row, int col);

        /// <summary>
        /// Per-cell counterpart of SetBackgroundColorNone, with the same by-reference bool.
        /// </summary>
        [DispId(61)]
        void SetCellBackgroundColorNone(int row, int col, ref bool bValue);

        [DispId(62)]
        AcadAcCmColor GetCellBackgroundColor(int row, int col);

        [DispId(63)]
        void SetCellBackgroundColor(int row, int col, AcadAcCmColor pColor);

        [DispId(64)]
        AcadAcCmColor GetCellContentColor(int row, int col);

        [DispId(65)]
        void SetCellContentColor(int row, int col, AcadAcCmColor pColor);

        [DispId(66)]
        object GetCellStyleOverrides(int row, int col);

        /// <summary>
        /// Takes only row and col, while DeleteContent earlier takes the same pair under different
        /// DispIds, so the two are separate native members.
        /// </summary>
        [DispId(67)]
        void DeleteCellContent(int row, int col);

        [DispId(68)]
        AcRowType GetRowType(int row);

        [DispId(69)]
        string GetText(int row, int col);

        [DispId(70)]
        void SetText(int row, int col, string pStr);

        [DispId(71)]
        string GetCellTextStyle(int row, int col);

        [DispId(72)]
        void SetCellTextStyle(int row, int col, string bstrName);

        [DispId(73)]
        double GetCellTextHeight(int row, int col);

        [DispId(74)]
        void SetCellTextHeight(int row, int col, double TextHeight);

        /// <summary>
        /// Rotation here is the AcRotationAngle enum, unlike GetRotation, which returns a double
        /// for a content index.
        /// </summary>
        [DispId(75)]
        AcRotationAngle GetTextRotation(int row, int col);

        [DispId(76)]
        void SetTextRotation(int row, int col, AcRotationAngle TextRotation);

        /// <summary>
        /// Read side of SetAutoScale near the top, returned as a plain bool rather than through a
        /// ref parameter.
        /// </summary>
        [DispId(77)]
        bool GetAutoScale(int row, int col);
    }
}
