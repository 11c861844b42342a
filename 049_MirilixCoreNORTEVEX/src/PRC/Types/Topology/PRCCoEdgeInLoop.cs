namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    /// <summary>
    /// This is a struct, so changing NextCoEdge or NeighborIndex on a copy leaves the original
    /// entry unchanged.
    /// </summary>
    public struct PRCCoEdgeInLoop
    {
        /// <summary>
        /// The next co-edge in the loop. If an edge is shared by two loops, this field is the next co-edge of the same orientation as the current co-edge.
        /// </summary>
        public PRCTopoCoEdge NextCoEdge;

        /// <summary>
        /// If an edge is shared by two loops from the same face, this field points to another co-edge in the other loop, all co-edges with
        /// the same underlying edge form a link chain, so the other loop is guaranteed to be linked.However there is no guarantee that the neighbor will be of the opposite orientation relative to the underlying edge.
        /// </summary>
        /// <remarks>
        /// if there is no neighbor then the index that the neighbor would have gone is set a max uint which is used as a default.
        /// </remarks>
        public uint NeighborIndex;
    }
}
