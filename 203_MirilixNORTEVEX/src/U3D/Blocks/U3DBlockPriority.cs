/*
 * Holds a priority block whose body is a single 32-bit value. Within this class, ParseData is the
 * only place that sets Priority, since its setter is private.
 */
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    public class U3DBlockPriority : U3DBlock
    {
        private uint mPriority;

        public uint Priority
        {
            get
            {
                return mPriority;
            }
            private set
            {
                mPriority = value;
            }
        }

        public U3DBlockPriority(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {

        }

        protected override void ParseData()
        {
            Priority = ReadU32();
        }

        public override string ToString()
        {
            return "Block Priority";
        }
    }
}
