// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): a range of cells with its sheet, name,
// address, fill and number format, the workbook's defined names, and the right-click event on a sheet. Only the members the
// project's code calls, with the API's enum values.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
	public delegate void AppEvents_SheetBeforeRightClickEventHandler(object Sh, Range Target, ref bool Cancel);

	public partial interface Range
	{
		Range Columns { get; }
		Range Rows { get; }
		int Count { get; }
		Worksheet Worksheet { get; }
		/// <summary>The Name the range is defined by (null when none); set to a text, it defines that name for the range.</summary>
		object Name { get; set; }
		Interior Interior { get; }
		object NumberFormat { get; set; }
		string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo);
		object Select();
	}

	public interface Interior
	{
		object Color { get; set; }
		object ColorIndex { get; set; }
	}

	public interface Names : IEnumerable
	{
		int Count { get; }
	}

	public interface Name
	{
		string Name { get; set; }
		object RefersTo { get; set; }
		Range RefersToRange { get; }
		void Delete();
	}

	public enum XlReferenceStyle
	{
		xlA1 = 1,
		xlR1C1 = -4150
	}

	public enum XlColorIndex
	{
		xlColorIndexAutomatic = -4105,
		xlColorIndexNone = -4142
	}
}
