/*
 * Decodes a compressed torus face. Read reads one flag and then the boundary with this face as
 * owner. The flag is passed as the boundary reader's final argument, where planes and spheres pass
 * true.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCIsoTorus : APRCCompressedFace
    {
        public static int m_iIsoTorusCount = 0;
        /// <summary>
        /// Forwarded into the boundary read, so it affects how the boundary is decoded.
        /// </summary>
        public bool FirstIsMajorRadius { get; private set; } = false;
        public PRCContentCompressedIsoFace Boundary { get; private set; } = null;

        public PRCIsoTorus(PRCCompressedShell pShell) : base(4, pShell)
        {
        }

        internal static PRCIsoTorus Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadCompressedEntityType() != 4)
                return null;
            prcReader.Indent("IsoTorus");
            PRCIsoTorus pRCIsoTorus = new PRCIsoTorus(pShell);
            pRCIsoTorus.m_iCount = m_iIsoTorusCount;

            m_iIsoTorusCount++;
            pRCIsoTorus.FirstIsMajorRadius = prcReader.ReadBoolean("FirstIsMajorRadius");
            pRCIsoTorus.Boundary = PRCContentCompressedIsoFace.Read(prcReader,
                pShell.CyrariaData.BodyData,
                pRCIsoTorus,
                pRCIsoTorus.FirstIsMajorRadius);

            prcReader.Dedent("IsoTorus");
            return pRCIsoTorus;
        }
    }
}
