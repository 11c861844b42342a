/*
 * Reads one named motion track: its key-frame count, two inverse-quantization factors and then the
 * key frames themselves.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DMotionTrack
	{
		public string Name { get; private set; }
		public uint TimeCount { get; private set; }
		public float DisplacementInverseQuant { get; private set; }
		public float ScaleInverseQuant { get; private set; }
		public List<U3DKeyFrame> KeyFrames { get; private set; }

		public U3DMotionTrack(U3DBlockMotionResource pU3DBlock)
		{
			Name = pU3DBlock.ReadString();
			TimeCount = pU3DBlock.ReadU32();
			DisplacementInverseQuant = pU3DBlock.ReadF32();
			ScaleInverseQuant = pU3DBlock.ReadF32();
			KeyFrames = new List<U3DKeyFrame>();
			if (TimeCount > 0)
			{
				KeyFrames.Add(new U3DKeyFrame((U3DBlock)pU3DBlock));
				// First and last frames use the block-only constructor and the middle ones are
				// read with the track and the preceding frame; TimeCount 4 reads frames 1 and 2
				// that way, TimeCount 1 reads a single frame.
				for (int i = 1; i < TimeCount - 1; ++i)
				{
					KeyFrames.Add(new U3DKeyFrame(pU3DBlock, this, KeyFrames[i - 1]));
				}
				if (TimeCount > 1)
				{
					KeyFrames.Add(new U3DKeyFrame((U3DBlock)pU3DBlock));
				}
			}
		}
	}
}
