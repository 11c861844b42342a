// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): a range's sheet, name, number format and
// selection, the colour indexes, and the right-click event on a sheet. Only the members the project's code calls, with the
// API's enum values.
namespace Microsoft.Office.Interop.Excel
{
	public delegate void AppEvents_SheetBeforeRightClickEventHandler(object Sh, Range Target, ref bool Cancel);

	public partial interface Range
	{
		Worksheet Worksheet { get; }
		/// <summary>The Name the range is defined by (null when none); set to a text, it defines that name for the range.</summary>
		object Name { get; set; }
		object NumberFormat { get; set; }
		object Select();
	}

	public enum XlColorIndex
	{
		xlColorIndexAutomatic = -4105,
		xlColorIndexNone = -4142
	}
}
