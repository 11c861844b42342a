// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): a workbook, its worksheets and their
// page setup, shapes and hyperlinks, and the application events an add-in subscribes to. Only the members the
// project's code calls, with the API's enum values.
using Microsoft.Office.Core;
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
	public delegate void AppEvents_WorkbookBeforePrintEventHandler(Workbook Wb, ref bool Cancel);

	public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);

	public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);

	public delegate void AppEvents_NewWorkbookEventHandler(Workbook Wb);

	public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);

	public interface Workbooks : IEnumerable
	{
		Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null,
			object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null,
			object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null,
			object CorruptLoad = null);
		Workbook Add(object Template);
	}

	public interface Workbook
	{
		bool Saved { get; set; }
		Sheets Worksheets { get; }
		string FullName { get; }
		bool ProtectStructure { get; }
		bool ProtectWindows { get; }
		object CustomDocumentProperties { get; }
		void Unprotect(object Password);
		void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties, object IgnorePrintAreas,
			object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr);
		void Close(object SaveChanges, object Filename, object RouteWorkbook);
		Application Application { get; }
		Sheets Sheets { get; }
		Sheets Charts { get; }
		Sheets DialogSheets { get; }
		object ActiveSheet { get; }
		object ActiveChart { get; }
		string Name { get; }
		string Path { get; }
		Names Names { get; }
		Windows Windows { get; }
		object BuiltinDocumentProperties { get; }
		bool ReadOnlyRecommended { get; set; }
		bool UpdateRemoteReferences { get; set; }
		void SaveCopyAs(object Filename);
	}

	public interface Sheets : IEnumerable
	{
		int Count { get; }
		[System.Runtime.CompilerServices.IndexerName("_Default")]
		object this[object Index] { get; }
		object get_Item(object Index);
		void Select(object Replace);
	}

	public interface Worksheet
	{
		string Name { get; set; }
		XlSheetVisibility Visible { get; set; }
		PageSetup PageSetup { get; }
		Shapes Shapes { get; }
		Hyperlinks Hyperlinks { get; }
		void Activate();
		void Calculate();
		Application Application { get; }
		int Index { get; }
		Names Names { get; }
		Range UsedRange { get; }
		HPageBreaks HPageBreaks { get; }
		VPageBreaks VPageBreaks { get; }
		bool DisplayPageBreaks { get; set; }
		Range get_Range(object Cell1, object Cell2);
		void Copy(object Before, object After);
		void Delete();
		void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile, object Collate,
			object PrToFileName);
	}

	public interface PageSetup
	{
		object get_PrintQuality(object Index = null);
		void set_PrintQuality(object Index, object RHS);
		Pages Pages { get; }
		XlPageOrientation Orientation { get; set; }
		XlPaperSize PaperSize { get; set; }
		string PrintArea { get; set; }
		double BottomMargin { get; set; }
		double TopMargin { get; set; }
		double RightMargin { get; set; }
		double LeftMargin { get; set; }
		double FooterMargin { get; set; }
		double HeaderMargin { get; set; }
		bool BlackAndWhite { get; set; }
		XlPrintLocation PrintComments { get; set; }
		XlPrintErrors PrintErrors { get; set; }
		bool PrintGridlines { get; set; }
		object Zoom { get; set; }
		object FitToPagesWide { get; set; }
		object FitToPagesTall { get; set; }
		Application Application { get; }
		bool Draft { get; set; }
		bool CenterHorizontally { get; set; }
		bool CenterVertically { get; set; }
		XlOrder Order { get; set; }
		XlObjectSize ChartSize { get; set; }
	}

	public interface Pages
	{
		int Count { get; }
	}

	public interface Shapes : IEnumerable
	{
		Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height);
	}

	public interface Shape
	{
		string Name { get; }
		MsoShapeType Type { get; }
		PictureFormat PictureFormat { get; }
		float Left { get; set; }
		float Top { get; set; }
		float Width { get; set; }
		float Height { get; set; }
		LineFormat Line { get; }
		FillFormat Fill { get; }
		Range TopLeftCell { get; }
		Range BottomRightCell { get; }
	}

	public interface PictureFormat
	{
		Crop Crop { get; }
	}

	public interface Crop
	{
		float PictureWidth { get; set; }
		float PictureHeight { get; set; }
	}

	public interface Hyperlinks : IEnumerable
	{
		int Count { get; }
		Hyperlink this[object Index] { get; }
	}

	public interface Hyperlink
	{
		string TextToDisplay { get; set; }
		string Address { get; set; }
		string SubAddress { get; set; }
		Range Range { get; }
		string Name { get; }
		int Type { get; }
		Shape Shape { get; }
		void Delete();
	}

	public partial interface Range : IEnumerable
	{
		object Value2 { get; set; }
		object this[object RowIndex, object ColumnIndex] { get; }
		Range Cells { get; }
		Range Rows { get; }
		Range Columns { get; }
		int Count { get; }
		int Row { get; }
		int Column { get; }
		object Left { get; }
		object Top { get; }
		object Width { get; }
		object Height { get; }
		object ColumnWidth { get; set; }
		object Text { get; }
		object FormulaLocal { get; set; }
		object HorizontalAlignment { get; set; }
		object VerticalAlignment { get; set; }
		object IndentLevel { get; set; }
		Interior Interior { get; }
		Font Font { get; }
		string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo);
	}

	public enum XlSheetVisibility
	{
		xlSheetVisible = -1,
		xlSheetHidden = 0,
		xlSheetVeryHidden = 2
	}

	public enum XlFixedFormatType
	{
		xlTypePDF = 0
	}

	public enum XlFixedFormatQuality
	{
		xlQualityStandard = 0,
		xlQualityMinimum = 1
	}

	public enum XlPageOrientation
	{
		xlPortrait = 1,
		xlLandscape = 2
	}
}

