/*
 * Reads a compressed iso cone face with type code 6. After the optional type check it takes the
 * next number from a static counter and reads the face boundary with the shell's body data.
 */
using Mirilix.NORTEVEX.PRC.Utility;
namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{

	public class PRCIsoCone : APRCCompressedFace
	{
		public static int m_iIsoConeCount = 0;

		public PRCContentCompressedIsoFace Boundary { get; private set; }

		public PRCIsoCone(PRCCompressedShell pShell) : base(6, pShell)
		{
			Boundary = null;
		}

		internal static PRCIsoCone ReadFile(PRCReader pContent, PRCCompressedShell pShell, bool pReadType = true)
		{
			if (pReadType && pContent.ReadCompressedEntityType() != 6)
			{
				return null;
			}
			pContent.Indent("IsoCone");

			PRCIsoCone isoCone = new PRCIsoCone(pShell);
			// The counter is static and is not reset here, so numbering runs on across every shell
			// read.
			isoCone.m_iCount = m_iIsoConeCount++;
			isoCone.Shell = pShell;

			isoCone.Boundary = PRCContentCompressedIsoFace.ReadFile(pContent, pShell.CyrariaData.BodyData, isoCone);
			pContent.Dedent("IsoCone " + isoCone.m_iCount);
			return isoCone;
		}
	}
}
