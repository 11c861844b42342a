/*
 * Reads an analytic plane face. Its normal is stored as X and Y plus the sign of Z and is rebuilt
 * here; the boundary follows it in the stream. PlaneBuilder fills the boundary's vertex index
 * loops.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Topology.Faces
{
	public class PRCAnaPlane:APRCCompressedFace
	{

		public static int m_iAnaPlaneCount = 0;

		private int planecount; 

		private double x;

		private double y;

		private bool isz;

		public PRCContentCompressedAnaFace Boundary { get; private set; }

		public PRCVector3d Normal;

		public PRCAnaPlane(PRCCompressedShell pShell):base(APRCCompressedFace.AnaPlane,pShell)
		{
			this.x = 0.0;
			this.y = 0.0;
			this.isz = false;
			this.Boundary = null;
		}

		internal static PRCAnaPlane ReadCompressedAnaPlane(PRCReader pPRCReader, PRCCompressedShell pShell, bool pReadType = true)
		{
			if(pReadType&&(pPRCReader.ReadCompressedEntityType()!= APRCCompressedFace.AnaPlane))
			{
				return null;
			}
			pPRCReader.Indent("AnaPlane");
			PRCAnaPlane plane = new PRCAnaPlane(pShell);
			plane.m_iCount = m_iAnaPlaneCount++;
			plane.x = pPRCReader.ReadDouble("NormalX");
			plane.y = pPRCReader.ReadDouble("NormalY");
			plane.isz = pPRCReader.ReadBoolean("PositiveNormalZ");
			// Z is recovered from the unit length, and the absolute value keeps the square root
			// defined when rounding pushes x²+y² past 1. For x = 0.6 and y = 0 this gives z = 0.8,
			// which is negated to -0.8 when the sign flag is false.
			double temp = Math.Sqrt(System.Math.Abs(1 - plane.x * plane.x - plane.y * plane.y));
			pPRCReader.WriteString("z: " + temp);
			plane.Normal = new PRCVector3d(plane.x, plane.y, temp);
			if (!plane.isz)
			{
				plane.Normal.Z = -plane.Normal.Z;
			}
			// Normalising restores unit length when the absolute value was needed, because x²+y²
			// above 1 gives a vector longer than one.
			plane.Normal.Normalize();
			plane.Boundary = PRCContentCompressedAnaFace.ReadContentCompressedAnaFace(pPRCReader, pShell.CyrariaData.BodyData, false);
			pPRCReader.Dedent("AnaPlane");
			return plane;
		}

		internal override void AddToMesh(MeshInformation pMeshInfo,int pShaderIndex)
		{
			List<List<int>> points = Boundary.AddToMesh(pMeshInfo);
			PlaneBuilder tempPlane = new PlaneBuilder(this);
			tempPlane.AddToMesh(pMeshInfo, points, pShaderIndex);
		}
	}
}
