/*
 * Colour methods are valued 192 to 197, so a zero value names no member.
 */
namespace Mirilix.Interop.acad
{
	public enum AcColorMethod
	{
		acColorMethodByLayer = 192,
		acColorMethodByBlock = 193,
		acColorMethodByRGB = 194,
		acColorMethodByACI = 195,
		acColorMethodForeground = 197,
	}
}
