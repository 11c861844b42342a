using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using SharpDX.Win32;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
	/// <summary>SharpDX mesh with positions, normals and texture coordinates for each vertex.</summary>
	public class SharpDXMeshPNT :
		SharpDXMesh
		{
			#region Constructors

			/// <summary>Creates a mesh.</summary>
			/// <param name="pRenderer">The renderer used to create the mesh.</param>
			/// <param name="pVertexBuffer">List of vertex positions.</param>
			/// <param name="pNormalBuffer">List of normals.</param>
			/// <param name="pTexCoords">List of texture coordinates.</param>
			/// <param name="pIndexBuffer">The list which defines which vertices are contained in triangles.</param>
			/// <param name="pAttributeBuffer"> </param>
			public SharpDXMeshPNT(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer,
				List<BBVector2> pTexCoords, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
				: base(pRenderer, SharpDXShaderBank.ShaderType.ModelPNT)
			{
				// Integer division drops a trailing partial triangle, so 7 indices give 2
				// triangles.
				int iNumTriangles = pIndexBuffer.Length / 3;

				// Too few positions or no complete triangle leave the mesh without GPU buffers.
				if (pVertexBuffer.Count < 3 || iNumTriangles < 1)
				{
					return;
				}

				m_iVertexStride = SharpDX.Utilities.SizeOf<VertexPNT>();

				// The texture coordinate list is indexed per position, so it needs at least as
				// many entries as there are positions.
				VertexPNT[] pVertices = new VertexPNT[pVertexBuffer.Count];
				for(int i = 0; i < pVertexBuffer.Count; i++)
				{
					pVertices[i].Position = ASharpDXRenderer.ConvertVector(pVertexBuffer[i]);
					// If the normal count differs from the position count, all normals become zero
					// and no normals are computed.
					if(pNormalBuffer.Count != pVertexBuffer.Count)
					{
						pVertices[i].Normal = Vector3.Zero;
					}
					else
					{
						pVertices[i].Normal = ASharpDXRenderer.ConvertVector(pNormalBuffer[i]);
					}
					pVertices[i].TexCoord = ASharpDXRenderer.ConvertVector(pTexCoords[i]);
				}

				InitializeBuffers(pVertexBuffer.Count, iNumTriangles, ref pIndexBuffer, ref pAttributeBuffer, ref pVertices);
			}

			/// <summary>
			/// Creates a mesh from existing vertex buffers, taking ownership of them.
			/// </summary>
			internal SharpDXMeshPNT(ASharpDXRenderer renderer, VertexBufferContainer[] vertexBuffers)
				: base(renderer, SharpDXShaderBank.ShaderType.ModelPNT)
			{
				// The stride is set here because the incoming containers are stored as they are,
				// with no rebuild.
				m_iVertexStride = SharpDX.Utilities.SizeOf<VertexPNT>();

				// The mesh keeps these containers as its own buffers, so the caller must not
				// dispose or reuse them.
				m_oVertexBuffers = vertexBuffers;
			}


			/// <summary>Creates a mesh using existing buffers.</summary>
			/// <param name="renderer">The renderer used to create the mesh.</param>
			/// <param name="mesh">Existing buffers to use.</param>
			public SharpDXMeshPNT(ASharpDXRenderer renderer, SharpDXMeshPNT mesh) : base(renderer, mesh)
			{
			}
			#endregion

			/// <summary>Clones the mesh using an existing renderer.</summary>
			/// <param name="pRenderer">Existing renderer.</param>
			/// <returns>Cloned mesh.</returns>
			public override A3DMesh Clone(A3DRenderer pRenderer)
			{
				// The cast gives null for a renderer that is not an ASharpDXRenderer.
				return new SharpDXMeshPNT(pRenderer as ASharpDXRenderer, this);
			}

			/// <summary>This mesh carries no vertex colors, so the copy is a plain clone on the same renderer.</summary>
			public override A3DMesh CloneWithoutVertexColors()
			{
				return Clone(m_oRenderer);
			}
	}
}
