/*
 * Parses a new-object block by reading its name and chain index, then asking the file for the node
 * resource with that name.
 */
using ExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    internal class U3DBlockNewObject : U3DBlock
    {
        private uint ChainIndex;

        public U3DBlockNewObject(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
            ;
        }

        protected override void ParseData()
        {
            this.Name = this.ReadString();
            this.ChainIndex = this.ReadU32();

            // Depends on Name being read first; the block returned by the lookup is not stored
            // here.
            this.m_oU3DFile.GetResource(U3DResourceType.Node, this.Name);
        }

        public override string ToString()
        {
            return "Block NewObject";
        }
    }
}
