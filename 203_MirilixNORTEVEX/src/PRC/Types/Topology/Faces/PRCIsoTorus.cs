/*
 * Reads a compressed iso torus face with type code 4. Its only own field is a flag telling which
 * radius comes first. Like the other iso faces, it returns null on a wrong type code.
 */
using Mirilix.NORTEVEX.PRC.Utility;
namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{

	public class PRCIsoTorus : APRCCompressedFace
	{
		public static int m_iIsoTorusCount = 0;

		public bool FirstIsMajorRadius { get; private set; }

		public PRCContentCompressedIsoFace Boundary { get; private set; }

		public PRCIsoTorus(PRCCompressedShell pShell) : base(4, pShell)
		{
			FirstIsMajorRadius = false;
			Boundary = null;
		}

		internal static PRCIsoTorus ReadFile(PRCReader pContent, PRCCompressedShell pShell, bool pReadType = true)
		{
			if (pReadType && pContent.ReadCompressedEntityType() != 4)
			{
				return null;
			}
			pContent.Indent("IsoTorus");

			PRCIsoTorus isoTorus = new PRCIsoTorus(pShell);
			isoTorus.m_iCount = m_iIsoTorusCount++;

			isoTorus.FirstIsMajorRadius  = pContent.ReadBoolean("FirstIsMajorRadius");
            // The flag comes before the boundary in the stream and is passed on to the boundary
            // reader.
            isoTorus.Boundary = PRCContentCompressedIsoFace.ReadFile(pContent, pShell.CyrariaData.BodyData, isoTorus, isoTorus.FirstIsMajorRadius);
			pContent.Dedent("IsoTorus");
			return isoTorus;
		}
	}
}
