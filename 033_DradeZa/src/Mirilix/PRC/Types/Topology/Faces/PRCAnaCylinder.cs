/*
 * Reads an analytic cylinder face: its boundary, then an axis point and an axis direction. It is
 * meshed by turning the boundary into vertex index loops for CylinderBuilder.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC;

using SlimDX;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Topology.Faces
{
	public class PRCAnaCylinder : APRCCompressedFace
	{
		/// <summary>
		/// Process-wide counter that numbers cylinders in read order through m_iCount; the first
		/// cylinder read gets 0.
		/// </summary>
		public static int m_iAnaCylinderCount = 0;

		private int cylindercount;

		public PRCContentCompressedAnaFace Boundary { get; private set; }

		public Vector3 AxisPoint { get; private set; }

		public Vector3 AxisDirection { get; private set; }

		public PRCAnaCylinder(PRCCompressedShell pShell):base(APRCCompressedFace.AnaCylinder,pShell)
		{
			this.Boundary = null;
		}

		internal static PRCAnaCylinder ReadCompressedAnaCylinder(PRCReader pPRCReader, PRCCompressedShell pShell, bool pReadType = true)
		{
			if (pReadType && (pPRCReader.ReadCompressedEntityType() != APRCCompressedFace.AnaCylinder))
			{
				return null;
			}
			pPRCReader.Indent("AnaCylinder");
			PRCAnaCylinder cylinder = new PRCAnaCylinder(pShell);
			cylinder.m_iCount = m_iAnaCylinderCount++;
			cylinder.Boundary = PRCContentCompressedAnaFace.ReadContentCompressedAnaFace(pPRCReader, pShell.CyrariaData.BodyData, false);
			// Both axis values are read as compressed points using the shell's compressed
			// tolerance and converted to SlimDX Vector3.
			cylinder.AxisPoint = (Vector3)PRCCompressedPoint.ReadCompressedPoint(pPRCReader, pShell.CyrariaData.CompressedTolerance).Position;
			cylinder.AxisDirection = (Vector3)PRCCompressedPoint.ReadCompressedPoint(pPRCReader, pShell.CyrariaData.CompressedTolerance).Position;
			// The direction is scaled to unit length, so a stored (0,0,2) reaches the builder as
			// (0,0,1).
			cylinder.AxisDirection = Vector3.Normalize(cylinder.AxisDirection);
			pPRCReader.Dedent("AnaCylinder");
			return cylinder;
		}

		internal override void AddToMesh(MeshInformation pMeshInfo,int pShaderIndex)
		{
			List<List<int>> points = Boundary.AddToMesh(pMeshInfo);
			CylinderBuilder cb = new CylinderBuilder(this);
			cb.AddToMesh(pMeshInfo, points, pShaderIndex);
		}
	}
}
