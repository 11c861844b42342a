using Mirilix.NORTEVEX.PRC.Content.Data;
using System;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Hold data for CompressedPoint
    /// </summary>
    public class PRCCompressedPoint
    {

        public BBVector3 Position { get; set; } //Logical, point3d as U2, float64 if U2 is 0
        //if U16 is [1-30] and point is not, this equals a vertex

        public PRCCompressedPoint()
        {
            this.Position = BBVector3.Zero;
        }

        public PRCCompressedPoint(BBVector3 pPosition)
        {
            this.Position = pPosition;
        }

        internal static PRCCompressedPoint Read(PRCReader read, double tol)
        {
            read.Indent("CompressedPoint");

            PRCCompressedPoint cp = new PRCCompressedPoint();
            UInt32 bitcount = read.ReadUnsignedIntegerWithVariableBitNumber(6, "bitcount"); //U16
            if (bitcount <= 30 && bitcount > 0)
            {
                cp.Position = read.ReadPoint3DWithVariableBitNumber(tol / 100, bitcount, "Position");
            }
            else
            {
                cp.Position = read.ReadPoint3D("Position");
            }

            read.Dedent("CompressedPoint"); return cp;
        }
    }
}
