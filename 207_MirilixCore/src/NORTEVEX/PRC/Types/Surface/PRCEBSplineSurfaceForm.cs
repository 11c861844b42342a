/*
 * Numbers surface forms from Plane (0) to Polynomial (10), with Unspecified at 9 rather than last.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
	public enum PRCEBSplineSurfaceForm
	{
		Plane = 0,
		Cylindrical = 1,
		Conical = 2,
		Spherical = 3,
		Revolution = 4,
		Ruled = 5,
		GeneralizedCone = 6,
		Quadric = 7,
		LinearExtrusion = 8,
		Unspecified = 9,
		Polynomial = 10,
	}
}
