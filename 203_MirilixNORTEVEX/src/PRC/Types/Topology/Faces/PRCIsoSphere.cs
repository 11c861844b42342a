/*
 * Reads a compressed iso sphere face with type code 5. After the optional type check it takes the
 * next ordinal from a static counter and reads the boundary with the shell's body data; no sphere
 * parameters are read here.
 */
using Mirilix.NORTEVEX.PRC.Utility;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{

	public class PRCIsoSphere : APRCCompressedFace
	{
		public static int m_iIsoSphereCount = 0;

		public PRCContentCompressedIsoFace Boundary { get; private set; }

		public PRCIsoSphere(PRCCompressedShell pShell) : base(5, pShell)
		{
			Boundary = null;
		}

		internal static PRCIsoSphere ReadFile(PRCReader pContent, PRCCompressedShell pShell, bool pReadType = true)
		{
			if (pReadType && pContent.ReadCompressedEntityType() != 5)
			{
				return null;
			}
			pContent.Indent("IsoShere");

			PRCIsoSphere isoSphere = new PRCIsoSphere(pShell);
			isoSphere.m_iCount = m_iIsoSphereCount++;

			isoSphere.Boundary = PRCContentCompressedIsoFace.ReadFile(pContent, pShell.CyrariaData.BodyData, isoSphere);
			pContent.Dedent("IsoSphere");
			return isoSphere;
		}
	}
}
