/*
 * Placeholder block for the CLOD modifier type: it is built through the base modifier constructor,
 * reads no fields of its own, and always reports itself as unused.
 */
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockCLODModifier : U3DBlockModifier
    {
        public U3DBlockCLODModifier(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {

        }

        protected override void ParseData()
        {
            // No Description in U3D Spec
        }

        public override string ToString()
        {
            return "Block CLODModifier: Not Used";
        }
    }
}
