/*
 * Fulfils the 3D factory contract without building any geometry: every creation method ignores its
 * data arguments and returns an empty mesh, lines, points or texture object bound to the renderer
 * given at construction. Each returned object raises that renderer's Allocations count when built
 * and lowers it on Dispose, so the count tracks live placeholder objects. Only the mesh type
 * passed to NullMesh varies, and it decides which vertex attributes the mesh reports.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using DradeZa.Util._3D;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics3D.Rendering
{
	/// <summary>
	/// An empty stub for creating data
	/// </summary>
	public class NullFactory : A3DFactory
	{
		/// <summary>
		/// Passed to every created object, which updates this renderer's allocation count; with a
		/// null renderer, object creation fails at that update.
		/// </summary>
		private NullRenderer m_oRenderer;

		public NullFactory(NullRenderer pRenderer)
			: base()
		{
			m_oRenderer = pRenderer;
		}

		public override A3DRenderer Renderer
		{
			get { return (m_oRenderer); }
		}

		/// <summary>
		/// The sizes are ignored; this box, like the cylinder, sphere, torus and text meshes below,
		/// reports only positions and normals.
		/// </summary>
		public override A3DMesh CreateBox(float pWidth, float pHeight, float pDepth)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
		}

		public override A3DMesh CreateCylinder(float pRadiusStart, float pRadiusEnd, float pLength, int pSlice, int pStack)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
		}

		public override A3DMesh CreateSphere(float pRadius, int pSlice, int pStack)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
		}

		public override A3DMesh CreateTorus(float pInnerRadius, float pOuterRadius, int pSlice, int pStack)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
		}
		public override A3DMesh CreateText(IBBFont pFont, string pText, float pDeviation, float pExtrusion)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
		}

		public override A3DPoints CreatePoints(PositionColored[] pVertices)
		{
			return (new NullPoints(m_oRenderer));
		}

		/// <summary>
		/// The line-strip flag is dropped, because NullLines always reports IsLineStrip as false.
		/// </summary>
		public override A3DLines CreateLines(PositionColored[] pVertices, bool pIsLineStrip = false)
		{
			return (new NullLines(m_oRenderer));
		}

		public override A3DLines CreateLines(PositionColored[] pVertices, short[] pIndices)
		{
			return (new NullLines(m_oRenderer));
		}

		public override A3DLines CreateLines(PositionColored[] pVertices, int[] pIndices)
		{
			return (new NullLines(m_oRenderer));
		}

		/// <summary>
		/// The mesh data and the alpha are ignored.
		/// </summary>
		public override A3DMesh CreateMesh(IMesh3D pMesh, float pMaterialAlpha = 1)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
		}

		/// <summary>
		/// The one CreateMesh overload that gives a diffuse mesh, taking colored vertices; the
		/// other CreateMesh overloads give PN meshes.
		/// </summary>
		public override A3DMesh CreateMesh(PositionColored[] pVertexArr, int[] pIndexArr)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PND));
		}

		public override A3DMesh CreateMesh(BBVector3[] pVertexArr, int[] pIndexArr)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
		}

		public override A3DMesh CreateMesh(List<BBVector3> pVertexList, List<int> pIndexList)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
		}

        /// <summary>
        /// From here on, each variant passes the mesh type named by its suffix, e.g. CreateMeshPNTD
        /// gives a mesh that reports diffuse and texture but no specular.
        /// </summary>
        public override A3DMesh CreateMeshPN(List<BBVector3> pVertexList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
        {
            return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
        }

	    public override A3DMesh CreateMeshPN(List<BBVector3> pPositionList, List<BBVector3> pNormalList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
        {
            return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PN));
        }

		public override A3DMesh CreateMeshPND(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<int> pDiffuseList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PND));
		}

		public override A3DMesh CreateMeshPNDS(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<int> pDiffuseList, List<int> pSpecularList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PNDS));
		}

		public override A3DMesh CreateMeshPNT(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<double> pTextureCoordList, List<uint> pTextureDimensions, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PNT));
		}

		public override A3DMesh CreateMeshPNTD(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<double> pTextureCoordList, List<uint> pTextureDimensions, List<int> pDiffuseList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PNTD));
		}

		public override A3DMesh CreateMeshPNTDS(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<double> pTextureCoordList, List<uint> pTextureDimensions, List<int> pDiffuseList, List<int> pSpecularList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
		{
			return (new NullMesh(m_oRenderer, A3DMesh.MeshType.PNTDS));
		}

		/// <summary>
		/// The image bytes are ignored, and the texture's ToImage returns null.
		/// </summary>
		public override A3DTexture CreateTexture(byte[] pBytes)
		{
			return (new NullTexture(m_oRenderer));
		}
	}
}
