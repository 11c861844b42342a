/*
 * Holds a skeleton's bone list. The binary form here is only the 4-byte bone count, which is what
 * GetSize reports and Write emits. The block constructor starts with an empty list.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DSkeletonDescription
	{
		public List< U3DBone > Bones { get; private set; }

		public U3DSkeletonDescription( U3DBlock pU3DBlock )
		{
			Bones = new List< U3DBone >();
		}

		public U3DSkeletonDescription()
		{
			uint boneCount = 0;
			Bones = new List< U3DBone >( ( int )boneCount );
		}

		public int GetSize()
		{
			return 4; //only the boneCount
		}

		public void Write( IU3DWriter writer )
		{
			writer.WriteU32( ( uint )Bones.Count );
		}
	}
}
