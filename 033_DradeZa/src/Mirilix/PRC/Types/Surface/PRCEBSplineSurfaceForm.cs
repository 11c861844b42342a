/*
 * Names eleven surface forms, where zero, the default value, is Plane and Unspecified is 9.
 */
namespace Mirilix.PRC.Types.Surface
{
	public enum PRCEBSplineSurfaceForm
	{
		Plane,
		Cylindrical,
		Conical,
		Spherical,
		Revolution,
		Ruled,
		GeneralizedCone,
		Quadric,
		LinearExtrusion,
		Unspecified,
		Polynomial
	}
}
