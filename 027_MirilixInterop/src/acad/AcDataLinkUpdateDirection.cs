/*
 * Data link update direction, valued 1 or 2, so zero names no member.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDataLinkUpdateDirection
	{
		acUpdateDataFromSource = 1,
		acUpdateSourceFromData = 2,
	}
}
