/*
 * Accepts 2D glyph modifier blocks without decoding their payload; the base class still steps past
 * it and reads the metadata.
 */
using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlock2DGlyphModifier : U3DBlockModifier
    {
        public U3DBlock2DGlyphModifier(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
        }

        protected override void ParseData()
        {
        }

        public override string ToString()
        {
            return "Block 2DGlyphModifier: Not Used";
        }
    }
}
