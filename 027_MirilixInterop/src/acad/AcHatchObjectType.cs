/*
 * Hatch object kind: plain hatch (0) or gradient (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcHatchObjectType
	{
		acHatchObject = 0,
		acGradientObject = 1,
	}
}
