// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): a document's fields, footnotes, endnotes,
// comments, revisions, story ranges, tables of contents, styles, footers and their page numbers, a shape's text frame,
// and the enums of story types, units, collapsing and revision balloons, with the API's values. Only the members the
// project's code calls.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
	public interface Fields : IEnumerable
	{
		int Count { get; }
	}

	public interface Field
	{
		WdFieldType Type { get; }
		Range Code { get; }
	}

	public interface Footnotes : IEnumerable
	{
		int Count { get; }
	}

	public interface Footnote
	{
		Range Range { get; }
	}

	public interface Endnotes : IEnumerable
	{
		int Count { get; }
	}

	public interface Endnote
	{
		Range Range { get; }
	}

	public interface Comments : IEnumerable
	{
		int Count { get; }
	}

	public interface Revisions : IEnumerable
	{
		int Count { get; }
	}

	public interface StoryRanges : IEnumerable
	{
		Range this[WdStoryType Index] { get; }
	}

	public interface TablesOfContents : IEnumerable
	{
		int Count { get; }
	}

	public interface TableOfContents
	{
		Range Range { get; }
	}

	public interface Style
	{
		string NameLocal { get; set; }
	}

	public interface HeadersFooters : IEnumerable
	{
		int Count { get; }
	}

	public interface HeaderFooter
	{
		PageNumbers PageNumbers { get; }
	}

	public interface PageNumbers : IEnumerable
	{
		int StartingNumber { get; set; }
	}

	public interface TextFrame
	{
		Range TextRange { get; }
	}

	public enum WdStoryType
	{
		wdMainTextStory = 1
	}

	public enum WdUnits
	{
		wdStory = 6
	}

	public enum WdCollapseDirection
	{
		wdCollapseStart = 1,
		wdCollapseEnd = 0
	}

	public enum WdRevisionsBalloonWidthType
	{
		wdBalloonWidthPercent = 0,
		wdBalloonWidthPoints = 1
	}
}
