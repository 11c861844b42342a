/*
 * Three 3D polyline kinds: simple, quadratic spline and cubic spline, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum Ac3DPolylineType
	{
		acSimple3DPoly = 0,
		acQuadSpline3DPoly = 1,
		acCubicSpline3DPoly = 2,
	}
}
