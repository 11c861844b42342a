/*
 * Pairs a co-edge with a neighbor index, and as a struct it is copied on assignment.
 */
namespace Mirilix.PRC.Types.Topology
{
	public struct PRCCoEdgeInLoop
	{
		public PRCTopoCoEdge NextCoEdge;

		public uint NeighborIndex;
	}
}
