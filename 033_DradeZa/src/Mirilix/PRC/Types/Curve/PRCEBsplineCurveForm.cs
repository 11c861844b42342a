/*
 * Names six B-spline curve forms, and zero, the default value, is Unspecified.
 */
namespace Mirilix.PRC.Types.Curve
{
	public enum PRCEBsplineCurveForm
	{
		Unspecified,
		Polygon,
		CircularArc,
		EllipticArc,
		ParabolicArc,
		HyperbolicArc
	}
}
