/*
 * Alert icon kinds, numbered 0 (Error) to 3 (None).
 */
namespace DradeZa.JavaScript
{
	public enum AlertImageTypeEnum : int
	{
		Error,
		Warning,
		Message,
		None
	}
}
