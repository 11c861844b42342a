/*
 * Tolerance display methods numbered 0–4, with 0 meaning none.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimToleranceMethod
	{
		acTolNone = 0,
		acTolSymmetrical = 1,
		acTolDeviation = 2,
		acTolLimits = 3,
		acTolBasic = 4,
	}
}
