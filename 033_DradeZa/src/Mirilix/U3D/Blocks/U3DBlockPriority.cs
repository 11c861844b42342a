/*
 * Holds a priority block whose only data is a single U32 priority value.
 */
using System;

namespace Mirilix.U3D.Blocks
{
	public class U3DBlockPriority : U3DBlock
	{
        #region Properties

        private uint m_uiPriority;
        public uint Priority
        {
            get { return m_uiPriority; }
            private set { m_uiPriority = value; }
        }
        #endregion

        public U3DBlockPriority(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
            base(pU3DFile, pType, pU3DReader)
		{
		}

        /// <summary>
        /// The priority has a private setter, so it is set only here, when the block is parsed.
        /// </summary>
        protected override void ParseData()
        {
            this.Priority = ReadU32();
        }

		public override String ToString()
		{
			return "Block Priority";
		}
	}
}
