// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): a workbook, its worksheets and their
// page setup, shapes and hyperlinks, and the application events an add-in subscribes to. Only the members the
// project's code calls, with the API's enum values.
using Microsoft.Office.Core;
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
	public delegate void AppEvents_WorkbookBeforePrintEventHandler(Workbook Wb, ref bool Cancel);

	public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);

	public interface Workbooks : IEnumerable
	{
		Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
			object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
			object AddToMru, object Local, object CorruptLoad);
	}

	public interface Workbook
	{
		bool Saved { get; set; }
		Sheets Worksheets { get; }
		string FullName { get; }
		bool ProtectStructure { get; }
		bool ProtectWindows { get; }
		object CustomDocumentProperties { get; }
		Sheets Sheets { get; }
		Names Names { get; }
		void Unprotect(object Password);
		void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties, object IgnorePrintAreas,
			object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr);
		void Close(object SaveChanges, object Filename, object RouteWorkbook);
	}

	public interface Sheets : IEnumerable
	{
		int Count { get; }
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
	}

	public interface PageSetup
	{
		object get_PrintQuality(object Index);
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
	}

	public interface Pages
	{
		int Count { get; }
	}

	public interface Shapes : IEnumerable
	{
	}

	public interface Shape
	{
		string Name { get; }
		MsoShapeType Type { get; }
		PictureFormat PictureFormat { get; }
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
		void Delete();
	}

	public partial interface Range
	{
		object Value2 { get; set; }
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

	public enum XlPaperSize
	{
		xlPaperLetter = 1
	}
}
