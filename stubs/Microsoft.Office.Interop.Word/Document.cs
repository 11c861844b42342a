// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): a document, its collection, its page
// setup, sections, tables and hyperlinks, and the window showing it. Only the members the project's add-ins read,
// with the API's enum values.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
	[ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
	public interface _Document
	{
		string FullName { get; }
		string Name { get; }
		Application Application { get; }
		PageSetup PageSetup { get; }
		Sections Sections { get; }
		Tables Tables { get; }
		InlineShapes InlineShapes { get; }
		Hyperlinks Hyperlinks { get; }
		Range Content { get; }
		object BuiltInDocumentProperties { get; }
		object CustomDocumentProperties { get; }
		Window ActiveWindow { get; }
		WdProtectionType ProtectionType { get; }
		bool ShowRevisions { get; set; }
		Bookmarks Bookmarks { get; }
		Paragraphs Paragraphs { get; }
		Shapes Shapes { get; }
		FormFields FormFields { get; }
		ContentControls ContentControls { get; }
		bool Saved { get; set; }
		bool ReadOnlyRecommended { get; set; }
		bool PrintRevisions { get; set; }
		int SaveFormat { get; }
		Fields Fields { get; }
		Footnotes Footnotes { get; }
		Endnotes Endnotes { get; }
		Comments Comments { get; }
		Revisions Revisions { get; }
		StoryRanges StoryRanges { get; }
		TablesOfContents TablesOfContents { get; }
		void Activate();
		void Protect(WdProtectionType Type, [Optional] ref object NoReset, [Optional] ref object Password, [Optional] ref object UseIRM,
			[Optional] ref object EnforceStyleLock);
		void Protect2002(WdProtectionType Type, [Optional] ref object NoReset, [Optional] ref object Password);
		void PrintOut2000([Optional] ref object Background, [Optional] ref object Append, [Optional] ref object Range,
			[Optional] ref object OutputFileName, [Optional] ref object From, [Optional] ref object To, [Optional] ref object Item,
			[Optional] ref object Copies, [Optional] ref object Pages, [Optional] ref object PageType, [Optional] ref object PrintToFile,
			[Optional] ref object Collate, [Optional] ref object ActivePrinterMacGX, [Optional] ref object ManualDuplexPrint,
			[Optional] ref object PrintZoomColumn, [Optional] ref object PrintZoomRow, [Optional] ref object PrintZoomPaperWidth,
			[Optional] ref object PrintZoomPaperHeight);
		void Unprotect([Optional] ref object Password);
		void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor,
			WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks,
			bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1, [Optional] ref object FixedFormatExtClassPtr);
		Range Range(ref object Start, ref object End);
		int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes);
		void FitToPages();
		void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
		void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From, ref object To,
			ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile, ref object Collate,
			ref object ActivePrinterMacGX, ref object ManualDuplexPrint, ref object PrintZoomColumn, ref object PrintZoomRow,
			ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight);
		void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
			ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
			ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
			ref object LineEnding, ref object AddBiDiMarks);
	}

	[ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
	public interface Document : _Document
	{
	}

	[ComImport, Guid("0002096C-0000-0000-C000-000000000046")]
	public interface Documents : IEnumerable
	{
		Document Open2000(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly,
			[Optional] ref object AddToRecentFiles, [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate,
			[Optional] ref object Revert, [Optional] ref object WritePasswordDocument, [Optional] ref object WritePasswordTemplate,
			[Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible);
		Document Open(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly, [Optional] ref object AddToRecentFiles,
			[Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate, [Optional] ref object Revert, [Optional] ref object WritePasswordDocument,
			[Optional] ref object WritePasswordTemplate, [Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible,
			[Optional] ref object OpenAndRepair, [Optional] ref object DocumentDirection, [Optional] ref object NoEncodingDialog, [Optional] ref object XMLTransform);
		Document Add([Optional] ref object Template, [Optional] ref object NewTemplate, [Optional] ref object DocumentType, [Optional] ref object Visible);
	}

	public interface PageSetup
	{
		float PageWidth { get; set; }
		float PageHeight { get; set; }
		float LeftMargin { get; set; }
		float RightMargin { get; set; }
		float TopMargin { get; set; }
		float BottomMargin { get; set; }
		WdOrientation Orientation { get; set; }
		WdPaperSize PaperSize { get; set; }
		float Gutter { get; set; }
		WdGutterStyle GutterPos { get; set; }
		WdSectionStart SectionStart { get; set; }
		bool GutterOnTop { get; set; }
	}

	public interface Sections : IEnumerable
	{
		int Count { get; }
		Section First { get; }
		Section this[int Index] { get; }
	}

	public interface Section
	{
		int Index { get; }
		Range Range { get; }
		PageSetup PageSetup { get; }
		Application Application { get; }
		HeadersFooters Footers { get; }
	}

	public interface Tables : IEnumerable
	{
		int Count { get; }
		Table this[int Index] { get; }
		Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior);
	}

	public interface Table
	{
		string ID { get; set; }
		int NestingLevel { get; }
		Rows Rows { get; }
		Cell Cell(int Row, int Column);
		float PreferredWidth { get; set; }
		bool AllowAutoFit { get; set; }
		Columns Columns { get; }
		Tables Tables { get; }
		void AutoFitBehavior(WdAutoFitBehavior Behavior);
	}

	public interface Columns
	{
		int Count { get; }
		float Width { get; set; }
	}

	public interface Rows
	{
		int Count { get; }
	}

	public interface Cell
	{
		Range Range { get; }
		Cell Next { get; }
		Tables Tables { get; }
	}

	public interface InlineShapes : IEnumerable
	{
		int Count { get; }
		InlineShape this[int Index] { get; }
	}

	public interface InlineShape
	{
		float Width { get; set; }
		float Height { get; set; }
		WdInlineShapeType Type { get; }
	}

	public interface Hyperlinks : IEnumerable
	{
		int Count { get; }
	}

	public interface Hyperlink
	{
		string TextToDisplay { get; }
		string Address { get; }
		string SubAddress { get; }
		Range Range { get; }
		Microsoft.Office.Core.MsoHyperlinkType Type { get; }
		Shape Shape { get; }
	}

	public interface Window
	{
		bool EnvelopeVisible { get; }
		View View { get; }
		Pane ActivePane { get; }
		Selection Selection { get; }
		void GetPoint(out int ScreenPixelsLeft, out int ScreenPixelsTop, out int ScreenPixelsWidth, out int ScreenPixelsHeight, object obj);
	}

	public enum WdOrientation
	{
		wdOrientPortrait = 0,
		wdOrientLandscape = 1
	}

	public enum WdPaperSize
	{
		wdPaperLetter = 2,
		wdPaperA4 = 7,
		wdPaperCustom = 41,
		wdPaperUser = 41
	}

	public enum WdGutterStyle
	{
		wdGutterPosLeft = 0,
		wdGutterPosTop = 1,
		wdGutterPosRight = 2
	}

	public enum WdAutoFitBehavior
	{
		wdAutoFitFixed = 0,
		wdAutoFitContent = 1,
		wdAutoFitWindow = 2
	}

	public enum WdBuiltInProperty
	{
		wdPropertyTitle = 1,
		wdPropertyAuthor = 3,
		wdPropertyPages = 14
	}

	public enum WdPrintOutRange
	{
		wdPrintAllDocument = 0,
		wdPrintRangeOfPages = 4
	}

	public enum WdPrintOutItem
	{
		wdPrintDocumentContent = 0
	}

	public enum WdPrintOutPages
	{
		wdPrintAllPages = 0,
		wdPrintOddPagesOnly = 1,
		wdPrintEvenPagesOnly = 2
	}

	public enum WdSaveFormat
	{
		wdFormatDocument = 0,
		wdFormatTemplate = 1,
		wdFormatText = 2,
		wdFormatTextLineBreaks = 3,
		wdFormatDOSText = 4,
		wdFormatDOSTextLineBreaks = 5,
		wdFormatRTF = 6,
		wdFormatUnicodeText = 7,
		wdFormatHTML = 8,
		wdFormatWebArchive = 9,
		wdFormatFilteredHTML = 10,
		wdFormatXML = 11,
		wdFormatXMLDocument = 12,
		wdFormatXMLDocumentMacroEnabled = 13,
		wdFormatXMLTemplate = 14,
		wdFormatXMLTemplateMacroEnabled = 15,
		wdFormatDocumentDefault = 16,
		wdFormatPDF = 17,
		wdFormatXPS = 18,
		wdFormatFlatXML = 19,
		wdFormatFlatXMLMacroEnabled = 20,
		wdFormatFlatXMLTemplate = 21,
		wdFormatFlatXMLTemplateMacroEnabled = 22,
		wdFormatOpenDocumentText = 23
	}
}
