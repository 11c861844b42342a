namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public enum PRCEBsplineCurveForm
    {
        /// <summary>
        /// The form is unspecified
        /// </summary>
        Unspecified = 0,
        /// <summary>
        /// The NURBS curve is a straight line
        /// </summary>
        Polygon = 1,
        /// <summary>
        /// The NURBS curve comes from a circular arc
        /// </summary>
        CircularArc = 2,
        /// <summary>
        /// The NURBS curve comes from an elliptic arc
        /// </summary>
        EllipticArc = 3,
        /// <summary>
        /// The NURBS curve comes from a parabolic arc
        /// </summary>
        ParabolicArc = 4,
        /// <summary>
        /// The NURBS curve comes from an hyperbolic arc
        /// </summary>
        HyperbolicArc = 5
    }
}
