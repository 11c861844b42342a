// Stand-in for the office suite's PowerPoint API (Microsoft.Office.Interop.PowerPoint): starting PowerPoint, its
// presentations, their slides and page setup, and the fixed-format export. Only the members the project's code calls,
// with the API's enum values. PowerPoint is not installed here: creating the application fails as COM does for a class
// that is not registered, so no presentation is ever reached.
using Microsoft.Office.Core;
using System.Collections;

namespace Microsoft.Office.Interop.PowerPoint
{
	public class ApplicationClass
	{
		public ApplicationClass()
		{
			throw new System.Runtime.InteropServices.COMException("PowerPoint is not installed.", unchecked((int)0x80040154));
		}

		public Presentations Presentations => null;
	}

	public interface Presentations : IEnumerable
	{
		Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse,
			MsoTriState WithWindow = MsoTriState.msoTrue);
	}

	public interface Presentation
	{
		Slides Slides { get; }
		PageSetup PageSetup { get; }
		void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent = PpFixedFormatIntent.ppFixedFormatIntentScreen,
			MsoTriState FrameSlides = MsoTriState.msoFalse, PpPrintHandoutOrder HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
			PpPrintOutputType OutputType = PpPrintOutputType.ppPrintOutputSlides, MsoTriState PrintHiddenSlides = MsoTriState.msoFalse,
			PrintRange PrintRange = null, PpPrintRangeType RangeType = PpPrintRangeType.ppPrintAll, string SlideShowName = "",
			bool IncludeDocProperties = false, bool KeepIRMSettings = true, bool DocStructureTags = true, bool BitmapMissingFonts = true,
			bool UseISO19005_1 = false, object ExternalExporter = null);
	}

	public interface Slides : IEnumerable
	{
	}

	public interface Slide
	{
		string Name { get; set; }
		SlideShowTransition SlideShowTransition { get; }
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
	}

	public interface PrintRange
	{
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
		ppPrintHandoutVerticalFirst = 1
	}

	public enum PpPrintOutputType
	{
		ppPrintOutputSlides = 1
	}

	public enum PpPrintRangeType
	{
		ppPrintAll = 1
	}
}
