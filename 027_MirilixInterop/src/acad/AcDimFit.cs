/*
 * Dimension fit choices numbered 0–3: text and arrows, arrows only, text only, or best fit.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimFit
	{
		acTextAndArrows = 0,
		acArrowsOnly = 1,
		acTextOnly = 2,
		acBestFit = 3,
	}
}
