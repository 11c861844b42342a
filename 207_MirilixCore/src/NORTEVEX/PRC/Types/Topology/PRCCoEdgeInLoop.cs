/*
 * Pairs the next co-edge in a loop with an unsigned neighbor index.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
	public struct PRCCoEdgeInLoop
	{
		public PRCTopoCoEdge NextCoEdge;

		public uint NeighborIndex;
	}
}
