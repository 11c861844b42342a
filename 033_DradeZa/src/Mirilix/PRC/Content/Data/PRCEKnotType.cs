/*
 * Gives four knot kinds explicit values 0 to 3, so the default value is Uniform.
 */
namespace Mirilix.PRC.Content.Data
{
	public enum PRCEKnotType
	{
		Uniform = 0,
		Unspecified = 1,
		QuasiUniform = 2,
		PiecewiseBezierKnots = 3
	}
}
