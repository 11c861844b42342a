using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
	/// <summary>SharpDX mesh with positions, normals, and diffuse colors for each vertex.</summary>
	public class SharpDXMeshPND :
		SharpDXMesh
		{
			#region Constructors

			/// <summary>Creates a mesh.</summary>
			/// <param name="pRenderer">The renderer used to create the mesh.</param>
			/// <param name="pVertexBuffer">List of vertex positions.</param>
			/// <param name="pNormalBuffer">List of normals.</param>
			/// <param name="pDiffuseBuffer">List of diffuse colors.</param>
			/// <param name="pIndexBuffer">The list which defines which vertices are contained in triangles.</param>
			/// <param name="pAttributeBuffer"> </param>
			public SharpDXMeshPND(ASharpDXRenderer pRenderer, List<BBVector3> pVertexBuffer, List<BBVector3> pNormalBuffer,
				List<BBColor4> pDiffuseBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
				: base(pRenderer, SharpDXShaderBank.ShaderType.ModelPND)
			{
				// Integer division drops a trailing partial triangle, so 7 indices give 2
				// triangles.
				int iNumTriangles = pIndexBuffer.Length / 3;

				// Too few positions or no complete triangle leave the mesh without GPU buffers.
				if (pVertexBuffer.Count < 3 || iNumTriangles < 1)
				{
					return;
				}

				m_iVertexStride = SharpDX.Utilities.SizeOf<VertexPND>();

				// There is one vertex per position, so the diffuse list is indexed with the same
				// index and needs at least as many entries.
				VertexPND[] pVertices = new VertexPND[pVertexBuffer.Count];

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
					// The diffuse list must hold an entry for every position, or indexing throws.
					pVertices[i].Diffuse = pDiffuseBuffer[i].ToSDXColor4();
				}

				InitializeBuffers(pVertexBuffer.Count, iNumTriangles, ref pIndexBuffer, ref pAttributeBuffer, ref pVertices);
			}

			/// <summary>Creates a mesh using existing buffers.</summary>
			/// <param name="renderer">The renderer used to create the mesh.</param>
			/// <param name="mesh">Existing buffers to use.</param>
			public SharpDXMeshPND(ASharpDXRenderer renderer, SharpDXMeshPND mesh) : base(renderer, mesh)
			{
			}
			#endregion

			/// <summary>Clones the mesh using an existing renderer.</summary>
			/// <param name="pRenderer">Existing renderer.</param>
			/// <returns>Cloned mesh.</returns>
			public override A3DMesh Clone(A3DRenderer pRenderer)
			{
				return new SharpDXMeshPND(pRenderer as ASharpDXRenderer, this);
			}

			/// <summary>
			/// Creates a clone of the current mesh without the vertex colors
			/// </summary>
			public override A3DMesh CloneWithoutVertexColors()
			{
				// A mesh without buffers has nothing to copy, so null is returned and not an empty
				// mesh.
				if (m_oVertexBuffers == null)
				{
					return null;
				}
			
				// If the device is missing or disposed, the slots stay null and the returned mesh
				// holds null containers.
				VertexBufferContainer[] vertexBuffers = new VertexBufferContainer[m_oVertexBuffers.Length];

				// The device and immediate context are shared with the renderer, so every map,
				// copy and unmap runs under its lock.
				lock ((m_oRenderer as ASharpDXRenderer).SyncRoot)
				{
					if (m_oRenderer.Device != null && !m_oRenderer.Device.IsDisposed)
					{
						// We need to copy the position and normal of every vertex. In order to achieve that we first copy
						// our vertex buffer to a staging buffer (meaning we keep width of vertexbuffer)
						// and retrieve that data. Then we create a new buffer with new stride (without
						// the 4 floats for vertexcolors), write the vertexbuffer data there and copy
						// that into a new static vertexbuffer
						for (int j = 0; j < m_oVertexBuffers.Length; j++)
						{
							SharpDXMesh.VertexBufferContainer oldVertexBuffer = m_oVertexBuffers[j];

							// Vertex Buffer new stride
							int oldVertexStride = SharpDX.Utilities.SizeOf<SharpDXMesh.VertexPN>();
						
							// This staging buffer is written by the CPU with the smaller VertexPN
							// layout and then copied to a GPU buffer.
							Buffer oldVertexBufferCopy = new Buffer(m_oRenderer.Device, oldVertexBuffer.Count * oldVertexStride,
								ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Write, ResourceOptionFlags.None, oldVertexStride);

							// Map the target staging area for writing
							DataStream oldVertiBufferData;
							m_oRenderer.ImmediateContext.MapSubresource(oldVertexBufferCopy, 0, MapMode.Write, MapFlags.None, out oldVertiBufferData);

							// Now copy the vertex data of old vertexbuffer into a new buffer
							DataStream newVerteBufferData;
							// This buffer is sized with the current PND stride so that
							// CopyResource can copy the whole source buffer into it.
							Buffer newVertexBuffer = new Buffer(m_oRenderer.Device, oldVertexBuffer.Count * m_iVertexStride,
								ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, m_iVertexStride);

							// Copy old vertexbuffer into staging area to read it's data
							m_oRenderer.ImmediateContext.CopyResource(oldVertexBuffer.VertexBuffer, newVertexBuffer);

							// Read the data of the old vertexbuffer staging area
							m_oRenderer.ImmediateContext.MapSubresource(newVertexBuffer, 0, MapMode.Read, MapFlags.None, out newVerteBufferData);

							// Copy position and normal of every vertex
							for (int i = 0; i < oldVertexBuffer.Count; i++)
							{
								// Seeking by the full PND stride skips the trailing diffuse color
								// of each vertex, so only the leading position and normal are
								// read.
								newVerteBufferData.Seek(i * m_iVertexStride, System.IO.SeekOrigin.Begin);
								// The order of the two writes must match the VertexPN field order,
								// position first and then normal.
								oldVertiBufferData.Write(newVerteBufferData.Read<SharpDX.Vector3>());
								oldVertiBufferData.Write(newVerteBufferData.Read<SharpDX.Vector3>());

							}

							// Both buffers must be unmapped before the GPU copy below and before
							// they are disposed.
							m_oRenderer.ImmediateContext.UnmapSubresource(newVertexBuffer, 0);
							m_oRenderer.ImmediateContext.UnmapSubresource(oldVertexBufferCopy, 0);

							newVertexBuffer.Dispose();

							// Now copy the staging buffer into a real buffer
							Buffer staticVertexBuffer = new Buffer(m_oRenderer.Device, oldVertexBuffer.Count * oldVertexStride,
								ResourceUsage.Default, BindFlags.VertexBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, oldVertexStride);

							// The default-usage buffer is filled by the GPU, because it has no CPU
							// access.
							m_oRenderer.ImmediateContext.CopyResource(oldVertexBufferCopy, staticVertexBuffer);

							oldVertexBufferCopy.Dispose();

							// Copy indexbuffers to static buffers
							IndexBufferContainer[] indexBuffers = new IndexBufferContainer[oldVertexBuffer.IndexBuffers.Length];

							for (int k = 0; k < oldVertexBuffer.IndexBuffers.Length; k++)
							{
								SharpDXMesh.IndexBufferContainer oldIndexBuffer = oldVertexBuffer.IndexBuffers[k];

								// Each index buffer is copied with its own description, so the
								// clone does not share index buffers with this mesh.
								Buffer oldIndexBufferCopy = new Buffer(m_oRenderer.Device, oldIndexBuffer.IndexBuffer.Description);

								m_oRenderer.ImmediateContext.CopyResource(oldIndexBuffer.IndexBuffer, oldIndexBufferCopy);

								indexBuffers[k] = new SharpDXMesh.IndexBufferContainer
								{
									Count = oldIndexBuffer.Count,
									IndexBuffer = oldIndexBufferCopy,
									AttributeIndex = oldIndexBuffer.AttributeIndex,
									Format = oldIndexBuffer.Format,
								};
							}

							vertexBuffers[j] = new SharpDXMesh.VertexBufferContainer
							{
								Count = oldVertexBuffer.Count,
								VertexBuffer = staticVertexBuffer,
								IndexBuffers = indexBuffers,
							};
						}
					}
				}
				// The result is a PN mesh that owns the new buffers, and this mesh keeps its own.
				return new SharpDXMeshPN(m_oRenderer, vertexBuffers);
			}
	}
}
