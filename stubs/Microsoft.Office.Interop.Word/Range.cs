// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): a range of a document's text,
// its characters, font, paragraphs and list format. Only the members the project's add-ins read, with the
// API's enum values.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
	public interface Range
	{
		string Text { get; set; }
		Font Font { get; }
		Characters Characters { get; }
		Paragraphs Paragraphs { get; }
		ParagraphFormat ParagraphFormat { get; }
		ListFormat ListFormat { get; }
		int Start { get; set; }
		int End { get; set; }
		Words Words { get; }
		Range Duplicate { get; }
		PageSetup PageSetup { get; }
		int ComputeStatistics(WdStatistic Statistic);
		object get_Information(WdInformation Type);
		void InsertBefore(string Text);
		Bookmarks Bookmarks { get; }
		Fields Fields { get; }
		Hyperlinks Hyperlinks { get; }
		InlineShapes InlineShapes { get; }
		float Height { get; set; }
		void Select();
		void Collapse(ref object Direction);
		void Copy();
		void Paste();
	}

	public interface Characters : IEnumerable
	{
		int Count { get; }
		Range this[int Index] { get; }
	}

	public interface Words : IEnumerable
	{
		int Count { get; }
	}

	public interface Font
	{
		WdColor Color { get; set; }
		string Name { get; set; }
		int Bold { get; }
		int Italic { get; }
		WdUnderline Underline { get; }
		float Size { get; }
		WdColorIndex ColorIndex { get; }
	}

	public interface Paragraphs : IEnumerable
	{
		int Count { get; }
		Paragraph First { get; }
		Paragraph this[int Index] { get; }
	}

	public interface Paragraph
	{
		Range Range { get; }
		object Style { get; set; }
		int PageBreakBefore { get; set; }
		Paragraph Previous(int Count = 1);
		WdParagraphAlignment Alignment { get; set; }
		float FirstLineIndent { get; }
		WdOutlineLevel OutlineLevel { get; }
	}

	public interface ParagraphFormat
	{
		WdParagraphAlignment Alignment { get; }
	}

	public interface ListFormat
	{
		string ListString { get; }
	}

	public enum WdInformation
	{
		wdActiveEndAdjustedPageNumber = 1,
		wdActiveEndSectionNumber = 2,
		wdActiveEndPageNumber = 3,
		wdHorizontalPositionRelativeToPage = 5,
		wdVerticalPositionRelativeToPage = 6,
		wdHorizontalPositionRelativeToTextBoundary = 7
	}

	public enum WdStatistic
	{
		wdStatisticWords = 0,
		wdStatisticLines = 1,
		wdStatisticPages = 2
	}

	public enum WdParagraphAlignment
	{
		wdAlignParagraphLeft = 0,
		wdAlignParagraphCenter = 1,
		wdAlignParagraphRight = 2
	}

	public enum WdUnderline
	{
		wdUnderlineNone = 0,
		wdUnderlineSingle = 1
	}

	public enum WdColorIndex
	{
		wdAuto = 0,
		wdBlack = 1,
		wdBlue = 2,
		wdTurquoise = 3,
		wdBrightGreen = 4,
		wdPink = 5,
		wdRed = 6,
		wdYellow = 7,
		wdWhite = 8,
		wdDarkBlue = 9,
		wdTeal = 10,
		wdGreen = 11,
		wdViolet = 12,
		wdDarkRed = 13,
		wdDarkYellow = 14,
		wdGray50 = 15,
		wdGray25 = 16
	}

	public enum WdColor
	{
		wdColorAutomatic = -16777216,
		wdColorBlack = 0,
		wdColorBlue = 16711680,
		wdColorTurquoise = 16776960,
		wdColorBrightGreen = 65280,
		wdColorPink = 16711935,
		wdColorRed = 255,
		wdColorYellow = 65535,
		wdColorWhite = 16777215,
		wdColorDarkBlue = 8388608,
		wdColorTeal = 8421376,
		wdColorGreen = 32768,
		wdColorViolet = 8388736,
		wdColorDarkRed = 128,
		wdColorDarkYellow = 32896,
		wdColorGray50 = 8421504,
		wdColorGray25 = 12632256
	}
}
