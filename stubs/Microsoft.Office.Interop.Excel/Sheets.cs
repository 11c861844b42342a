// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): chart and dialog sheets, defined names,
// page breaks, cell formats and the paper sizes, alignments and orders a sheet's page setup takes, with the API's
// values. Only the members the project's code calls.
using Microsoft.Office.Core;
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
	public interface Chart
	{
		string Name { get; set; }
		PageSetup PageSetup { get; }
		Hyperlinks Hyperlinks { get; }
		void Activate();
		void Copy(object Before, object After);
		void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile, object Collate,
			object PrToFileName);
	}

	public interface DialogSheet
	{
		string Name { get; set; }
		PageSetup PageSetup { get; }
		HPageBreaks HPageBreaks { get; }
		VPageBreaks VPageBreaks { get; }
		Hyperlinks Hyperlinks { get; }
		void Activate();
		void Copy(object Before, object After);
		void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile, object Collate,
			object PrToFileName);
	}

	public interface Names : IEnumerable
	{
		int Count { get; }
		Name Item(object Index, object IndexLocal, object RefersTo);
		Name Add(object Name, object RefersTo, object Visible, object MacroType, object ShortcutKey, object Category,
			object NameLocal, object RefersToLocal, object CategoryLocal, object RefersToR1C1, object RefersToR1C1Local);
	}

	public interface Name
	{
		string Name { get; set; }
		object RefersTo { get; set; }
		Range RefersToRange { get; }
		void Delete();
	}

	public interface HPageBreaks : IEnumerable
	{
		int Count { get; }
		[System.Runtime.CompilerServices.IndexerName("_Default")]
		HPageBreak this[object Index] { get; }
		HPageBreak get_Item(object Index);
	}

	public interface VPageBreaks : IEnumerable
	{
		int Count { get; }
		[System.Runtime.CompilerServices.IndexerName("_Default")]
		VPageBreak this[object Index] { get; }
		VPageBreak get_Item(object Index);
	}

	public interface HPageBreak
	{
		Range Location { get; set; }
		XlPageBreak Type { get; set; }
	}

	public interface VPageBreak
	{
		Range Location { get; set; }
		XlPageBreak Type { get; set; }
	}

	public interface Interior
	{
		object Color { get; set; }
		object ColorIndex { get; set; }
	}

	public interface Font
	{
		object Name { get; set; }
		object Size { get; set; }
		object FontStyle { get; set; }
	}

	public interface LineFormat
	{
		MsoTriState Visible { get; set; }
	}

	public interface FillFormat
	{
		ColorFormat ForeColor { get; }
	}

	public interface ColorFormat
	{
		int RGB { get; set; }
	}

	public enum XlPageBreak
	{
		xlPageBreakAutomatic = -4105,
		xlPageBreakManual = -4135,
		xlPageBreakNone = -4142
	}

	public enum XlHyperlinkType
	{
		xlHyperlinkTypeRange = 0,
		xlHyperlinkTypeShape = 1,
		xlHyperlinkTypeInlineShape = 2
	}

	public enum XlReferenceStyle
	{
		xlA1 = 1,
		xlR1C1 = -4150
	}

	public enum XlOrder
	{
		xlDownThenOver = 1,
		xlOverThenDown = 2
	}

	public enum XlObjectSize
	{
		xlScreenSize = 1,
		xlFitToPage = 2,
		xlFullPage = 3
	}

	public enum XlHAlign
	{
		xlHAlignGeneral = 1,
		xlHAlignLeft = -4131,
		xlHAlignCenter = -4108,
		xlHAlignRight = -4152,
		xlHAlignFill = 5,
		xlHAlignJustify = -4130,
		xlHAlignCenterAcrossSelection = 7,
		xlHAlignDistributed = -4117
	}

	public enum XlVAlign
	{
		xlVAlignTop = -4160,
		xlVAlignCenter = -4108,
		xlVAlignBottom = -4107,
		xlVAlignJustify = -4130,
		xlVAlignDistributed = -4117
	}

	public enum XlPaperSize
	{
		xlPaperLetter = 1,
		xlPaperLetterSmall = 2,
		xlPaperTabloid = 3,
		xlPaperLedger = 4,
		xlPaperLegal = 5,
		xlPaperStatement = 6,
		xlPaperExecutive = 7,
		xlPaperA3 = 8,
		xlPaperA4 = 9,
		xlPaperA4Small = 10,
		xlPaperA5 = 11,
		xlPaperB4 = 12,
		xlPaperB5 = 13,
		xlPaperFolio = 14,
		xlPaperQuarto = 15,
		xlPaper10x14 = 16,
		xlPaper11x17 = 17,
		xlPaperNote = 18,
		xlPaperEnvelope9 = 19,
		xlPaperEnvelope10 = 20,
		xlPaperEnvelope11 = 21,
		xlPaperEnvelope12 = 22,
		xlPaperEnvelope14 = 23,
		xlPaperCsheet = 24,
		xlPaperDsheet = 25,
		xlPaperEsheet = 26,
		xlPaperEnvelopeDL = 27,
		xlPaperEnvelopeC5 = 28,
		xlPaperEnvelopeC3 = 29,
		xlPaperEnvelopeC4 = 30,
		xlPaperEnvelopeC6 = 31,
		xlPaperEnvelopeC65 = 32,
		xlPaperEnvelopeB4 = 33,
		xlPaperEnvelopeB5 = 34,
		xlPaperEnvelopeB6 = 35,
		xlPaperEnvelopeItaly = 36,
		xlPaperEnvelopeMonarch = 37,
		xlPaperEnvelopePersonal = 38,
		xlPaperFanfoldUS = 39,
		xlPaperFanfoldStdGerman = 40,
		xlPaperFanfoldLegalGerman = 41,
		xlPaperUser = 256
	}
}
