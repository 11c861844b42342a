/*
 * Horizontal placements of dimension text, numbered 0–4.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimHorizontalJustification
	{
		acHorzCentered = 0,
		acFirstExtensionLine = 1,
		acSecondExtensionLine = 2,
		acOverFirstExtension = 3,
		acOverSecondExtension = 4,
	}
}
