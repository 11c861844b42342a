namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// Compare two objects to see their containment relationship.
    /// </summary>
    public enum ContainmentType
    {
        /// <summary>
        /// Contains is the default value of a ContainmentType, so an unset result reads as
        /// containment rather than disjoint.
        /// </summary>
        Contains,
        Disjoint,
        Intersects
    }


    /// <summary>
    /// Determine which side of the plane this point or object is here.
    /// </summary>
    public enum PlaneIntersectionType
    {
        Back,
        Front,
        Intersecting
    }
}
