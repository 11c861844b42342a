/*
 * Reads a compressed iso cylinder face with type code 3. When the type check is made, any other
 * code returns null; otherwise the face takes the next static ordinal and its boundary is read
 * with the shell's body data.
 */
using Mirilix.NORTEVEX.PRC.Utility;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{

	public class PRCIsoCylinder : APRCCompressedFace
	{
		public static int m_iIsoCylinderCount = 0;

		public PRCContentCompressedIsoFace Boundary { get; private set; }

		public PRCIsoCylinder(PRCCompressedShell pShell) : base(3, pShell)
		{
			Boundary = null;
		}

		internal static PRCIsoCylinder ReadFile(PRCReader pContent, PRCCompressedShell pShell, bool pReadType = true)
		{
			// Pass pReadType false when the caller has already consumed the entity type.
			if (pReadType && pContent.ReadCompressedEntityType() != 3)
			{
				return null;
			}
			pContent.Indent("IsoCylinder");

			PRCIsoCylinder isoCylinder = new PRCIsoCylinder(pShell);
			isoCylinder.m_iCount = m_iIsoCylinderCount++;

			isoCylinder.Boundary = PRCContentCompressedIsoFace.ReadFile(pContent, pShell.CyrariaData.BodyData, isoCylinder);
			pContent.Dedent("IsoCylinder");
			return isoCylinder;
		}
	}
}
