// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): how a worksheet's page setup
// prints its comments and its cell errors, with the API's values.
namespace Microsoft.Office.Interop.Excel
{
	public enum XlPrintLocation
	{
		xlPrintNoComments = -4142,
		xlPrintSheetEnd = 1,
		xlPrintInPlace = 16
	}

	public enum XlPrintErrors
	{
		xlPrintErrorsDisplayed = 0,
		xlPrintErrorsBlank = 1,
		xlPrintErrorsDash = 2,
		xlPrintErrorsNA = 3
	}
}
