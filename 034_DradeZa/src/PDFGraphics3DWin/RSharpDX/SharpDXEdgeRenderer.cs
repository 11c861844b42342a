/*
 * Draws outlines over a frame that has already been rendered, as a screen-space post process on
 * the Direct3D 11 device and context of an ASharpDXRenderer. RenderEdges runs a fixed chain of
 * passes. It wraps the renderer's back buffer texture in a shader view, renders scene depth into a
 * float texture (or into processing texture A when R32 is not used), and turns that depth into a
 * gradient image in texture B. It then detects edges from B into A and draws a full-screen quad
 * that combines A with the captured back buffer using the line colour. The textures that match the
 * window size are rebuilt through OnResize, which reads the renderer's current Width and Height.
 * Small extension methods convert SharpDX vectors and colours to and from the BB types.
 */
using System;
using SharpDX;
using SharpDX.DXGI;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Scene;
using Device = SharpDX.Direct3D11.Device;
using DeviceContext = SharpDX.Direct3D11.DeviceContext;
using Buffer = SharpDX.Direct3D11.Buffer;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// Conversions between BB math types and SharpDX math types, copied component by component.
    /// </summary>
    public static class SharpDXExtensions
    {
        /// <summary>
        /// Channels are copied as they are, with no range change, so a BB colour in 0..1 stays in
        /// 0..1.
        /// </summary>
        public static Color4 ToSDXColor4(this BBColor4 pColor)
        {
            return new Color4(pColor.Red, pColor.Green, pColor.Blue, pColor.Alpha);
        }

        public static BBVector3 ToBB(this Vector3 vector)
        {
            return new BBVector3(vector.X, vector.Y, vector.Z);
        }

        public static BBVector2 ToBB(this Vector2 vector)
        {
            return new BBVector2(vector.X, vector.Y);
        }
    }

    /// <summary>
    /// Owns every GPU resource of the edge post process; the ASharpDXRenderer it draws through is
    /// shared and is not disposed here.
    /// </summary>
    public class SharpDXEdgeRenderer : IDisposable
    {
        #region Variables
        private ASharpDXRenderer m_oRenderer;
        /// <summary>
        /// True only when the device feature level is above 9_1. It chooses whether depth goes into
        /// the dedicated R32_Float texture or shares processing texture A, and whether the R32
        /// fields exist at all.
        /// </summary>
        private Boolean m_bCanUseR32;
        /// <summary>
        /// Orthographic projection 2 units wide and 2 high with depth 0..1, so the quad's -1..1
        /// corners fill the whole viewport.
        /// </summary>
        private Matrix m_oQuadProj;

        //Mesh buffers, only used for the edge post process
        private Buffer m_oQuadVertexBuffer;
        /// <summary>
        /// Six 16-bit indices forming the two triangles of the full-screen quad.
        /// </summary>
        private Buffer m_oQuadIndexBuffer;

        //Render targets, textures, and resource views
        private Texture2D m_oBackBuffer;
        /// <summary>
        /// Created at the start of every RenderEdges and released in Cleanup at its end; both are
        /// only valid during a pass.
        /// </summary>
        private ShaderResourceView m_oBackBufferShaderResourceView;

        /// <summary>
        /// Single-channel float depth target, created only when m_bCanUseR32 is true; otherwise
        /// these three fields stay null.
        /// </summary>
        private Texture2D m_oDepthMap32Texture;
        private RenderTargetView m_oDepthMap32RenderTargetView;
        private ShaderResourceView m_oDepthMap32ResourceView;

        /// <summary>
        /// Private depth-stencil buffer used only by the depth pass, separate from the renderer's
        /// own depth buffer.
        /// </summary>
        private Texture2D m_oDepthBuffer;
        private DepthStencilView m_oDepthView;

        /// <summary>
        /// Holds depth in the fallback path, then the edge result that the merge pass samples.
        /// </summary>
        private Texture2D m_oProcessingTextureA;
        private RenderTargetView m_oProcessingTextureARenderTarget;
        private ShaderResourceView m_oProcessingTextureAResourceView;

        /// <summary>
        /// Receives the depth gradient, which the edge pass reads.
        /// </summary>
        private Texture2D m_oProcessingTextureB;
        private RenderTargetView m_oProcessingTextureBRenderTarget;
        private ShaderResourceView m_oProcessingTextureBResourceView;

        //Vertex input layouts, only used for the edge post process
        private InputLayout m_oQuadLayout;
        /// <summary>
        /// Position-only layout, used while the scene parts draw into the depth map.
        /// </summary>
        private InputLayout m_oPositionLayout;

        //Shaders for edge post process
        private VertexShader m_oDepthMapVertexShader;
        private PixelShader m_oDepthMapPixelShader;
        private VertexShader m_oDepthGradientVertexShader;
        private PixelShader m_oDepthGradientPixelShader;
        private VertexShader m_oEdgeDetectVertexShader;
        private PixelShader m_oEdgeDetectPixelShader;
        private VertexShader m_oMergeVertexShader;
        private PixelShader m_oMergePixelShader;
        #endregion

        #region Constructor
        /// <summary>
        /// The order is required: m_bCanUseR32 must be set before InitializeTextures, and the
        /// renderer must already have a device and a valid Width and Height.
        /// </summary>
        public SharpDXEdgeRenderer(ASharpDXRenderer pRenderer)
        {
            m_oRenderer = pRenderer;
            m_bCanUseR32 = m_oRenderer.Device.FeatureLevel > FeatureLevel.Level_9_1;

            InitializeQuadMesh();
            InitializeTextures();
            InitializeShaders();

            m_oQuadProj = Matrix.OrthoLH(2, 2, 0, 1);
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Builds the static full-screen quad that the gradient, edge and merge passes share.
        /// </summary>
        private void InitializeQuadMesh()
        {
            // Each vertex is five floats, position xyz then uv, which gives a 20-byte stride
            // (SizeOf<float>() * 5 in the bindings) and a TEXCOORD offset of 12. The v coordinate
            // is flipped, so y = 1 maps to v = 0, the top row of a texture.
            float[] s_rgdQuadVertices =
       {
        -1.0f, -1.0f, 0.0f,          0.0f, 1.0f,
         1.0f, -1.0f, 0.0f,          1.0f, 1.0f,
         1.0f,  1.0f, 0.0f,          1.0f, 0.0f,
        -1.0f,  1.0f, 0.0f,          0.0f, 0.0f,
       };

            m_oQuadVertexBuffer = Buffer.Create(m_oRenderer.Device, BindFlags.VertexBuffer, s_rgdQuadVertices);

            short[] s_rgnQuadIndices =
{
    0, 1, 2,
    0, 2, 3
};

            // The final argument 2 is the element size in bytes, which matches the R16_UInt format
            // used when the buffer is bound.
            m_oQuadIndexBuffer = Buffer.Create(m_oRenderer.Device, BindFlags.IndexBuffer, s_rgnQuadIndices, Utilities.SizeOf(s_rgnQuadIndices), ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 2);
        }

        /// <summary>
        /// Loads the shader bytecode from resources. Each input layout is checked against the
        /// bytecode of the vertex shader it is built from.
        /// </summary>
        private void InitializeShaders()
        {
            byte[] s_rgnBytecode;

            s_rgnBytecode = Resources.MergeVertexShader9;
            m_oMergeVertexShader = new VertexShader(m_oRenderer.Device, s_rgnBytecode);
            // Built against the merge vertex shader, but also bound with the gradient and edge
            // vertex shaders, so all three must accept the same POSITION and TEXCOORD inputs.
            m_oQuadLayout = new InputLayout(m_oRenderer.Device, s_rgnBytecode, new[] { new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0), new InputElement("TEXCOORD", 0, Format.R32G32_Float, 12, 0) });

            s_rgnBytecode = Resources.MergePixelShader9;
            m_oMergePixelShader = new PixelShader(m_oRenderer.Device, s_rgnBytecode);

            s_rgnBytecode = Resources.DepthMapVertexShader9;
            m_oDepthMapVertexShader = new VertexShader(m_oRenderer.Device, s_rgnBytecode);
            m_oPositionLayout = new InputLayout(m_oRenderer.Device, s_rgnBytecode, new[] { new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0), });

            s_rgnBytecode = Resources.DepthMapPixelShader9;
            m_oDepthMapPixelShader = new PixelShader(m_oRenderer.Device, s_rgnBytecode);

            s_rgnBytecode = Resources.DepthGradientVertexShader9;
            m_oDepthGradientVertexShader = new VertexShader(m_oRenderer.Device, s_rgnBytecode);
            s_rgnBytecode = Resources.DepthGradientPixelShader9;
            m_oDepthGradientPixelShader = new PixelShader(m_oRenderer.Device, s_rgnBytecode);

            s_rgnBytecode = Resources.EdgeDetectVertexShader9;
            m_oEdgeDetectVertexShader = new VertexShader(m_oRenderer.Device, s_rgnBytecode);
            s_rgnBytecode = Resources.EdgeDetectPixelShader9;
            m_oEdgeDetectPixelShader = new PixelShader(m_oRenderer.Device, s_rgnBytecode);
        }

        #endregion

        #region Cleanup
        /// <summary>
        /// SharpDX's Utilities.Dispose skips null fields and sets each one to null. This covers the
        /// R32 fields when they were never created. The per-frame back buffer fields are left to
        /// Cleanup.
        /// </summary>
        public void Dispose()
        {
            Utilities.Dispose(ref m_oQuadLayout);
            Utilities.Dispose(ref m_oPositionLayout);
            Utilities.Dispose(ref m_oQuadVertexBuffer);
            Utilities.Dispose(ref m_oQuadIndexBuffer);
            Utilities.Dispose(ref m_oDepthMapVertexShader);
            Utilities.Dispose(ref m_oDepthMapPixelShader);
            Utilities.Dispose(ref m_oDepthGradientVertexShader);
            Utilities.Dispose(ref m_oDepthGradientPixelShader);
            Utilities.Dispose(ref m_oEdgeDetectVertexShader);
            Utilities.Dispose(ref m_oEdgeDetectPixelShader);
            Utilities.Dispose(ref m_oMergeVertexShader);
            Utilities.Dispose(ref m_oMergePixelShader);

            Utilities.Dispose(ref m_oDepthBuffer);
            Utilities.Dispose(ref m_oDepthView);
            Utilities.Dispose(ref m_oDepthMap32Texture);
            Utilities.Dispose(ref m_oDepthMap32RenderTargetView);
            Utilities.Dispose(ref m_oDepthMap32ResourceView);
            Utilities.Dispose(ref m_oProcessingTextureA);
            Utilities.Dispose(ref m_oProcessingTextureARenderTarget);
            Utilities.Dispose(ref m_oProcessingTextureAResourceView);
            Utilities.Dispose(ref m_oProcessingTextureB);
            Utilities.Dispose(ref m_oProcessingTextureBRenderTarget);
            Utilities.Dispose(ref m_oProcessingTextureBResourceView);
        }
        #endregion

        #region Resizing
        /// <summary>
        /// Must run after the renderer's Width and Height change, because InitializeTextures reads
        /// them. It calls Dispose directly, so it needs live fields and cannot follow Dispose,
        /// which nulls them.
        /// </summary>
        internal void OnResize()
        {
            // Dispose all the textures and views so that they can be
            // recreated at the new size
            if (m_bCanUseR32)
            {
                m_oDepthMap32RenderTargetView.Dispose();
                m_oDepthMap32ResourceView.Dispose();
                m_oDepthMap32Texture.Dispose();
            }
            m_oProcessingTextureA.Dispose();
            m_oProcessingTextureARenderTarget.Dispose();
            m_oProcessingTextureAResourceView.Dispose();
            m_oProcessingTextureB.Dispose();
            m_oProcessingTextureBRenderTarget.Dispose();
            m_oProcessingTextureBResourceView.Dispose();
            m_oDepthView.Dispose();
            m_oDepthBuffer.Dispose();

            InitializeTextures();
        }

        /// <summary>
        /// Every texture is Width by Height, single-sampled and without mips, so one texel of each
        /// matches one back buffer pixel.
        /// </summary>
        private void InitializeTextures()
        {
            if (m_bCanUseR32)
            {
                // Bound both as a render target for the depth pass and as a shader resource for
                // the gradient pass.
                m_oDepthMap32Texture = new Texture2D(m_oRenderer.Device, new Texture2DDescription
                {
                    Format = Format.R32_Float,
                    ArraySize = 1,
                    MipLevels = 1,
                    Width = m_oRenderer.Width,
                    Height = m_oRenderer.Height,
                    SampleDescription = new SampleDescription(1, 0),
                    Usage = ResourceUsage.Default,
                    BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                    CpuAccessFlags = CpuAccessFlags.None,
                    OptionFlags = ResourceOptionFlags.None
                });

                m_oDepthMap32RenderTargetView = new RenderTargetView(m_oRenderer.Device, m_oDepthMap32Texture);
                m_oDepthMap32ResourceView = new ShaderResourceView(m_oRenderer.Device, m_oDepthMap32Texture);
            }

            // Depth-stencil format with 24-bit depth; only the depth part is ever cleared.
            m_oDepthBuffer = new Texture2D(m_oRenderer.Device, new Texture2DDescription
            {
                Format = Format.D24_UNorm_S8_UInt,
                ArraySize = 1,
                MipLevels = 1,
                Width = m_oRenderer.Width,
                Height = m_oRenderer.Height,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.DepthStencil,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
            m_oDepthView = new DepthStencilView(m_oRenderer.Device, m_oDepthBuffer);

            // 8-bit RGBA target, used by the fallback depth pass and by the edge pass.
            m_oProcessingTextureA = new Texture2D(m_oRenderer.Device, new Texture2DDescription
            {
                Format = Format.R8G8B8A8_UNorm,
                ArraySize = 1,
                MipLevels = 1,
                Width = m_oRenderer.Width,
                Height = m_oRenderer.Height,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
            m_oProcessingTextureARenderTarget = new RenderTargetView(m_oRenderer.Device, m_oProcessingTextureA);
            m_oProcessingTextureAResourceView = new ShaderResourceView(m_oRenderer.Device, m_oProcessingTextureA);

            m_oProcessingTextureB = new Texture2D(m_oRenderer.Device, new Texture2DDescription
            {
                Format = Format.R8G8B8A8_UNorm,
                ArraySize = 1,
                MipLevels = 1,
                Width = m_oRenderer.Width,
                Height = m_oRenderer.Height,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
            m_oProcessingTextureBRenderTarget = new RenderTargetView(m_oRenderer.Device, m_oProcessingTextureB);
            m_oProcessingTextureBResourceView = new ShaderResourceView(m_oRenderer.Device, m_oProcessingTextureB);
        }
        #endregion

        #region Post Process
        /// <summary>
        /// Each pass reads the output of the one before it, so the order cannot change. The whole
        /// chain must run for Cleanup to release the back buffer view. Depth write, depth test and
        /// blending are all left enabled afterwards, whatever they were before.
        /// </summary>
        internal void RenderEdges(RenderState3D pRenderState)
        {
            CaptureRenderTarget();
            DrawDepthMap(pRenderState);
            ComputeDepthGradient();
            DetectEdges();
            MergeResults(pRenderState);
            Cleanup();
        }

        /// <summary>
        /// The back buffer texture from the renderer is used as the merge input and is disposed in
        /// Cleanup, so this class holds it only for one frame.
        /// </summary>
        private void CaptureRenderTarget()
        {
            m_oBackBuffer = m_oRenderer.GetBackBufferGPUTexture();
            m_oBackBufferShaderResourceView = new ShaderResourceView(m_oRenderer.Device, m_oBackBuffer);
        }

        /// <summary>
        /// Renders the scene's parts again with the depth shaders into the chosen depth target.
        /// Both the colour and the depth are cleared to 1, so pixels with no geometry keep the
        /// value 1.
        /// </summary>
        private void DrawDepthMap(RenderState3D pRenderState)
        {
            // SyncRoot serialises these context calls with other code that locks the same object.
            lock (m_oRenderer.SyncRoot)
            {
                if (m_bCanUseR32)
                {
                    m_oRenderer.Context.OutputMerger.SetRenderTargets(m_oDepthView, m_oDepthMap32RenderTargetView);
                    m_oRenderer.Context.ClearRenderTargetView(m_oDepthMap32RenderTargetView, new Color4(1f, 1f, 1f, 1f));
                    m_oRenderer.Context.ClearDepthStencilView(m_oDepthView, DepthStencilClearFlags.Depth, 1f, 0);
                }
                else
                {
                    // In the fallback path texture A takes the depth map. Its contents are
                    // overwritten later by the edge pass, once the gradient pass has read them.
                    m_oRenderer.Context.OutputMerger.SetRenderTargets(m_oDepthView, m_oProcessingTextureARenderTarget);
                    m_oRenderer.Context.ClearRenderTargetView(m_oProcessingTextureARenderTarget, new Color4(1f, 1f, 1f, 1f));
                    m_oRenderer.Context.ClearDepthStencilView(m_oDepthView, DepthStencilClearFlags.Depth, 1f, 0);
                }
            }

            // Blending is turned off so the depth values are written as they are rather than mixed
            // with the cleared colour.
            m_oRenderer.EnableBlending(false);

            // Prepare All the stages
            m_oRenderer.Context.InputAssembler.InputLayout = m_oPositionLayout;
            m_oRenderer.Context.VertexShader.Set(m_oDepthMapVertexShader);
            m_oRenderer.Context.PixelShader.Set(m_oDepthMapPixelShader);

            // The LockShaders(true) and LockShaders(false) calls stay balanced around RenderParts.
            m_oRenderer.LockShaders(true);
            m_oRenderer.Scene.RenderParts(pRenderState);
            m_oRenderer.LockShaders(false);
        }

        /// <summary>
        /// Draws the quad that samples the depth map into texture B.
        /// </summary>
        private void ComputeDepthGradient()
        {
            Vector4 savedCamPos = m_oRenderer.CamPos;
            // CamPos briefly carries the texel size to SetWorldViewProjection, for example 1/800 =
            // 0.00125 for an 800-pixel width. It is restored right after, so later scene passes
            // see the real camera position.
            m_oRenderer.CamPos = new Vector4(1.0f / m_oRenderer.Width, 1.0f / m_oRenderer.Height, 0f, 0f);
            m_oRenderer.SetWorldViewProjection(m_oQuadProj);
            m_oRenderer.CamPos = savedCamPos;

            lock (m_oRenderer.SyncRoot)
            {
                m_oRenderer.Context.OutputMerger.SetRenderTargets(m_oProcessingTextureBRenderTarget);
                m_oRenderer.Context.ClearRenderTargetView(m_oProcessingTextureBRenderTarget, new Color4(1f, 1f, 1f, 1f));

                m_oRenderer.Context.VertexShader.Set(m_oDepthGradientVertexShader);
                // Reads depth from whichever target DrawDepthMap wrote.
                m_oRenderer.Context.PixelShader.SetShaderResource(0, m_bCanUseR32 ? m_oDepthMap32ResourceView : m_oProcessingTextureAResourceView);
                m_oRenderer.Context.PixelShader.Set(m_oDepthGradientPixelShader);

                // Prepare All the stages
                m_oRenderer.Context.InputAssembler.InputLayout = m_oQuadLayout;
                m_oRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                m_oRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_oQuadVertexBuffer, Utilities.SizeOf<float>() * 5, 0));
                m_oRenderer.Context.InputAssembler.SetIndexBuffer(m_oQuadIndexBuffer, Format.R16_UInt, 0);

                // Six indices starting at zero draw both triangles of the quad.
                m_oRenderer.Context.DrawIndexed(6, 0, 0);
            }
        }

        /// <summary>
        /// Reads the gradient from B and writes edges into A, replacing A's fallback depth
        /// contents.
        /// </summary>
        private void DetectEdges()
        {
            lock (m_oRenderer.SyncRoot)
            {
                m_oRenderer.Context.OutputMerger.SetRenderTargets(m_oProcessingTextureARenderTarget);
                m_oRenderer.Context.ClearRenderTargetView(m_oProcessingTextureARenderTarget, new Color4(1f, 1f, 1f, 1f));

                m_oRenderer.Context.VertexShader.Set(m_oEdgeDetectVertexShader);
                m_oRenderer.Context.PixelShader.SetShaderResource(0, m_oProcessingTextureBResourceView);
                m_oRenderer.Context.PixelShader.Set(m_oEdgeDetectPixelShader);

                // Prepare All the stages
                m_oRenderer.Context.InputAssembler.InputLayout = m_oQuadLayout;
                m_oRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                m_oRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_oQuadVertexBuffer, Utilities.SizeOf<float>() * 5, 0));
                m_oRenderer.Context.InputAssembler.SetIndexBuffer(m_oQuadIndexBuffer, Format.R16_UInt, 0);

                m_oRenderer.Context.DrawIndexed(6, 0, 0);
            }
        }

        /// <summary>
        /// Depth test and depth write are turned off so the quad covers every pixel. Output returns
        /// to the renderer's target through ResetRenderTarget. The line colour is placed in the
        /// material buffer for the merge shader.
        /// </summary>
        private void MergeResults(RenderState3D pRenderState)
        {
            m_oRenderer.EnableDepthWrite(false);
            m_oRenderer.EnableDepthBuffer(false);
            m_oRenderer.ResetRenderTarget();

            m_oRenderer.SetMaterialBuffer(pRenderState.LineColor);

            lock (m_oRenderer.SyncRoot)
            {
                m_oRenderer.Context.VertexShader.Set(m_oMergeVertexShader);
                // Slot 0 holds the edge image and slot 1 the frame captured at the start of
                // RenderEdges.
                m_oRenderer.Context.PixelShader.SetShaderResource(0, m_oProcessingTextureAResourceView);
                m_oRenderer.Context.PixelShader.SetShaderResource(1, m_oBackBufferShaderResourceView);
                m_oRenderer.Context.PixelShader.Set(m_oMergePixelShader);

                // Prepare All the stages
                m_oRenderer.Context.InputAssembler.InputLayout = m_oQuadLayout;
                m_oRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                m_oRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(m_oQuadVertexBuffer, Utilities.SizeOf<float>() * 5, 0));
                m_oRenderer.Context.InputAssembler.SetIndexBuffer(m_oQuadIndexBuffer, Format.R16_UInt, 0);

                m_oRenderer.Context.DrawIndexed(6, 0, 0);
            }

            // All three states are re-enabled unconditionally, including the blending that
            // DrawDepthMap turned off.
            m_oRenderer.EnableDepthWrite(true);
            m_oRenderer.EnableDepthBuffer(true);
            m_oRenderer.EnableBlending(true);
        }

        /// <summary>
        /// Releases the per-frame back buffer view and texture. The fields are not nulled, so they
        /// stay unusable until the next CaptureRenderTarget replaces them.
        /// </summary>
        private void Cleanup()
        {
            m_oBackBufferShaderResourceView.Dispose();
            m_oBackBuffer.Dispose();
        }
        #endregion
    }
}
