/*
 * Gives one modifier block type a class that decodes no fields. The base constructor still skips
 * its data bytes and keeps its metadata.
 */
using System;

using DradeZa.Util;

namespace Mirilix.U3D.Blocks
{
    public class U3DBlock2DGlyphModifier : U3DBlockModifier
    {
        #region Constructors and Destructors

        public U3DBlock2DGlyphModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }
        #endregion

        #region Methods

        #region Protected Methods and Operators

        /// <summary>
        /// Nothing to read, because the base class already consumed the data bytes.
        /// </summary>
        protected override void ParseData()
        {
            // Not used.
        }

        #endregion
        #endregion

        #region Object Methods

        public override string ToString()
        {
            return "Block 2DGlyphModifier: Not Used";
        }
        #endregion
    }
}
