namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public enum PRCEBSplineSurfaceForm
    {
        /// <summary>
        /// The NURBS surface is a plane
        /// </summary>
        Plane        = 0,
        /// <summary>
        /// The NURBS surface is a cylinder
        /// </summary>
        Cylindrical  = 1,
        /// <summary>
        /// The NURBS surface is a cone
        /// </summary>
        Conical      = 2,
        /// <summary>
        /// The NURBS surface is a sphere
        /// </summary>
        Spherical    = 3,
        /// <summary>
        /// The NURBS surface is the revolution of the NURBS curve
        /// around the axis
        /// </summary>
        Revolution   = 4,
        /// <summary>
        /// The NURBS surface is the linear extrusion of the NURBS curve
        /// following the direction
        /// </summary>
        Ruled        = 5,
        /// <summary>
        /// Unlike its neighbours this form has no summary; values from 7 on continue without gaps,
        /// so inserting a member would shift stored numbers.
        /// </summary>
        GeneralizedCone = 6,
        /// <summary>
        /// The surface is (or has been approximate by) a quadric surface (cylinder, cone, torus or sphere)
        /// </summary>
        Quadric        = 7,
        /// <summary>
        /// The surface is (or has been approximate by) the result of a the linear extrusion along a vector of a NURBS curve
        /// </summary>
        LinearExtrusion = 8,
        /// <summary>
        /// The form is unspecified
        /// </summary>
        Unspecified     = 9,
        /// <summary>
        /// The surface is a polynomial surface
        /// </summary>
        Polynomial      = 10
    }
}
