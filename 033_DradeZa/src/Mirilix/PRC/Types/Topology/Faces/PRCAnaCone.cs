/*
 * Reads an analytic cone face: its boundary, then its axis and its apex as compressed points. It
 * is meshed by turning the boundary into vertex index loops that ConeBuilder fills.
 */
using System.Collections.Generic;
using Mirilix.PRC;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Topology.Faces
{
	public class PRCAnaCone : APRCCompressedFace
	{

		/// <summary>
		/// Shared by all cones and never reset here; each cone read takes the current value as its
		/// m_iCount, so the first one gets 0.
		/// </summary>
		public static int m_iAnaConeCount = 0;

		private int conecount;

		public PRCContentCompressedAnaFace Boundary { get; private set; }

		/// <summary>
		/// Gets or sets the axis of the cone
		/// </summary>
		public PRCCompressedPoint Axis { get; private set; }

		public PRCCompressedPoint Apex { get; private set; }

		public PRCAnaCone(PRCCompressedShell pShell)
			: base(APRCCompressedFace.AnaCone, pShell)
		{
			this.Boundary = null;
			this.Axis = null;
			this.Apex = null;
		}

		internal static PRCAnaCone ReadCompressedAnaCone(PRCReader pPRCReader, PRCCompressedShell pShell, bool pReadType = true)
		{
			// With pReadType true, the type code is read and checked; a mismatch returns null with
			// the code already consumed.
			if (pReadType && (pPRCReader.ReadCompressedEntityType() != APRCCompressedFace.AnaCone))
			{
				return null;
			}
			pPRCReader.Indent("AnaCone");
			PRCAnaCone face = new PRCAnaCone(pShell);
			face.m_iCount = m_iAnaConeCount++;
			face.Boundary = PRCContentCompressedAnaFace.ReadContentCompressedAnaFace(pPRCReader, pShell.CyrariaData.BodyData, false);
			face.Axis = PRCCompressedPoint.ReadCompressedPoint(pPRCReader, pShell.CyrariaData.CompressedTolerance);
			face.Apex = PRCCompressedPoint.ReadCompressedPoint(pPRCReader, pShell.CyrariaData.CompressedTolerance);
			pPRCReader.Dedent("AnaCone");
			return face;
		}

		internal override void AddToMesh(MeshInformation pMeshInfo,int pShaderIndex)
		{
			List<List<int>> points = Boundary.AddToMesh(pMeshInfo);
			ConeBuilder cb = new ConeBuilder(this);
			cb.AddToMesh(pMeshInfo, points, pShaderIndex);
		}
	}
}
