namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// An enumeration representing the result of containment between two obejcts
    /// </summary>
    public enum ContainmentType : int
    {
        /// <summary>
        /// Indicates that the first BBBBox is completely enclosed by the second BBBBox
        /// </summary>
        Contains = 0,
        /// <summary>
        /// Indicates that the two boxes are completely seperate
        /// </summary>
        Disjoint = 1,
        /// <summary>
        /// Indicates that some portion of the first box overlaps some portion of the second
        /// </summary>
        Intersects = 2,
    }
}
