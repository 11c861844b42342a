// Stand-in for the office suite's PowerPoint API (Microsoft.Office.Interop.PowerPoint): a slide's shapes, their text
// and hyperlinks, the document windows and the slide sizes a presentation's page setup takes, with the API's values.
// Only the members the project's code calls.
using Microsoft.Office.Core;
using System.Collections;

namespace Microsoft.Office.Interop.PowerPoint
{
	public interface DocumentWindow
	{
		Presentation Presentation { get; }
		int HWND { get; }
		Selection Selection { get; }
	}

	public interface Shape
	{
		string Name { get; }
		float Left { get; }
		float Top { get; }
		float Width { get; }
		float Height { get; }
		MsoTriState HasTextFrame { get; }
		TextFrame TextFrame { get; }
	}

	public interface TextFrame
	{
		TextRange TextRange { get; }
	}

	public interface TextRange
	{
		string Text { get; set; }
		float BoundLeft { get; }
		float BoundTop { get; }
		float BoundWidth { get; }
		float BoundHeight { get; }
	}

	public interface Hyperlink
	{
		string Address { get; set; }
		string SubAddress { get; set; }
		MsoHyperlinkType Type { get; }
		object Parent { get; }
	}

	public interface Hyperlinks : IEnumerable
	{
		int Count { get; }
	}

	public interface ActionSetting
	{
		object Parent { get; }
	}

	public enum PpSlideSizeType
	{
		ppSlideSizeOnScreen = 1,
		ppSlideSizeLetterPaper = 2,
		ppSlideSizeA4Paper = 3,
		ppSlideSize35MM = 4,
		ppSlideSizeOverhead = 5,
		ppSlideSizeBanner = 6,
		ppSlideSizeCustom = 7,
		ppSlideSizeLedgerPaper = 8,
		ppSlideSizeA3Paper = 9,
		ppSlideSizeB4ISOPaper = 10,
		ppSlideSizeB5ISOPaper = 11,
		ppSlideSizeB4JISPaper = 12,
		ppSlideSizeB5JISPaper = 13,
		ppSlideSizeHagakiCard = 14,
		ppSlideSizeOnScreen16x9 = 15,
		ppSlideSizeOnScreen16x10 = 16
	}
}
