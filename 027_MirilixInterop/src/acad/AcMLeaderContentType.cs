/*
 * Multileader content kind: none, block or MText, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcMLeaderContentType
	{
		acNoneContent = 0,
		acBlockContent = 1,
		acMTextContent = 2,
	}
}
