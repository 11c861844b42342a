// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): the document window's view, pane and
// selection, the document's bookmarks, shapes, legacy form fields and content controls, and the enums of its
// protection, revisions view and fixed-format (PDF) export. Only the members the project's code calls, with the API's
// values.
using Microsoft.Office.Core;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
	public interface View
	{
		WdViewType Type { get; set; }
		bool ShowComments { get; set; }
		bool ShowInsertionsAndDeletions { get; set; }
		bool ShowFormatChanges { get; set; }
		bool ShowInkAnnotations { get; set; }
		WdRevisionsView RevisionsView { get; set; }
		WdRevisionsMode MarkupMode { get; set; }
		float RevisionsBalloonWidth { get; set; }
		WdRevisionsBalloonWidthType RevisionsBalloonWidthType { get; set; }
	}

	public interface Pane
	{
		Pages Pages { get; }
	}

	public interface Pages
	{
		int Count { get; }
	}

	[ComImport, Guid("00020975-0000-0000-C000-000000000046")]
	public interface Selection
	{
		Range GoTo([Optional] ref object What, [Optional] ref object Which, [Optional] ref object Count, [Optional] ref object Name);
		Range Range { get; }
		object get_Information(WdInformation Type);
		int HomeKey([Optional] ref object Unit, [Optional] ref object Extend);
	}

	[ComImport, Guid("00020967-0000-0000-C000-000000000046")]
	public interface Bookmarks : IEnumerable
	{
		int Count { get; }
		Bookmark Add(string Name, [Optional] ref object Range);
		bool ShowHidden { get; set; }
	}

	public interface Bookmark
	{
		string Name { get; }
		Range Range { get; }
	}

	public interface Shapes : IEnumerable
	{
	}

	public interface Shape
	{
		MsoShapeType Type { get; }
		Range Anchor { get; }
		float Width { get; set; }
		float Height { get; set; }
		TextFrame TextFrame { get; }
	}

	public interface FormFields : IEnumerable
	{
	}

	public interface FormField
	{
		WdFieldType Type { get; }
		Range Range { get; }
		Application Application { get; }
		string Result { get; }
		CheckBox CheckBox { get; }
		DropDown DropDown { get; }
	}

	public interface CheckBox
	{
		bool Value { get; }
	}

	public interface DropDown
	{
		ListEntries ListEntries { get; }
		int Value { get; }
	}

	public interface ListEntries : IEnumerable
	{
	}

	public interface ListEntry
	{
		string Name { get; }
	}

	public interface ContentControls : IEnumerable
	{
	}

	public enum WdFieldType
	{
		wdFieldRef = 3,
		wdFieldPageRef = 37,
		wdFieldNoteRef = 72,
		wdFieldFormTextInput = 70,
		wdFieldFormCheckBox = 71,
		wdFieldFormDropDown = 83
	}

	public enum WdProtectionType
	{
		wdNoProtection = -1,
		wdAllowOnlyRevisions = 0
	}

	public enum WdViewType
	{
		wdNormalView = 1,
		wdPageView = 3,
		wdPrintView = 3
	}

	public enum WdRevisionsView
	{
		wdRevisionsViewFinal = 0,
		wdRevisionsViewOriginal = 1
	}

	public enum WdRevisionsMode
	{
		wdBalloonRevisions = 0,
		wdInLineRevisions = 1,
		wdMixedRevisions = 2
	}

	public enum WdSaveOptions
	{
		wdDoNotSaveChanges = 0,
		wdSaveChanges = -1
	}

	public enum WdGoToItem
	{
		wdGoToPage = 1
	}

	public enum WdOutlineLevel
	{
		wdOutlineLevel1 = 1,
		wdOutlineLevel2 = 2,
		wdOutlineLevel3 = 3,
		wdOutlineLevel4 = 4,
		wdOutlineLevel5 = 5,
		wdOutlineLevel6 = 6,
		wdOutlineLevel7 = 7,
		wdOutlineLevel8 = 8,
		wdOutlineLevel9 = 9,
		wdOutlineLevelBodyText = 10
	}

	public enum WdInlineShapeType
	{
		wdInlineShapePicture = 3
	}

	public enum WdExportFormat
	{
		wdExportFormatPDF = 17
	}

	public enum WdExportOptimizeFor
	{
		wdExportOptimizeForPrint = 0
	}

	public enum WdExportRange
	{
		wdExportAllDocument = 0,
		wdExportFromTo = 3
	}

	public enum WdExportItem
	{
		wdExportDocumentContent = 0,
		wdExportDocumentWithMarkup = 7
	}

	public enum WdExportCreateBookmarks
	{
		wdExportCreateNoBookmarks = 0,
		wdExportCreateHeadingBookmarks = 1,
		wdExportCreateWordBookmarks = 2
	}
}
