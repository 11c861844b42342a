/*
 * Placeholder block for the file reference type: construction goes straight to the base block,
 * ParseData reads nothing, and ToString labels it as not used.
 */
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockFileReference : U3DBlock
    {
        public U3DBlockFileReference(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {

        }

        protected override void ParseData()
        {
            //No Actual Description in spec
        }

        public override string ToString()
        {
            return "Block FileReference: Not Used";
        }
    }
}
