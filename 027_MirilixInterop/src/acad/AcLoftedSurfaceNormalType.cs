/*
 * Lofted surface normal choices, numbered 0–6.
 */
namespace Mirilix.Interop.acad
{
	public enum AcLoftedSurfaceNormalType
	{
		acRuled = 0,
		acSmooth = 1,
		acFirstNormal = 2,
		acLastNormal = 3,
		acEndsNormal = 4,
		acAllNormal = 5,
		acUseDraftAngles = 6,
	}
}
