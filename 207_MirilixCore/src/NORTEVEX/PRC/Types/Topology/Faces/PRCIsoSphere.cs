/*
 * Decodes a compressed spherical face. Read stores only its boundary, which it reads with this
 * face as owner and the final argument set to true. The static counter numbers the spheres in read
 * order.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCIsoSphere : APRCCompressedFace
    {
        public static int m_iIsoSphereCount = 0;
        public PRCContentCompressedIsoFace Boundary { get; private set; } = null;

        public PRCIsoSphere(PRCCompressedShell pShell) : base(5, pShell)
        {
        }

        internal static PRCIsoSphere Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadCompressedEntityType() != 5)
            {
                return null;
            }

            prcReader.Indent("IsoShere");
            PRCIsoSphere pRCIsoSphere = new PRCIsoSphere(pShell);
            pRCIsoSphere.m_iCount = m_iIsoSphereCount;

            m_iIsoSphereCount++;
            // No sphere parameters are read before the boundary.
            pRCIsoSphere.Boundary = PRCContentCompressedIsoFace.Read(prcReader,
                pShell.CyrariaData.BodyData, pRCIsoSphere, true);
            prcReader.Dedent("IsoSphere");
            return pRCIsoSphere;
        }
    }
}
