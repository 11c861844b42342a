/*
 * Explicit numeric codes 0 to 3 for kinds of knot vector.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    public enum PRCEKnotType
    {
        Uniform = 0,
        Unspecified = 1,
        QuasiUniform = 2,
        PiecewiseBezierKnots = 3
    }
}
