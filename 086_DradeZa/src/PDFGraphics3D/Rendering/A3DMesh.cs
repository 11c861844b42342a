using System;
using Mirilix.Core.NORTEVEX;
using System.Collections.Generic;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.NORTEVEX.U3D.Blocks;

namespace DradeZa.PDFGraphics3D.Rendering
{
	/// <summary>
	/// Backend-neutral mesh. Derived classes hold the renderer-specific buffers and set _disposed
	/// in Dispose(bool).
	/// </summary>
	public abstract class A3DMesh
	{
		protected A3DMesh() { }
		/// <summary>
		/// Vertex layouts named by the same letters as the factory's CreateMesh variants.
		/// </summary>
		public enum MeshType
		{
			none,
			PN,
			PNT,
			PNTD,
			PNTDS,
			PND,
			PNDS
		}

		// Lifetime Fields //
		protected bool _disposed;

		// Implemented in Derived Classes //
		protected abstract void Dispose(bool disposing);

		// Properties //
		public abstract A3DRenderer Renderer { get; }
		public abstract bool HasDiffuse { get; }
		public abstract bool HasSpecular { get; }
		public abstract bool HasTexture { get; }

		// General Functions //
		public abstract bool Intersects(BBRay pRat, out double pDistance);
		
		public abstract void Draw(BBMatrix44 pPositionMatrix, List<Shader3D> pShaderlist, RenderState3D pRenderState);
		public abstract void DrawOutlineBuffer(RenderState3D pRenderState, BBMatrix44 pPositionMatrix);
		
		// Access the 3D component of a mesh.  Used by U3D conversion
		public abstract U3DBaseFace[] GetU3DFaces(List<U3DShadingDescription> shadingDescriptions, out BBVector3[] pVertexArray, out BBVector3[] pNormalArray, out BBColor4[] pDiffuseArray, out BBColor4[] pSpecularARray, out U3DTextureCoord[] pTextureArray);
		// Used by U3D exporter.  Allows us to build the aabb box.
		public abstract BBVector3[] GetBBVertices();
		public abstract BBVector3[] GetBBVertices(bool pTransform, BBMatrix44 pMatrix);
		// Used by both U3D exporter and the test harness
		public abstract int[] GetIndices();
		// Provides a transfer of the mesh data across rederers.
		public abstract A3DMesh Clone(A3DRenderer pRenderer);
		// Provides a transfer of the mesh data across rederers, but removes the
		// packed colors in the vertices to vertex attributes
		public abstract A3DMesh CloneWithoutVertexColors();

		// Lifetime Management //
		~A3DMesh()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Reports _disposed, which derived Dispose(bool) is responsible for setting.
		/// </summary>
		public bool Disposed { get { return _disposed; } }

	}
}
