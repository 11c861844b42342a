/*
 * Reads a torus face. After an optional entity-type check, it reads the boundary, then the center
 * as a compressed point. The X axis is read as a compressed point reduced to its position, and the
 * Y axis as a plain 3D point. This mix of encodings follows the stream order and must be kept
 * exactly. A static counter numbers each torus.
 */
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaTorus : APRCCompressedFace
    {
        /// <summary>
        /// Process-wide counter; each torus takes the current value as its m_iCount before the
        /// increment.
        /// </summary>
        public static int m_iAnaTorusCount = 0; 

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
        private PRCCompressedPoint m_oCenter;
        public PRCCompressedPoint Center
        {
            get
            {
                return m_oCenter;
            }
            private set
            {
                m_oCenter = value;
            }
        }
        private BBVector3 m_oXaxis;
        public BBVector3 Xaxis
        {
            get
            {
                return m_oXaxis;
            }
            private set
            {
                m_oXaxis = value;
            }
        }
        private BBVector3 m_oYaxis;
        public BBVector3 Yaxis
        {
            get
            {
                return m_oYaxis;
            }
            private set
            {
                m_oYaxis = value;
            }
        }
        public PRCAnaTorus(PRCCompressedShell pShell)
            : base((uint)EPRCType.ePRCType_Surf_AnaTorus, pShell)
        {
            Boundary = null;
            Center = null;

            // The axes start as zero vectors rather than null, so they hold a defined value before
            // Read sets them.
            Xaxis = BBVector3.Zero;
            Yaxis = BBVector3.Zero;
        }
        internal static PRCAnaTorus Read(PRCReader pPrcReader, PRCCompressedShell pShell, bool pReadEntityType = true)
        {
            if (pReadEntityType)
            {
                // type
                uint entityType = pPrcReader.ReadCompressedEntityType();

                // A mismatched type returns null and leaves the counter unchanged.
                if (entityType != (uint)EPRCType.ePRCType_Surf_AnaTorus)
                {
                    return null;
                }
            }
            pPrcReader.Indent("AnaTorus");

            PRCAnaTorus prcAnaTorus = new PRCAnaTorus(pShell);
            prcAnaTorus.m_iCount = m_iAnaTorusCount;
            m_iAnaTorusCount++;

            // The other face readers in these files pass false for this last boundary argument;
            // the torus passes true.
            prcAnaTorus.Boundary = PRCContentCompressedAnaFace.Read(pPrcReader, pShell.CyrariaData.BodyData, true);
            pPrcReader.WriteString("Center:");
            prcAnaTorus.Center = PRCCompressedPoint.Read(pPrcReader, pShell.CyrariaData.CompressedTolerance);
            pPrcReader.WriteString("xAxis:");
            // Only the position of the compressed point is kept, as with the cylinder's axis
            // vectors.
            prcAnaTorus.Xaxis = PRCCompressedPoint.Read(pPrcReader, pShell.CyrariaData.CompressedTolerance).Position;
            // The Y axis is read as an uncompressed 3D point, without the compressed tolerance.
            prcAnaTorus.Yaxis = pPrcReader.ReadPoint3D("yAxis");

            pPrcReader.Dedent("AnaTorus");

            return prcAnaTorus;
        }
    }
}
