/*
 * Alert button sets, numbered 0 (OK) to 3 (Yes_No_Cancel).
 */
namespace DradeZa.JavaScript
{
	public enum AlertButtonTypeEnum : int
	{
		OK,
		OK_Cancel,
		Yes_No,
		Yes_No_Cancel
	}
}
