/*
 * Reads a compressed iso plane face with type code 2. Its normal is stored as X and Y plus a sign
 * bit for Z; it is rebuilt into a unit vector, and then the boundary is read.
 */
using Mirilix.NORTEVEX.PRC.Utility;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{

	public class PRCIsoPlane : APRCCompressedFace
	{
		public static int m_iIsoPlaneCount = 0;

		private double m_fX;
		private double m_fY;
		private bool m_bPositiveNormalZ;

		public BBVector3 Normal;

		public PRCContentCompressedIsoFace Boundary { get; private set; }

		public PRCIsoPlane(PRCCompressedShell pShell)
			: base(2, pShell)
		{
			m_fX = 0.0d;
			m_fY = 0.0d;
			m_bPositiveNormalZ = false;
			Boundary = null;
		}

		internal static PRCIsoPlane ReadFile(PRCReader pContent, PRCCompressedShell pShell, bool pReadType = true)
		{
			if ((pReadType && pContent.ReadCompressedEntityType() != 2))
			{
                return null;
			}
			pContent.Indent("IsoPlane");
			PRCIsoPlane plane = new PRCIsoPlane(pShell);
			plane.m_iCount = m_iIsoPlaneCount++;
			plane.m_fX = pContent.ReadDouble("NormalX");
			plane.m_fY = pContent.ReadDouble("NormalY");
			plane.m_bPositiveNormalZ = pContent.ReadBoolean("PositiveNormalZ");
			// Z is sqrt(max(0, 1 - x² - y²)), so X 0.6 and Y 0 give Z 0.8, or -0.8 when the sign
			// bit is false. When x² + y² exceeds 1, the Max makes Z 0 and Normalize rescales X and
			// Y.
			plane.Normal = new BBVector3(plane.m_fX, plane.m_fY, System.Math.Sqrt(System.Math.Max(0.0d, 1.0d - plane.m_fX * plane.m_fX - plane.m_fY * plane.m_fY)));
			if (!plane.m_bPositiveNormalZ)
			{
				plane.Normal.Z = -plane.Normal.Z;
			}
			plane.Normal.Normalize();
			pContent.WriteString("Normal: " + plane.Normal);
			plane.Boundary = PRCContentCompressedIsoFace.ReadFile(pContent, pShell.CyrariaData.BodyData, plane);
			pContent.Dedent("IsoPlane");
			return plane;
		}
	}
}
