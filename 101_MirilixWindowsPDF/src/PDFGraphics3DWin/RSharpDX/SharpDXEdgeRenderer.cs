/*
 * Runs a multi-pass full-screen pipeline over the rendered scene, using a screen quad,
 * window-sized textures and shaders that the constructor creates. RenderEdges first saves the
 * bound output targets and wraps a copy of the back buffer in a view. It then draws the scene
 * parts with the edge-width shaders into a solid-edge texture and runs two full-screen passes that
 * each read the previous pass's texture. A last pass writes into the saved targets, combining the
 * final edge texture with the back-buffer copy under the line colour. The feature level picks
 * which texture takes the first pass, and the passes must run in this order because each one reads
 * what the one before it wrote.
 */
using System;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Windows.PDF.Properties;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer = SharpDX.Direct3D11.Buffer;
using Color = SharpDX.Color;
using Device = SharpDX.Direct3D11.Device;
using ShaderResourceView = SharpDX.Direct3D11.ShaderResourceView;

namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// The textures take moRenderer's Width and Height when they are created. DisposeResources is
    /// the only path that rebuilds them at the current size. All device-context work goes through
    /// moRenderer.Context, and most of those calls are made while holding moRenderer.SyncRoot.
    /// </summary>
    public class SharpDXEdgeRenderer
    {
        private ASharpDXRenderer moRenderer;
        /// <summary>
        /// This is true for any feature level above 9_1. When true, the solid-edge pass writes to
        /// its own R32_Float texture; when false, it writes into bgEdgeBuffer, which the
        /// edge-direction pass later overwrites.
        /// </summary>
        private bool mfD3D10Support;

        /// <summary>
        /// OrthoLH with width and height 2 scales x and y by 2/2 = 1, and with near 0 and far 1
        /// scales z by 1. Quad corners at ±1 therefore land exactly on the screen edges.
        /// </summary>
        private Matrix mfOrtho;

        /// <summary>
        /// These hold the single quad that all three full-screen passes draw.
        /// </summary>
        private Buffer mbVertexBuffer;
        private Buffer mbIndexBuffer;

        /// <summary>
        /// This is the per-frame back-buffer texture and its view. InitRender obtains them,
        /// EdgeMixing samples them at slot 1, and CleanupRender disposes them.
        /// </summary>
        private Texture2D rgbaTexture;
        private ShaderResourceView rgbaView;

        /// <summary>
        /// This is the output-merger state captured in InitRender and rebound in EdgeMixing.
        /// GetRenderTargets adds a reference to each view, and CleanupRender releases those
        /// references.
        /// </summary>
        private RenderTargetView[] prevRenderTargets;
        private DepthStencilView prevDepthStencil;

        /// <summary>
        /// The line-distance pass writes this texture and the edge-direction pass reads it.
        /// </summary>
        private Texture2D edgeBuffer;
        private RenderTargetView edgeBufferWriteRT;
        private ShaderResourceView edgeBufferReadSRV;

        /// <summary>
        /// This depth target is bound only during the solid-edge pass. solEdgeBuffer and its views
        /// exist only when mfD3D10Support is true.
        /// </summary>
        private Texture2D solEdgeDepthStencil;
        private DepthStencilView solEdgeDepthStencilDSV;
        private Texture2D solEdgeBuffer;
        private RenderTargetView solEdgeBufferWriteRT;
        private ShaderResourceView solEdgeBufferReadSRV;

        /// <summary>
        /// The edge-direction pass always writes this texture and the mixing pass reads it. Without
        /// D3D10 support it also receives the solid-edge pass first.
        /// </summary>
        private Texture2D bgEdgeBuffer;
        private RenderTargetView bgEdgeBufferWriteRT;
        private ShaderResourceView bgEdgeBufferReadSRV;

        /// <summary>
        /// mPositionLayout feeds scene geometry in the solid-edge pass. mPositionTexLayout feeds
        /// the quad, which is three position floats followed by two texture floats at byte 12.
        /// </summary>
        private InputLayout mPositionLayout;
        private InputLayout mPositionTexLayout;

        private VertexShader mComputeLineDistVertShader;
        private PixelShader mComputeLineDistPixShader;

        private VertexShader mEdgeDirCalcVertShader;
        private PixelShader mEdgeDirCalcPixShader;

        private VertexShader mEdgeWidthCalcVertShader;
        private PixelShader mEdgeWidthCalcPixShader;

        private VertexShader mEdgeMixVertShader;
        private PixelShader mEdgeMixPixShader;

        /// <summary>
        /// The constructor needs a live Device and valid Width and Height, because the
        /// size-dependent textures are created here.
        /// </summary>
        public SharpDXEdgeRenderer(ASharpDXRenderer pRenderer)
        {
            moRenderer = pRenderer;
            mfD3D10Support = moRenderer.Device.FeatureLevel > FeatureLevel.Level_9_1;

            CreateGeometry();
            CreateConstantBuffers();
            CreateShaders();

            mfOrtho = Matrix.OrthoLH(2.0f, 2.0f, 0, 1);
        }

        private void CreateGeometry()
        {
            // Each vertex is five floats (x, y, z, u, v), giving a 20-byte stride. v runs opposite
            // to y, so y = 1 samples texture row v = 0, the top of the image.
            float[] oBoxTexVertices =
            {
                -1, -1, 0, 0, 1,
                1, -1, 0, 1, 1,
                1, 1, 0, 1, 0,
                -1, 1, 0, 0, 0,
            };
            mbVertexBuffer = Buffer.Create(moRenderer.Device, BindFlags.VertexBuffer, oBoxTexVertices);

            // Two triangles, 0-1-2 and 0-2-3, cover the quad. The 16-bit indices match the
            // R16_UInt format used in every draw.
            short[] oBoxTexIndices = { 0, 1, 2, 0, 2, 3 };
            mbIndexBuffer = Buffer.Create(moRenderer.Device, BindFlags.IndexBuffer, oBoxTexIndices,
                oBoxTexIndices.Length * sizeof(short), ResourceUsage.Default, 0, ResourceOptionFlags.None,
                sizeof(short));
        }

        /// <summary>
        /// An input layout is checked against the vertex-shader bytecode it is built from.
        /// mPositionTexLayout is built from EdgeMixVert yet is also used with the line-distance and
        /// edge-direction vertex shaders, so their inputs must match that signature.
        /// </summary>
        private void CreateShaders()
        {
            byte[] oBBPosTex = Resources.EdgeMixVert();

            mEdgeMixVertShader = new VertexShader(moRenderer.Device, oBBPosTex);
            mPositionTexLayout = new InputLayout(moRenderer.Device,
                oBBPosTex, new[]
                {
                    new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0),
                    new InputElement("TEXCOORD", 0, Format.R32G32_Float, 12, 0)
                });

            byte[] oEdgeMixFrag = Resources.EdgeMixFrag();
            mEdgeMixPixShader = new PixelShader(moRenderer.Device, oEdgeMixFrag);

            byte[] oBBEdgeWidthCalc = Resources.EdgeWidthCalcVert();
            mEdgeWidthCalcVertShader = new VertexShader(moRenderer.Device, oBBEdgeWidthCalc);

            mPositionLayout = new InputLayout(moRenderer.Device,
                oBBEdgeWidthCalc, new[]
                {
                    new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0)
                });

            byte[] oBBEdgeWidthCalcFrag = Resources.EdgeWidthCalcFrag();
            mEdgeWidthCalcPixShader = new PixelShader(moRenderer.Device, oBBEdgeWidthCalcFrag);

            byte[] oBBComputeLineDistVert = Resources.ComputeLineDistVert();
            mComputeLineDistVertShader = new VertexShader(moRenderer.Device, oBBComputeLineDistVert);

            byte[] oBBComputeLineDistFrag = Resources.ComputeLineDistFrag();
            mComputeLineDistPixShader = new PixelShader(moRenderer.Device, oBBComputeLineDistFrag);

            byte[] oEdgeDirCalcVert = Resources.EdgeDirCalcVert();
            mEdgeDirCalcVertShader = new VertexShader(moRenderer.Device, oEdgeDirCalcVert);

            byte[] oBBEdgeDirCalc = Resources.EdgeDirCalcFrag();
            mEdgeDirCalcPixShader = new PixelShader(moRenderer.Device, oBBEdgeDirCalc);
        }

        /// <summary>
        /// Releases the layouts, quad buffers, shaders and every size-dependent texture and view,
        /// setting each field to null. The null checks make a repeated call harmless. Only the
        /// constructor creates the shaders and buffers again.
        /// </summary>
        internal void DisposeShaders()
        {
            if (mPositionTexLayout != null)
                mPositionTexLayout.Dispose();

            mPositionTexLayout = null;

            if (mPositionLayout != null)
                mPositionLayout.Dispose();

            mPositionLayout = null;

            if (mbVertexBuffer != null)
                mbVertexBuffer.Dispose();

            mbVertexBuffer = null;

            if (mbIndexBuffer != null)
                mbIndexBuffer.Dispose();

            mbIndexBuffer = null;

            if (mEdgeDirCalcVertShader != null)
                mEdgeDirCalcVertShader.Dispose();

            mEdgeDirCalcVertShader = null;

            if (mEdgeDirCalcPixShader != null)
                mEdgeDirCalcPixShader.Dispose();

            mEdgeDirCalcPixShader = null;

            if (mEdgeWidthCalcVertShader != null)
                mEdgeWidthCalcVertShader.Dispose();

            mEdgeWidthCalcVertShader = null;

            if (mEdgeWidthCalcPixShader != null)
                mEdgeWidthCalcPixShader.Dispose();

            mEdgeWidthCalcPixShader = null;

            if (mComputeLineDistVertShader != null)
                mComputeLineDistVertShader.Dispose();

            mComputeLineDistVertShader = null;

            if (mComputeLineDistPixShader != null)
                mComputeLineDistPixShader.Dispose();

            mComputeLineDistPixShader = null;

            if (mEdgeMixVertShader != null)
                mEdgeMixVertShader.Dispose();

            mEdgeMixVertShader = null;

            if (mEdgeMixPixShader != null)
                mEdgeMixPixShader.Dispose();

            mEdgeMixPixShader = null;

            if (solEdgeDepthStencil != null)
                solEdgeDepthStencil.Dispose();

            solEdgeDepthStencil = null;

            if (solEdgeDepthStencilDSV != null)
                solEdgeDepthStencilDSV.Dispose();

            solEdgeDepthStencilDSV = null;

            if (solEdgeBuffer != null)
                solEdgeBuffer.Dispose();

            solEdgeBuffer = null;

            if (solEdgeBufferWriteRT != null)
                solEdgeBufferWriteRT.Dispose();

            solEdgeBufferWriteRT = null;

            if (solEdgeBufferReadSRV != null)
                solEdgeBufferReadSRV.Dispose();

            solEdgeBufferReadSRV = null;

            if (bgEdgeBuffer != null)
                bgEdgeBuffer.Dispose();

            bgEdgeBuffer = null;

            if (bgEdgeBufferWriteRT != null)
                bgEdgeBufferWriteRT.Dispose();

            bgEdgeBufferWriteRT = null;

            if (bgEdgeBufferReadSRV != null)
                bgEdgeBufferReadSRV.Dispose();

            bgEdgeBufferReadSRV = null;

            if (edgeBuffer != null)
                edgeBuffer.Dispose();

            edgeBuffer = null;

            if (edgeBufferWriteRT != null)
                edgeBufferWriteRT.Dispose();

            edgeBufferWriteRT = null;

            if (edgeBufferReadSRV != null)
                edgeBufferReadSRV.Dispose();

            edgeBufferReadSRV = null;
        }

        /// <summary>
        /// Disposes the size-dependent textures and views, then recreates them at the current Width
        /// and Height. There are no null checks, so the fields must still hold objects, which is
        /// not the case after DisposeShaders. The solid-edge colour texture is touched only under
        /// D3D10 support, because it exists only then.
        /// </summary>
        internal void DisposeResources()
        {
            if (mfD3D10Support)
            {
                solEdgeBufferWriteRT.Dispose();
                solEdgeBufferReadSRV.Dispose();
                solEdgeBuffer.Dispose();
            }

            bgEdgeBuffer.Dispose();
            bgEdgeBufferWriteRT.Dispose();
            bgEdgeBufferReadSRV.Dispose();

            edgeBuffer.Dispose();
            edgeBufferWriteRT.Dispose();
            edgeBufferReadSRV.Dispose();

            solEdgeDepthStencilDSV.Dispose();
            solEdgeDepthStencil.Dispose();

            CreateConstantBuffers();
        }

        /// <summary>
        /// Creates the window-sized textures: single-sample, one mip level, GPU-only. Every colour
        /// texture gets both a render-target view for writing and a shader-resource view for
        /// reading in a later pass.
        /// </summary>
        private void CreateConstantBuffers()
        {
            if (mfD3D10Support)
            {
                solEdgeBuffer = new Texture2D(moRenderer.Device, new Texture2DDescription
                {
                    Format = Format.R32_Float,
                    ArraySize = 1,
                    MipLevels = 1,
                    Width = moRenderer.Width,
                    Height = moRenderer.Height,
                    SampleDescription = new SampleDescription(1, 0),
                    Usage = ResourceUsage.Default,
                    BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                    CpuAccessFlags = CpuAccessFlags.None,
                    OptionFlags = ResourceOptionFlags.None
                });
                solEdgeBufferWriteRT = new RenderTargetView(moRenderer.Device, solEdgeBuffer);
                solEdgeBufferReadSRV = new ShaderResourceView(moRenderer.Device, solEdgeBuffer);
            }

            // The depth-stencil texture is created in every case, but the solid-edge pass clears
            // only its depth part.
            solEdgeDepthStencil = new Texture2D(moRenderer.Device, new Texture2DDescription
            {
                Format = Format.D24_UNorm_S8_UInt,
                ArraySize = 1,
                MipLevels = 1,
                Width = moRenderer.Width,
                Height = moRenderer.Height,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.DepthStencil,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
            solEdgeDepthStencilDSV = new DepthStencilView(moRenderer.Device, solEdgeDepthStencil);

            edgeBuffer = new Texture2D(moRenderer.Device, new Texture2DDescription
            {
                Format = Format.R8G8B8A8_UNorm,
                ArraySize = 1,
                MipLevels = 1,
                Width = moRenderer.Width,
                Height = moRenderer.Height,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
            edgeBufferWriteRT = new RenderTargetView(moRenderer.Device, edgeBuffer);
            edgeBufferReadSRV = new ShaderResourceView(moRenderer.Device, edgeBuffer);

            bgEdgeBuffer = new Texture2D(moRenderer.Device, new Texture2DDescription
            {
                Format = Format.R8G8B8A8_UNorm,
                ArraySize = 1,
                MipLevels = 1,
                Width = moRenderer.Width,
                Height = moRenderer.Height,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
            bgEdgeBufferWriteRT = new RenderTargetView(moRenderer.Device, bgEdgeBuffer);
            bgEdgeBufferReadSRV = new ShaderResourceView(moRenderer.Device, bgEdgeBuffer);
        }

        /// <summary>
        /// The order is fixed because each pass reads the previous pass's output. CleanupRender
        /// must run last to release the per-frame references that InitRender took.
        /// </summary>
        internal void RenderEdges(RenderState3D pState)
        {
            InitRender();
            RenderSolidEdges(pState);
            ComputeLineDistance();
            ComputeEdgeDirection();
            EdgeMixing(pState);
            CleanupRender();
        }

        /// <summary>
        /// Only the first render-target slot and the depth view are saved, so EdgeMixing restores
        /// just those.
        /// </summary>
        private void InitRender()
        {
            rgbaTexture = moRenderer.GetBackBufferGPUTexture();
            rgbaView = new ShaderResourceView(moRenderer.Device, rgbaTexture);
            lock (moRenderer.SyncRoot)
                prevRenderTargets = moRenderer.Context.OutputMerger.GetRenderTargets(1, out prevDepthStencil);
        }

        /// <summary>
        /// The colour target is cleared to white and depth to 1.0, the far plane, so any geometry
        /// drawn passes the depth test. Blending is turned off so shader output replaces the
        /// cleared value. Edge rendering is enabled only around RenderParts.
        /// </summary>
        private void RenderSolidEdges(RenderState3D pState)
        {
            lock (moRenderer.SyncRoot)
            {
                if (mfD3D10Support)
                {
                    moRenderer.Context.OutputMerger.SetRenderTargets(solEdgeDepthStencilDSV, solEdgeBufferWriteRT);
                    moRenderer.Context.ClearRenderTargetView(solEdgeBufferWriteRT, new Color4(1, 1, 1, 1));
                    moRenderer.Context.ClearDepthStencilView(solEdgeDepthStencilDSV, DepthStencilClearFlags.Depth, 1.0f, 0);
                }
                else
                {
                    moRenderer.Context.OutputMerger.SetRenderTargets(solEdgeDepthStencilDSV, bgEdgeBufferWriteRT);
                    moRenderer.Context.ClearRenderTargetView(bgEdgeBufferWriteRT, new Color4(1, 1, 1, 1));
                    moRenderer.Context.ClearDepthStencilView(solEdgeDepthStencilDSV, DepthStencilClearFlags.Depth, 1.0f, 0);
                }
            }
            moRenderer.EnableBlending(false);

            moRenderer.Context.InputAssembler.InputLayout = mPositionLayout;
            moRenderer.Context.VertexShader.Set(mEdgeWidthCalcVertShader);
            moRenderer.Context.PixelShader.Set(mEdgeWidthCalcPixShader);

            moRenderer.EnableEdgeRendering(true);
            moRenderer.Scene.RenderParts(pState);
            moRenderer.EnableEdgeRendering(false);
        }

        /// <summary>
        /// The pixel-size value is the reciprocal of the screen size; for example, 800×600 gives
        /// (0.00125, 0.001667). It is in place only while SetProjectionMatrix runs, and the saved
        /// value is put back before the draw.
        /// </summary>
        private void ComputeLineDistance()
        {
            Vector4 oPrevConst = moRenderer.GetBackBufferPixelSize();
            moRenderer.SetBackBufferPixelSize(new Vector4(1.0f / moRenderer.Width, 1.0f / moRenderer.Height, 0, 0));

            moRenderer.SetProjectionMatrix(mfOrtho);
            moRenderer.SetBackBufferPixelSize(oPrevConst);

            lock (moRenderer.SyncRoot)
            {
                // Binding only a render-target view leaves no depth target, so the quad draw is
                // not depth-tested.
                moRenderer.Context.OutputMerger.SetRenderTargets(edgeBufferWriteRT);
                moRenderer.Context.ClearRenderTargetView(edgeBufferWriteRT, new Color4(1, 1, 1, 1));

                moRenderer.Context.VertexShader.Set(mComputeLineDistVertShader);
                // Reads the solid-edge result from whichever texture the solid-edge pass wrote
                // into.
                if (mfD3D10Support)
                    moRenderer.Context.PixelShader.SetShaderResource(0, solEdgeBufferReadSRV);
                else
                    moRenderer.Context.PixelShader.SetShaderResource(0, bgEdgeBufferReadSRV);
                moRenderer.Context.PixelShader.Set(mComputeLineDistPixShader);

                moRenderer.Context.InputAssembler.InputLayout = mPositionTexLayout;
                moRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                // The stride of 20 is five floats of 4 bytes each. DrawIndexed(6) draws both
                // triangles of the quad.
                moRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(mbVertexBuffer, 20, 0));
                moRenderer.Context.InputAssembler.SetIndexBuffer(mbIndexBuffer, Format.R16_UInt, 0);
                moRenderer.Context.DrawIndexed(6, 0, 0);
            }
        }

        /// <summary>
        /// Reads edgeBuffer and writes bgEdgeBuffer. Without D3D10 support this overwrites the
        /// solid-edge data in bgEdgeBuffer, which ComputeLineDistance has already consumed.
        /// </summary>
        private void ComputeEdgeDirection()
        {
            lock (moRenderer.SyncRoot)
            {
                moRenderer.Context.OutputMerger.SetRenderTargets(bgEdgeBufferWriteRT);
                moRenderer.Context.ClearRenderTargetView(bgEdgeBufferWriteRT, new Color4(1, 1, 1, 1));

                moRenderer.Context.VertexShader.Set(mEdgeDirCalcVertShader);
                moRenderer.Context.PixelShader.SetShaderResource(0, edgeBufferReadSRV);
                moRenderer.Context.PixelShader.Set(mEdgeDirCalcPixShader);

                moRenderer.Context.InputAssembler.InputLayout = mPositionTexLayout;
                moRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                moRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(mbVertexBuffer, 20, 0));
                moRenderer.Context.InputAssembler.SetIndexBuffer(mbIndexBuffer, Format.R16_UInt, 0);
                moRenderer.Context.DrawIndexed(6, 0, 0);
            }
        }

        /// <summary>
        /// Depth writes and depth testing are off so the full-screen quad covers every pixel of the
        /// restored targets. The line colour goes into the material buffer, presumably for the mix
        /// shader to apply. Slot 0 holds the edge-direction result and slot 1 holds the back-buffer
        /// copy.
        /// </summary>
        private void EdgeMixing(RenderState3D pState)
        {
            moRenderer.EnableDepthWrite(false);
            moRenderer.EnableDepthBuffer(false);
            moRenderer.EnableFilledPrimitivesOnly();

            moRenderer.SetMaterialBuffer(pState.LineColor);

            lock (moRenderer.SyncRoot)
            {
                moRenderer.Context.OutputMerger.SetRenderTargets(prevDepthStencil, prevRenderTargets);
                moRenderer.Context.VertexShader.Set(mEdgeMixVertShader);
                moRenderer.Context.PixelShader.SetShaderResource(0, bgEdgeBufferReadSRV);
                moRenderer.Context.PixelShader.SetShaderResource(1, rgbaView);
                moRenderer.Context.PixelShader.Set(mEdgeMixPixShader);

                moRenderer.Context.InputAssembler.InputLayout = mPositionTexLayout;
                moRenderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                moRenderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(mbVertexBuffer, 20, 0));
                moRenderer.Context.InputAssembler.SetIndexBuffer(mbIndexBuffer, Format.R16_UInt, 0);
                moRenderer.Context.DrawIndexed(6, 0, 0);
            }

            // Depth write, depth test and blending end up enabled, whatever their state was before
            // RenderSolidEdges turned blending off.
            moRenderer.EnableDepthWrite(true);
            moRenderer.EnableDepthBuffer(true);
            moRenderer.EnableBlending(true);
        }

        /// <summary>
        /// Releases the per-frame back-buffer texture and view, plus the references taken by
        /// GetRenderTargets. A saved slot can be null when nothing was bound there, hence the
        /// checks. The fields are set to null so the next frame starts clean.
        /// </summary>
        private void CleanupRender()
        {
            rgbaView.Dispose();
            rgbaTexture.Dispose();

            if (prevDepthStencil != null)
                prevDepthStencil.Dispose();
            prevDepthStencil = null;
            if (prevRenderTargets != null)
                foreach (RenderTargetView oView in prevRenderTargets)
                    if (oView != null)
                        oView.Dispose();
            prevRenderTargets = null;
        }
    }
}
