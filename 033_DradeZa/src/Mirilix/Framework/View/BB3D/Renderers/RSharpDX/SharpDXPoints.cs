using Mirilix.NORTEVEX;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;

namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
	public class SharpDXPoints : A3DPoints
	{
		private SharpDXRenderer m_renderer;

		private int m_vertexCount;

		private SharpDX.Direct3D11.Buffer m_vertexBuffer;

		private SharpDXPositionColored[] m_vertices;

		public override A3DRenderer Renderer
		{
			get
			{
				return this.m_renderer;
			}
		}

		public SharpDXPoints(SharpDXRenderer pRenderer, SharpDXPositionColored[] pVertices)
		{
			this.m_renderer = pRenderer;
			this.CreateVertexBuffer(pVertices);
		}

		private void CreateVertexBuffer(SharpDXPositionColored[] vertices)
		{
			// The count and vertices are kept even when no buffer is made, so Draw can create it later.
			this.m_vertexCount = vertices.Length;
			this.m_vertices = vertices;
			// The renderer's sync root guards the device, so the buffer is not created while the
			// device is being replaced; with no device the buffer stays null until Draw retries.
			lock (this.m_renderer.GetSyncRoot())
			{
				if (this.m_renderer.Device != null)
				{
					this.m_vertexBuffer = SharpDX.Direct3D11.Buffer.Create<SharpDXPositionColored>(this.m_renderer.Device, BindFlags.VertexBuffer, vertices, 0, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
					this.m_vertices = null;
				}
			}
		}

		public override void Dispose()
		{
			if (this.m_vertexBuffer != null)
			{
				this.m_vertexBuffer.Dispose();
			}
			// Calling Dispose twice leaves the buffer null.
			this.m_vertexBuffer = null;
			this.m_bDisposed = true;
		}

		public override void Draw(BBMatrix44 pWorldPosition)
		{
			Matrix matrix = SharpDXRenderer.ConvertToSharpDX(pWorldPosition);
			this.m_renderer.SetWorldMatrix(matrix);
			this.m_renderer.SetShader(SharpDXShaderBank.ShaderType.Line);
			lock (this.m_renderer.GetSyncRoot())
			{
				if (this.m_vertexBuffer == null && !this.m_bDisposed && this.m_vertices != null)
				{
					this.CreateVertexBuffer(this.m_vertices);
				}
				if (this.m_renderer.Context != null && this.m_vertexBuffer != null)
				{
					this.m_renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;
					// The stride of 28 bytes must equal the size of one SharpDXPositionColored
					// vertex, or the points are read at the wrong offsets.
					this.m_renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(this.m_vertexBuffer, 28, 0));
					this.m_renderer.Context.Draw(this.m_vertexCount, 0);
				}
			}
		}
	}
}
