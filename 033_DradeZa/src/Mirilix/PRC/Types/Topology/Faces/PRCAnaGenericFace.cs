/*
 * Reads an analytic face carried by a general surface: its boundary, followed by the surface
 * itself. It is meshed by passing both to the surface's own AddToMesh.
 */
using Mirilix.PRC;
using Mirilix.PRC.Types.Surface;

namespace Mirilix.PRC.Types.Topology.Faces
{
	public class PRCAnaGenericFace:APRCCompressedFace
	{
		private static int m_iAnaGenericFaceCount = 0;

		public PRCContentCompressedAnaFace Boundary { get; private set; }

		public APRCSurface Surface { get; private set; }

		public PRCAnaGenericFace(PRCCompressedShell pShell)
			: base(APRCCompressedFace.AnaGenericFace,pShell)
		{
			this.Boundary = null;
			this.Surface = null;
		}

		internal static PRCAnaGenericFace ReadCompressedAnaGenericFace(PRCReader pPRCReader, PRCCompressedShell pShell, bool pReadType = true)
		{
			if (pReadType && (pPRCReader.ReadCompressedEntityType() != APRCCompressedFace.AnaGenericFace))
			{
				return null;
			}
			pPRCReader.Indent("AnaGenericFace");
			PRCAnaGenericFace anaface = new PRCAnaGenericFace(pShell);
			anaface.Boundary = PRCContentCompressedAnaFace.ReadContentCompressedAnaFace(pPRCReader, pShell.CyrariaData.BodyData, false);
			// The surface is read with the shell's context, whereas the boundary is read with the
			// body data.
			anaface.Surface = APRCSurface.ReadSurface(pPRCReader, pShell.CyrariaData.Context);
			pPRCReader.Dedent("AnaGenericFace");
			return anaface;
		}

		internal override void AddToMesh(MeshInformation pMeshInfo,int pShaderIndex)
		{
			// The surface does the meshing; it receives the boundary's orientation flag and a
			// PRCTopoFace that wraps the surface, the boundary and the context tolerance.
			Surface.AddToMesh(pMeshInfo, pShaderIndex, Boundary.OrientationSurfaceWithShell, new PRCTopoFace(Surface, Boundary,Shell.CyrariaData.Context.Tolerance));
		}
	}
}
