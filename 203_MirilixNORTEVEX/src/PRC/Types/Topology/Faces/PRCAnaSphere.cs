/*
 * Reads a sphere face. After an optional type check, it reads the boundary and then the center as
 * a compressed point. The radius is not in the stream; it is derived from the boundary, so the
 * boundary must be read before the radius is computed. Each sphere gets a number from a static
 * counter.
 */
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaSphere : APRCCompressedFace
    {
        /// <summary>
        /// Process-wide counter whose pre-increment value becomes each sphere's m_iCount.
        /// </summary>
        public static int m_iAnaSphereCount = 0;
        // class to read an sphere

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

        private double m_dRadius;
        public double Radius
        {
            get
            {
                return m_dRadius;
            }
            private set
            {
                m_dRadius = value;
            }
        }

        public PRCAnaSphere(PRCCompressedShell pShell)
            : base((uint)EPRCType.ePRCType_Surf_AnaSphere, pShell)
        {
            Boundary = null;
        }

        internal static PRCAnaSphere Read(PRCReader pPrcReader, PRCCompressedShell pShell, bool pReadEntityType = true)
        {
            if (pReadEntityType)
            {
                // type
                uint entityType = pPrcReader.ReadCompressedEntityType();

                // A different type returns null, and the counter is not advanced.
                if (entityType != (uint)EPRCType.ePRCType_Surf_AnaSphere)
                {
                    return null;
                }
            }

            pPrcReader.Indent("AnaSphere");

            PRCAnaSphere prcAnaSphere = new PRCAnaSphere(pShell);
            prcAnaSphere.m_iCount = m_iAnaSphereCount;
            m_iAnaSphereCount++;

            // Read before the center because the stream stores the boundary first.
            prcAnaSphere.Boundary = PRCContentCompressedAnaFace.Read(pPrcReader, pShell.CyrariaData.BodyData, false);

            // coordinates - in compressed point format
            prcAnaSphere.Center = PRCCompressedPoint.Read(pPrcReader, pShell.CyrariaData.CompressedTolerance);
            // The radius is the distance from the center to the start of the first curve of the
            // first trim loop, which is taken as a point on the sphere. Example: a center at
            // (1,0,0) and a start at (1,3,4) give a radius of 5. This needs at least one trim loop
            // holding at least one curve.
            prcAnaSphere.Radius = (prcAnaSphere.Boundary.TrimLoops[0].Curves[0].Start - prcAnaSphere.Center.Position).Length();

            pPrcReader.Dedent("AnaSphere");

            return prcAnaSphere;
        }
    }
}
