/*
 * Reads an analytic plane face. Only the x and y components of the unit normal and the sign of z
 * are stored. The z component is rebuilt from unit length before the boundary loops are read, and
 * this order fixes where the boundary bits start.
 */
using System;
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Description of the data necessary to described the normal form of a plane
    /// (the point (0,0) is within it, the parameterisation is point + x*dirU + y*(normal^dirU)
    /// </summary>
    public class PRCAnaPlane : APRCCompressedFace
    {
        public static int m_iAnaPlaneCount = 0;
        /// <summary>
        /// The stored components. Normal holds the full rebuilt vector.
        /// </summary>
        private double NormalX;
        private double NormalY;
        private bool PositiveNormalZ;
        public BBVector3 Normal;
        public PRCContentCompressedAnaFace Boundary { get; private set; }
        public PRCAnaPlane(PRCCompressedShell pShell) : base(AnaPlane, pShell)
        {
            NormalX = 0;
            NormalY = 0;
            PositiveNormalZ = false;
            Boundary = null;
        }
        internal static new PRCAnaPlane Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if (pReadType)
            {
                if (AnaPlane != prcReader.ReadCompressedEntityType())
                    return null;
            }
            prcReader.Indent("AnaPlane");
            PRCAnaPlane plane = new PRCAnaPlane(pShell);
            plane.m_iCount = m_iAnaPlaneCount++;
            plane.NormalX = prcReader.ReadDouble("NormalX");
            plane.NormalY = prcReader.ReadDouble("NormalY");
            plane.PositiveNormalZ = prcReader.ReadBoolean("PositiveNormalZ");
            // Rebuilds z from x² + y² + z² = 1. For example, NormalX 0.6 and NormalY 0 give z =
            // 0.8. Abs keeps rounding that pushes the sum slightly above 1 from producing NaN.
            double zValue = Math.Sqrt(Math.Abs(1-plane.NormalX*plane.NormalX-plane.NormalY*plane.NormalY));
            prcReader.WriteString("z: " + zValue);
            plane.Normal = new BBVector3(plane.NormalX, plane.NormalY, zValue);
            if (!plane.PositiveNormalZ)
                plane.Normal.Z = -plane.Normal.Z;
            // Normalizing again corrects the length when the stored x and y were not exactly
            // unit-consistent, as in the Abs case above.
            plane.Normal.Normalize();
            plane.Boundary = PRCContentCompressedAnaFace.Read(prcReader, pShell.CyrariaData.BodyData, false);
            prcReader.Dedent("AnaPlane");
            return plane;
        }
    }
}
