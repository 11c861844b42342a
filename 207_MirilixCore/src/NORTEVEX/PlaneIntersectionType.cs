namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// An enumeration representing the ways a Plane could intersect a BBBBox
    /// </summary>
    public enum PlaneIntersectionType : int
    {
        /// <summary>
        /// The values are fixed at 0 to 2 and must not be reordered.
        /// </summary>
        Back = 0,
        Front = 1,
        Intersecting = 2,
    }
}
