/*
 * Reads six rotation limits from a block as three max/min float pairs, X then Y then Z, with the
 * maximum first in each pair. The values are read-only after construction, and nothing here writes
 * them back.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DRotationConstraints
	{
		public float XMax { get; private set; }
		public float XMin { get; private set; }
		public float YMax { get; private set; }
		public float YMin { get; private set; }
		public float ZMax { get; private set; }
		public float ZMin { get; private set; }

		public U3DRotationConstraints( U3DBlock pU3DBlock )
		{
			XMax = pU3DBlock.ReadF32();
			XMin = pU3DBlock.ReadF32();
			YMax = pU3DBlock.ReadF32();
			YMin = pU3DBlock.ReadF32();
			ZMax = pU3DBlock.ReadF32();
			ZMin = pU3DBlock.ReadF32();
		}
	}
}
