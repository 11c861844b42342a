/*
 * Sheet and viewport parameter identifiers, each fixed to a distinct negative integer.
 */
namespace Mirilix.Brewery
{
	public enum RevitBuiltInParameter
	{
		VIEWPORT_SHEET_NAME = -1005207,
		VIEWPORT_SHEET_NUMBER = -1005206,
		SHEET_ISSUE_DATE = -1006322,
		SHEET_APPROVED_BY = -1007408,
		SHEET_DESIGNED_BY = -1007407,
		SHEET_CHECKED_BY = -1007405,
		SHEET_DRAWN_BY = -1007404
	}
}
