/*
 * Reads a face carrying a NURBS surface. After an optional entity-type check, it reads the
 * boundary, then the compressed NURBS surface, to which it passes the whole cyraria data. Each
 * instance is numbered from a static counter, and that number is appended to the closing log
 * label. A failed surface read is reported and rethrown unchanged.
 */
using System;
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;
using Mirilix.NORTEVEX.PRC.Types.Surface;


namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaNurbs : APRCCompressedFace
    {
        /// <summary>
        /// Shared by all instances and never reset here. As a static int it starts at 0, so the
        /// first face read is numbered 0.
        /// </summary>
        public static int nurbscount;
        // Class to read a PRC "analytic nurbs" surface

        // Boundary of the faces,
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
        // The nurbs for this surface
        private PRCCompressedNurbs m_oSurface;

        public PRCCompressedNurbs Surface
        {
            get
            {
                return m_oSurface;
            }
            private set
            {
                m_oSurface = value;
            }
        }

        /// <summary>
        /// Boundary and Surface stay null until Read assigns them.
        /// </summary>
        public PRCAnaNurbs(PRCCompressedShell pShell)
            : base((uint)EPRCType.ePRCType_Surf_AnaNurbs, pShell)
        {

        }
        internal static PRCAnaNurbs Read(PRCReader pPrcReader, PRCCompressedShell pShell, bool pReadEntityType = true)
        {
            if (pReadEntityType)
            {
                // type
                uint entityType = pPrcReader.ReadCompressedEntityType();

                // A different type returns null before any indentation or counting happens.
                if (entityType != (uint)EPRCType.ePRCType_Surf_AnaNurbs)
                {
                    return null;
                }
            }

            pPrcReader.Indent("AnaNurbs");

            PRCAnaNurbs prcAnaNurbs = new PRCAnaNurbs(pShell);
            prcAnaNurbs.m_iCount = nurbscount;
            nurbscount++;
            // The boundary precedes the surface in the stream, so this read must stay first.
            prcAnaNurbs.Boundary = PRCContentCompressedAnaFace.Read(pPrcReader, pShell.CyrariaData.BodyData, false);
            // A failed surface read is written to the console and the exception is passed on
            // to the caller.
            try
            {
                // Receives the full cyraria data, whereas the boundary read gets only its body
                // data.
                prcAnaNurbs.Surface = PRCCompressedNurbs.Read(pPrcReader, pShell.CyrariaData, false);
            }
            catch (System.Exception e)
            {
                Console.WriteLine("ananurbs: " + e.Message);
                throw;
            }

             // Reached only when both reads succeed. The label carries the instance number so the
             // log can be matched to a specific face.
             pPrcReader.Dedent("AnaNurbs "+ prcAnaNurbs.m_iCount);
            return prcAnaNurbs;
        }
    }
}
