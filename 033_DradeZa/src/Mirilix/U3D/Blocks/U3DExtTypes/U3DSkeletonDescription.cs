/*
 * Holds a list of bones. Only the bone count is serialized, as a single U32.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DSkeletonDescription
    {
        public List<U3DBone> Bones { get; private set; }

        public U3DSkeletonDescription(U3DBlock pU3DBlock)
        {

            this.Bones = new List<U3DBone>();
        }

        public U3DSkeletonDescription()
        {
            UInt32 boneCount = 0;
            this.Bones = new List<U3DBone>((int)boneCount);
        }

        /// <summary>
        /// Four bytes, matching the one U32 bone count that Write emits.
        /// </summary>
        public int GetSize()
        {
            return 4;
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteU32((uint)this.Bones.Count);
        }
    }
}
