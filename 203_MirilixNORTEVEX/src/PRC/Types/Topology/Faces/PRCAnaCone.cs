/*
 * Reads a cone face from the compressed PRC stream. After an optional entity-type check, it reads
 * the shared boundary, then the axis and the apex as compressed points using the shell's
 * compressed tolerance. The reads must follow the stream order exactly. A static counter numbers
 * each cone as it is read.
 */
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaCone : APRCCompressedFace
    {
        /// <summary>
        /// Process-wide counter shared by every cone read. Its value before the increment becomes
        /// the instance's m_iCount, so the first cone gets 0 and the second gets 1.
        /// </summary>
        public static int m_iAnaConeCount = 0; 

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
        private PRCCompressedPoint m_oAxis;
        public PRCCompressedPoint Axis
        {
            get
            {
                return m_oAxis;
            }
            private set
            {
                m_oAxis = value;
            }
        }
        private PRCCompressedPoint m_oApex;
        public PRCCompressedPoint Apex
        {
            get
            {
                return m_oApex;
            }
            private set
            {
                m_oApex = value;
            }
        }
        public PRCAnaCone(PRCCompressedShell pShell)
            : base((uint)EPRCType.ePRCType_Surf_AnaCone, pShell)
        {
            Boundary = null;
            Axis = null;
            Apex = null;
        }
        /// <summary>
        /// Builds a cone only when the entity type matches, or when the caller has already handled
        /// the type and passes false.
        /// </summary>
        internal static PRCAnaCone Read(PRCReader pPrcReader, PRCCompressedShell pShell, bool pReadEntityType = true)
        {
            if (pReadEntityType)
            {
                // type
                uint entityType = pPrcReader.ReadCompressedEntityType();

                // A different type yields null instead of an exception, so callers must check the
                // result for null.
                if (entityType != (uint)EPRCType.ePRCType_Surf_AnaCone)
                {
                    return null;
                }
            }

            pPrcReader.Indent("AnaCone");

            PRCAnaCone prcAnaCone = new PRCAnaCone(pShell);
            prcAnaCone.m_iCount = m_iAnaConeCount;
            m_iAnaConeCount++;

            prcAnaCone.Boundary = PRCContentCompressedAnaFace.Read(pPrcReader, pShell.CyrariaData.BodyData, false);
            // Axis and apex stay as compressed point objects, whereas the cylinder keeps only
            // their Position vectors.
            prcAnaCone.Axis = PRCCompressedPoint.Read(pPrcReader, pShell.CyrariaData.CompressedTolerance);
            prcAnaCone.Apex = PRCCompressedPoint.Read(pPrcReader, pShell.CyrariaData.CompressedTolerance);

            pPrcReader.Dedent("AnaCone");

            return prcAnaCone;
        }
    }
}
