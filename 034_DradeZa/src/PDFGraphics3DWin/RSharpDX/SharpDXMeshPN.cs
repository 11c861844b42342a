using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
	/// <summary>SharpDX mesh with positions and normals for each vertex.</summary>
	public class SharpDXMeshPN :
		SharpDXMesh
		{
			#region Constructors

			/// <summary>Creates a mesh.</summary>
			/// <param name="pRenderer">The renderer used to create the mesh.</param>
			/// <param name="pVertexBuffer">List of vertex positions.</param>
			/// <param name="pIndexBuffer">The list which defines which vertices are contained in triangles.</param>
			public SharpDXMeshPN(ASharpDXRenderer pRenderer,List<BBVector3> pVertexBuffer, List<int> pIndexBuffer)
				: this(pRenderer, pVertexBuffer, new List<BBVector3>(), pIndexBuffer.Select(x => (uint) x).ToArray())
			{
			}

			/// <summary>Creates a mesh.</summary>
			/// <param name="pRenderer">The renderer used to create the mesh.</param>
			/// <param name="pVertexBuffer">List of vertex positions.</param>
			/// <param name="pIndexBuffer">The list which defines which vertices are contained in triangles.</param>
			public SharpDXMeshPN(ASharpDXRenderer pRenderer,BBVector3[] pVertexBuffer, int[] pIndexBuffer)
				: this(pRenderer, pVertexBuffer.ToList(), new List<BBVector3>(),
					pIndexBuffer.Select(x => (uint) x).ToArray())
			{
			}

			/// <summary>Creates a mesh.</summary>
			/// <param name="pRenderer">The renderer used to create the mesh.</param>
			/// <param name="pVertexBuffer">List of vertex positions.</param>
			/// <param name="pNormalBuffer">List of normals.</param>
			/// <param name="pIndexBuffer">The list which defines which vertices are contained in triangles.</param>
			public SharpDXMeshPN(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer,
				List<int> pIndexBuffer)
				: this(pRenderer, pVertexBuffer, pNormalBuffer, pIndexBuffer.Select(x => (uint) x).ToArray())
			{
			}

			/// <summary>Creates a mesh.</summary>
			/// <param name="pRenderer">The renderer used to create the mesh.</param>
			/// <param name="pVertexBuffer">List of vertex positions.</param>
			/// <param name="pNormalBuffer">List of normals.</param>
			/// <param name="pIndexBuffer">The list which defines which vertices are contained in triangles.</param>
			/// <param name="pAttributeBuffer"> </param>
			public SharpDXMeshPN(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer,
				uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
				: base(pRenderer, SharpDXShaderBank.ShaderType.ModelPN)
			{
				// Integer division drops a trailing partial triangle, so 7 indices give 2
				// triangles and the last index is ignored.
				int iNumTriangles = pIndexBuffer.Length / 3;

				// Meshes with fewer than three positions or no complete triangle create no GPU
				// buffers and keep the default stride.
				if (pVertexBuffer.Count < 3 || iNumTriangles < 1)
				{
					return;
				}

				// The stride must match the VertexPN layout, because the buffers are built and
				// later read back with this width.
				m_iVertexStride = SharpDX.Utilities.SizeOf<VertexPN>();

				VertexPN[] pVertices;

				// Normals are used only when there is exactly one per position; any other count,
				// including none, makes the code compute them from the triangles.
				if(pVertexBuffer.Count != pNormalBuffer.Count)
				{
					List<BBVector3> vVerticesFlat;
					// ComputeNormals may rewrite the index array through ref, so the indices
					// passed to InitializeBuffers below are the ones that match the new vertex
					// list.
					SharpDXFactory.ComputeNormals(pVertexBuffer,ref pIndexBuffer,out vVerticesFlat);
					// The flat list alternates position and normal, so 6 entries give 3 vertices.
					pVertices = new VertexPN[vVerticesFlat.Count / 2];
					for(int i = 0; i < pVertices.Length; i++)
					{
						pVertices[i].Position = ASharpDXRenderer.ConvertVector(vVerticesFlat[2 * i]);
						pVertices[i].Normal = ASharpDXRenderer.ConvertVector(vVerticesFlat[2*i + 1]);
					}
				}
				else
				{
					pVertices = new VertexPN[pVertexBuffer.Count];

					for (int i = 0; i < pVertexBuffer.Count; i++)
					{
						pVertices[i].Position = ASharpDXRenderer.ConvertVector(pVertexBuffer[i]);
						pVertices[i].Normal = ASharpDXRenderer.ConvertVector(pNormalBuffer[i]);
					}
				}

				// Receives the index and attribute arrays after any rewrite by ComputeNormals
				// above.
				InitializeBuffers(pVertexBuffer.Count, iNumTriangles, ref pIndexBuffer, ref pAttributeBuffer, ref pVertices);
			}

			/// <summary>
			/// Creates a mesh from existing vertex buffers, taking ownership of them.
			/// </summary>
			internal SharpDXMeshPN(ASharpDXRenderer renderer, VertexBufferContainer[] vertexBuffers)
				: base(renderer, SharpDXShaderBank.ShaderType.ModelPN)
			{
				// The stride is set here because the incoming containers are stored as they are,
				// with no rebuild.
				m_iVertexStride = SharpDX.Utilities.SizeOf<VertexPN>();

				// The mesh keeps these containers as its own buffers, so the caller must not
				// dispose or reuse them.
				m_oVertexBuffers = vertexBuffers;
			}

			/// <summary>Creates a mesh using existing buffers.</summary>
			/// <param name="renderer">The renderer used to create the mesh.</param>
			/// <param name="mesh">Existing buffers to use.</param>
			public SharpDXMeshPN(ASharpDXRenderer renderer, SharpDXMeshPN mesh) : base(renderer, mesh)
			{
			}
			#endregion

			/// <summary>Clones the mesh using an existing renderer.</summary>
			/// <param name="pRenderer">Existing renderer.</param>
			/// <returns>Cloned mesh.</returns>
			public override A3DMesh Clone(A3DRenderer pRenderer)
			{
				// The cast gives null when the renderer is not an ASharpDXRenderer, and that null
				// is passed on to the base constructor.
				return new SharpDXMeshPN(pRenderer as ASharpDXRenderer, this);
			}

			/// <summary>This mesh carries no vertex colors, so the copy is a plain clone on the same renderer.</summary>
			public override A3DMesh CloneWithoutVertexColors()
			{
				return Clone(m_oRenderer);
			}
	}
}
