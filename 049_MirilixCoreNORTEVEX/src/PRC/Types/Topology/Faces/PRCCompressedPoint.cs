/*
 * Reads a single compressed 3D point. A 6-bit width from 1 to 30 selects a quantised point at one
 * hundredth of the given tolerance using exactly that many bits; any other width, including 0,
 * reads a full-precision point. The result is returned as a PRCCompressedPoint whose Position
 * starts at BBVector3.Zero.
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

        internal static PRCCompressedPoint Read(Mirilix.Core.NORTEVEX.PRC.PRCReader prcReader, double pCompressedTolerance)
        {
            prcReader.Indent("CompressedPoint");
            PRCCompressedPoint oPoint = new PRCCompressedPoint();

            uint tBitCount = prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "bitcount");

            if (tBitCount <= 30 && tBitCount > 0)
            {
                oPoint.Position = prcReader.ReadPoint3DWithVariableBitNumber(pCompressedTolerance / 100, tBitCount, "Position");
            }
            else
            {
                oPoint.Position = prcReader.ReadPoint3D("Position");
            }
            prcReader.Dedent("CompressedPoint");
            return oPoint;
        }
    }
}
