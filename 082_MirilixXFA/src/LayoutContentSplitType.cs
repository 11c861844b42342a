namespace Mirilix.XFA
{
    /// <summary>
    /// A representation of how a node was split.
    /// </summary>
    public enum LayoutContentSplitType
    {
        /// <summary>
        /// Zero is the default, so a node that has not been split reads as SPLIT_NONE.
        /// </summary>
        SPLIT_NONE = 0,         // Initialization value; never actually set to the node.
        SPLIT_TOP = 1,          // Signifies the node is the top of a split art.
        SPLIT_MIDDLE = 2,       // Signifies the node is the middle of a split art.
        SPLIT_BOTTOM = 3        // Signifies the node is the bottom of a split art.
    }
}
