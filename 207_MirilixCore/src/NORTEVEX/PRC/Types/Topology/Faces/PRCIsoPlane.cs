/*
 * Decodes a compressed planar face. Read rebuilds the unit normal from two stored components and a
 * sign flag, and then reads the face boundary with this face as its owner.
 */
using Mirilix.Core.Utilities;
using System;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCIsoPlane : APRCCompressedFace
    {
        /// <summary>
        /// Shared across all planes. It numbers each plane read and is never reset here.
        /// </summary>
        public static int m_iIsoPlaneCount = 0;
        private double NormalX = 0;
        private double NormalY = 0;
        private bool PositiveNormalZ = false;
        public BBVector3 Normal;
        public PRCContentCompressedIsoFace Boundary { get; private set; } = null;

        public PRCIsoPlane(PRCCompressedShell pShell) : base(2, pShell)
        {
        }

        internal static PRCIsoPlane Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadCompressedEntityType() != 2)
            {
                return null;
            }

            prcReader.Indent("IsoPlane");
            PRCIsoPlane pRCIsoPlane = new PRCIsoPlane(pShell);
            pRCIsoPlane.m_iCount = m_iIsoPlaneCount;

            m_iIsoPlaneCount++;
            pRCIsoPlane.NormalX = prcReader.ReadDouble("NormalX");
            pRCIsoPlane.NormalY = prcReader.ReadDouble("NormalY");
            pRCIsoPlane.PositiveNormalZ = prcReader.ReadBoolean("PositiveNormalZ");

            // Z is the positive root of 1 − x² − y². Max clamps rounding overshoot to 0, so the
            // root is never taken of a negative value. For example, x = 0.6 and y = 0 give z =
            // 0.8, which becomes −0.8 when PositiveNormalZ is false.
            pRCIsoPlane.Normal = new BBVector3(pRCIsoPlane.NormalX, pRCIsoPlane.NormalY,
                Math.Sqrt(Math.Max(0.0, 1.0 -
                pRCIsoPlane.NormalX *
                pRCIsoPlane.NormalX -
                pRCIsoPlane.NormalY *
                pRCIsoPlane.NormalY)));

            if (!pRCIsoPlane.PositiveNormalZ)
            {
                pRCIsoPlane.Normal.Z = -pRCIsoPlane.Normal.Z;
            }
            // Rescales to unit length, for example after the clamp has set Z to 0 while x² + y²
            // exceeds 1.
            pRCIsoPlane.Normal.Normalize();
            prcReader.WriteString("Normal: " + pRCIsoPlane.Normal);
            pRCIsoPlane.Boundary =
                PRCContentCompressedIsoFace.Read(prcReader, pShell.CyrariaData.BodyData, pRCIsoPlane,
                true);
            prcReader.Dedent("IsoPlane");
            return pRCIsoPlane;
        }
    }
}
