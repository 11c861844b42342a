/*
 * Reads a new-object block, consisting of a name and a 32-bit type value kept in mType, and then
 * asks the owning file for the Node resource with that name.
 */
using System;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    class U3DBlockNewObject : U3DBlock
    {
        private uint mType;

        public U3DBlockNewObject(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        protected override void ParseData()
        {
            Name = ReadString();
            mType = ReadU32();
            m_oU3DFile.GetResource(U3DResourceType.Node, Name);
        }

        public override String ToString()
        {
            return "Block NewObject";
        }
        
    }
}
