/*
 * Gradient pattern source: predefined (0) or user-defined (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcGradientPatternType
	{
		acPreDefinedGradient = 0,
		acUserDefinedGradient = 1,
	}
}
