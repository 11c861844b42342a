namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    /// <summary>
    /// An enum of all the possible curve forms.
    /// Taken from page 168, 176, 188, 198, and 206 of the PRC format guide.
    /// </summary>
    public enum PRCEBsplineCurveForm : int
    {
        /// <summary>
        /// Unspecified
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// Polygon
        /// </summary>
        Polygon = 1,

        /// <summary>
        /// Circular arc
        /// </summary>
        CircularArc = 2,

        /// <summary>
        /// Elliptic arc
        /// </summary>
        EllipticArc = 3,

        /// <summary>
        /// Parabolic Arc
        /// </summary>
        ParabolicArc = 4,

        /// <summary>
        /// Hyperbolic Arc
        /// </summary>
        HyperbolicArc = 5
    }
}
