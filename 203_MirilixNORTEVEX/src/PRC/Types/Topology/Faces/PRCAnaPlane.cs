/*
 * Reads a plane face whose unit normal is stored compactly as its X and Y components plus a sign
 * flag for Z. Read rebuilds Z from the unit-length condition, applies the sign and normalizes the
 * vector. Only then does it read the boundary, so for a plane the normal precedes the boundary in
 * the stream, unlike the cone, cylinder, sphere, torus, nurbs and generic faces.
 */
using System;
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaPlane : APRCCompressedFace
    {
        public static int m_iAnaPlaneCount = 0;
        /// <summary>
        /// Raw stored components; Read combines them into the full Normal vector.
        /// </summary>
        private double m_dNormalX;
        private double m_dNormalY;
        private bool m_bPositiveNormalZ;

        private PRCContentCompressedAnaFace m_oBoundary;
        public PRCContentCompressedAnaFace Boundary
        {
            get
            {
                return m_oBoundary;
            }
            private set
            {
                m_oBoundary = value;
            }
        }
        /// <summary>
        /// A public field, so the Z flip and Normalize in Read act on the stored vector itself.
        /// </summary>
        public BBVector3 Normal;

        public PRCAnaPlane(PRCCompressedShell pShell)
            : base((uint)EPRCType.ePRCType_Surf_AnaPlane, pShell)
        {
            this.m_dNormalX = 0;
            this.m_dNormalY = 0;
            this.m_bPositiveNormalZ = false;
            Boundary = null;
        }

        internal static PRCAnaPlane Read(PRCReader pPrcReader, PRCCompressedShell pShell, bool pReadEntityType = true)
        {
            if (pReadEntityType)
            {
                // type
                uint entityType = pPrcReader.ReadCompressedEntityType();

                // A mismatched type returns null without reading the normal.
                if (entityType != (uint)EPRCType.ePRCType_Surf_AnaPlane)
                {
                    return null;
                }
            }
            pPrcReader.Indent("AnaPlane");

            PRCAnaPlane prcAnaPlane = new PRCAnaPlane(pShell);
            prcAnaPlane.m_iCount = m_iAnaPlaneCount;
            m_iAnaPlaneCount++;
            prcAnaPlane.m_dNormalX = pPrcReader.ReadDouble("NormalX");
            prcAnaPlane.m_dNormalY = pPrcReader.ReadDouble("NormalY");
            prcAnaPlane.m_bPositiveNormalZ = pPrcReader.ReadBoolean("PositiveNormalZ");

            // Z follows from x² + y² + z² = 1. Example: X = 0.6 and Y = 0 give 1 − 0.36 = 0.64, so
            // z = 0.8. Abs keeps the square root real when rounding pushes x² + y² slightly over
            // 1.
            double z = Math.Sqrt(Math.Abs(1 - (prcAnaPlane.m_dNormalX * prcAnaPlane.m_dNormalX) - (prcAnaPlane.m_dNormalY * prcAnaPlane.m_dNormalY)));

            pPrcReader.WriteString("z: " + z);
            prcAnaPlane.Normal = new BBVector3(prcAnaPlane.m_dNormalX, prcAnaPlane.m_dNormalY, z);

            // Sqrt always yields a non-negative z, so the flag alone decides the sign.
            if (!prcAnaPlane.m_bPositiveNormalZ)
            {
                prcAnaPlane.Normal.Z = -prcAnaPlane.Normal.Z;
            }
            // Normalizing absorbs rounding in the stored components, including the Abs case, where
            // the built vector is slightly longer than 1.
            prcAnaPlane.Normal.Normalize();
            prcAnaPlane.Boundary = PRCContentCompressedAnaFace.Read(pPrcReader, pShell.CyrariaData.BodyData, false);

            pPrcReader.Dedent("AnaPlane");

            return prcAnaPlane;
        }
    }
}
