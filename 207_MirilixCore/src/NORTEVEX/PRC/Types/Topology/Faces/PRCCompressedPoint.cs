/*
 * Holds a 3D position and decodes it from the stream, where a 6-bit count chooses quantized or
 * full-precision storage.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCCompressedPoint
	{
		public BBVector3 Position { get; set; }

		public PRCCompressedPoint()
		{
			this.Position = BBVector3.Zero;
		}

		public PRCCompressedPoint(BBVector3 pPosition)
		{
			this.Position = pPosition;
		}

		internal static PRCCompressedPoint Read(PRCReader prcReader, double pCompressedTolerance)
		{
			prcReader.Indent("CompressedPoint");
			PRCCompressedPoint compressedPointOutput = new PRCCompressedPoint();

			var bitcount = prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "bitcount");
			// Counts 1 to 30 use that many bits at one hundredth of the compressed tolerance; 0 or
			// anything above 30 reads a full-precision point.
			if (bitcount <= 30 && bitcount > 0)
				compressedPointOutput.Position = prcReader.ReadPoint3DWithVariableBitNumber(pCompressedTolerance/100, bitcount, "Position");
			else
				compressedPointOutput.Position = prcReader.ReadPoint3D("Position");
			prcReader.Dedent("CompressedPoint");
			return compressedPointOutput;
		}
	}
}
