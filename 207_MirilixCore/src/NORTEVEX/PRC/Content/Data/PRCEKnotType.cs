namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    /// Specifies the type of a knot vector.
    /// Values taken from https://opennurbs.codeplex.com/SourceControl/latest#opennurbs_base.cpp
    /// </summary>
    public enum PRCEKnotType : int
    {
        /// <summary>
        /// Stored as int in PRC data, so these values must not change.
        /// </summary>
        Uniform = 0,            // E.g. 0 1 2 3 for cubic NURBS
        Unspecified = 1,        // Should never be unspecified
        QuasiUniform = 2,       // Start with multiplicity degree and end with multiplicity degree. E.g. 0 0 1 2 3 3 for cubic NURBS.
        PiecewiseBezierKnots = 3 // Opennurbs calls this PiecewiseBezier
    }
}
