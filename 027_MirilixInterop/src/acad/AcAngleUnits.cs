/*
 * Angle unit choices numbered 0–3: degrees, degrees-minutes-seconds, grads and radians.
 */
namespace Mirilix.Interop.acad
{
	public enum AcAngleUnits
	{
		acDegrees = 0,
		acDegreeMinuteSeconds = 1,
		acGrads = 2,
		acRadians = 3,
	}
}
