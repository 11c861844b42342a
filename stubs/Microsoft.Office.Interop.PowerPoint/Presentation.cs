// Stand-in for the office suite's PowerPoint API (Microsoft.Office.Interop.PowerPoint): starting PowerPoint, its
// presentations, their slides and page setup, and the fixed-format export. Only the members the project's code calls,
// with the API's enum values. PowerPoint is not installed here: creating the application fails as COM does for a class
// that is not registered, so no presentation is ever reached.
using Microsoft.Office.Core;
using System.Collections;

namespace Microsoft.Office.Interop.PowerPoint
{
	public class ApplicationClass : Application
	{
		public ApplicationClass()
		{
			throw new System.Runtime.InteropServices.COMException("PowerPoint is not installed.", unchecked((int)0x80040154));
		}

		public CommandBars CommandBars => null;
		public string Version => null;
		public int HWND => 0;
		public Presentations Presentations => null;
		public Presentation ActivePresentation => null;
		public DocumentWindow ActiveWindow => null;
		public DocumentWindows Windows => null;
		public void Quit() { }
	}

	public interface Presentations : IEnumerable
	{
		Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse,
			MsoTriState WithWindow = MsoTriState.msoTrue);
		Presentation OpenOld(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse,
			MsoTriState WithWindow = MsoTriState.msoTrue);
	}

	public interface _Presentation
	{
		string FullName { get; }
		string Name { get; }
		MsoTriState Saved { get; set; }
	}

	public interface Presentation : _Presentation
	{
		Slides Slides { get; }
		PageSetup PageSetup { get; }
		PrintOptions PrintOptions { get; }
		Tags Tags { get; }
		object BuiltInDocumentProperties { get; }
		object CustomDocumentProperties { get; }
		void SaveCopyAs(string FileName);
		void Close();
		void PrintOut(int From = -1, int To = -1, string PrintToFile = "", int Copies = 0, MsoTriState Collate = MsoTriState.msoFalse);
		void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent = PpFixedFormatIntent.ppFixedFormatIntentScreen,
			MsoTriState FrameSlides = MsoTriState.msoFalse, PpPrintHandoutOrder HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
			PpPrintOutputType OutputType = PpPrintOutputType.ppPrintOutputSlides, MsoTriState PrintHiddenSlides = MsoTriState.msoFalse,
			PrintRange PrintRange = null, PpPrintRangeType RangeType = PpPrintRangeType.ppPrintAll, string SlideShowName = "",
			bool IncludeDocProperties = false, bool KeepIRMSettings = true, bool DocStructureTags = true, bool BitmapMissingFonts = true,
			bool UseISO19005_1 = false, object ExternalExporter = null);
	}

	public interface Slides : IEnumerable
	{
		int Count { get; }
		Slide _Index(int Index);
	}

	public interface SlideRange : IEnumerable
	{
		int Count { get; }
		Slide _Index(int Index);
	}

	public interface Selection
	{
		SlideRange SlideRange { get; }
	}

	public interface Slide
	{
		string Name { get; set; }
		SlideShowTransition SlideShowTransition { get; }
		int SlideIndex { get; }
		Shapes Shapes { get; }
		Hyperlinks Hyperlinks { get; }
		CustomLayout CustomLayout { get; }
		void Select();
	}

	public interface CustomLayout
	{
		Hyperlinks Hyperlinks { get; }
	}

	public interface Shapes : IEnumerable
	{
		int Count { get; }
		Shape Title { get; }
	}

	public interface Tags
	{
		int Count { get; }
		void Add(string Name, string Value);
		string Name(int Index);
		string Value(int Index);
	}

	public interface PrintOptions
	{
		string ActivePrinter { get; set; }
		MsoTriState FitToPage { get; set; }
		MsoTriState FrameSlides { get; set; }
		PpPrintHandoutOrder HandoutOrder { get; set; }
		PpPrintOutputType OutputType { get; set; }
		PpPrintColorType PrintColorType { get; set; }
		MsoTriState PrintComments { get; set; }
		MsoTriState PrintInBackground { get; set; }
		PrintRanges Ranges { get; }
	}

	public interface PrintRanges : IEnumerable
	{
		PrintRange Add(int Start, int End);
		void ClearAll();
	}

	public interface SlideShowTransition
	{
		MsoTriState Hidden { get; set; }
	}

	public interface PageSetup
	{
		float SlideWidth { get; set; }
		float SlideHeight { get; set; }
		MsoOrientation SlideOrientation { get; set; }
		MsoOrientation NotesOrientation { get; set; }
		PpSlideSizeType SlideSize { get; set; }
		int FirstSlideNumber { get; set; }
	}

	public interface PrintRange
	{
		int Start { get; }
		int End { get; }
	}

	public enum PpFixedFormatType
	{
		ppFixedFormatTypePDF = 2
	}

	public enum PpFixedFormatIntent
	{
		ppFixedFormatIntentScreen = 1
	}

	public enum PpPrintHandoutOrder
	{
		ppPrintHandoutVerticalFirst = 1,
		ppPrintHandoutHorizontalFirst = 2
	}

	public enum PpPrintOutputType
	{
		ppPrintOutputSlides = 1,
		ppPrintOutputTwoSlideHandouts = 2,
		ppPrintOutputThreeSlideHandouts = 3,
		ppPrintOutputSixSlideHandouts = 4,
		ppPrintOutputNotesPages = 5,
		ppPrintOutputOutline = 6,
		ppPrintOutputBuildSlides = 7,
		ppPrintOutputFourSlideHandouts = 8,
		ppPrintOutputNineSlideHandouts = 9,
		ppPrintOutputOneSlideHandouts = 10
	}

	public enum PpPrintColorType
	{
		ppPrintColor = 1,
		ppPrintBlackAndWhite = 2,
		ppPrintGrayscale = 3
	}

	public enum PpPrintRangeType
	{
		ppPrintAll = 1
	}
}
