/*
 * Reads a cylinder face. After an optional entity-type check, it reads the boundary loops, then
 * two compressed points whose positions become a point on the axis and the axis direction. Both
 * points use the shell's compressed tolerance, and only their Position vectors are kept. Indent
 * and Dedent bracket the reads in the reader's log.
 */
using System;
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaCylinder : APRCCompressedFace
    {
        public static int m_iAnaCylinderCount = 0;  // count of anacylinder for debug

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
        /// Set only by Read, from the Position of the first compressed point after the boundary.
        /// </summary>
        private BBVector3 m_oAxisPoint;
        public BBVector3 AxisPoint
        {
            get
            {
                return m_oAxisPoint;
            }
            private set
            {
                m_oAxisPoint = value;
            }
        }
        private BBVector3 m_oAxisDirection;
        public BBVector3 AxisDirection
        {
            get
            {
                return m_oAxisDirection;
            }
            private set
            {
                m_oAxisDirection = value;
            }
        }

        public PRCAnaCylinder(PRCCompressedShell pShell)
            : base((uint)EPRCType.ePRCType_Surf_AnaCylinder, pShell)
        {
            Boundary = null;
        }

        internal static PRCAnaCylinder Read(PRCReader pPrcReader, PRCCompressedShell pShell, bool pReadEntityType = true)
        {
            if (pReadEntityType)
            {
                // type
                uint entityType = pPrcReader.ReadCompressedEntityType();

                // A mismatched type returns null without reading anything further.
                if (entityType != (uint)EPRCType.ePRCType_Surf_AnaCylinder)
                {
                    return null;
                }
            }

            pPrcReader.Indent("AnaCylinder");

            PRCAnaCylinder prcAnaCylinder = new PRCAnaCylinder(pShell);
            // The instance number comes from the static counter before it is incremented, so
            // numbering starts at 0.
            prcAnaCylinder.m_iCount = m_iAnaCylinderCount;
            m_iAnaCylinderCount++;

            prcAnaCylinder.Boundary = PRCContentCompressedAnaFace.Read(pPrcReader, pShell.CyrariaData.BodyData, false);
            prcAnaCylinder.AxisPoint = PRCCompressedPoint.Read(pPrcReader, pShell.CyrariaData.CompressedTolerance).Position;
            // The direction is stored like a point, so it goes through the same compressed point
            // reader and tolerance as the axis point.
            prcAnaCylinder.AxisDirection = PRCCompressedPoint.Read(pPrcReader, pShell.CyrariaData.CompressedTolerance).Position;
            prcAnaCylinder.AxisDirection.Normalize();
            pPrcReader.Dedent("AnaCylinder");
            return prcAnaCylinder;
        }
    }
}
