using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /**
     * This block defines resources that allow the description of 2D rendering views
     * that operate in conjunction with ViewNodes. View Resources are included in the
     * U3D file in the form of a View Resource Block.
     */
    public class U3DBlockViewResource :U3DBlock
    {
        /**
         * Contructor for the U3DBlockViewResource.
         *
         * @param pU3DFile
         *            U3D file.
         * @param pType
         *            Type of this block.
         * @param pU3DData
         *            Data read from the U3D file.
         */
        public U3DBlockViewResource(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader):base(pU3DFile, pType, pU3DReader)
        {
        }

        /// <summary>
        /// The block body is not parsed.
        /// </summary>
        protected override void ParseData()
        {
        }

        /**
         * Returns a string representation of the object.
         *
         * @return a string representation of the block.
         */
        public override string ToString()
        {
            return "Block ViewResource : Not Used";
        }
    }
}
