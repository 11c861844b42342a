/*
 * Placeholder mesh that draws nothing and is never hit by a ray, but reports vertex attributes
 * according to its mesh type and returns a fixed one-triangle geometry. Construction raises the
 * renderer's Allocations count and Dispose lowers it, and each clone counts as a new allocation.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using DradeZa.PDFGraphics3D.Scene;

namespace DradeZa.PDFGraphics3D.Rendering
{
	/// <summary>
	/// An Empty default stub for mesh data
	/// </summary>
	public class NullMesh : A3DMesh
	{
		private NullRenderer m_oRenderer;
		private A3DMesh.MeshType m_eMeshType;

		public NullMesh(NullRenderer pRenderer, A3DMesh.MeshType meshType)
			: base()
		{
			m_oRenderer = pRenderer;
			m_eMeshType = meshType;
            m_oRenderer.Allocations++;
			
		}

		public override A3DRenderer Renderer
		{
			get { return (m_oRenderer); }
		}

		protected override void Dispose(bool disposing)
		{
            m_oRenderer.Allocations--;
		}

		public override bool HasDiffuse
		{
			// The letters of the mesh type set the flags, D for diffuse, S for specular and T for
			// texture: PNTD reports diffuse and texture but not specular, and PN reports none.
			get
			{return (m_eMeshType == MeshType.PND || m_eMeshType == MeshType.PNDS || m_eMeshType == MeshType.PNTD || m_eMeshType == MeshType.PNTDS);}
		}

		public override bool HasSpecular
		{
			get
			{return (m_eMeshType == MeshType.PNDS || m_eMeshType == MeshType.PNTDS);}
		}

		public override bool HasTexture
		{
			get
			{return (m_eMeshType == MeshType.PNT || m_eMeshType == MeshType.PNTD || m_eMeshType == MeshType.PNTDS);}
		}

		public override bool Intersects(Mirilix.Core.NORTEVEX.BBRay pRat, out double pDistance)
		{			
			// Reports no hit and sets the distance to float.MaxValue, so any real hit compares
			// closer.
			pDistance = float.MaxValue;
			return false;
		}

		public override void Draw(Mirilix.Core.NORTEVEX.BBMatrix44 pPositionMatrix, List<Scene.Shader3D> pShaderlist, RenderState3D pRenderState)
		{
		}

		public override void DrawOutlineBuffer(RenderState3D pRenderState, BBMatrix44 pPositionMatrix)
		{
		}

		/// <summary>
		/// Every output is an empty array, so U3D export receives no faces.
		/// </summary>
		public override U3DBaseFace[] GetU3DFaces(List<U3DShadingDescription> shadingDescriptions, out BBVector3[] pVertexArray, out BBVector3[] pNormalArray, out BBColor4[] pDiffuseArray, out BBColor4[] pSpecularARray, out U3DTextureCoord[] pTextureArray)
		{
			pVertexArray = new BBVector3[0];
			pNormalArray = new BBVector3[0];
			pDiffuseArray = new BBColor4[0];
			pSpecularARray = new BBColor4[0];
			pTextureArray = new U3DTextureCoord[0];
			return (new U3DBaseFace[0]);
		}

		public override BBVector3[] GetBBVertices()
		{
			// A fixed unit triangle at the origin, matching the indices 0, 1, 2 returned by
			// GetIndices.
			return (new BBVector3[] { BBVector3.Zero, BBVector3.UnitX, BBVector3.UnitY });
		}

		/// <summary>
		/// The transform flag and the matrix are ignored, so the triangle is never moved.
		/// </summary>
		public override BBVector3[] GetBBVertices(bool pTransform, BBMatrix44 pMatrix)
		{			
			return (new BBVector3[] { BBVector3.Zero, BBVector3.UnitX, BBVector3.UnitY });
		}

		public override int[] GetIndices()
		{
			return (new int[] { 0, 1, 2 });
		}
        
		public override A3DMesh Clone(A3DRenderer pRenderer)
		{
			// The cast gives null for a renderer that is not a NullRenderer, and the constructor
			// then throws on the Allocations update.
			return (new NullMesh(pRenderer as NullRenderer, m_eMeshType));
		}

		public override A3DMesh CloneWithoutVertexColors()
		{
            // Keeps this mesh's renderer and mesh type.
            return (new NullMesh(m_oRenderer, m_eMeshType));
		}		
	}
}
