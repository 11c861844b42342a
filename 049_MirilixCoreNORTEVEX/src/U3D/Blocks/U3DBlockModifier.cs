/*
 * Base for modifier blocks: it adds a protected chain index field for subclasses and passes both
 * constructor forms straight to U3DBlock.
 */
using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Base class for Modifier blocks
    /// </summary>
    public class U3DBlockModifier : U3DBlock
    {
        protected UInt32 m_iChainIndex;

        public U3DBlockModifier(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        { }

        public U3DBlockModifier(UInt32 pType) : base(pType)
        {
        }
    }
}
