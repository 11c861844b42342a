/*
 * Parses a priority block, which carries a single U32 priority value and no other data.
 */
using ExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockPriority : U3DBlock
    {
        public uint Priority {get; private set; }

        public U3DBlockPriority(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
            ;
        }

        protected override void ParseData()
        {
            // The whole block body is this single U32.
            this.Priority = this.ReadU32();
        }

        public override string ToString()
        {
            return "Block Priority";
        }
    }
}
