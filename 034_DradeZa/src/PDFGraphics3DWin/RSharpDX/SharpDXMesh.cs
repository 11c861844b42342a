/*
 * Keeps a triangle mesh in Direct3D 11 buffers through SharpDX, and reads it back for drawing, ray
 * tests, outlines and U3D export. InitializeBuffers first groups triangles by attribute and then
 * cuts them into vertex buffers within the renderer's limits; each vertex buffer carries index
 * buffers local to it. Every read-back copies GPU buffers into temporary staging buffers under the
 * renderer's SyncRoot. GetIndices and GetBBVertices join the pieces so that global indices address
 * all vertices back to back. The GetU3DFaces family builds on that joined view, and outline
 * buffers are built on the first DrawOutlineBuffer call and released in Dispose with the mesh
 * buffers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util._3D;
using DradeZa.Util._3D.Processing;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer = SharpDX.Direct3D11.Buffer;
using Color4 = SharpDX.Color4;
using MapFlags = SharpDX.Direct3D11.MapFlags;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
	/// <summary>
	/// Base for meshes drawn by an ASharpDXRenderer, whose shader type picks the vertex layout.
	/// m_iVertexStride must equal the byte size of the vertex struct passed to InitializeBuffers:
	/// read-back sizes each staging buffer as Count times stride for CopyResource and seeks vertex
	/// i at i times stride. The copy constructor instead duplicates another mesh's buffers onto a
	/// given renderer.
	/// </summary>
	public abstract class SharpDXMesh : A3DMesh
	{
		/// <summary>
		/// One drawable run of triangles inside a vertex buffer. Its indices are local to that
		/// vertex buffer, so index 0 is the first vertex of the owning container.
		/// </summary>
		public struct IndexBufferContainer
		{
			public Buffer IndexBuffer;
			/// <summary>
			/// R16_UInt on feature level 9_1 and R32_UInt otherwise, as chosen by
			/// ToIndexBufferContainer; read-back derives the element size from it, 2 or 4 bytes.
			/// </summary>
			public Format Format;
			/// <summary>
			/// Number of indices, always three per triangle, so Count / 3 is the face count used by
			/// FaceCount and GetAttributes.
			/// </summary>
			public int Count;
			/// <summary>
			/// The attribute group the triangles came from; Draw uses it to pick a shader from its
			/// list and GetAttributes repeats it once per face.
			/// </summary>
			public int AttributeIndex;
		}

		/// <summary>
		/// A class, so the array entries are shared references, while IndexBuffers holds structs
		/// that are changed by writing through the array index.
		/// </summary>
		public class VertexBufferContainer
		{
			public Buffer VertexBuffer;
			/// <summary>
			/// Number of vertices in VertexBuffer; sums of these give the offsets that turn local
			/// indices into global ones.
			/// </summary>
			public int Count;
			public IndexBufferContainer[] IndexBuffers;
		}

		/// <summary>
		/// Field order fixes the byte layout that the read-back code walks: the GetU3DFaces methods
		/// read a position, then a normal, then the optional fields at each stride.
		/// </summary>
		protected struct VertexPN
		{
			// D3DFVF_XYZ | D3DFVF_NORMAL
			public Vector3 Position;
			public Vector3 Normal;
		}

		protected struct VertexPND
		{
			// D3DFVF_XYZ | D3DFVF_NORMAL | D3DFVF_DIFFUSE
			public Vector3 Position;
			public Vector3 Normal;
			public Color4 Diffuse;
		}

		/// <summary>
		/// Diffuse comes before specular, which is the order GetU3DFacesPNDS reads the two Color4
		/// values.
		/// </summary>
		protected struct VertexPNDS
		{
			// D3DFVF_XYZ | D3DFVF_NORMAL | D3DFVF_DIFFUSE | D3DFVF_SPECULAR
			public Vector3 Position;
			public Vector3 Normal;
			public Color4 Diffuse;
			public Color4 Specular;
		}

		protected struct VertexPNT
		{
			// D3DFVF_XYZ | D3DFVF_NORMAL | D3DFVF_TEX1
			public Vector3 Position;
			public Vector3 Normal;
			public Vector2 TexCoord;
		}

		/// <summary>
		/// Texture coordinates sit before the diffuse colour here, so GetU3DFacesPNTD reads the
		/// coordinates first and the colour after them.
		/// </summary>
		protected struct VertexPNTD
		{
			// D3DFVF_XYZ | D3DFVF_NORMAL | D3DFVF_DIFFUSE | D3DFVF_TEX1
			public Vector3 Position;
			public Vector3 Normal;
			public Vector2 TexCoord;
			public Color4 Diffuse;
		}

		protected struct VertexPNTDS
		{
			// D3DFVF_XYZ | D3DFVF_NORMAL | D3DFVF_DIFFUSE | D3DFVF_SPECULAR | D3DFVF_TEX1
			public Vector3 Position;
			public Vector3 Normal;
			public Vector2 TexCoord;
			public Color4 Diffuse;
			public Color4 Specular;
		}

		protected ASharpDXRenderer m_oRenderer;
		/// <summary>
		/// Decides which of the GetU3DFaces variants runs, which Has* flags are true and which
		/// shader Draw and the outline pass select.
		/// </summary>
		private SharpDXShaderBank.ShaderType m_eShaderType;
		/// <summary>
		/// Null until InitializeBuffers or the copy constructor fills it, and null again after
		/// Dispose; the count helpers treat null as zero.
		/// </summary>
		protected VertexBufferContainer[] m_oVertexBuffers;
		/// <summary>
		/// Byte size of one vertex in every buffer of this mesh, used both for binding in Draw and
		/// for seeking during read-back.
		/// </summary>
		protected int m_iVertexStride;

		/// <summary>
		/// False until BuildOutlineBufferFromIndices has run; reset in both constructors so outline
		/// data is built against the current renderer.
		/// </summary>
		private bool m_bOutlineSet;

		/// <summary>
		/// On feature level 9 these are line-list vertex buffers holding pre-coloured segments; on
		/// other levels a single adjacency index buffer into m_oOutlineVertexBuffer.
		/// </summary>
		private List<Buffer> m_oAdjacencyBuffers;
		/// <summary>
		/// Element count per entry of m_oAdjacencyBuffers at the same position: vertices for line
		/// lists, indices for the adjacency buffer.
		/// </summary>
		private List<int> m_oAdjacencyCounts;
		/// <summary>
		/// Colour baked into the level 9 line vertices, compared in DrawOutlineBuffer to decide
		/// whether the lines must be rebuilt.
		/// </summary>
		private int m_iOutlineColor;
		/// <summary>
		/// All split vertex buffers back to back, so that global adjacency indices address them.
		/// </summary>
		private Buffer m_oOutlineVertexBuffer;

		public override A3DRenderer Renderer => m_oRenderer;

		/// <summary>
		/// Total vertices over all split buffers, 0 when nothing is loaded; this is the length of
		/// the joined arrays from GetBBVertices and the range of indices from GetIndices.
		/// </summary>
		protected int m_iTotalVertexCount
		{
			get
			{
				return m_oVertexBuffers?.Sum(x => x.Count) ?? 0;
			}
		}

		/// <summary>
		/// Total indices over all index buffers of all vertex buffers, 0 when nothing is loaded; it
		/// sizes the array GetIndices returns.
		/// </summary>
		private int m_iTotalIndexCount
		{
			get
			{
				return m_oVertexBuffers?.Sum(vbc => vbc.IndexBuffers.Sum(ibc => ibc.Count)) ?? 0;
			}
		}

		/// <summary>
		/// Only records the renderer and shader type; m_oVertexBuffers stays null until
		/// InitializeBuffers runs.
		/// </summary>
		protected SharpDXMesh(ASharpDXRenderer pRenderer, SharpDXShaderBank.ShaderType shaderType)
		{
			m_oRenderer = pRenderer;
			m_eShaderType = shaderType;
			m_bOutlineSet = false;
		}

		/// <summary>
		/// Copies every GPU buffer of pMesh into byte arrays through staging buffers on pMesh's
		/// renderer, then creates matching buffers on pRenderer. The two renderers are locked one
		/// at a time, so reading and creating never hold both locks.
		/// </summary>
		protected SharpDXMesh(ASharpDXRenderer pRenderer, SharpDXMesh pMesh)
		{
			m_oRenderer = pRenderer;
			m_iVertexStride = pMesh.m_iVertexStride;

			// deep copy mesh
			m_oVertexBuffers = new VertexBufferContainer[pMesh.m_oVertexBuffers.Length];

			for (int i = 0; i < pMesh.m_oVertexBuffers.Length; i++)
			{
				VertexBufferContainer vbNew = new VertexBufferContainer();

				// copy VertexBufferContainer 
				VertexBufferContainer vbOld = pMesh.m_oVertexBuffers[i];
				// Example: 1000 vertices at a 24-byte stride give 24000 bytes, the size of both
				// the source buffer and the staging copy.
				int sizeInBytes = vbOld.Count * pMesh.m_iVertexStride;
				byte[] vertexBuffer = new byte[sizeInBytes];

				// The source device and context are used under the source renderer's lock; copying
				// stops as soon as that renderer is disposed or lacks a device or context.
				lock (pMesh.Renderer.SyncRoot)
				{
					if (pMesh.Renderer.Disposed)
						return;
					if (pMesh.m_oRenderer.Device == null || pMesh.m_oRenderer.Context == null)
						return;

					//These vertex buffers are really huge, need to only copy one at a time
					Buffer cpuVertexBuffer = new Buffer(pMesh.m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging, BindFlags.None,
						CpuAccessFlags.Read, ResourceOptionFlags.None, pMesh.m_iVertexStride);

					pMesh.m_oRenderer.Context.CopyResource(vbOld.VertexBuffer, cpuVertexBuffer);
					DataStream stream;
					pMesh.m_oRenderer.Context.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out stream);
					stream.Read(vertexBuffer, 0, sizeInBytes);
					pMesh.m_oRenderer.Context.UnmapSubresource(cpuVertexBuffer, 0);

					cpuVertexBuffer.Dispose();
				}

				// The new buffer is made on the target renderer's device under its own lock;
				// without a device VertexBuffer stays null while Count and IndexBuffers are still
				// filled.
				lock (pRenderer.SyncRoot)
				{
					if (pRenderer.Device != null)
						vbNew.VertexBuffer = Buffer.Create(m_oRenderer.Device, vertexBuffer, vbOld.VertexBuffer.Description);
				}

				vbNew.Count = vbOld.Count;
				vbNew.IndexBuffers = new IndexBufferContainer[vbOld.IndexBuffers.Length];

				for (int j = 0; j < vbOld.IndexBuffers.Length; j++)
				{
					// copy IndexBufferContainer
					IndexBufferContainer ibOld = vbOld.IndexBuffers[j];
					// Index element size follows the stored format: 300 indices in R16_UInt are
					// 600 bytes, in R32_UInt 1200 bytes.
					int formatSize = ibOld.Format == Format.R16_UInt ? 2 : 4;
					sizeInBytes = ibOld.Count * formatSize;
					byte[] indexBuffer = new byte[sizeInBytes];

					lock (pMesh.Renderer.SyncRoot)
					{
						if (pMesh.Renderer.Disposed)
							return;
						Buffer cpuIndexBuffer = new Buffer(pMesh.m_oRenderer.Device, sizeInBytes,
							ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, formatSize);
						pMesh.m_oRenderer.Context.CopyResource(ibOld.IndexBuffer, cpuIndexBuffer);
						DataStream stream;
						pMesh.m_oRenderer.Context.MapSubresource(cpuIndexBuffer, 0, MapMode.Read, MapFlags.None, out stream);
						stream.Read(indexBuffer, 0, sizeInBytes);
						pMesh.m_oRenderer.Context.UnmapSubresource(cpuIndexBuffer, 0);
						cpuIndexBuffer.Dispose();
					}

					// IndexBufferContainer is a struct, so these assignments go through the array
					// element to change it in place rather than a copy.
					vbNew.IndexBuffers[j].Count = ibOld.Count;
					vbNew.IndexBuffers[j].Format = ibOld.Format;
					vbNew.IndexBuffers[j].AttributeIndex = ibOld.AttributeIndex;
					lock (m_oRenderer.SyncRoot)
					{
						if (m_oRenderer.Device != null)
							vbNew.IndexBuffers[j].IndexBuffer = Buffer.Create(m_oRenderer.Device, indexBuffer, ibOld.IndexBuffer.Description);
					}
				}

				m_oVertexBuffers[i] = vbNew;
			}

			// Outline buffers are not copied; m_bOutlineSet is false so the first
			// DrawOutlineBuffer rebuilds them on the new renderer.
			m_eShaderType = pMesh.m_eShaderType;
			m_bOutlineSet = false;
		}

		/// <summary>
		/// Groups triangles by their attribute (material) index. The attribute array needs one
		/// entry per face; any other length puts every whole triangle in group 0. For example,
		/// attributes {2,0,2} over three faces give key 2 with faces 0 and 2, and key 0 with face 1.
		/// </summary>
		private Dictionary<uint, List<uint>> SplitIndexBuffers(int pFaceCount, ref uint[] pIndexArr, ref uint[] pAttributeArr)
		{
			Dictionary<uint, List<uint>> indexBuffers = new Dictionary<uint, List<uint>>();

			if (pAttributeArr != null && pAttributeArr.Length == pFaceCount)
			{
				for (int i = 0; i < pFaceCount; i++)
				{
					uint attributeIndex = pAttributeArr[i];
					List<uint> individualIndices = null;

					if (!indexBuffers.TryGetValue(attributeIndex, out individualIndices))
					{
						// Each group's list is given the capacity of the whole index array, an
						// upper bound for any single group.
						individualIndices = new List<uint>(pIndexArr.Length);
						indexBuffers.Add(attributeIndex, individualIndices);
					}

					// Face i uses entries 3i to 3i+2, so pIndexArr must hold at least three
					// entries per face.
					individualIndices.Add(pIndexArr[3 * i]);
					individualIndices.Add(pIndexArr[3 * i + 1]);
					individualIndices.Add(pIndexArr[3 * i + 2]);
				}
			}
			else
			{
				// No usable attributes, so every whole triangle of the index array is kept in
				// order as a single group.
				indexBuffers.Add(0, new List<uint>(pIndexArr.Take(pFaceCount * 3)));
			}

			return indexBuffers;
		}

		/// <summary>
		/// Builds the GPU buffers in two passes: triangles are grouped by attribute first, then
		/// each group is cut into buffers within the renderer's vertex and index limits. With no
		/// device it returns at once and leaves m_oVertexBuffers as it was. pIndexBuffer indexes
		/// vertexBufferArr, three entries per face.
		/// </summary>
		protected void InitializeBuffers<T>(int pVertexCount, int pFaceCount, ref uint[] pIndexBuffer, ref uint[] pAttributeBuffer, ref T[] vertexBufferArr) where T : struct
		{
			if (m_oRenderer.Device == null) return;

			//Determine number of index buffers necessary
			var indexBuffers = SplitIndexBuffers(pFaceCount, ref pIndexBuffer, ref pAttributeBuffer);

			//Split vertex buffers and index buffers based on vertex buffer flags
			SplitVertexBuffers(ref vertexBufferArr, ref indexBuffers);
		}

		/// <summary>
		/// Walks each attribute group triangle by triangle, copying referenced vertices into the
		/// current vertex buffer on first use and writing their local index. Example: triangles
		/// (5,9,2) and (9,5,7) become vertices [v5,v9,v2,v7] with local indices (0,1,2) and
		/// (1,0,3). Index buffers end at a group boundary or at the index limit; a vertex buffer
		/// ends only when it nears the vertex limit, so one vertex buffer can hold index buffers of
		/// several attributes.
		/// </summary>
		private void SplitVertexBuffers<T>(ref T[] pVertexArr, ref Dictionary<uint, List<uint>> pIndexArrays) where T : struct
		{
			uint maxVertexCountPerBuffer = m_oRenderer.MaxVertexCountPerBuffer;
			// Index limit in entries, three per triangle, so it is always a multiple of 3.
			int maxIndexCountPerBuffer = m_oRenderer.MaxPrimitiveCount * 3; //primitives are triangles

			var vertices = new List<T>();
			// Source vertex index to its position in the current vertex buffer; it survives across
			// attribute groups, so a vertex shared by two materials is stored once while the
			// buffer lasts.
			var remappedIndices = new Dictionary<uint, uint>();
			var indexBufferArr = new List<uint>();
			var vertexBufferContainers = new List<VertexBufferContainer>();
			var indexBufferContainers = new List<IndexBufferContainer>();

			uint attributeIndex = 0;
			foreach (var pair in pIndexArrays)
			{
				attributeIndex = pair.Key;
				var indexArr = pair.Value;

				for (int i = 0; i < indexArr.Count; i += 3)
				{
					uint sourceIndexA = indexArr[i];
					uint sourceIndexB = indexArr[i + 1];
					uint sourceIndexC = indexArr[i + 2];

					// The three corners run the same lookup: reuse the local index if the source
					// vertex is already in this buffer, otherwise append it and record the new
					// position.
					uint newIndex = 0;
					//Append vertex 1
					if (!remappedIndices.TryGetValue(sourceIndexA, out newIndex))
					{
						newIndex = (uint)vertices.Count;
						vertices.Add(pVertexArr[sourceIndexA]);
						remappedIndices.Add(sourceIndexA, newIndex);
					}
					indexBufferArr.Add(newIndex);

					//Append vertex 2
					if (!remappedIndices.TryGetValue(sourceIndexB, out newIndex))
					{
						newIndex = (uint)vertices.Count;
						vertices.Add(pVertexArr[sourceIndexB]);
						remappedIndices.Add(sourceIndexB, newIndex);
					}
					indexBufferArr.Add(newIndex);

					//Append vertex 3
					if (!remappedIndices.TryGetValue(sourceIndexC, out newIndex))
					{
						newIndex = (uint)vertices.Count;
						vertices.Add(pVertexArr[sourceIndexC]);
						remappedIndices.Add(sourceIndexC, newIndex);
					}
					indexBufferArr.Add(newIndex);

					// The list grows by exactly three per triangle and the limit is a multiple of
					// 3, so an equality test is enough to catch the full buffer.
					if (indexBufferArr.Count == maxIndexCountPerBuffer)
					{
						//Current index buffer is full
						indexBufferContainers.Add(ToIndexBufferContainer(indexBufferArr.ToArray(), attributeIndex));
						indexBufferArr = new List<uint>();
					}

					// The test runs after adding up to three vertices, so flushing once the count
					// passes the limit minus 3 keeps every buffer within the limit. Example with a
					// limit of 65535: a buffer holding 65532 vertices can take one more triangle
					// and reach at most 65535, then it is flushed.
					if (vertices.Count > maxVertexCountPerBuffer - 3)
					{
						//Current vertex buffer is full
						if (indexBufferArr.Count > 0)
						{
							indexBufferContainers.Add(ToIndexBufferContainer(indexBufferArr.ToArray(), attributeIndex));
							indexBufferArr = new List<uint>();
						}

						vertexBufferContainers.Add(ToVertexBufferContainer(vertices.ToArray(), indexBufferContainers.ToArray()));

						//Reset Arrays
						vertices = new List<T>(65535);
						remappedIndices = new Dictionary<uint, uint>();
						indexBufferContainers = new List<IndexBufferContainer>();
					}
				}

				//Add any remaining to an index buffer
				if (indexBufferArr.Count > 0)
				{
					indexBufferContainers.Add(ToIndexBufferContainer(indexBufferArr.ToArray(), attributeIndex));
					indexBufferArr = new List<uint>();
				}
			}

			//Add any remaining verts to a vertex buffer
			if (vertices.Count > 0)
			{
				//Add any remaining to an index buffer
				if (indexBufferArr.Count > 0)
				{
					indexBufferContainers.Add(ToIndexBufferContainer(indexBufferArr.ToArray(), attributeIndex));
					indexBufferArr = new List<uint>();
				}

				vertexBufferContainers.Add(ToVertexBufferContainer(vertices.ToArray(), indexBufferContainers.ToArray()));

				//Reset Arrays
				vertices = new List<T>(65535);
				remappedIndices = new Dictionary<uint, uint>();
				indexBufferContainers = new List<IndexBufferContainer>();
			}

			m_oVertexBuffers = vertexBufferContainers.ToArray();
		}

		/// <summary>
		/// Uploads one run of local indices as an index buffer. On feature level 9_1 the values are
		/// cast to 16 bits; elsewhere they stay 32-bit. Without a device IndexBuffer stays null,
		/// but Count and AttributeIndex are still set.
		/// </summary>
		private IndexBufferContainer ToIndexBufferContainer(uint[] pIndexBuffer, uint pAttributeIndex)
		{
			IndexBufferContainer indexBufferContainer = new IndexBufferContainer();
			lock (m_oRenderer.SyncRoot)
			{
				if (m_oRenderer.Device != null)
				{
					if (m_oRenderer.Device.FeatureLevel == FeatureLevel.Level_9_1)
					{
						//Level 9_1 does not support 32 bit indices, must use 16
						ushort[] shorts = new ushort[pIndexBuffer.Length];
						int i = 0;
						foreach (uint convert in pIndexBuffer)
							shorts[i++] = (ushort)convert;

						indexBufferContainer.IndexBuffer = Buffer.Create(m_oRenderer.Device, BindFlags.IndexBuffer, shorts);
						indexBufferContainer.Format = Format.R16_UInt;
					}
					else
					{
						indexBufferContainer.IndexBuffer = Buffer.Create(m_oRenderer.Device, BindFlags.IndexBuffer, pIndexBuffer);
						indexBufferContainer.Format = Format.R32_UInt;
					}
				}
			}
			indexBufferContainer.Count = pIndexBuffer.Length;
			indexBufferContainer.AttributeIndex = (int)pAttributeIndex;
			return indexBufferContainer;
		}

		/// <summary>
		/// Uploads the vertices as an immutable-size vertex buffer and pairs it with the index
		/// buffers collected for it; the array is copied, so the caller may reset its list
		/// afterwards.
		/// </summary>
		protected VertexBufferContainer ToVertexBufferContainer<T>(T[] pVertexBuffer, IndexBufferContainer[] pIndexBuffers) where T : struct
		{
			VertexBufferContainer vertexBufferContainer = new VertexBufferContainer();
			lock (m_oRenderer.SyncRoot)
			{
				if (m_oRenderer.Device != null)
					vertexBufferContainer.VertexBuffer = Buffer.Create(m_oRenderer.Device, BindFlags.VertexBuffer, pVertexBuffer);
			}
			vertexBufferContainer.Count = pVertexBuffer.Length;
			vertexBufferContainer.IndexBuffers = pIndexBuffers.ToArray();
			return vertexBufferContainer;
		}

		/// <summary>
		/// Releases every GPU buffer the mesh owns: split vertex buffers with their index buffers,
		/// outline or adjacency buffers and the joined outline vertex buffer. The _disposed flag
		/// makes a second call do nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			// Disposing through the loop copy of each index struct still disposes the shared
			// Buffer object it references.
			if (m_oVertexBuffers != null)
			{
				foreach (var vertexBufferContainer in m_oVertexBuffers)
				{
					if (vertexBufferContainer != null)
					{
						if (vertexBufferContainer.VertexBuffer != null)
							vertexBufferContainer.VertexBuffer.Dispose();
						vertexBufferContainer.VertexBuffer = null;

						if (vertexBufferContainer.IndexBuffers != null)
						{
							foreach (var indexBufferContainer in vertexBufferContainer.IndexBuffers)
							{
								if (indexBufferContainer.IndexBuffer != null)
									indexBufferContainer.IndexBuffer.Dispose();
							}
						}
						vertexBufferContainer.IndexBuffers = null;
					}
				}
			}
			// With m_oVertexBuffers null, the count properties return 0 and Draw skips drawing.
			m_oVertexBuffers = null;

			if (m_oAdjacencyBuffers != null)
			{
				foreach (Buffer adjacencyBuffer in m_oAdjacencyBuffers)
					adjacencyBuffer.Dispose();
				m_oAdjacencyBuffers.Clear();
			}
			m_oAdjacencyBuffers = null;

			if (m_oOutlineVertexBuffer != null)
				m_oOutlineVertexBuffer.Dispose();
			m_oOutlineVertexBuffer = null;

			_disposed = true;
		}

		/// <summary>
		/// Triangles over all index buffers, Count / 3 each; it needs m_oVertexBuffers to be set,
		/// since Sum is called on it directly.
		/// </summary>
		public int FaceCount
		{
			get
			{
				return m_oVertexBuffers.Sum(vbc => vbc.IndexBuffers.Sum(x => x.Count / 3));
			}
		}

		/// <summary>
		/// Diffuse colour exists exactly in the layouts whose ShaderType name includes D, matching
		/// the vertex structs that carry a Diffuse field.
		/// </summary>
		public override bool HasDiffuse
		{
			get
			{
				switch (m_eShaderType)
				{
					case SharpDXShaderBank.ShaderType.ModelPND:
					case SharpDXShaderBank.ShaderType.ModelPNDS:
					case SharpDXShaderBank.ShaderType.ModelPNTD:
					case SharpDXShaderBank.ShaderType.ModelPNTDS:
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Only the two layouts with a Specular field report true.
		/// </summary>
		public override bool HasSpecular
		{
			get
			{
				switch (m_eShaderType)
				{
					case SharpDXShaderBank.ShaderType.ModelPNDS:
					case SharpDXShaderBank.ShaderType.ModelPNTDS:
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// True for the layouts that carry texture coordinates, the ones whose read-back goes
		/// through ReadTextureCoords.
		/// </summary>
		public override bool HasTexture
		{
			get
			{
				switch (m_eShaderType)
				{
					case SharpDXShaderBank.ShaderType.ModelPNT:
					case SharpDXShaderBank.ShaderType.ModelPNTD:
					case SharpDXShaderBank.ShaderType.ModelPNTDS:
						return true;
				}

				return false;
			}
		}

		/// <summary>
		///     Returns U3D faces for the current mesh.  The lists are cleared in the function call.
		/// </summary>
		public override U3DBaseFace[] GetU3DFaces(List<U3DShadingDescription> shadingDescriptions, out BBVector3[] pVertices,
			out BBVector3[] pNormals, out BBColor4[] pDiffuseColors, out BBColor4[] pSpecularColors, out U3DTextureCoord[] pTextureCoords)
		{
			// All outputs start null, so callers get null for every stream the chosen layout does
			// not carry, and for all of them when the shader type matches no case.
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			pSpecularColors = null;
			pTextureCoords = null;

			// The shader type decides which per-vertex fields exist in the buffers and therefore
			// which reader walks them; only the textured readers need the shading descriptions.
			switch (m_eShaderType)
			{
				case SharpDXShaderBank.ShaderType.ModelPN:      return GetU3DFacesPN(out pVertices, out pNormals);
				case SharpDXShaderBank.ShaderType.ModelPND:     return GetU3DFacesPND(out pVertices, out pNormals, out pDiffuseColors);
				case SharpDXShaderBank.ShaderType.ModelPNDS:    return GetU3DFacesPNDS(out pVertices, out pNormals, out pDiffuseColors, out pSpecularColors);
				case SharpDXShaderBank.ShaderType.ModelPNT:     return GetU3DFacesPNT(shadingDescriptions, out pVertices, out pNormals, out pTextureCoords);
				case SharpDXShaderBank.ShaderType.ModelPNTD:    return GetU3DFacesPNTD(shadingDescriptions, out pVertices, out pNormals, out pDiffuseColors, out pTextureCoords);
				case SharpDXShaderBank.ShaderType.ModelPNTDS:   return GetU3DFacesPNTDS(shadingDescriptions, out pVertices, out pNormals, out pDiffuseColors, out pSpecularColors, out pTextureCoords);
			}

			return new U3DBaseFace[0];
		}

		/// <summary>
		///     Returns vertex data associated to mesh using a corner info model.
		/// </summary>
		private U3DBaseFace[] GetU3DFacesPN(out BBVector3[] pVertices, out BBVector3[] pNormals)
		{
			pVertices = null;
			pNormals = null;

			// Capacity hint for the per-vertex maps: each list ends with exactly one entry per
			// vertex in joined order.
			int vertexCount = m_iTotalVertexCount;
			int index;

			// Positions and normals are deduplicated with BBVector3.Comparer, so equal values
			// share one index in the exported lists.
			var positionTougOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);

			//Used to map to the combined vertex buffers
			var vertexPositionToUgOnly = new List<int>(vertexCount);
			var vertexNormalToUgOnly = new List<int>(vertexCount);

			// Buffers are read in the same order GetIndices uses for its offsets, so the position
			// in each per-vertex list equals the global vertex index.
			foreach (VertexBufferContainer vertexBufferContainer in m_oVertexBuffers)
			{
				int sizeInBytes = vertexBufferContainer.Count * m_iVertexStride;

				lock (m_oRenderer.SyncRoot)
				{
					Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging,
						BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);
					try
					{
						m_oRenderer.Context.CopyResource(vertexBufferContainer.VertexBuffer, cpuVertexBuffer);
						DataStream dataStream;
						m_oRenderer.Context.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out dataStream);

						for (int i = 0; i < vertexBufferContainer.Count; ++i)
						{
							// Seeking to each vertex start keeps reads aligned whatever fields
							// follow the ones read here.
							dataStream.Seek(i * m_iVertexStride, SeekOrigin.Begin);
							var vertex = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							// Each new value gets the next free index. Example: positions A, B, A
							// give indices 0, 1, 0.
							if (!positionTougOnly.TryGetValue(vertex, out index))
							{
								index = positionTougOnly.Count;
								positionTougOnly[vertex] = index;
							}
							vertexPositionToUgOnly.Add(index);
							var normal = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!normalsToUgOnly.TryGetValue(normal, out index))
							{
								index = normalsToUgOnly.Count;
								normalsToUgOnly[normal] = index;
							}
							vertexNormalToUgOnly.Add(index);
						}
					}
					finally
					{
						// Unmap and dispose run even if reading throws, so the staging buffer is
						// always released.
						m_oRenderer.Context.UnmapSubresource(cpuVertexBuffer, 0);
						cpuVertexBuffer.Dispose();
					}
				}
			}

			// Corner indices assume each key's position in Keys equals the index assigned to it
			// when it was added.
			pVertices = positionTougOnly.Keys.ToArray();
			pNormals = normalsToUgOnly.Keys.ToArray();

			// GetIndices and GetAttributes list faces in the same order, so triangle i of the
			// index array has attribute attributeBuffer[i].
			int[] indexBuffer = GetIndices();
			uint[] attributeBuffer = GetAttributes();
			var faces = new List<U3DBaseFace>(indexBuffer.Length / 3);
			for (int i = 0; i < indexBuffer.Length; i += 3)
			{
				int faceIndex = i / 3;

				//Build corner info.
				var cornerInfo = new U3DBaseCornerInfo[3];

				cornerInfo[0] = new U3DBaseCornerInfo();
				cornerInfo[0].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i]];
				cornerInfo[0].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i]];

				cornerInfo[1] = new U3DBaseCornerInfo();
				cornerInfo[1].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 1]];

				cornerInfo[2] = new U3DBaseCornerInfo();
				cornerInfo[2].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 2]];

				//Skip collapsed triangles in IDTF
				if (cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex ||
					cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
					continue;

				// faceIndex counts skipped triangles too, so the attribute still lines up with its
				// face. A face is skipped when two corners map to the same deduplicated position,
				// even if they were distinct vertices with equal coordinates.
				faces.Add(new U3DBaseFace(attributeBuffer[faceIndex], cornerInfo));
			}
			return faces.ToArray();
		}

		/// <summary>
		///     Returns vertex data associated to mesh using a corner info model.
		/// </summary>
		private U3DBaseFace[] GetU3DFacesPND(out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors)
		{
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;

			int vertexCount = m_iTotalVertexCount;
			int index;

			var positionsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			// Colours are keyed by their packed RGBA int, so two Color4 values that pack to the
			// same int share one entry.
			var colors = new Dictionary<int, int>();

			//Used to map to the combined vertex buffers
			var vertexPositionToUgOnly = new List<int>(vertexCount);
			var vertexNormalToUgOnly = new List<int>(vertexCount);
			var vertexColorToUgOnly = new List<int>(vertexCount);

			foreach (VertexBufferContainer vertexBufferContainer in m_oVertexBuffers)
			{
				int sizeInBytes = vertexBufferContainer.Count * m_iVertexStride;

				lock (m_oRenderer.SyncRoot)
				{
					Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging,
						BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);
					try
					{
						m_oRenderer.Context.CopyResource(vertexBufferContainer.VertexBuffer, cpuVertexBuffer);
						DataStream dataStream;
						m_oRenderer.Context.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out dataStream);

						for (int i = 0; i < vertexBufferContainer.Count; ++i)
						{
							dataStream.Seek(i * m_iVertexStride, SeekOrigin.Begin);

							var vertex = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!positionsToUgOnly.TryGetValue(vertex, out index))
							{
								index = positionsToUgOnly.Count;
								positionsToUgOnly[vertex] = index;
							}
							vertexPositionToUgOnly.Add(index);
							var normal = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!normalsToUgOnly.TryGetValue(normal, out index))
							{
								index = normalsToUgOnly.Count;
								normalsToUgOnly[normal] = index;
							}
							vertexNormalToUgOnly.Add(index);
							// The Color4 follows position and normal, the VertexPND order.
							var color = dataStream.Read<Color4>().ToRgba();
							if (!colors.TryGetValue(color, out index))
							{
								index = colors.Count;
								colors[color] = index;
							}
							vertexColorToUgOnly.Add(index);
						}
					}
					finally
					{
						m_oRenderer.Context.UnmapSubresource(cpuVertexBuffer, 0);
						cpuVertexBuffer.Dispose();
					}
				}
			}

			pVertices = positionsToUgOnly.Keys.ToArray();
			pNormals = normalsToUgOnly.Keys.ToArray();
			// Colours are rebuilt from their packed ints in key order, giving positions that match
			// the indices stored per vertex.
			pDiffuseColors = new BBColor4[colors.Keys.Count];
			index = 0;
			foreach (int color in colors.Keys)
				pDiffuseColors[index++] = new BBColor4(color);

			int[] indexBuffer = GetIndices();
			uint[] attributeBuffer = GetAttributes();
			var faces = new List<U3DBaseFace>(indexBuffer.Length / 3);
			for (int i = 0; i < indexBuffer.Length; i += 3)
			{
				int faceIndex = i / 3;

				//Build corner info.
				var cornerInfo = new U3DBaseCornerInfo[3];

				cornerInfo[0] = new U3DBaseCornerInfo();
				cornerInfo[0].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i]];
				cornerInfo[0].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i]];
				cornerInfo[0].DiffuseColorIndex = (uint)vertexColorToUgOnly[indexBuffer[i]];

				cornerInfo[1] = new U3DBaseCornerInfo();
				cornerInfo[1].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].DiffuseColorIndex = (uint)vertexColorToUgOnly[indexBuffer[i + 1]];

				cornerInfo[2] = new U3DBaseCornerInfo();
				cornerInfo[2].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].DiffuseColorIndex = (uint)vertexColorToUgOnly[indexBuffer[i + 2]];

				//Skip collapsed triangles in IDTF
				if (cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex ||
					cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
					continue;

				faces.Add(new U3DBaseFace(attributeBuffer[faceIndex], cornerInfo));
			}
			return faces.ToArray();
		}

		/// <summary>
		///     Returns vertex data associated to mesh using a corner info model.
		/// </summary>
		private U3DBaseFace[] GetU3DFacesPNDS(out BBVector3[] pVertices, out BBVector3[] pNormals, out BBColor4[] pDiffuseColors,
			out BBColor4[] pSpecularColors)
		{
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			pSpecularColors = null;

			int vertexCount = m_iTotalVertexCount;
			int index;

			// Same scheme as the diffuse-only reader, with a second colour table kept apart from
			// the first so diffuse and specular indices never mix.
			var positionsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var colors = new Dictionary<int, int>();
			var speculars = new Dictionary<int, int>();

			//Used to map to the combined vertex buffers
			var vertexPositionToUgOnly = new List<int>(vertexCount);
			var vertexNormalToUgOnly = new List<int>(vertexCount);

			var vertexColorsToUgOnly = new List<int>(vertexCount);
			var vertexSpecularsToUgOnly = new List<int>(vertexCount);

			foreach (VertexBufferContainer vertexBufferContainer in m_oVertexBuffers)
			{
				int sizeInBytes = vertexBufferContainer.Count * m_iVertexStride;

				lock (m_oRenderer.SyncRoot)
				{
					Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging,
						BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);
					try
					{
						m_oRenderer.Context.CopyResource(vertexBufferContainer.VertexBuffer, cpuVertexBuffer);
						DataStream dataStream;
						m_oRenderer.Context.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out dataStream);
						for (int i = 0; i < vertexBufferContainer.Count; ++i)
						{
							dataStream.Seek(i * m_iVertexStride, SeekOrigin.Begin);

							var vertex = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!positionsToUgOnly.TryGetValue(vertex, out index))
							{
								index = positionsToUgOnly.Count;
								positionsToUgOnly[vertex] = index;
							}
							vertexPositionToUgOnly.Add(index);
							var normal = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!normalsToUgOnly.TryGetValue(normal, out index))
							{
								index = normalsToUgOnly.Count;
								normalsToUgOnly[normal] = index;
							}
							vertexNormalToUgOnly.Add(index);
							var color = dataStream.Read<Color4>().ToRgba();
							if (!colors.TryGetValue(color, out index))
							{
								index = colors.Count;
								colors[color] = index;
							}
							vertexColorsToUgOnly.Add(index);
							// The second Color4 in each vertex is the specular colour, as in the
							// VertexPNDS field order.
							color = dataStream.Read<Color4>().ToRgba();
							if (!speculars.TryGetValue(color, out index))
							{
								index = speculars.Count;
								speculars[color] = index;
							}
							vertexSpecularsToUgOnly.Add(index);
						}
					}
					finally
					{
						m_oRenderer.Context.UnmapSubresource(cpuVertexBuffer, 0);
						cpuVertexBuffer.Dispose();
					}
				}
			}

			pVertices = positionsToUgOnly.Keys.ToArray();
			pNormals = normalsToUgOnly.Keys.ToArray();
			pDiffuseColors = new BBColor4[colors.Keys.Count];
			index = 0;
			foreach (int color in colors.Keys)
				pDiffuseColors[index++] = new BBColor4(color);
			// Specular colours form their own list, indexed by SpecularColorIndex independently of
			// the diffuse list.
			pSpecularColors = new BBColor4[speculars.Keys.Count];
			index = 0;
			foreach (int specular in speculars.Keys)
				pSpecularColors[index++] = new BBColor4(specular);

			int[] indexBuffer = GetIndices();
			uint[] attributeBuffer = GetAttributes();
			var faces = new List<U3DBaseFace>(indexBuffer.Length / 3);
			for (int i = 0; i < indexBuffer.Length; i += 3)
			{
				int faceIndex = i / 3;

				//Build corner info.
				var cornerInfo = new U3DBaseCornerInfo[3];

				cornerInfo[0] = new U3DBaseCornerInfo();
				cornerInfo[0].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i]];
				cornerInfo[0].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i]];
				cornerInfo[0].DiffuseColorIndex = (uint)vertexColorsToUgOnly[indexBuffer[i]];
				cornerInfo[0].SpecularColorIndex = (uint)vertexSpecularsToUgOnly[indexBuffer[i]];

				cornerInfo[1] = new U3DBaseCornerInfo();
				cornerInfo[1].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].DiffuseColorIndex = (uint)vertexColorsToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].SpecularColorIndex = (uint)vertexSpecularsToUgOnly[indexBuffer[i + 1]];

				cornerInfo[2] = new U3DBaseCornerInfo();
				cornerInfo[2].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].DiffuseColorIndex = (uint)vertexColorsToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].SpecularColorIndex = (uint)vertexSpecularsToUgOnly[indexBuffer[i + 2]];

				//Skip collapsed triangles in IDTF
				if (cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex ||
					cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
					continue;

				faces.Add(new U3DBaseFace(attributeBuffer[faceIndex], cornerInfo));
			}
			return faces.ToArray();
		}

		/// <summary>
		///     Returns vertex data associated to mesh using a corner info model.
		/// </summary>
		private U3DBaseFace[] GetU3DFacesPNT(List<U3DShadingDescription> shadingDescriptions, out BBVector3[] pVertices,
			out BBVector3[] pNormals, out U3DTextureCoord[] pTextureCoords)
		{
			pVertices = null;
			pNormals = null;
			pTextureCoords = null;

			int vertexCount = m_iTotalVertexCount;
			int index;

			var positionsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			// Texture coordinates are deduplicated with the default equality of U3DTextureCoord.
			var textureCoordsToUgOnly = new Dictionary<U3DTextureCoord, int>();

			//Used to map to the combined vertex buffers
			var vertexPositionToUgOnly = new List<int>(vertexCount);
			var vertexNormalToUgOnly = new List<int>(vertexCount);

			// Each vertex keeps one index per texture layer, so this is a list of lists in joined
			// vertex order.
			List<List<int>> vertexTextureCoordsToUgOnly = new List<List<int>>(vertexCount);

			foreach (VertexBufferContainer vertexBufferContainer in m_oVertexBuffers)
			{
				int sizeInBytes = vertexBufferContainer.Count * m_iVertexStride;

				lock (m_oRenderer.SyncRoot)
				{
					Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging,
						BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);
					try
					{
						m_oRenderer.Context.CopyResource(vertexBufferContainer.VertexBuffer, cpuVertexBuffer);
						DataStream dataStream;
						m_oRenderer.Context.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out dataStream);
						for (int i = 0; i < vertexBufferContainer.Count; ++i)
						{
							dataStream.Seek(i * m_iVertexStride, SeekOrigin.Begin);

							var vertex = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!positionsToUgOnly.TryGetValue(vertex, out index))
							{
								index = positionsToUgOnly.Count;
								positionsToUgOnly[vertex] = index;
							}
							vertexPositionToUgOnly.Add(index);
							var normal = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!normalsToUgOnly.TryGetValue(normal, out index))
							{
								index = normalsToUgOnly.Count;
								normalsToUgOnly[normal] = index;
							}
							vertexNormalToUgOnly.Add(index);

							// Every vertex is read with the layer layout of the first shading
							// description, so that layout must describe the floats stored after
							// the normal.
							var textureCoordBuffer = ReadTextureCoords(dataStream, shadingDescriptions[0].TextureCoordDimensions);
							var indexList = new List<int>(textureCoordBuffer.Length);
							foreach (var v in textureCoordBuffer)
							{
								if (!textureCoordsToUgOnly.TryGetValue(v, out index))
								{
									index = textureCoordsToUgOnly.Count;
									textureCoordsToUgOnly[v] = index;
								}
								indexList.Add(index);
							}
							vertexTextureCoordsToUgOnly.Add(indexList);
						}
					}
					finally
					{
						m_oRenderer.Context.UnmapSubresource(cpuVertexBuffer, 0);
						cpuVertexBuffer.Dispose();
					}
				}
			}

			pVertices = positionsToUgOnly.Keys.ToArray();
			pNormals = normalsToUgOnly.Keys.ToArray();
			pTextureCoords = textureCoordsToUgOnly.Keys.ToArray();

			int[] indexBuffer = GetIndices();
			uint[] attributeBuffer = GetAttributes();
			var faces = new List<U3DBaseFace>(indexBuffer.Length / 3);
			for (int i = 0; i < indexBuffer.Length; i += 3)
			{
				int faceIndex = i / 3;
				// Each face keeps only as many layers as its own shading description asks for. The
				// face's attribute must index shadingDescriptions, and that count must not exceed
				// the layers read per vertex.
				int textureCoordsCount = shadingDescriptions[(int)attributeBuffer[faceIndex]].TextureCoordDimensions.Count;

				//Build corner info.
				var cornerInfo = new U3DBaseCornerInfo[3];

				cornerInfo[0] = new U3DBaseCornerInfo();
				cornerInfo[0].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i]];
				cornerInfo[0].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i]];
				// Example: a vertex read with two layers has indices [4, 9]; a face whose
				// description lists one layer keeps only 4.
				cornerInfo[0].TextureCoordIndex = new uint[textureCoordsCount];
				List<int> indexList = vertexTextureCoordsToUgOnly[indexBuffer[i]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[0].TextureCoordIndex[j] = (uint)indexList[j];

				cornerInfo[1] = new U3DBaseCornerInfo();
				cornerInfo[1].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].TextureCoordIndex = new uint[textureCoordsCount];
				indexList = vertexTextureCoordsToUgOnly[indexBuffer[i + 1]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[1].TextureCoordIndex[j] = (uint)indexList[j];

				cornerInfo[2] = new U3DBaseCornerInfo();
				cornerInfo[2].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].TextureCoordIndex = new uint[textureCoordsCount];
				indexList = vertexTextureCoordsToUgOnly[indexBuffer[i + 2]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[2].TextureCoordIndex[j] = (uint)indexList[j];

				//Skip collapsed triangles in IDTF
				if (cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex ||
					cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
					continue;

				faces.Add(new U3DBaseFace(attributeBuffer[faceIndex], cornerInfo));
			}
			return faces.ToArray();
		}

		/// <summary>
		///     Returns vertex data associated to mesh using a corner info model.
		/// </summary>
		private U3DBaseFace[] GetU3DFacesPNTD(List<U3DShadingDescription> shadingDescriptions, out BBVector3[] pVertices,
			out BBVector3[] pNormals, out BBColor4[] pDiffuseColors, out U3DTextureCoord[] pTextureCoords)
		{
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			pTextureCoords = null;

			int vertexCount = m_iTotalVertexCount;
			int index;

			var positionsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var textureCoordsToUgOnly = new Dictionary<U3DTextureCoord, int>();
			var colors = new Dictionary<int, int>();

			//Used to map to the combined vertex buffers
			var vertexPositionToUgOnly = new List<int>(vertexCount);
			var vertexNormalToUgOnly = new List<int>(vertexCount);

			List<List<int>> vertexTextureCoordsToUgOnly = new List<List<int>>(vertexCount);
			var vertexColorToUgOnly = new List<int>(vertexCount);

			foreach (VertexBufferContainer vertexBufferContainer in m_oVertexBuffers)
			{
				int sizeInBytes = vertexBufferContainer.Count * m_iVertexStride;

				lock (m_oRenderer.SyncRoot)
				{
					Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging,
						BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);
					try
					{
						m_oRenderer.Context.CopyResource(vertexBufferContainer.VertexBuffer, cpuVertexBuffer);
						DataStream dataStream;
						m_oRenderer.Context.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out dataStream);
						for (int i = 0; i < vertexBufferContainer.Count; ++i)
						{
							dataStream.Seek(i * m_iVertexStride, SeekOrigin.Begin);

							var vertex = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!positionsToUgOnly.TryGetValue(vertex, out index))
							{
								index = positionsToUgOnly.Count;
								positionsToUgOnly[vertex] = index;
							}
							vertexPositionToUgOnly.Add(index);
							var normal = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!normalsToUgOnly.TryGetValue(normal, out index))
							{
								index = normalsToUgOnly.Count;
								normalsToUgOnly[normal] = index;
							}
							vertexNormalToUgOnly.Add(index);
							var textureCoordBuffer = ReadTextureCoords(dataStream, shadingDescriptions[0].TextureCoordDimensions);
							var indexList = new List<int>(textureCoordBuffer.Length);
							foreach (var v in textureCoordBuffer)
							{
								if (!textureCoordsToUgOnly.TryGetValue(v, out index))
								{
									index = textureCoordsToUgOnly.Count;
									textureCoordsToUgOnly[v] = index;
								}
								indexList.Add(index);
							}
							vertexTextureCoordsToUgOnly.Add(indexList);
							// The colour is read after the texture coordinates, matching the
							// VertexPNTD order.
							var color = dataStream.Read<Color4>().ToRgba();
							if (!colors.TryGetValue(color, out index))
							{
								index = colors.Count;
								colors[color] = index;
							}
							vertexColorToUgOnly.Add(index);
						}
					}
					finally
					{
						m_oRenderer.Context.UnmapSubresource(cpuVertexBuffer, 0);
						cpuVertexBuffer.Dispose();
					}
				}
			}

			pVertices = positionsToUgOnly.Keys.ToArray();
			pNormals = normalsToUgOnly.Keys.ToArray();
			pTextureCoords = textureCoordsToUgOnly.Keys.ToArray();
			pDiffuseColors = new BBColor4[colors.Keys.Count];
			index = 0;
			foreach (int color in colors.Keys)
				pDiffuseColors[index++] = new BBColor4(color);

			int[] indexBuffer = GetIndices();
			uint[] attributeBuffer = GetAttributes();
			var faces = new List<U3DBaseFace>(indexBuffer.Length / 3);
			for (int i = 0; i < indexBuffer.Length; i += 3)
			{
				int faceIndex = i / 3;
				// Same per-face layer rule as the untextured-colour readers lack: the attribute
				// selects the shading description whose layer count trims the stored indices.
				int textureCoordsCount = shadingDescriptions[(int)attributeBuffer[faceIndex]].TextureCoordDimensions.Count;

				//Build corner info.
				var cornerInfo = new U3DBaseCornerInfo[3];

				cornerInfo[0] = new U3DBaseCornerInfo();
				cornerInfo[0].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i]];
				cornerInfo[0].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i]];
				cornerInfo[0].DiffuseColorIndex = (uint)vertexColorToUgOnly[indexBuffer[i]];
				cornerInfo[0].TextureCoordIndex = new uint[textureCoordsCount];
				List<int> indexList = vertexTextureCoordsToUgOnly[indexBuffer[i]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[0].TextureCoordIndex[j] = (uint)indexList[j];

				cornerInfo[1] = new U3DBaseCornerInfo();
				cornerInfo[1].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].DiffuseColorIndex = (uint)vertexColorToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].TextureCoordIndex = new uint[textureCoordsCount];
				indexList = vertexTextureCoordsToUgOnly[indexBuffer[i + 1]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[1].TextureCoordIndex[j] = (uint)indexList[j];

				cornerInfo[2] = new U3DBaseCornerInfo();
				cornerInfo[2].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].DiffuseColorIndex = (uint)vertexColorToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].TextureCoordIndex = new uint[textureCoordsCount];
				indexList = vertexTextureCoordsToUgOnly[indexBuffer[i + 2]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[2].TextureCoordIndex[j] = (uint)indexList[j];

				//Skip collapsed triangles in IDTF
				if (cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex ||
					cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
					continue;

				faces.Add(new U3DBaseFace(attributeBuffer[faceIndex], cornerInfo));
			}
			return faces.ToArray();
		}

		/// <summary>
		///     Returns vertex data associated to mesh using a corner info model.
		/// </summary>
		private U3DBaseFace[] GetU3DFacesPNTDS(List<U3DShadingDescription> shadingDescriptions, out BBVector3[] pVertices,
			out BBVector3[] pNormals, out BBColor4[] pDiffuseColors, out BBColor4[] pSpecularColors, out U3DTextureCoord[] pTextureCoords)
		{
			pVertices = null;
			pNormals = null;
			pDiffuseColors = null;
			pSpecularColors = null;
			pTextureCoords = null;

			int vertexCount = m_iTotalVertexCount;
			int index;

			var positionsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var normalsToUgOnly = new Dictionary<BBVector3, int>(BBVector3.Comparer);
			var textureCoordsToUgOnly = new Dictionary<U3DTextureCoord, int>();
			var colors = new Dictionary<int, int>();
			var speculars = new Dictionary<int, int>();

			//Used to map to the combined vertex buffers
			var vertexPositionToUgOnly = new List<int>(vertexCount);
			var vertexNormalToUgOnly = new List<int>(vertexCount);

			List<List<int>> vertexTextureCoordsToUgOnly = new List<List<int>>(vertexCount);
			var vertexColorsToUgOnly = new List<int>(vertexCount);
			var vertexSpecularsToUgOnly = new List<int>(vertexCount);

			foreach (VertexBufferContainer vertexBufferContainer in m_oVertexBuffers)
			{
				int sizeInBytes = vertexBufferContainer.Count * m_iVertexStride;

				lock (m_oRenderer.SyncRoot)
				{
					Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging,
						BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);
					try
					{
						m_oRenderer.Context.CopyResource(vertexBufferContainer.VertexBuffer, cpuVertexBuffer);
						DataStream dataStream;
						m_oRenderer.Context.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out dataStream);
						for (int i = 0; i < vertexBufferContainer.Count; ++i)
						{
							dataStream.Seek(i * m_iVertexStride, SeekOrigin.Begin);

							var vertex = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!positionsToUgOnly.TryGetValue(vertex, out index))
							{
								index = positionsToUgOnly.Count;
								positionsToUgOnly[vertex] = index;
							}
							vertexPositionToUgOnly.Add(index);
							var normal = ASharpDXRenderer.ConvertVector(dataStream.Read<Vector3>());
							if (!normalsToUgOnly.TryGetValue(normal, out index))
							{
								index = normalsToUgOnly.Count;
								normalsToUgOnly[normal] = index;
							}
							vertexNormalToUgOnly.Add(index);
							// Texture layers come after the normal and before both colours, as in
							// VertexPNTDS.
							var textureCoordBuffer = ReadTextureCoords(dataStream, shadingDescriptions[0].TextureCoordDimensions);
							var indexList = new List<int>(textureCoordBuffer.Length);
							foreach (var v in textureCoordBuffer)
							{
								if (!textureCoordsToUgOnly.TryGetValue(v, out index))
								{
									index = textureCoordsToUgOnly.Count;
									textureCoordsToUgOnly[v] = index;
								}
								indexList.Add(index);
							}
							vertexTextureCoordsToUgOnly.Add(indexList);
							var color = dataStream.Read<Color4>().ToRgba();
							if (!colors.TryGetValue(color, out index))
							{
								index = colors.Count;
								colors[color] = index;
							}
							vertexColorsToUgOnly.Add(index);
							// Last field of the vertex, the specular colour, mapped into its own
							// table.
							color = dataStream.Read<Color4>().ToRgba();
							if (!speculars.TryGetValue(color, out index))
							{
								index = speculars.Count;
								speculars[color] = index;
							}
							vertexSpecularsToUgOnly.Add(index);
						}
					}
					finally
					{
						m_oRenderer.Context.UnmapSubresource(cpuVertexBuffer, 0);
						cpuVertexBuffer.Dispose();
					}
				}
			}

			pVertices = positionsToUgOnly.Keys.ToArray();
			pNormals = normalsToUgOnly.Keys.ToArray();
			pTextureCoords = textureCoordsToUgOnly.Keys.ToArray();
			pDiffuseColors = new BBColor4[colors.Keys.Count];
			index = 0;
			foreach (int color in colors.Keys)
				pDiffuseColors[index++] = new BBColor4(color);
			pSpecularColors = new BBColor4[speculars.Keys.Count];
			index = 0;
			foreach (int specular in speculars.Keys)
				pSpecularColors[index++] = new BBColor4(specular);

			int[] indexBuffer = GetIndices();
			uint[] attributeBuffer = GetAttributes();
			var faces = new List<U3DBaseFace>(indexBuffer.Length / 3);
			for (int i = 0; i < indexBuffer.Length; i += 3)
			{
				int faceIndex = i / 3;
				// The attribute of this face must be a valid index into shadingDescriptions, or
				// the lookup throws.
				int textureCoordsCount = shadingDescriptions[(int)attributeBuffer[faceIndex]].TextureCoordDimensions.Count;

				//Build corner info.
				var cornerInfo = new U3DBaseCornerInfo[3];

				cornerInfo[0] = new U3DBaseCornerInfo();
				cornerInfo[0].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i]];
				cornerInfo[0].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i]];
				cornerInfo[0].DiffuseColorIndex = (uint)vertexColorsToUgOnly[indexBuffer[i]];
				cornerInfo[0].SpecularColorIndex = (uint)vertexSpecularsToUgOnly[indexBuffer[i]];
				cornerInfo[0].TextureCoordIndex = new uint[textureCoordsCount];
				List<int> indexList = vertexTextureCoordsToUgOnly[indexBuffer[i]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[0].TextureCoordIndex[j] = (uint)indexList[j];

				cornerInfo[1] = new U3DBaseCornerInfo();
				cornerInfo[1].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].DiffuseColorIndex = (uint)vertexColorsToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].SpecularColorIndex = (uint)vertexSpecularsToUgOnly[indexBuffer[i + 1]];
				cornerInfo[1].TextureCoordIndex = new uint[textureCoordsCount];
				indexList = vertexTextureCoordsToUgOnly[indexBuffer[i + 1]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[1].TextureCoordIndex[j] = (uint)indexList[j];

				cornerInfo[2] = new U3DBaseCornerInfo();
				cornerInfo[2].PositionIndex = (uint)vertexPositionToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].NormalIndex = (uint)vertexNormalToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].DiffuseColorIndex = (uint)vertexColorsToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].SpecularColorIndex = (uint)vertexSpecularsToUgOnly[indexBuffer[i + 2]];
				cornerInfo[2].TextureCoordIndex = new uint[textureCoordsCount];
				indexList = vertexTextureCoordsToUgOnly[indexBuffer[i + 2]];
				for (int j = 0; j < textureCoordsCount; j++)
					cornerInfo[2].TextureCoordIndex[j] = (uint)indexList[j];

				//Skip collapsed triangles in IDTF
				if (cornerInfo[0].PositionIndex == cornerInfo[1].PositionIndex || cornerInfo[1].PositionIndex == cornerInfo[2].PositionIndex ||
					cornerInfo[0].PositionIndex == cornerInfo[2].PositionIndex)
					continue;

				faces.Add(new U3DBaseFace(attributeBuffer[faceIndex], cornerInfo));
			}
			return faces.ToArray();
		}

		/// <summary>
		/// Reads one coordinate per layer from the current stream position, taking as many
		/// consecutive floats as that layer's dimension. Example: dimensions {2, 3} read five
		/// floats, filling U,V for the first layer and U,V,S for the second. The stream is left
		/// after the last float read, where the next field begins.
		/// </summary>
		private U3DTextureCoord[] ReadTextureCoords(DataStream pReader, List<uint> textureDimensions)
		{
			U3DTextureCoord[] textureCoord = new U3DTextureCoord[textureDimensions.Count];

			for (int i = 0; i < textureDimensions.Count; i++)
			{
				U3DTextureCoord v = new U3DTextureCoord();
				switch (textureDimensions[i])
				{
					case 1:
						v.U = pReader.Read<float>();
						break;

					case 2:
						v.U = pReader.Read<float>();
						v.V = pReader.Read<float>();
						break;

					case 3:
						v.U = pReader.Read<float>();
						v.V = pReader.Read<float>();
						v.S = pReader.Read<float>();
						break;

					case 4:
						v.U = pReader.Read<float>();
						v.V = pReader.Read<float>();
						v.S = pReader.Read<float>();
						v.T = pReader.Read<float>();
						break;
				}
				textureCoord[i] = v;
			}

			return textureCoord;
		}

		/// <summary>
		/// Sets the world matrix and shader, then binds each split vertex buffer at slot 0 and
		/// draws its index buffers. With an empty shader list every index buffer is drawn with the
		/// current state; otherwise each buffer's AttributeIndex picks the shader wrapped around
		/// its draw.
		/// </summary>
		public override void Draw(BBMatrix44 pWorldPosition, List<Shader3D> pShaders, RenderState3D pRenderState)
		{
			// Nothing is drawn once the renderer is gone or disposed.
			if (m_oRenderer == null || m_oRenderer.Disposed)
				return;
			Matrix world = ASharpDXRenderer.ConvertToSharpDX(pWorldPosition);
			m_oRenderer.SetWorldMatrix(world);

			// Vertex mode uses the point shader only above feature level 9; on level 9 the normal
			// shader is kept and points come from the topology set below.
			if (pRenderState.InVertexMode && !m_oRenderer.IsFeatureLevel9)
				m_oRenderer.SetPointShader(m_eShaderType);
			else
				m_oRenderer.SetShader(m_eShaderType);

			lock (m_oRenderer.SyncRoot)
			{
				if (m_oRenderer.Context != null && m_oVertexBuffers != null)
				{
					for (int i = 0; i < m_oVertexBuffers.Length; i++)
					{
						VertexBufferContainer vertBuffer = m_oVertexBuffers[i];

						// Topology is set per vertex buffer: PointList for vertex mode on level 9,
						// TriangleList in every other case.
						if (m_oRenderer.IsFeatureLevel9 && pRenderState.InVertexMode)
						{
							m_oRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;
						}
						else
						{
							m_oRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
						}
						// Offset 0 is correct because each index buffer is local to its own vertex
						// buffer.
						m_oRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(vertBuffer.VertexBuffer, m_iVertexStride, 0));

						if (vertBuffer.IndexBuffers == null)
							return;

						if (pShaders.Count == 0)
						{
							for (int j = 0; j < vertBuffer.IndexBuffers.Length; j++)
							{
								m_oRenderer.Context.InputAssembler.SetIndexBuffer(vertBuffer.IndexBuffers[j].IndexBuffer,
									vertBuffer.IndexBuffers[j].Format, 0);
								m_oRenderer.Context.DrawIndexed(vertBuffer.IndexBuffers[j].Count, 0, 0);
							}
						}
						else
						{
							for (int j = 0; j < vertBuffer.IndexBuffers.Length; j++)
							{
								int attributeIndex = vertBuffer.IndexBuffers[j].AttributeIndex;
								// Index buffers whose attribute has no shader in the list are not
								// drawn at all.
								if (attributeIndex >= 0 && attributeIndex < pShaders.Count)
								{
									m_oRenderer.BeginShader(pShaders[attributeIndex]);
									m_oRenderer.Context.InputAssembler.SetIndexBuffer(vertBuffer.IndexBuffers[j].IndexBuffer,
										vertBuffer.IndexBuffers[j].Format, 0);
									m_oRenderer.Context.DrawIndexed(vertBuffer.IndexBuffers[j].Count, 0, 0);
									m_oRenderer.EndShader(pShaders[attributeIndex]);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws face outlines in the render state's line colour. On feature level 9 it draws
		/// pre-coloured line lists; on other levels it draws the joined vertex buffer as triangles
		/// with adjacency and lets an outline shader set the colour. Buffers are built on first
		/// use, and on level 9 again whenever the colour changes.
		/// </summary>
		public override void DrawOutlineBuffer(RenderState3D pRenderState, BBMatrix44 pWorldMatrix)
		{
			var color = pRenderState.LineColor;
			int argbColor = color.ToArgb();
			// Without a live device there is nothing to build or draw.
			if (m_oRenderer.Device == null || m_oRenderer.Device.IsDisposed)
				return;
			Matrix world = ASharpDXRenderer.ConvertToSharpDX(pWorldMatrix);
			m_oRenderer.SetWorldMatrix(world);

			//Need to rebuild lines if color is different on level 9
			if (!m_bOutlineSet || (m_oRenderer.IsFeatureLevel9 && argbColor != m_iOutlineColor))
				BuildOutlineBufferFromIndices(argbColor);

			// Level 9 draws the stored line vertices directly, with no index buffer.
			if (m_oRenderer.IsFeatureLevel9)
			{
				m_oRenderer.SetShader(SharpDXShaderBank.ShaderType.Line);

				lock (m_oRenderer.SyncRoot)
				{
					if (m_oRenderer.Context != null)
					{
						m_oRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.LineList;

						for (int i = 0; i < m_oAdjacencyBuffers.Count; i++)
						{
							// The stride of 28 must match the size of SharpDXPositionColored, the
							// element type BuildOutlineBufferFromIndices uploads.
							m_oRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_oAdjacencyBuffers[i], 28, 0));
							// The stored count is the vertex count of that buffer, two per line.
							m_oRenderer.Context.Draw(m_oAdjacencyCounts[i], 0);
						}
					}
				}
			}
			else
			{
				//Create custom shader for face adjacency lines.
				Shader3D shader = new Shader3D(pRenderState.LineColor, null, 1.0f);
				m_oRenderer.BeginShader(shader);

				//Set the pixel shader to override color.
				m_oRenderer.SwitchToOutlineShader(m_eShaderType);

				lock (m_oRenderer.SyncRoot)
				{
					if (m_oRenderer.Context != null)
					{
						for (int i = 0; i < m_oAdjacencyBuffers.Count; i++)
						{
							// The adjacency index buffer was created from uint values, so R32_UInt
							// matches it on every non-level-9 device.
							m_oRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleListWithAdjacency;
							// The joined vertex buffer is needed because adjacency indices come
							// from GetIndices and are global across all split buffers.
							m_oRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_oOutlineVertexBuffer, m_iVertexStride, 0));
							m_oRenderer.Context.InputAssembler.SetIndexBuffer(m_oAdjacencyBuffers[i], Format.R32_UInt, 0);
							m_oRenderer.Context.DrawIndexed(m_oAdjacencyCounts[i], 0, 0);
						}
					}
				}
				m_oRenderer.EndShader(shader);
			}
		}

		/// <summary>
		/// Reads the joined vertices and global indices back from the GPU and lets IndexProcessor
		/// derive outline data from them. Level 9 gets coloured line vertices split into several
		/// buffers; other levels get one adjacency index buffer plus a joined copy of all vertex
		/// bytes.
		/// </summary>
		private void BuildOutlineBufferFromIndices(int pColor)
		{
			var bbVertices = GetBBVertices().ToList();
			var indices = GetIndices().ToList();
			// ProcessPoints runs before either GetFaceOutlines or GetAdjacencyList is asked for
			// results.
			IndexProcessor processor = new IndexProcessor(bbVertices, indices);
			processor.ProcessPoints();

			if (m_oRenderer.IsFeatureLevel9)
			{
				// Old line buffers are released first, since a colour change on level 9 replaces
				// them all.
				if (m_oAdjacencyBuffers != null)
				{
					foreach (Buffer adjacencyBuffer in m_oAdjacencyBuffers)
						adjacencyBuffer.Dispose();
				}
				m_oAdjacencyBuffers = null;
				m_oAdjacencyCounts = null;

				List<PositionColored> lineList = processor.GetFaceOutlines(pColor);
				// Recorded so DrawOutlineBuffer can compare the next requested colour against the
				// baked one.
				m_iOutlineColor = pColor;

				lock (m_oRenderer.SyncRoot)
				{
					if (m_oRenderer.Disposed)
						return;
					// Limit in vertices: the primitive limit times two. Example: a limit of 100
					// lines allows 200 vertices.
					int maxPrimitiveCount = m_oRenderer.MaxPrimitiveCount * 2; //Lines are two vertices a piece
					m_oAdjacencyBuffers = new List<Buffer>();
					m_oAdjacencyCounts = new List<int>();
					List<SharpDXPositionColored> vertexList = new List<SharpDXPositionColored>();
					for (int i = 0; i < lineList.Count; i += 2)
					{
						vertexList.Add(new SharpDXPositionColored(lineList[i]));
						vertexList.Add(new SharpDXPositionColored(lineList[i + 1]));

						// Vertices are added in pairs, so flushing once the count passes the limit
						// minus 2 ends each buffer on a whole line. With 200 allowed, the flush
						// happens at exactly 200 vertices.
						if (vertexList.Count > maxPrimitiveCount - 2)
						{
							m_oAdjacencyBuffers.Add(Buffer.Create(m_oRenderer.Device, BindFlags.VertexBuffer, vertexList.ToArray()));
							m_oAdjacencyCounts.Add(vertexList.Count);
							vertexList = new List<SharpDXPositionColored>();
						}
					}

					// The remaining lines form one last, shorter buffer.
					if (vertexList.Count > 0)
					{
						m_oAdjacencyBuffers.Add(Buffer.Create(m_oRenderer.Device, BindFlags.VertexBuffer, vertexList.ToArray()));
						m_oAdjacencyCounts.Add(vertexList.Count);
						vertexList = new List<SharpDXPositionColored>();
					}
				}
			}
			else
			{
				// Adjacency indices refer to the same global numbering as GetIndices, hence the
				// joined vertex bytes below.
				var adjacencyBufferList = processor.GetAdjacencyList();
				var adjacencyBuffer = adjacencyBufferList.Select(x => (uint)x).ToArray();
				// GetVertexBuffer takes the renderer lock itself, so it is called before entering
				// the lock here.
				byte[] outlineVertices = GetVertexBuffer().ToArray();

				lock (m_oRenderer.SyncRoot)
				{
					if (m_oRenderer.Disposed)
						return;

					// A single adjacency index buffer, unlike the split line buffers of level 9.
					m_oAdjacencyBuffers = new List<Buffer>(1) { Buffer.Create(m_oRenderer.Device, BindFlags.IndexBuffer, adjacencyBuffer) };
					if (m_oOutlineVertexBuffer != null)
						m_oOutlineVertexBuffer.Dispose();
					m_oOutlineVertexBuffer = Buffer.Create(m_oRenderer.Device, BindFlags.VertexBuffer, outlineVertices);
				}
				// The count is in indices and goes to DrawIndexed.
				m_oAdjacencyCounts = new List<int>(1) { adjacencyBufferList.Count };
			}
			// Reached only when the buffers were rebuilt; the early returns on a disposed renderer
			// leave the flag unchanged.
			m_bOutlineSet = true;
		}

		/// <summary>
		/// Copies the 16 elements one for one, keeping row and column positions as they are.
		/// </summary>
		public BBMatrix44 ConvertMatrix(Matrix pM)
		{
			return new BBMatrix44
			{
				M11 = pM.M11,
				M12 = pM.M12,
				M13 = pM.M13,
				M14 = pM.M14,
				M21 = pM.M21,
				M22 = pM.M22,
				M23 = pM.M23,
				M24 = pM.M24,
				M31 = pM.M31,
				M32 = pM.M32,
				M33 = pM.M33,
				M34 = pM.M34,
				M41 = pM.M41,
				M42 = pM.M42,
				M43 = pM.M43,
				M44 = pM.M44
			};
		}

		/// <summary>
		/// Returns the raw bytes of all split vertex buffers back to back, rewound to the start.
		/// Returns null when no buffers exist, and an empty stream when the device is missing or
		/// disposed.
		/// </summary>
		public MemoryStream GetVertexBuffer()
		{
			if (m_oVertexBuffers == null)
				return null;
			MemoryStream memoryStream = new MemoryStream();

			lock (m_oRenderer.SyncRoot)
			{
				if (m_oRenderer.Device == null || m_oRenderer.Device.IsDisposed)
					return memoryStream;

				foreach (VertexBufferContainer vertexBufferContainer in m_oVertexBuffers)
				{
					int sizeInBytes = vertexBufferContainer.Count * m_iVertexStride;
					Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging, BindFlags.None,
						CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);

					m_oRenderer.ImmediateContext.CopyResource(vertexBufferContainer.VertexBuffer, cpuVertexBuffer);
					DataStream stream;
					m_oRenderer.ImmediateContext.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out stream);
					// Each mapped buffer is exactly Count times stride bytes, so the joined stream
					// has every vertex at its global index times stride.
					stream.CopyTo(memoryStream);
					m_oRenderer.ImmediateContext.UnmapSubresource(cpuVertexBuffer, 0);
					cpuVertexBuffer.Dispose();
				}
			}
			memoryStream.Seek(0, SeekOrigin.Begin);
			return memoryStream;
		}

		/// <summary>
		/// Reads all index buffers back and joins them into one array of global indices. Each index
		/// gets the sum of vertex counts of earlier vertex buffers added. Example: with vertex
		/// buffers of 100 and 50 vertices, local index 7 in the second one becomes 107.
		/// </summary>
		public override int[] GetIndices()
		{
			int[] faceArray = new int[m_iTotalIndexCount];
			int index = 0;
			int vertexOffset = 0;

			// With no buffers the result is empty.
			if (m_oVertexBuffers == null)
				return new int[0];

			for (int i = 0; i < m_oVertexBuffers.Length; i++)
			{
				VertexBufferContainer vertBuffer = m_oVertexBuffers[i];
				foreach (IndexBufferContainer indexBuffer in vertBuffer.IndexBuffers)
				{
					lock (m_oRenderer.SyncRoot)
					{
						// Element size follows the stored format, 2 bytes for R16_UInt and 4
						// otherwise, which also sizes the staging buffer.
						int formatSize = indexBuffer.Format == Format.R16_UInt ? 2 : 4;

						int sizeInBytes = indexBuffer.Count * formatSize;
						Buffer cpuIndexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging, BindFlags.None,
							CpuAccessFlags.Read, ResourceOptionFlags.None, formatSize);
						m_oRenderer.Context.CopyResource(indexBuffer.IndexBuffer, cpuIndexBuffer);
						DataStream stream;
						m_oRenderer.Context.MapSubresource(cpuIndexBuffer, 0, MapMode.Read, MapFlags.None, out stream);
						if (indexBuffer.Format == Format.R16_UInt)
						{
							// 16-bit indices are widened to int before the offset is added, so the
							// joined values are not limited to 16 bits.
							for (int j = 0; j < indexBuffer.Count; j++)
								faceArray[index + j] = stream.Read<ushort>() + vertexOffset;
						}
						else
						{
							for (int j = 0; j < indexBuffer.Count; j++)
								faceArray[index + j] = stream.Read<int>() + vertexOffset;
						}

						m_oRenderer.Context.UnmapSubresource(cpuIndexBuffer, 0);
						cpuIndexBuffer.Dispose();
					}
					index += indexBuffer.Count;
				}
				// The offset grows only after all index buffers of this vertex buffer are done,
				// since they all share its local numbering.
				vertexOffset += vertBuffer.Count;
			}

			return faceArray;
		}

		/// <summary>
		/// One attribute per triangle in the same order as GetIndices, taken from the index buffer
		/// each triangle came from. Example: index buffers of 6 and 3 indices with attributes 2 and
		/// 0 give {2, 2, 0}.
		/// </summary>
		public uint[] GetAttributes()
		{
			uint[] attributes = new uint[FaceCount];
			int index = 0;
			for (int i = 0; i < m_oVertexBuffers.Length; i++)
			{
				foreach (IndexBufferContainer indexBuffer in m_oVertexBuffers[i].IndexBuffers)
				{
					uint attributeIndex = (uint)indexBuffer.AttributeIndex;
					for (int j = 0; j < indexBuffer.Count; j += 3)
					{
						attributes[index++] = attributeIndex;
					}
				}
			}
			return attributes;
		}

		/// <summary>
		/// Reads only the position at the start of each vertex and stores it at its global index.
		/// The array always has the total vertex count; if the device is missing or disposed it
		/// stays filled with default vectors.
		/// </summary>
		public override BBVector3[] GetBBVertices()
		{
			BBVector3[] vertexArray = new BBVector3[m_iTotalVertexCount];

			if (m_oVertexBuffers == null)
				return vertexArray;

			lock (m_oRenderer.SyncRoot)
			{
				if (m_oRenderer.Device != null && !m_oRenderer.Device.IsDisposed)
				{
					int vertexOffset = 0;
					for (int i = 0; i < m_oVertexBuffers.Length; i++)
					{
						VertexBufferContainer vertBuffer = m_oVertexBuffers[i];

						int sizeInBytes = vertBuffer.Count * m_iVertexStride;
						Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging, BindFlags.None,
							CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);

						m_oRenderer.ImmediateContext.CopyResource(vertBuffer.VertexBuffer, cpuVertexBuffer);
						DataStream stream;
						m_oRenderer.ImmediateContext.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out stream);

						for (int j = 0; j < vertBuffer.Count; j++)
						{
							// Offset 0 is the position, the first field of every vertex layout.
							stream.Seek(j * m_iVertexStride + 0, SeekOrigin.Begin);
							vertexArray[vertexOffset + j] = ASharpDXRenderer.ConvertVector(stream.Read<Vector3>());
						}
						vertexOffset += vertBuffer.Count;
						m_oRenderer.ImmediateContext.UnmapSubresource(cpuVertexBuffer, 0);
						cpuVertexBuffer.Dispose();
					}
				}
			}
			return vertexArray;
		}

		/// <summary>
		/// Returns the joined positions, transformed in place by the world matrix when pTransform
		/// is true.
		/// </summary>
		public override BBVector3[] GetBBVertices(bool pTransform, BBMatrix44 pWorldMatrix)
		{
			BBVector3[] vertexArray = GetBBVertices();

			if (pTransform)
			{
				// Copied to a local because TransformCoordinate takes the matrix by reference.
				BBMatrix44 matrix = pWorldMatrix;
				BBVector3.TransformCoordinate(ref vertexArray, ref matrix);
			}

			return vertexArray;
		}

		/// <summary>
		/// Returns each vertex's position and normal in joined order, with the global indices from
		/// GetIndices. Normals are read straight after positions, the second field of every layout.
		/// </summary>
		private void GetBBVerticesNormals(out List<Tuple<BBVector3, BBVector3>> pPositionNormals, out List<int> pIndexList)
		{
			lock (m_oRenderer.SyncRoot)
			{
				pPositionNormals = new List<Tuple<BBVector3, BBVector3>>(m_iTotalVertexCount);

				if (m_oRenderer.Device != null)
				{
					foreach (VertexBufferContainer vertBuffer in m_oVertexBuffers)
					{
						int sizeInBytes = vertBuffer.Count * m_iVertexStride;
						Buffer cpuVertexBuffer = new Buffer(m_oRenderer.Device, sizeInBytes, ResourceUsage.Staging, BindFlags.None,
							CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);

						m_oRenderer.Context.CopyResource(vertBuffer.VertexBuffer, cpuVertexBuffer);
						DataStream stream;
						m_oRenderer.Context.MapSubresource(cpuVertexBuffer, 0, MapMode.Read, MapFlags.None, out stream);

						for (int i = 0; i < vertBuffer.Count; i++)
						{
							stream.Seek(i * m_iVertexStride + 0, SeekOrigin.Begin);
							var position = ASharpDXRenderer.ConvertVector(stream.Read<Vector3>());
							var normal = ASharpDXRenderer.ConvertVector(stream.Read<Vector3>());

							pPositionNormals.Add(new Tuple<BBVector3, BBVector3>(position, normal));
						}
						m_oRenderer.Context.UnmapSubresource(cpuVertexBuffer, 0);
						cpuVertexBuffer.Dispose();
					}
				}
			}

			// Indices are read outside the lock; GetIndices locks for each index buffer itself.
			pIndexList = new List<int>(GetIndices());
		}

		private void GetBBVerticesNormals(out List<BBVector3> pPositions, out List<BBVector3> pNormals,
			out List<Tuple<int, int>> pIndexList)
		{
			pPositions = new List<BBVector3>(0);
			pNormals = new List<BBVector3>(0);
			pIndexList = new List<Tuple<int, int>>(0);
		}

		/// <summary>
		/// Tests the ray against every triangle of the joined mesh and keeps the nearest hit.
		/// pDistance stays double.MaxValue when no triangle is hit.
		/// </summary>
		public override bool Intersects(BBRay pRay, out double pDistance)
		{
			pDistance = double.MaxValue;
			bool intersects = false;

			double distance;
			BBVector3[] vertices = GetBBVertices();
			int[] indices = GetIndices();
			// Vertices and indices share the global numbering, so each index picks the right
			// position directly.
			for (int i = 0; i < indices.Length; i += 3)
			{
				BBVector3 v1 = vertices[indices[i]],
					v2 = vertices[indices[i + 1]],
					v3 = vertices[indices[i + 2]];
				if (pRay.Intersect(v1, v2, v3, out distance))
				{
					intersects = true;
					// Only a nearer hit replaces the stored distance; the result is the smallest
					// distance among all hit triangles.
					if (distance < pDistance)
						pDistance = distance;
				}
			}
			return intersects;
		}
	}
}
