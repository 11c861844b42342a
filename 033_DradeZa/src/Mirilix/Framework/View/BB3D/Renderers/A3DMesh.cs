/*
 * Abstract mesh owned by an A3DRenderer. Derived classes draw it with a position matrix, a shader
 * list and a render state, hit-test it with a ray, and expose its vertices, indices and U3D faces.
 */
using System.Collections.Generic;

using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Framework.View.BB3D.Renderers
{
	public abstract class A3DMesh
	{
		/// <summary>
		/// Set by derived classes when they dispose; Disposed only reads it.
		/// </summary>
		protected bool m_bDisposed;

		public bool Disposed
		{
			get { return m_bDisposed; }
		}

		public abstract A3DRenderer Renderer { get; }

		public abstract void Dispose();

		public abstract bool HasDiffuse { get; }
		public abstract bool HasSpecular { get; }
		public abstract bool HasTexture { get; }

		public abstract bool Intersects(BBRay pRat, out float pDistance);

		public abstract void Draw(BBMatrix44 pPositionMatrix, List<Shader3D> pShaderlist, RenderState3D pRenderState);

		public abstract void DrawOutlineBuffer(RenderState3D pRenderState, BBMatrix44 pPositionMatrix);

		/// <summary>
		/// Returns the faces and hands the vertex, normal, diffuse, specular and texture-coordinate
		/// data back alongside them through the out arrays.
		/// </summary>
		public abstract U3DBaseFace[] GetU3DFaces(U3DBlockCLODMesh pCLODMesh,
																	out BBVector3[] pVertexArray,
																	out BBVector3[] pNormalArray,
																	out BBColor4[] pDiffuseArray,
																	out BBColor4[] pSpecularARray,
																	out U3DTextureCoord[] pTextureArray);

		public abstract BBVector3[] GetBBVertices();
		public abstract BBVector3[] GetBBVertices(bool pTransform, BBMatrix44 pMatrix);

		public abstract int[] GetIndices();

		/// <summary>
		/// Takes a target renderer, so the copy can belong to a renderer other than this mesh's
		/// own.
		/// </summary>
		public abstract A3DMesh Clone(A3DRenderer pRenderer);
				
	}
}
