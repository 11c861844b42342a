/*
 * Keeps a bone list for a skeleton description whose written form, as Write and GetSize show, is
 * one U32 holding the bone count.
 */
using System.Collections.Generic;
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DSkeletonDescription
	{
		private List<U3DBone> bones;
		public List<U3DBone> Bones
		{
			get
			{
				return this.bones;
			}
			private set
			{
				this.bones = value;
			}
		}
		public U3DSkeletonDescription(U3DBlock pU3DBlock)
		{
			this.Bones = new List<U3DBone>();
		}
		public U3DSkeletonDescription()
		{
			uint count = 0u;
			this.Bones = new List<U3DBone>((int)count);
		}
		public int GetSize()
		{
			// Four bytes cover the single U32 count that Write emits.
			return 4;
		}
		public void Write(IU3DWriter writer)
		{
			writer.WriteU32((uint)this.Bones.Count);
		}
	}
}
