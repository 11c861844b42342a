/*
 * Holds line geometry in Direct3D 11 buffers, either as plain vertices or as vertices plus 16- or
 * 32-bit indices, and draws it as a line list, line strip or point list. The constructors fill the
 * fields through CreateVertexBuffer and CreateIndexBuffer. Draw then picks indexed or non-indexed
 * drawing from m_IndexCount. CopyTo reads another instance's buffers back to the CPU through
 * staging buffers and rebuilds them on a different renderer's device.
 */
using Mirilix.NORTEVEX;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System;
using System.IO;
using System.Linq;
using Buffer = SharpDX.Direct3D11.Buffer;
namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
	public class SharpDXLines : A3DLines
	{
		private SharpDXRenderer m_Renderer;

		/// <summary>
		/// Vertex count passed to Context.Draw when the instance has no index buffer.
		/// </summary>
		private int m_VertexCount;

		private Buffer m_VertexBuffer;

		/// <summary>
		/// Zero means non-indexed; Draw branches on this value rather than on m_IndexBuffer being
		/// null.
		/// </summary>
		private int m_IndexCount;

		private Buffer m_IndexBuffer;

		/// <summary>
		/// Must match the element width stored in m_IndexBuffer: R16_UInt for 2-byte indices,
		/// R32_UInt for 4-byte ones.
		/// </summary>
		private Format m_IndexFormat;

		private bool m_IsLineStrip;

		public override A3DRenderer Renderer
		{
			get
			{
				return m_Renderer;
			}
		}

		public override bool IsLineStrip
		{
			get
			{
				return m_IsLineStrip;
			}
		}

		internal SharpDXLines(SharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, bool pIsLineStrip = false)
		{
			m_Renderer = pRenderer;
			m_IsLineStrip = pIsLineStrip;
			m_IndexBuffer = null;
			m_IndexCount = 0;
			CreateVertexBuffer(pVertices);
		}

		internal SharpDXLines(SharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, int[] pIndices)
		{
			m_Renderer = pRenderer;
			m_IsLineStrip = false;
			CreateIndexBuffer(pIndices);
			CreateVertexBuffer(pVertices);
		}

		internal SharpDXLines(SharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices, short[] pIndices)
		{
			m_Renderer = pRenderer;
			m_IsLineStrip = false;
			CreateIndexBuffer(pIndices);
			CreateVertexBuffer(pVertices);
		}

		/// <summary>
		/// Adopts an existing buffer as-is; the vertex and index counts keep their default of zero.
		/// </summary>
		internal SharpDXLines(SharpDXRenderer pRenderer, Buffer pVertexBuffer)
		{
			m_Renderer = pRenderer;
			m_IsLineStrip = false;
			m_VertexBuffer = pVertexBuffer;
		}

		/// <summary>
		/// Each read happens inside the source renderer's lock and each creation inside the target
		/// renderer's lock. If either renderer is disposed, the constructor returns early and the
		/// remaining fields keep their defaults.
		/// </summary>
		private SharpDXLines(SharpDXRenderer pRenderer, SharpDXLines pLines)
		{
			m_Renderer = pRenderer;
			m_IsLineStrip = pLines.m_IsLineStrip;
			// Uses 28 bytes per vertex, the same stride Draw binds; for example, 10 vertices give
			// 280 bytes.
			int byteCount = pLines.m_VertexCount * 28;
			byte[] vertexData = new byte[byteCount];
			lock (pLines.Renderer.ᐁ())
			{
				if (pLines.Renderer.Disposed)
				{
					return;
				}
				using (Buffer buffer = new Buffer(pLines.m_Renderer.Device, byteCount, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, 4))
				{
					// The data is copied into a CPU-readable staging buffer, which is then mapped
					// for reading, because the source buffer is not mapped directly.
					pLines.m_Renderer.Context.CopyResource(pLines.m_VertexBuffer, buffer);
					DataStream dataStream;
					pLines.m_Renderer.Context.MapSubresource(buffer, 0, MapMode.Read, MapFlags.None, out dataStream);
					dataStream.Read(vertexData, 0, byteCount);
					pLines.m_Renderer.Context.UnmapSubresource(buffer, 0);
				}
			}
			lock (m_Renderer.ᐁ())
			{
				if (m_Renderer.Disposed)
				{
					return;
				}
				m_VertexCount = pLines.m_VertexCount;
				// Reusing the source description keeps the new buffer's size, bind flags and usage
				// the same as the original.
				m_VertexBuffer = Buffer.Create(m_Renderer.Device, vertexData, pLines.m_VertexBuffer.Description);
			}
			if (pLines.m_IndexCount > 0)
			{
				// The element width is derived from the stored format, so 50 R16 indices give 100
				// bytes and 50 R32 indices give 200.
				int indexSize = (pLines.m_IndexFormat == Format.R16_UInt) ? 2 : 4;
				int indexByteCount = pLines.m_IndexCount * indexSize;
				byte[] indexData = new byte[indexByteCount];
				lock (pLines.Renderer.ᐁ())
				{
					if (pLines.Renderer.Disposed)
					{
						return;
					}
					using (Buffer buffer = new Buffer(pLines.m_Renderer.Device, indexByteCount, ResourceUsage.Staging, BindFlags.None, CpuAccessFlags.Read, ResourceOptionFlags.None, indexSize))
					{
						pLines.m_Renderer.Context.CopyResource(pLines.m_IndexBuffer, buffer);
						DataStream dataStream;
						pLines.m_Renderer.Context.MapSubresource(buffer, 0, MapMode.Read, MapFlags.None, out dataStream);
						dataStream.Read(indexData, 0, indexByteCount);
						pLines.m_Renderer.Context.UnmapSubresource(buffer, 0);
					}
				}
				lock (m_Renderer.ᐁ())
				{
					if (m_Renderer.Disposed)
					{
						return;
					}
					m_IndexCount = pLines.m_IndexCount;
					m_IndexBuffer = Buffer.Create(m_Renderer.Device, indexData, pLines.m_IndexBuffer.Description);
					m_IndexFormat = (indexSize == 2) ? Format.R16_UInt : Format.R32_UInt;
				}
			}
			else
			{
				m_IndexCount = 0;
			}
		}

		private void CreateVertexBuffer(SharpDXPositionColored[] vertices)
		{
			// The count is set even when Device is null and no buffer gets created.
			m_VertexCount = vertices.Length;
			lock (m_Renderer.ᐁ())
			{
				if (m_Renderer.Device != null)
				{
					m_VertexBuffer = Buffer.Create(m_Renderer.Device, BindFlags.VertexBuffer, vertices);
				}
			}
		}

		private void CreateIndexBuffer(int[] indices)
		{
			m_IndexCount = indices.Length;
			lock (m_Renderer.ᐁ())
			{
				if (m_Renderer.Device == null)
				{
					return;
				}
				// At this feature level the indices are stored as 16-bit values, keeping only the
				// low 16 bits of each one; for example, 70000 becomes 4464.
				if (m_Renderer.Device.FeatureLevel == FeatureLevel.Level_9_1)
				{
					ushort[] shortIndices = new ushort[indices.Length];
					int position = 0;
					int[] source = indices;
					for (int i = 0; i < source.Length; i++)
					{
						uint value = (uint)source[i];
						shortIndices[position++] = (ushort)value;
					}
					m_IndexBuffer = Buffer.Create(m_Renderer.Device, BindFlags.IndexBuffer, shortIndices);
					m_IndexFormat = Format.R16_UInt;
				}
				else
				{
					// Each int is reinterpreted as a uint, so negative values become large
					// unsigned indices.
					m_IndexBuffer = Buffer.Create(m_Renderer.Device, BindFlags.IndexBuffer, Enumerable.ToArray(Enumerable.Select(indices, (int index) => (uint)index)));
					m_IndexFormat = Format.R32_UInt;
				}
			}
		}

		private void CreateIndexBuffer(short[] indices)
		{
			m_IndexCount = indices.Length;
			lock (m_Renderer.ᐁ())
			{
				if (m_Renderer.Device != null)
				{
					m_IndexBuffer = Buffer.Create(m_Renderer.Device, BindFlags.IndexBuffer, Enumerable.ToArray(Enumerable.Select(indices, (short index) => (ushort)index)));
				}
			}
			// The format is set outside the lock, so it is R16_UInt even when no buffer was
			// created.
			m_IndexFormat = Format.R16_UInt;
		}

		/// <summary>
		/// Nulls and zeroes the fields after releasing the buffers, so after this call Draw finds a
		/// zero count.
		/// </summary>
		public override void Dispose()
		{
			if (m_VertexBuffer != null)
			{
				m_VertexBuffer.Dispose();
			}
			m_VertexBuffer = null;
			m_VertexCount = 0;
			if (m_IndexBuffer != null)
			{
				m_IndexBuffer.Dispose();
			}
			m_IndexBuffer = null;
			m_IndexCount = 0;
			m_bDisposed = true;
		}

		public override void Draw(BBMatrix44 pWorldPosition, bool pPointMode = false)
		{
			SharpDX.Matrix wMat = SharpDXRenderer.ConvertToSharpDX(pWorldPosition);
			m_Renderer.ᐂ(wMat);
			m_Renderer.ᐁ(SharpDXShaderBank.ShaderType.Line);
			lock (Renderer.ᐁ())
			{
				if (!m_Renderer.Disposed && m_Renderer.Context != null)
				{
					// Point mode takes precedence over both the strip and list topologies.
					if (pPointMode)
					{
						m_Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;
					}
					else
					{
						m_Renderer.Context.InputAssembler.PrimitiveTopology = (m_IsLineStrip ? PrimitiveTopology.LineStrip : PrimitiveTopology.LineList);
					}
					// The stride of 28 must agree with the per-vertex size used in the copy
					// constructor.
					m_Renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_VertexBuffer, 28, 0));
					if (m_IndexCount == 0)
					{
						m_Renderer.Context.Draw(m_VertexCount, 0);
					}
					else
					{
						m_Renderer.Context.InputAssembler.SetIndexBuffer(m_IndexBuffer, m_IndexFormat, 0);
						m_Renderer.Context.DrawIndexed(m_IndexCount, 0, 0);
					}
				}
			}
		}

		/// <summary>
		/// Returns an independent instance whose buffers belong to the given renderer's device.
		/// </summary>
		internal SharpDXLines CopyTo(SharpDXRenderer renderer)
		{
			return new SharpDXLines(renderer, this);
		}
	}
}
