/*
 * Leader types 0–3: odd values are splines, and values 2 and 3 have arrows.
 */
namespace Mirilix.Interop.acad
{
	public enum AcLeaderType
	{
		acLineNoArrow = 0,
		acSplineNoArrow = 1,
		acLineWithArrow = 2,
		acSplineWithArrow = 3,
	}
}
