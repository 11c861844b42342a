/*
 * Reads a motion reference from a block: its name, attribute bits, time offset and time scale, in
 * that order.
 */
using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DMotionInformation
	{
		public String Name { get; private set; }
		/// <summary>
		/// Bit masks for testing Attributes.
		/// </summary>
		public uint ATTRIB_LOOP = 0x1;
		public uint ATTRIB_SYNC = 0x2;
		public uint Attributes { get; private set; }
		public float TimeOffset { get; private set; }
		public float TimeScale { get; private set; }

		internal U3DMotionInformation(U3DBlock pU3DBlock)
		{
			Name = pU3DBlock.ReadString();
			Attributes = pU3DBlock.ReadU32();
			TimeOffset = pU3DBlock.ReadF32();
			TimeScale = pU3DBlock.ReadF32();
		}
	}
}
