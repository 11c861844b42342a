/*
 * Parses a view resource block without reading any of its data, and ToString labels it as not
 * used.
 */
using System;

namespace Mirilix.U3D.Blocks
{
    public class U3DBlockViewResource : U3DBlock
    {
        public U3DBlockViewResource(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
        }

        protected override void ParseData()
        {
        }

        public override String ToString()
        {
            return "Block ViewResource : Not Used";
        }
    }
}
