/*
 * Draws outlines over an already rendered scene by redrawing the scene's parts into a private
 * depth target and running full-screen passes over the result. DrawEdges runs the steps in a fixed
 * order. It borrows a texture from the renderer and renders depth. A gradient pass and an edge
 * pass then alternate between the depthGradient and edges textures. Finally it merges the result
 * into the render targets that were bound at the start and releases the borrowed views. All passes
 * share one quad and the shaders made once in the constructor, and each target switch and quad
 * draw holds the renderer's SyncRoot lock.
 */
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System;

namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
  /// <summary>
  /// Performs edge detection on the current scene, to allow
  /// for the rendering of lines to that scene.
  /// </summary>
  public class SharpDXEdgeRenderer
  {
    /// <summary>
    /// The owning renderer, which supplies the device, context, lock, screen size and scene state
    /// used by every pass.
    /// </summary>
    private SharpDXRenderer renderer;

    /// <summary>
    /// True when the device feature level is above 9_1. Only then is the separate R32_Float
    /// depthMap created and used; otherwise the depth pass writes straight into depthGradient.
    /// </summary>
    private bool highProfileGraphics;

    // post processing techniques
    private Matrix postProjection;
    /// <summary>
    /// Holds four vertices of five floats each (a 20-byte stride), drawn as two triangles by every
    /// full-screen pass.
    /// </summary>
    private SharpDX.Direct3D11.Buffer quadVertices9;
    private SharpDX.Direct3D11.Buffer quadIndices9;
    /// <summary>
    /// Handed out by the renderer at the start of each DrawEdges call and disposed at its end
    /// together with cyclesSRV; the merge pass reads it through slot 1.
    /// </summary>
    private Texture2D cyclesRT;
    private ShaderResourceView cyclesSRV;
    /// <summary>
    /// Allocated only when highProfileGraphics is true; on lower feature levels this field and its
    /// two views stay null.
    /// </summary>
    private Texture2D depthMap;
    private RenderTargetView depthMapRTV;
    private ShaderResourceView depthMapSRV;
    /// <summary>
    /// Depth-stencil texture bound only during the depth pass; the quad passes bind no depth view.
    /// </summary>
    private Texture2D depthStencilT;
    private DepthStencilView depthMapDSV;
    /// <summary>
    /// After PerformEdgePass this texture holds the edge pass output that the merge pass reads. On
    /// low feature levels it first also receives the depth pass output.
    /// </summary>
    private Texture2D depthGradient;
    private RenderTargetView depthGradientRTV;
    private ShaderResourceView depthGradientSRV;
    /// <summary>
    /// Written by the gradient pass and read by the edge pass.
    /// </summary>
    private Texture2D edges;
    private RenderTargetView edgesRTV;
    private ShaderResourceView edgesSRV;
    /// <summary>
    /// The targets bound when the depth pass begins, kept so the merge pass can draw back into
    /// them; FinalizeTargetAndResources disposes and clears them.
    /// </summary>
    private RenderTargetView[] sceneRTVs;
    private DepthStencilView sceneDSV;

    /// <summary>
    /// Layout for the quad passes: POSITION at byte 0 and TEXCOORD at byte 12, matching the 20-byte
    /// quad stride.
    /// </summary>
    private SharpDX.Direct3D11.InputLayout inputLayout9;
    /// <summary>
    /// POSITION-only layout, used while the scene parts are drawn in the depth pass.
    /// </summary>
    private SharpDX.Direct3D11.InputLayout inputLayoutDepth9;
    private SharpDX.Direct3D11.VertexShader passThroughVertexShader9;
    private SharpDX.Direct3D11.PixelShader passThroughPixelShader9;
    private SharpDX.Direct3D11.VertexShader depthDetectVertexShader9;
    private SharpDX.Direct3D11.PixelShader depthDetectPixelShader9;
    private SharpDX.Direct3D11.VertexShader depthGradientVertexShader9;
    private SharpDX.Direct3D11.PixelShader depthGradientPixelShader9;
    private SharpDX.Direct3D11.VertexShader mergeToOutputVertexShader9;
    private SharpDX.Direct3D11.PixelShader mergeToOutputPixelShader9;

    /// <summary>
    /// Initializes a new instance of the <see cref="SharpDXEdgeRenderer"/> class
    /// </summary>
    /// <param name="pRenderer">The renderer that will be used by this line renderer</param>
    public SharpDXEdgeRenderer(SharpDXRenderer pRenderer)
    {
      this.renderer = pRenderer;

      // An enum comparison, so any level above 9_1 counts as high profile. It must be set before
      // InitializeDXObjects and Resize, which branch on it.
      this.highProfileGraphics = (this.renderer.Device.FeatureLevel > SharpDX.Direct3D.FeatureLevel.Level_9_1);

      // InitializeDXObjects reads the renderer's current Width and Height for every texture it
      // creates.
      CreateQuad9();
      InitializeDXObjects();
      InitializeShaders();
      // Maps x and y in -1..1 onto the viewport and depth 0..1; PerformDepthGradientPass installs
      // it as the projection before its quad draw.
      this.postProjection = Matrix.OrthoLH(2, 2, 0.0f, 1.0f);
    }

    /// <summary>
    /// Creates the full screen quad used by the post processing passes.
    /// </summary>
    private void CreateQuad9()
    {
      #region vertices
      // Twenty floats read as four vertices of five floats: three for POSITION and two for
      // TEXCOORD, as inputLayout9 declares.
      float[] vertexData = new float[]{
                 -1.0f, -1.0f, 0.0f, 0.0f,
                  1.0f,  1.0f, -1.0f, 0.0f,
                  1.0f,  1.0f, 1.0f, 1.0f,
                  0.0f,  1.0f, 0.0f, -1.0f,
                  1.0f, 0.0f,  0.0f, 0.0f};
      #endregion

      this.quadVertices9 = SharpDX.Direct3D11.Buffer.Create(this.renderer.Device, BindFlags.VertexBuffer, vertexData);

      // Two triangles, 0-1-2 and 0-2-3, sharing the edge from vertex 0 to vertex 2.
      short[] indexData = new short[] { 0, 1, 2, 0, 2, 3 };

      // Six 16-bit indices give a 12-byte buffer with a structure stride of 2, matching the
      // R16_UInt format used when it is bound.
      this.quadIndices9 = SharpDX.Direct3D11.Buffer.Create(this.renderer.Device, BindFlags.IndexBuffer, indexData, indexData.Length * 2, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 2);
    }

    /// <summary>
    /// Initialize Direct3D objects required by this post processing technique.
    /// </summary>
    private void InitializeShaders()
    {
      // Each input layout is built from the bytecode of the vertex shader it feeds, so the layout
      // is created before data is reassigned to the next resource.
      byte[] data = Mirilix.Properties.Resources.MergeVertexShader9;
      mergeToOutputVertexShader9 = new VertexShader(renderer.Device, data);

      inputLayout9 = new InputLayout(renderer.Device, data, new[]
            { 
                new InputElement("POSITION",  0, Format.R32G32B32_Float,    0, 0),
                new InputElement("TEXCOORD",  0, Format.R32G32_Float,       12, 0),
            });

      data = Mirilix.Properties.Resources.MergePixelShader9;
      mergeToOutputPixelShader9 = new PixelShader(renderer.Device, data);

      ////
      /// depth map pass       
      data = Mirilix.Properties.Resources.DepthMapVertexShader9;
      depthDetectVertexShader9 = new VertexShader(renderer.Device, data);

      // Scene geometry supplies only a position at byte 0 to the depth vertex shader.
      inputLayoutDepth9 = new InputLayout(renderer.Device, data, new[]
            { 
                new InputElement("POSITION",  0, Format.R32G32B32_Float,    0, 0)
            });

      data = Mirilix.Properties.Resources.DepthMapPixelShader9;
      depthDetectPixelShader9 = new PixelShader(renderer.Device, data);

      ////
      /// depth gradient pass
      data = Mirilix.Properties.Resources.DepthGradientVertexShader9;
      depthGradientVertexShader9 = new VertexShader(renderer.Device, data);

      data = Mirilix.Properties.Resources.DepthGradientPixelShader9;
      depthGradientPixelShader9 = new PixelShader(renderer.Device, data);

      ////
      /// edge detection pass
      data = Mirilix.Properties.Resources.EdgeDetectVertexShader9;
      // The edge-detect shaders are stored in the passThrough fields and used by PerformEdgePass.
      passThroughVertexShader9 = new VertexShader(renderer.Device, data);

      data = Mirilix.Properties.Resources.EdgeDetectPixelShader9;
      passThroughPixelShader9 = new PixelShader(renderer.Device, data);
    }

    /// <summary>
    /// Frees the buffers and other resources held by this object.
    /// Also frees unmanaged resources.
    /// </summary>
    internal void ResetDXObjects()
    {
      // Every field is null-checked and then nulled, so repeated calls are harmless. Unlike
      // Resize, this also frees the shaders, layouts and quad.
      if (this.inputLayout9 != null)
        this.inputLayout9.Dispose();
      this.inputLayout9 = null;
      if (this.inputLayoutDepth9 != null)
        this.inputLayoutDepth9.Dispose();
      this.inputLayoutDepth9 = null;

      if (this.quadVertices9 != null)
        this.quadVertices9.Dispose();
      this.quadVertices9 = null;

      if (this.quadIndices9 != null)
        this.quadIndices9.Dispose();
      this.quadIndices9 = null;

      if (this.depthDetectVertexShader9 != null)
        this.depthDetectVertexShader9.Dispose();
      this.depthDetectVertexShader9 = null;

      if (this.depthDetectPixelShader9 != null)
        this.depthDetectPixelShader9.Dispose();
      this.depthDetectPixelShader9 = null;

      if (this.depthGradientVertexShader9 != null)
        this.depthGradientVertexShader9.Dispose();
      this.depthGradientVertexShader9 = null;

      if (this.depthGradientPixelShader9 != null)
        this.depthGradientPixelShader9.Dispose();
      this.depthGradientPixelShader9 = null;

      if (this.passThroughVertexShader9 != null)
        this.passThroughVertexShader9.Dispose();
      this.passThroughVertexShader9 = null;

      if (this.passThroughPixelShader9 != null)
        this.passThroughPixelShader9.Dispose();
      this.passThroughPixelShader9 = null;

      if (this.mergeToOutputVertexShader9 != null)
        this.mergeToOutputVertexShader9.Dispose();
      this.mergeToOutputVertexShader9 = null;

      if (this.mergeToOutputPixelShader9 != null)
        this.mergeToOutputPixelShader9.Dispose();
      this.mergeToOutputPixelShader9 = null;

      if (this.depthStencilT != null)
        this.depthStencilT.Dispose();
      this.depthStencilT = null;

      if (this.depthMapDSV != null)
        this.depthMapDSV.Dispose();
      this.depthMapDSV = null;

      if (this.depthMap != null)
        this.depthMap.Dispose();
      this.depthMap = null;

      if (this.depthMapRTV != null)
        this.depthMapRTV.Dispose();
      this.depthMapRTV = null;

      if (this.depthMapSRV != null)
        this.depthMapSRV.Dispose();
      this.depthMapSRV = null;

      if (this.depthGradient != null)
        this.depthGradient.Dispose();
      this.depthGradient = null;

      if (this.depthGradientRTV != null)
        this.depthGradientRTV.Dispose();
      this.depthGradientRTV = null;

      if (this.depthGradientSRV != null)
        this.depthGradientSRV.Dispose();
      this.depthGradientSRV = null;

      if (this.edges != null)
        this.edges.Dispose();
      this.edges = null;

      if (this.edgesRTV != null)
        this.edgesRTV.Dispose();
      this.edgesRTV = null;

      if (this.edgesSRV != null)
        this.edgesSRV.Dispose();
      this.edgesSRV = null;
    }

    /// <summary>
    /// Resizes the buffers.
    /// </summary>
    internal void Resize()
    {
      // Disposes without null checks, so the textures from InitializeDXObjects must exist.
      // depthMap and its views are disposed only on high feature levels, because only then were
      // they created.
      if (highProfileGraphics)
      {
        this.depthMapRTV.Dispose();
        this.depthMapSRV.Dispose();
        this.depthMap.Dispose();
      }
      this.depthGradient.Dispose();
      this.depthGradientRTV.Dispose();
      this.depthGradientSRV.Dispose();
      this.edges.Dispose();
      this.edgesRTV.Dispose();
      this.edgesSRV.Dispose();
      this.depthMapDSV.Dispose();
      this.depthStencilT.Dispose();

      // Recreates every size-dependent texture at the renderer's current Width and Height; the
      // shaders, layouts and quad are reused.
      InitializeDXObjects();
    }

    /// <summary>
    /// Initializes the d x object.
    /// </summary>
    private void InitializeDXObjects()
    {
      // The R32_Float depth target is made only on feature levels above 9_1.
      if (highProfileGraphics)
      {
        var depthMapTD = new Texture2DDescription()
        {
          Format = Format.R32_Float,
          ArraySize = 1,
          MipLevels = 1,
          Width = this.renderer.Width,
          Height = this.renderer.Height,
          SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
          Usage = ResourceUsage.Default,
          BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
          CpuAccessFlags = CpuAccessFlags.None,
          OptionFlags = ResourceOptionFlags.None,
        };

        this.depthMap = new Texture2D(this.renderer.Device, depthMapTD);
        this.depthMapRTV = new RenderTargetView(this.renderer.Device, this.depthMap);
        this.depthMapSRV = new ShaderResourceView(this.renderer.Device, this.depthMap);
      }

      // A screen-sized D24_UNorm_S8_UInt buffer, so the parts drawn in the depth pass are depth
      // tested against each other.
      var depthStencilTD = new Texture2DDescription()
      {
        Format = Format.D24_UNorm_S8_UInt,
        ArraySize = 1,
        MipLevels = 1,
        Width = this.renderer.Width,
        Height = this.renderer.Height,
        SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
        Usage = ResourceUsage.Default,
        BindFlags = BindFlags.DepthStencil,
        CpuAccessFlags = CpuAccessFlags.None,
        OptionFlags = ResourceOptionFlags.None,
      };

      this.depthStencilT = new Texture2D(this.renderer.Device, depthStencilTD);
      this.depthMapDSV = new DepthStencilView(this.renderer.Device, this.depthStencilT);
      // Both post-process targets are 8-bit RGBA and bind as render target and shader resource, so
      // each pass writes one and reads the other.
      var depthGradientTD = new Texture2DDescription()
      {
        Format = Format.R8G8B8A8_UNorm,
        ArraySize = 1,
        MipLevels = 1,
        Width = this.renderer.Width,
        Height = this.renderer.Height,
        SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
        Usage = ResourceUsage.Default,
        BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
        CpuAccessFlags = CpuAccessFlags.None,
        OptionFlags = ResourceOptionFlags.None,
      };
      depthGradient = new Texture2D(this.renderer.Device, depthGradientTD);
      this.depthGradientRTV = new RenderTargetView(this.renderer.Device, depthGradient);
      this.depthGradientSRV = new ShaderResourceView(this.renderer.Device, depthGradient);

      var edgesTD = new Texture2DDescription()
      {
        Format = Format.R8G8B8A8_UNorm,
        ArraySize = 1,
        MipLevels = 1,
        Width = this.renderer.Width,
        Height = this.renderer.Height,
        SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
        Usage = ResourceUsage.Default,
        BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
        CpuAccessFlags = CpuAccessFlags.None,
        OptionFlags = ResourceOptionFlags.None,
      };
      edges = new Texture2D(this.renderer.Device, edgesTD);
      this.edgesRTV = new RenderTargetView(this.renderer.Device, edges);
      this.edgesSRV = new ShaderResourceView(this.renderer.Device, edges);
    }

    /// <summary>
    /// Renders edges to the input render target.
    /// This should be executed after all opaque geometry 
    /// is rendered to the target.
    /// </summary>
    internal void DrawEdges(RenderState3D renderState)
    {
      // The order is required. The depth pass stores the targets the merge pass restores, and each
      // quad pass reads what the previous one wrote. Finalize must run last to release the
      // per-call texture and the stored views.
      PrepareRenderTarget();
      PerformDepthPass(renderState);
      PerformDepthGradientPass();
      PerformEdgePass();
      PerformMergePass(renderState);
      FinalizeTargetAndResources();
    }

    private void PrepareRenderTarget()
    {
      // A texture is requested and wrapped in a new view on every call. Both are disposed in
      // FinalizeTargetAndResources, so calls must stay paired.
      this.cyclesRT = this.renderer.RequestAvailableDepthBuffer(this.renderer.Width, this.renderer.Height);

      this.cyclesSRV = new ShaderResourceView(this.renderer.Device, this.cyclesRT);
    }

    private void PerformDepthPass(RenderState3D renderState)
    {
      bool lockWasTaken = false;
      var syncRoot = renderer.SyncRoot;
      try
      {
        // Monitor.Enter with a ref flag lets the finally block release the lock only if it was
        // actually acquired.
        System.Threading.Monitor.Enter(syncRoot, ref lockWasTaken);
        // Remember the scene target so the merge pass can draw back into it.
        this.sceneRTVs = this.renderer.Context.OutputMerger.GetRenderTargets(1, out this.sceneDSV);
        // On high levels depth goes to the R32_Float depthMap; otherwise it goes into
        // depthGradient, which the gradient pass then reads instead.
        if (highProfileGraphics)
        {
          this.renderer.Context.OutputMerger.SetRenderTargets(this.depthMapDSV, this.depthMapRTV);
          // Color is cleared to white and depth to 1.0, so pixels no part covers keep those
          // values.
          this.renderer.Context.ClearRenderTargetView(this.depthMapRTV, new SharpDX.Color4(1.0f, 1.0f, 1.0f, 1.0f));
          this.renderer.Context.ClearDepthStencilView(this.depthMapDSV, DepthStencilClearFlags.Depth, 1.0f, 0x0);
        }
        else
        {
          this.renderer.Context.OutputMerger.SetRenderTargets(this.depthMapDSV, this.depthGradientRTV);
          this.renderer.Context.ClearRenderTargetView(this.depthGradientRTV, new SharpDX.Color4(1.0f, 1.0f, 1.0f, 1.0f));
          this.renderer.Context.ClearDepthStencilView(this.depthMapDSV, DepthStencilClearFlags.Depth, 1.0f, 0x0);
        }
      }
      finally
      {
        if (lockWasTaken)
          System.Threading.Monitor.Exit(syncRoot);
      }

      // Blending stays off through the gradient and edge passes and is turned back on only at the
      // end of PerformMergePass.
      this.renderer.EnableBlending(false);

      this.renderer.Context.InputAssembler.InputLayout = inputLayoutDepth9;

      this.renderer.Context.VertexShader.Set(this.depthDetectVertexShader9);
      this.renderer.Context.PixelShader.Set(this.depthDetectPixelShader9);

      // Line parameters are bound only while the parts are drawn with the depth shaders, then
      // unbound right after.
      this.renderer.BindLineParameters(true);
      // Redraws the scene's parts with the depth shaders into whichever target was bound above.
      this.renderer.CommandCenter3D.RenderParts(renderState);

      this.renderer.BindLineParameters(false);
    }

    private void PerformMergePass(RenderState3D renderState)
    {
      // Depth testing and writing are off so the scene depth buffer cannot reject the full-screen
      // quad; both are re-enabled after the draw.
      renderer.EnableDepthWrite(false);
      this.renderer.EnableDepthBuffer(false);

      this.renderer.ResetMatrixStates();

      // The merge shader receives the line color through the material buffer.
      this.renderer.SetMaterialBuffer(renderState.LineColor);

      bool lockWasTaken = false;
      var syncRoot = renderer.SyncRoot;
      try
      {
        System.Threading.Monitor.Enter(syncRoot, ref lockWasTaken);
        // Rebinds the targets captured in PerformDepthPass, so the edges land on the scene image.
        this.renderer.Context.OutputMerger.SetRenderTargets(this.sceneDSV, this.sceneRTVs);
        this.renderer.Context.VertexShader.Set(this.mergeToOutputVertexShader9);

        // Slot 0 holds the edge pass result and slot 1 the texture borrowed in
        // PrepareRenderTarget.
        this.renderer.Context.PixelShader.SetShaderResource(0, this.depthGradientSRV);
        this.renderer.Context.PixelShader.SetShaderResource(1, this.cyclesSRV);

        this.renderer.Context.PixelShader.Set(this.mergeToOutputPixelShader9);

        this.renderer.Context.InputAssembler.InputLayout = inputLayout9;
        this.renderer.Context.InputAssembler.PrimitiveTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
        // Stride 20 is five 4-byte floats per vertex, starting at offset 0.
        this.renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(this.quadVertices9, 20, 0));
        this.renderer.Context.InputAssembler.SetIndexBuffer(this.quadIndices9, Format.R16_UInt, 0);

        // Six indices from the quad index buffer, which draws both triangles.
        this.renderer.Context.DrawIndexed(6, 0, 0);
      }
      finally
      {
        if (lockWasTaken)
          System.Threading.Monitor.Exit(syncRoot);
      }

      this.renderer.EnableDepthWrite(true);
      this.renderer.EnableDepthBuffer(true);

      this.renderer.EnableBlending(true);
    }

    private void PerformDepthGradientPass()
    {
      // The old inverse projection is saved, replaced by the texel size while SetProjection
      // installs postProjection, and then restored. For an 800 by 600 target the temporary vector
      // is (0.00125, 0.001667, 0, 0).
      var převTransformace = this.renderer.InverseProjection;
      this.renderer.SetInverseProjection(new Vector4(1.0f / this.renderer.Width, 1.0f / this.renderer.Height, 0, 0));
      this.renderer.SetProjection(this.postProjection);
      this.renderer.SetInverseProjection(převTransformace);

      bool lockWasTaken = false;
      var syncRoot = renderer.SyncRoot;
      try
      {
        System.Threading.Monitor.Enter(syncRoot, ref lockWasTaken);
        // Only a render target is bound, with no depth view, so the quad covers every pixel of
        // edges.
        this.renderer.Context.OutputMerger.SetRenderTargets(this.edgesRTV);
        this.renderer.Context.ClearRenderTargetView(this.edgesRTV, new SharpDX.Color4(1.0f, 1.0f, 1.0f, 1.0f));

        this.renderer.Context.VertexShader.Set(this.depthGradientVertexShader9);
        // Reads whichever texture the depth pass wrote: depthMap on high feature levels,
        // depthGradient otherwise.
        this.renderer.Context.PixelShader.SetShaderResource(0, highProfileGraphics ? this.depthMapSRV : this.depthGradientSRV);
        this.renderer.Context.PixelShader.Set(this.depthGradientPixelShader9);

        this.renderer.Context.InputAssembler.InputLayout = inputLayout9;
        this.renderer.Context.InputAssembler.PrimitiveTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
        this.renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(this.quadVertices9, 20, 0));
        this.renderer.Context.InputAssembler.SetIndexBuffer(this.quadIndices9, Format.R16_UInt, 0);

        this.renderer.Context.DrawIndexed(6, 0, 0);
      }
      finally
      {
        if (lockWasTaken)
          System.Threading.Monitor.Exit(syncRoot);
      }
    }

    private void PerformEdgePass()
    {
      bool lockWasTaken = false;
      var syncRoot = renderer.SyncRoot;
      try
      {
        System.Threading.Monitor.Enter(syncRoot, ref lockWasTaken);
        // Writes into depthGradient, overwriting the low-level depth output, which the gradient
        // pass has already consumed.
        this.renderer.Context.OutputMerger.SetRenderTargets(this.depthGradientRTV);
        this.renderer.Context.ClearRenderTargetView(this.depthGradientRTV, new SharpDX.Color4(1.0f, 1.0f, 1.0f, 1.0f));

        this.renderer.Context.VertexShader.Set(this.passThroughVertexShader9);
        // Reads the gradient result the previous pass wrote into edges.
        this.renderer.Context.PixelShader.SetShaderResource(0, this.edgesSRV);
        this.renderer.Context.PixelShader.Set(this.passThroughPixelShader9);

        this.renderer.Context.InputAssembler.InputLayout = inputLayout9;
        this.renderer.Context.InputAssembler.PrimitiveTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
        this.renderer.Context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(this.quadVertices9, 20, 0));
        this.renderer.Context.InputAssembler.SetIndexBuffer(this.quadIndices9, Format.R16_UInt, 0);

        this.renderer.Context.DrawIndexed(6, 0, 0);
      }
      finally
      {
        if (lockWasTaken)
          System.Threading.Monitor.Exit(syncRoot);
      }
    }

    private void FinalizeTargetAndResources()
    {
      // Release the resources
      this.cyclesSRV.Dispose();
      // The borrowed texture is disposed after the view that wraps it.
      this.cyclesRT.Dispose();
      // Direct3D 11 adds a reference to each view GetRenderTargets returns, so each non-null view
      // is disposed here, and sceneDSV likewise.
      if (this.sceneRTVs != null)
        foreach (var rtv in this.sceneRTVs)
          if (rtv != null)
            rtv.Dispose();
      this.sceneRTVs = null;
      if (this.sceneDSV != null)
        this.sceneDSV.Dispose();
      this.sceneDSV = null;
    }
  }
}
