// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): how a document
// section starts. Only the members the project's Word plug-in reads, with the API's values.
namespace Microsoft.Office.Interop.Word
{
	public enum WdSectionStart
	{
		wdSectionContinuous = 0,
		wdSectionNewColumn = 1,
		wdSectionNewPage = 2,
		wdSectionEvenPage = 3,
		wdSectionOddPage = 4
	}
}
