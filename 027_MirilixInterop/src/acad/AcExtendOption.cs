/*
 * Which entities may be extended, numbered 0–3; acExtendBoth equals 1 | 2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcExtendOption
	{
		acExtendNone = 0,
		acExtendThisEntity = 1,
		acExtendOtherEntity = 2,
		acExtendBoth = 3,
	}
}
