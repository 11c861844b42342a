/*
 * Stands in for a CLOD modifier block: the constructor only forwards to the base modifier, and
 * ParseData reads none of the block's payload.
 */
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockCLODModifier : U3DBlockModifier
	{
		public U3DBlockCLODModifier( U3DFile pU3DFile, uint pType, IU3DReader pU3DReader ) :
			base( pU3DFile, pType, pU3DReader )
		{
		}

		protected override void ParseData()
		{
		}

		public override string ToString()
		{
			return "Block CLODModifier: Not Used";
		}
	}
}
