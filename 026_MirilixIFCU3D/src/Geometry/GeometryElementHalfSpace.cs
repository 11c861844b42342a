/*
 * Extends GeometryElement with one settable Plane describing the half-space.
 */
namespace Mirilix.IFC.U3D.Geometry
{
    using Mirilix.Core.NORTEVEX;

    public class GeometryElementHalfSpace : GeometryElement
    {
        public BBPlane Plane
        {
            set;
            get;
        }
    }
}
