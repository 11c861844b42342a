/*
 * Reads one compressed 3D point, as used for vertices and for the extra point of analytic faces. A
 * 6-bit count chooses the encoding. Values 1 to 30 read the point in that many bits at one
 * hundredth of the compressed tolerance, while 0 or larger values read a full vector.
 */
using Mirilix.PRC.PRCEnums;
using Mirilix.PRC.PRCEnums.Geom;
using Mirilix.PRC.PRCEnums.Graphics;
using Mirilix.PRC.Geom;
using Mirilix.PRC.PRCEnums.Topology;

namespace Mirilix.PRC.Types.Topology.Faces {
    public class PRCCompressedPoint {
        public PRCVector3d Position { get; set; }

        /// <summary>
        /// Constructs a new instance of PRCCompressedPoint.
        /// </summary>
        public PRCCompressedPoint() {
            Position = PRCVector3d.Zero;
        }

        /// <summary>
        /// Constructs a new instance of PRCCompressedPoint based on the specified Point3d.
        /// </summary>
        /// <param name="pPosition">The Point3d </param>
        public PRCCompressedPoint(PRCVector3d pPosition) {
            Position = pPosition;
        }
        internal static PRCCompressedPoint Read(PRCReader reader, double pCompressedTolerance) {
            reader.Indent(@"CompressedPoint");
            var lNewPoint = new PRCCompressedPoint();
            var bitcount = reader.ReadUnsignedIntegerWithVariableBitNumber(6, @"bitcount");
            if(bitcount <= 30 && bitcount > 0) {
                // The tolerance passed on is a hundredth of the caller's; for example 0.01 becomes
                // 0.0001.
                lNewPoint.Position = reader.ReadPoint3DWithVariableBitNumber(pCompressedTolerance / 100, bitcount, @"Position");
            } else {
                lNewPoint.Position = PRCVector3d.Read(reader, @"Position");
            }
            reader.Dedent(@"CompressedPoint");
            return lNewPoint;
        }
    }
}
