/*
 * Draws 3D scenes with Direct3D 11 through SharpDX for a BB3DControl. InitDirect3D picks a driver
 * type and multisample setting, then creates the device, swap chain, shaders, constant buffers and
 * sampler, and sizes the back and depth buffers through SetBackBuffer. Each frame runs BeginFrame
 * (view-projection, camera position, clears), then per-part state changes and matrix uploads,
 * optional overlays, and finally EndFrame, which presents unless the frame is meant for an image.
 * The viewProj and camPos fields are shared state: UpdateWorldMatrixBuffer combines every world
 * matrix with viewProj, and the overlay methods replace both fields for their draw and restore
 * them afterward. Many context calls run under m_oSyncRoot, and ToImage and TextureToImage copy
 * pixels from GPU textures into GDI+ bitmaps.
 */
using Mirilix.NORTEVEX;
using System;
using System.Drawing;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Interfaces;
using Mirilix.Util._2D;
using Mirilix.Util._3D;
using System.Runtime.CompilerServices;
using System.Linq;
using Mirilix.Utilities.GUI.Support;
using DradeZa;
using DradeZa.PDFGraphics3D.Lighting3D;
using DradeZa.Util;
using DradeZa.View;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;
using Matrix = SharpDX.Matrix;
using Rectangle = System.Drawing.Rectangle;
using Resource = SharpDX.Direct3D11.Resource;
using Usage = SharpDX.DXGI.Usage;
using Vector4 = SharpDX.Vector4;

namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
    public partial class SharpDXRenderer : A3DRenderer
    {
        /// <summary>
        /// Created in InitDirect3D and released last in Dispose; null before initialisation and
        /// after disposal.
        /// </summary>
        private Device device;
        private DeviceContext context;
        private SwapChain swapChain;
        /// <summary>
        /// Kept after creation because SetBackBuffer reuses its BufferCount, and both the depth
        /// buffer and TextureFromBackBuffer read its SampleDescription.
        /// </summary>
        private SwapChainDescription desc;
        private Texture2D backBuffer;
        private RenderTargetView renderView;
        private Texture2D depthBuffer;
        private DepthStencilView depthView;
        /// <summary>
        /// Read back from the rasterizer at the end of SetBackBuffer; X, Y, MinZ and MaxZ report
        /// from it.
        /// </summary>
        private ViewportF viewport;
        /// <summary>
        /// Camera position in the space of the current viewProj, uploaded with every matrix buffer;
        /// the overlay methods swap it together with viewProj.
        /// </summary>
        private Vector4 camPos;
        /// <summary>
        /// View times projection for the frame, set in BeginFrame; UpdateWorldMatrixBuffer and the
        /// clip-plane methods read it, so any method that replaces it must restore it.
        /// </summary>
        private Matrix viewProj;

        private Buffer constantBuffer;
        private SamplerState samplerState;
        private Buffer materialBuffer;
        
        private SharpDXShaderBank shaderBank;
        private DriverType driverType;
        private SharpDXLighting lighting;
        private SharpDXFactory factory;
        private SharpDXDeviceSettings settings;
        private SharpDXEdgeRenderer edgeRenderer;
        /// <summary>
        /// True for any feature level below 10_0 (9_1 to 9_3); it chooses the shader set, the
        /// constant-buffer bindings, the depth format and whether the edge renderer is created.
        /// </summary>
        private bool featureLevel9;
        
        /// <summary>
        /// Upper bound on the back-buffer width in OnResize; wider controls are scaled down keeping
        /// their aspect ratio.
        /// </summary>
        private static int MAXSTACK = 3000;
        /// <summary>
        /// Width last passed to SetBackBuffer; OnResize rebuilds only when the capped width differs
        /// from it or a rebuild is forced.
        /// </summary>
        private int currentWidth;
        private bool disposed;

        internal Vector4 CamPos
        {
            get { return camPos; }
            set { camPos = value; }
        }
        public Device Device => device;

        public DeviceContext Context => context;

        /// <summary>
        /// The float viewport origin is truncated toward zero.
        /// </summary>
        public override int X => (int) viewport.X;

        public override int Y => (int) viewport.Y;

        public override float MinZ => viewport.MinDepth;

        public override float MaxZ => viewport.MaxDepth;

        public override A3DLighting Lighting => lighting;

        public override A3DFactory Factory => factory;

        public bool IsFeatureLevel9 => featureLevel9;

        /// <summary>
        /// Only feature level 9_1 exactly is limited to 65535 vertices; 9_2, 9_3, higher levels and
        /// a missing device all report uint.MaxValue.
        /// </summary>
        public uint MaxVertexCountPerBuffer
        {
            get
            {
                uint vertCount = uint.MaxValue;
                if (Device != null && Device.FeatureLevel == FeatureLevel.Level_9_1)
                    vertCount = ushort.MaxValue; //65535
                return vertCount;
            }
        }

        /// <summary>
        /// Yields 65535 only on feature level 9_1; every other case, including no device yet,
        /// yields -1.
        /// </summary>
        public int MaxPrimitiveCount
        {
            get
            {
                int triCount = -1;
                if (Device != null && Device.FeatureLevel == FeatureLevel.Level_9_1)
                    triCount = ushort.MaxValue; //65535
                return triCount;
            }
        }

        /// <summary>
        /// Only the helper objects are built here, each given this renderer; no GPU object exists
        /// until InitDirect3D. Warp is the starting driver type, which GetGoodSampleDescription may
        /// replace with Hardware.
        /// </summary>
        internal SharpDXRenderer(BB3DControl pParentControl)
        {
            this.m_oParentControl = pParentControl;
            this.m_oCommandCenter = pParentControl.CommandCenter;

            driverType = DriverType.Warp;

            this.factory = new SharpDXFactory(this);
            this.lighting = new SharpDXLighting(this);
            this.settings = new SharpDXDeviceSettings(this);
            this.disposed = false;
        }

        public override bool Disposed => disposed;

        /// <summary>
        /// Releases everything under the sync lock in dependency order: helper objects and buffers
        /// first, then the depth and render views before the textures they wrap, then the swap
        /// chain, the immediate context and the device last. Each field is nulled, so a second call
        /// finds nothing to release, and the IsDisposed check avoids releasing the device twice.
        /// </summary>
        public override void Dispose()
        {
            lock (m_oSyncRoot)
            {
                PDFUtil.Report.MsgSilent("Disposing 3D render");

                shaderBank?.Dispose();
                shaderBank = null;

                lighting?.DisposeBuffer();
                lighting = null;

                settings?.Dispose();
                settings = null;

                edgeRenderer?.Dispose();
                edgeRenderer = null;

                materialBuffer?.Dispose();
                materialBuffer = null;

                constantBuffer?.Dispose();
                constantBuffer = null;

                samplerState?.Dispose();
                samplerState = null;

                depthView?.Dispose();
                depthView = null;

                depthBuffer?.Dispose();
                depthBuffer = null;

                renderView?.Dispose();
                renderView = null;

                backBuffer?.Dispose();
                backBuffer = null;

                swapChain?.Dispose();
                swapChain = null;

                context?.Dispose();
                context = null;

                if (device != null && !device.IsDisposed)
                    device.Dispose();
                device = null;

                // The flag and Load3DStatus.Disposed mark the renderer as finished for callers
                // that read Disposed or LoadStatus.
                disposed = true;
                LoadStatus = Load3DStatus.Disposed;

                PDFUtil.Report.MsgSilent("Disposed 3D render");
            }
        }
        /// <summary>
        /// Returns true at once when a live device and its render view exist. Otherwise it builds
        /// the device, swap chain, shaders, constant buffers, states and back buffer, all under
        /// the sync lock.
        /// The result depends on LoadStatus, and a LoadingCanceled status is turned into Canceled
        /// on every exit.
        /// </summary>
        public override bool InitDirect3D(bool pToBitmap, out bool pRemeshRequired)
        {
            pRemeshRequired = false;
            try
            {
                lock (m_oSyncRoot)
                {
                    // A live device with a render view means initialisation already ran; returning
                    // here leaves pRemeshRequired false, and the finally block still runs.
                    if (device != null && !device.IsDisposed && renderView != null)
                        return true;

                    // Past this point a new device is built, and pRemeshRequired tells callers so.
                    pRemeshRequired = true;
                    // Clear out in case we're starting over
                    swapChain?.Dispose();
                    swapChain = null;
                    device?.Dispose();
                    device = null;
                    
                    // Must run before device creation: besides choosing the multisample count and
                    // quality, it sets driverType, which CreateWithSwapChain uses next.
                    SampleDescription sampleDesc = GetGoodSampleDescription();
                    
                    // SwapChain description
                    desc = new SwapChainDescription()
                    {
                        BufferCount = 2,
                        ModeDescription = new ModeDescription(Width, Height, new Rational(60, 1), Format.B8G8R8A8_UNorm),
                        IsWindowed = true,
                        OutputHandle = m_oParentControl.Handle,
                        SampleDescription = sampleDesc,
                        SwapEffect = SwapEffect.Discard,
                        Usage = Usage.RenderTargetOutput
                    };
                    // Creation flags
                    var flags = DeviceCreationFlags.BgraSupport;

                    PDFUtil.Report.MsgSilent("3D DriverType: " + driverType);

                    // A creation failure is logged and reported as false before anything else is
                    // built; the finally block still converts a canceled load.
                    try
                    {
                        // Create Device and SwapChain
                        Device.CreateWithSwapChain(driverType, flags, desc, out device, out swapChain);
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.ErrSilent(e);
                        return false;
                    }
                    PDFUtil.Report.Msg("3D Device Feature Level: " + device.FeatureLevel);

                    // Level 9 devices load a separate shader set and bind constant buffers
                    // differently below, so the level is captured once here.
                    featureLevel9 = device.FeatureLevel < FeatureLevel.Level_10_0;
                    context = device.ImmediateContext;
                    // Load Shaders
                    if (LoadStatus == Load3DStatus.LoadingCanceled)
                        return false;
                    // A cancellation requested during device creation stops before any shader or
                    // buffer is made, and the finally block turns LoadingCanceled into Canceled.
                    shaderBank = new SharpDXShaderBank(device);
                    if (featureLevel9)
                        shaderBank.LoadShadersLevel9();
                    else
                        shaderBank.LoadShaders();

                    // Setup ConstantBuffer
                    constantBuffer = new Buffer(device, SharpDX.Utilities.SizeOf<MatrixBuffer>(), ResourceUsage.Default,
                        BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
                    // Both constant buffers use Default usage with no CPU access, so they are
                    // filled only through UpdateSubresource. Their sizes come from the
                    // MatrixBuffer and Material structs (144 and 64 bytes), which keeps them at
                    // the multiple of 16 bytes that Direct3D 11 requires for constant buffers.
                    materialBuffer = new Buffer(device, SharpDX.Utilities.SizeOf<Material>(), ResourceUsage.Default,
                        BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
                    // Setup lights
                    
                    lighting.InitializeBuffer();

                    // Setup settings/rasterizer state objects
                    settings.Initialize();

                    // Slot numbers are shader register slots, and lighting.InitializeBuffer and
                    // settings.Initialize must already have run so LightsBuffer and
                    // ClipPlaneBuffer exist. On level 9 the vertex and pixel shaders both get
                    // matrices, material and lights, and the vertex shader also gets clip planes.
                    // On level 10 and up the material and lights go to the geometry and pixel
                    // shaders, and only the vertex shader sees matrices and clip planes.
                    // Constant-buffer bindings persist across shader changes, so they are set only
                    // once.
                    if (featureLevel9)
                    {
                        // Only level 9 devices get an edge renderer; FinalizeModel and OnResize
                        // use it only when it exists.
                        edgeRenderer = new SharpDXEdgeRenderer(this);
                        this.context.VertexShader.SetConstantBuffer(0, this.constantBuffer);
                        this.context.VertexShader.SetConstantBuffer(1, this.materialBuffer);
                        this.context.VertexShader.SetConstantBuffer(2, this.lighting.LightsBuffer);
                        this.context.VertexShader.SetConstantBuffer(3, this.settings.ClipPlaneBuffer);
                        
                        this.context.PixelShader.SetConstantBuffer(0, this.constantBuffer);
                        this.context.PixelShader.SetConstantBuffer(1, this.materialBuffer);
                        this.context.PixelShader.SetConstantBuffer(2, this.lighting.LightsBuffer);
                    }
                    else
                    {
                        this.context.VertexShader.SetConstantBuffer(0, this.constantBuffer);
                        this.context.VertexShader.SetConstantBuffer(3, this.settings.ClipPlaneBuffer);
                        
                        this.context.GeometryShader.SetConstantBuffer(1, this.materialBuffer);
                        this.context.GeometryShader.SetConstantBuffer(2, this.lighting.LightsBuffer);
                        
                        this.context.PixelShader.SetConstantBuffer(1, this.materialBuffer);
                        this.context.PixelShader.SetConstantBuffer(2, this.lighting.LightsBuffer);
                    }

                    // Create BBSamplerState
                    SamplerStateDescription sampleStateDesc = new SamplerStateDescription();
                    // Trilinear filtering with wrapping on all three axes; with wrap addressing
                    // and a non-comparison filter, the border colour and comparison function have
                    // no effect, and MaximumLod of float.MaxValue allows every mip level.
                    sampleStateDesc.Filter = Filter.MinMagMipLinear;
                    sampleStateDesc.AddressU = TextureAddressMode.Wrap;
                    sampleStateDesc.AddressV = TextureAddressMode.Wrap;
                    sampleStateDesc.AddressW = TextureAddressMode.Wrap;
                    sampleStateDesc.MipLodBias = 0.0f;
                    sampleStateDesc.MaximumAnisotropy = 1;
                    sampleStateDesc.ComparisonFunction = Comparison.Always;
                    sampleStateDesc.BorderColor[0] = 0;
                    sampleStateDesc.BorderColor[1] = 0;
                    sampleStateDesc.BorderColor[2] = 0;
                    sampleStateDesc.BorderColor[3] = 0;
                    sampleStateDesc.MinimumLod = 0;
                    sampleStateDesc.MaximumLod = float.MaxValue;
                    samplerState = new SamplerState(device, sampleStateDesc);

                    // Set the SamplerState
                    context.PixelShader.SetSampler(0, samplerState);

                    // Resize SwapChain
                    SetBackBuffer(m_oParentControl.Width, m_oParentControl.Height);
                }

                // Checked after the lock is released: a load that is starting, loading or ready
                // counts as success, and a canceled or any other status as failure even though the
                // device was built.
                switch (LoadStatus)
                {
                    case Load3DStatus.Start:
                    case Load3DStatus.Loading:
                    case Load3DStatus.Ready:
                        return true;
                    case Load3DStatus.LoadingCanceled:
                    case Load3DStatus.Canceled:
                    default:
                        return false;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and a thrown exception, so a
                // LoadingCanceled status never survives this call.
                if (LoadStatus == Load3DStatus.LoadingCanceled)
                    LoadStatus = Load3DStatus.Canceled;
            }
        }

        /// <summary>
        /// Uses a short-lived test device to find the best multisample setting for B8G8R8A8_UNorm,
        /// trying 8, then 4, then 2 samples and taking the highest quality level of the first count
        /// supported. For example, if 8 samples report 4 quality levels the result is Count 8,
        /// Quality 3; if none is supported it stays at Count 1, Quality 0.
        /// </summary>
        private SampleDescription GetGoodSampleDescription()
        {
            Device pTestDevice = null;
            
            try
            {
                // Preference 0 tries a hardware device first; driverType is set before the
                // attempt, so a failure leaves it at Hardware until the Warp branch below
                // overwrites it.
                if (PreferenceKeg.Annotation3DRenderingEngine == 0)
                {
                    driverType = DriverType.Hardware;
                    pTestDevice = new Device(DriverType.Hardware);
                }
            }
            catch (Exception)
            {
                PDFUtil.Report.MsgSilent("Failed to create hardware device");
            }

            // Warp is tried when the hardware attempt failed or was not requested, and only for
            // preference 0 or 1. With a higher preference no test device is made, driverType keeps
            // its earlier value and single sampling is returned.
            if (pTestDevice == null)
            {
                try
                {
                    if (PreferenceKeg.Annotation3DRenderingEngine <= 1)
                    {
                        driverType = DriverType.Warp;
                        pTestDevice = new Device(DriverType.Warp);
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.MsgSilent("Failed to create warp device");
                    PDFUtil.Report.ErrSilent(e);
                }
            }
            SampleDescription sampleBest = new SampleDescription(1, 0);
            if (pTestDevice == null)
                return sampleBest;
            int qualityLevels = pTestDevice.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 8);
            
            if (qualityLevels != 0)
            {
                sampleBest.Count   = 8;
                sampleBest.Quality = Math.Max(0, (qualityLevels - 1));
            }
            else
            {
                qualityLevels = pTestDevice.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 4);
                if (qualityLevels != 0)
                {
                    sampleBest.Count   = 4;
                    sampleBest.Quality = Math.Max(0, (qualityLevels - 1));
                }
                else
                {
                    qualityLevels = pTestDevice.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 2);
                    if (qualityLevels != 0)
                    {
                        sampleBest.Count   = 2;
                        sampleBest.Quality = Math.Max(0, (qualityLevels - 1));
                    }
                }
            }
            // The test device serves only the query and is released before the real device is
            // created.
            pTestDevice.Dispose();
            pTestDevice = null;
            return sampleBest;
        }

        /// <summary>
        /// Scales each 0–255 channel to 0–1; for example R = 128 becomes about 0.502.
        /// </summary>
        private Color4 TranslateColor( System.Drawing.Color aColor)
        {
            return new Color4(aColor.R / 255.0f, aColor.G / 255.0f, aColor.B / 255.0f, aColor.A / 255.0f);
        }

        /// <summary>
        /// Binds the current depth and render views as output targets, as SetBackBuffer also does
        /// after a resize.
        /// </summary>
        internal void SetTargets()
        {
            lock (m_oSyncRoot)
            {
                context.OutputMerger.SetTargets(depthView, renderView);
            }
        }

        internal void LockShaders(bool pLock)
        {
            if (pLock)
                shaderBank.LockShaders();
            else
                shaderBank.UnlockShaders();
        }

        internal void SetShader(SharpDXShaderBank.ShaderType pShader)
        {
            lock (m_oSyncRoot)
            {
                shaderBank.SetShader(context, pShader);
            }
        }

        internal void SwitchToOutlineShader(SharpDXShaderBank.ShaderType pShader)
        {
            lock (m_oSyncRoot)
            {
                shaderBank.SwitchToOutlineShader(context, pShader);
            }
        }

        internal void SetPointShader(SharpDXShaderBank.ShaderType pShader)
        {
            lock (m_oSyncRoot)
            {
                shaderBank.SetPointShader(context, pShader);
            }
        }

        /// <summary>
        /// Row-vector order applies the view before the projection. Transforming the origin by the
        /// inverse view gives the camera position in world space, with w = 1 from
        /// Vector3.Transform.
        /// </summary>
        public override void BeginFrame(RenderState3D pRenderState)
        {
            Matrix view      = ConvertToSharpDX(pRenderState.View);
            Matrix projection= ConvertToSharpDX(pRenderState.Projection.Matrix);
            Matrix viewProj;
            Matrix.Multiply(ref view, ref projection, out viewProj);
            this.viewProj = viewProj;
            CamPos   = Vector3.Transform(Vector3.Zero, Matrix.Invert(view));
            
            lock (m_oSyncRoot)
            {
                if (this.context != null)
                {
                    // Depth is cleared to 1.0, the far end of the 0–1 range that SetBackBuffer
                    // gives the viewport; only the depth flag is set, so the stencil value is
                    // ignored.
                    context.ClearDepthStencilView(this.depthView, DepthStencilClearFlags.Depth, 1.0f, 0);
                    context.ClearRenderTargetView(this.renderView, TranslateColor(pRenderState.BackgroundColorForClear));
                }
            }
            // Runs after viewProj is stored, so UpdateVariableBuffers receives this frame's
            // matrix.
            lighting.UpdateHeadLight(pRenderState);
            settings.UpdateVariableBuffers(this.viewProj);
        }

        /// <summary>
        /// Does nothing outside outline mode; in outline mode level 9 devices first draw edges
        /// through the edge renderer, then the outline manager finishes the outline at every level.
        /// </summary>
        public override void FinalizeModel( RenderState3D pRenderState)
        {
            if (!pRenderState.InOutlineMode)
                return;

            if (featureLevel9 && edgeRenderer != null)
                edgeRenderer.Render(pRenderState);

            pRenderState.OutlineManager.FinalizeOutline(pRenderState);
        }

        public override void UpdateRenderModePass1(APart3D pPart, RenderState3D pRenderState)
        {
            settings.UpdateForModePass1( pPart, pRenderState);
        }

        public override bool UpdateRenderModePass2(APart3D pPart, RenderState3D pRenderState)
        {
            return settings.UpdateForModePass2(pPart, pRenderState);
        }

        /// <summary>
        /// Ambient light goes to zero before the settings prepare the overlay state.
        /// </summary>
        public override void InitializeInSceneOverlay( RenderState3D pRenderState)
        {
            lighting.SetAmbientLight( 0);
            settings.InitializeInSceneOverlay( pRenderState);
        }

        public override void EnableDepthBuffer( bool pEnable)
        {
            settings.EnableDepthBuffer( pEnable);
        }

        public void EnableDepthWrite( bool pEnable)
        {
            settings.EnableDepthWrite( pEnable);
        }

        public void EnableBlending( bool pEnable)
        {
            settings.EnableBlending( pEnable);
        }

        /// <summary>
        /// Uploads a material with only the diffuse colour set; specular, ambient, power and every
        /// flag are zero, so texturing is off for what is drawn next.
        /// </summary>
        public void SetMaterialBuffer( System.Drawing.Color pColor)
        {
            BBColor4 color = new BBColor4(pColor);
            Material pMaterial = new Material();
            pMaterial.Diffuse = new Color4(color.Red, color.Green, color.Blue, color.Alpha);

            lock (m_oSyncRoot)
            {
                context.UpdateSubresource(ref pMaterial, materialBuffer);
            }
        }

        /// <summary>
        /// Clears depth only and leaves colour; DrawUCS calls it first so the axis triad is drawn
        /// over the model.
        /// </summary>
        public override void ClearDepthBuffer(RenderState3D pRenderState)
        {
            lock (m_oSyncRoot)
            {
                if (this.context != null)
                    this.context.ClearDepthStencilView(this.depthView, DepthStencilClearFlags.Depth, 1.0f, 0);
            }
        }

        public void ClearRenderTarget( BBColor4 pColor)
        {
            lock (m_oSyncRoot)
            {
                if (this.context != null)
                    this.context.ClearRenderTargetView( this.renderView, new Color4(pColor.ToRgba()));
            }
        }

        /// <summary>
        /// Skips Present when rendering to an image, because with SwapEffect.Discard the back
        /// buffer contents are undefined after Present and TextureFromBackBuffer must read the
        /// unpresented frame. Sync interval 0 presents without waiting for vertical blank. The
        /// fill-mode rasterizer state is reapplied afterwards, outside the lock.
        /// </summary>
        public override void EndFrame( RenderState3D pRenderState, bool pToImage)
        {
            lock (m_oSyncRoot)
            {
                if (!pToImage && swapChain != null)
                    swapChain.Present( 0, PresentFlags.None);
            }

            if (context != null)
                settings.SetRasterizerState( settings.CurrentFillMode);
        }

        /// <summary>
        /// Draws a message part in the fixed UCS space. The 400 / Height factor ties its size to
        /// the control height: height 800, font size 12 and scale factor 1 give (400 / 800) × 12 =
        /// 6. It is placed at x = 200 × aspect − 10, y = 172, z = 25, which for aspect 1.5 is (290,
        /// 172, 25).
        /// </summary>
        public override void DrawMessage(APart3D pPartMessage, RenderState3D pRenderState, float pFontSize)
        {
            if (device != null && pPartMessage != null)
            {
                float messageScale = (400.0f / Height) * (pFontSize * (float)FormsUtil.ScaleFactorHiRes);
                float aspect = (float)Width / (float)Height;
                settings.SetRasterizerState(FillMode.Solid);
                Lighting.UCSLightingOn();
                pRenderState.CrossSectionManager.Deactivate( this);
                // View-volume planes are removed while the message draws and put back afterwards,
                // and cross sections are deactivated, so neither clips the message.
                BBPlane[] savePlanes = pRenderState.ViewVolumePlanes;
                pRenderState.ViewVolumePlanes = null;
                
                Matrix scaleMatrix      = Matrix.Scaling(messageScale, messageScale, 1.0f);
                Matrix translationMatrix= Matrix.Translation(200.0f * aspect - 10.0f, 172.0f, 25.0f);
                Matrix worldMatrix      = scaleMatrix * translationMatrix;

                // The frame's camera and view-projection are saved; the draw below reads the
                // replaced fields, and both are restored once the part is drawn.
                Vector4 camPos          = this.camPos;
                Matrix viewProj         = this.viewProj;

                Matrix projection       = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);

                this.viewProj = Matrix.Multiply(worldMatrix, projection);
                // The camera sits 2000 units along negative z in the message's own space: the
                // inverse world matrix carries (0, 0, −2000) back through the scale and
                // translation.
                this.camPos = Vector3.Transform( -Vector3.UnitZ * 2000, Matrix.Invert(worldMatrix));

                if (pPartMessage != null)
                    pPartMessage.Draw(PointStyle3D.Demarc, pRenderState);


                pRenderState.ViewVolumePlanes = savePlanes;
                
                this.viewProj       = viewProj;
                this.camPos  = camPos;
                
                settings.SetRasterizerState(settings.CurrentFillMode);
                Lighting.LightingReset();
                pRenderState.CrossSectionManager.Activate(this);
            }
        }

        /// <summary>
        /// Draws the axis triad with only the view's rotation, placed at ((400 / 2) × aspect − 25,
        /// −200 + 25, 25); for aspect 1.5 that is (275, −175, 25), near the positive-x, negative-y
        /// corner of the 400-unit-high UCS space.
        /// </summary>
        public override void DrawUCS(APart3D pPartUCS, RenderState3D pRenderState, float pAspect)
        {
            if (pPartUCS != null)
            {
                ClearDepthBuffer(pRenderState);
                settings.SetRasterizerState(FillMode.Solid);
                lighting.UCSLightingOn();
                pRenderState.CrossSectionManager.Deactivate( this);

                float xyScale = 400.0f;
                float zDepthOffset = 25.0f;

                BBMatrix44 rotationMatrix   = MatrixUtil.GetRotationOnly(pRenderState.View);
                BBMatrix44 worldUCSMatrix   = rotationMatrix * BBMatrix44.Translation( (xyScale / 2.0f) * pAspect - zDepthOffset, -xyScale / 2.0f + zDepthOffset, zDepthOffset);

                Vector4 camPos  = this.camPos;
                Matrix viewProj = this.viewProj;
                
                Matrix worldMatrix      = ConvertToSharpDX(worldUCSMatrix);
                Matrix projection       = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);

                // Writes the UCS world-projection straight into viewProj, so any world matrix that
                // UpdateWorldMatrixBuffer combines during the draw uses it.
                Matrix.Multiply( ref worldMatrix, ref projection, out this.viewProj);
                this.camPos = Vector3.Transform( -Vector3.UnitZ * 2000, Matrix.Invert(worldMatrix));

                pPartUCS.Draw(PointStyle3D.Demarc, pRenderState);

                this.viewProj = viewProj;
                this.camPos = camPos;

                settings.SetRasterizerState(settings.CurrentFillMode);
                
                lighting.LightingReset();
                pRenderState.CrossSectionManager.Activate(this);
            }
        }

        /// <summary>
        /// Caps the width at MAXSTACK and derives the height from the aspect ratio; a 4000 × 2000
        /// control gives 3000 × 1500. Buffers are rebuilt only when forced or when that width
        /// differs from currentWidth, so a change in height alone needs pForce. After a rebuild the
        /// lighting is reapplied and culling set to none; any exception is reported, not rethrown.
        /// </summary>
        public override void OnResize(bool pForce)
        {
            try
            {
                if (device != null)
                {
                    // A zero height falls back to aspect 1 instead of dividing by zero.
                    float aspect = m_oParentControl.Height == 0? 1.0f : ((float) m_oParentControl.Width / (float) m_oParentControl.Height);
                    int width;
                    int height;
                    if (m_oParentControl.Width > MAXSTACK)
                    {
                        width  = MAXSTACK;
                        height = (int) ( MAXSTACK / aspect);
                    }
                    else
                    {
                        width  = m_oParentControl.Width;
                        height = m_oParentControl.Height;
                    }
                    if (pForce || width != currentWidth)
                    {
                        OnResize( width, height);
                        UpdateLighting( m_oParentControl.CommandCenter.RenderState.LightingMode);
                        settings.SetRasterizerState( CullMode.None);
                    }

                    // The edge renderer is notified on every call that has a device, whether or
                    // not the buffers were rebuilt.
                    if (edgeRenderer != null)
                        edgeRenderer.OnResize();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err( ex);
            }
        }

        /// <summary>
        /// DXGI ResizeBuffers fails while views or textures still reference the back buffer, so all
        /// four are released first.
        /// </summary>
        private void OnResize( int pWidth, int pHeight)
        {
            // Dispose all previous allocated resources
            SharpDX.Utilities.Dispose(ref backBuffer);
            SharpDX.Utilities.Dispose(ref renderView);
            SharpDX.Utilities.Dispose(ref depthBuffer);
            SharpDX.Utilities.Dispose(ref depthView);

            // Resize the backbuffer
            SetBackBuffer(pWidth, pHeight);
        }

        /// <summary>
        /// Needs the swap chain, device and context to exist. Resizes the swap-chain buffers, wraps
        /// buffer 0 in a render view, creates a depth buffer of the same size and sample
        /// description (required to bind it alongside a multisampled render view), binds both and
        /// records the viewport.
        /// </summary>
        private void SetBackBuffer( int pWidth, int pHeight)
        {
            // Recorded first so OnResize can compare against the width these buffers were built
            // for.
            currentWidth = pWidth;
            swapChain.ResizeBuffers(desc.BufferCount, pWidth, pHeight, Format.B8G8R8A8_UNorm, SwapChainFlags.None);
            backBuffer = Resource.FromSwapChain<Texture2D>(swapChain, 0);
            renderView = new RenderTargetView(device, backBuffer);

            // The 32-bit float depth format is used only above level 9; level 9 devices get 24-bit
            // depth with 8-bit stencil.
            depthBuffer = new Texture2D(device, new Texture2DDescription()
            {
                Format = featureLevel9?Format.D24_UNorm_S8_UInt : Format.D32_Float_S8X24_UInt,
                ArraySize = 1,
                MipLevels = 1,
                Width = pWidth,
                Height = pHeight,
                SampleDescription = desc.SampleDescription,
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.DepthStencil,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
            depthView = new DepthStencilView(device, depthBuffer);

            context.Rasterizer.SetViewport(new ViewportF(0, 0, m_oParentControl.Width, m_oParentControl.Height, 0.0f, 1.0f));
            context.OutputMerger.SetTargets(depthView, renderView);

            // Reading the viewport back fills the viewport field with exactly what the rasterizer
            // now holds.
            ViewportF[] viewportF = new ViewportF[1];
            context.Rasterizer.GetViewports(viewportF);

            this.viewport = viewportF[0];
        }

        /// <summary>
        /// Draws one part flat over the scene at the UCS depth: its position is projected to the
        /// screen and mapped into UCS units, and its own yaw, pitch and roll are combined with the
        /// view rotation. The part's matrix is replaced only for the draw and reset afterwards, and
        /// viewProj, camPos, lighting, fill mode and cross sections are restored the same way.
        /// </summary>
        public override void DrawAsOverlay(APart3D pPart, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f)
        {
            if (pPart == null || !pPart.Visible)
                return;
            settings.SetRasterizerState(FillMode.Solid);
            lighting.UCSLightingOn();
            pRenderState.CrossSectionManager.Deactivate(this);
            double ucsDepth = 25.0;
            double ucsXYScale = 400.0;
            Matrix savedWorldViewProj = this.viewProj;
            Vector4 savedCamPos = this.CamPos;
            BBMatrix44 rotationMatrix = MatrixUtil.GetRotationOnly(pRenderState.View);
            // The z scale squeezes the part's depth (0.1 by default) into a thin slab around z =
            // 25.
            BBMatrix44 worldMatrix = BBMatrix44.Scaling(1.0, 1.0, pZDepthRange) * BBMatrix44.Translation(0, 0, ucsDepth);
            Matrix overlayWorld = ConvertToSharpDX(worldMatrix);
            Matrix projection = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
            Matrix.Multiply(ref overlayWorld, ref projection, out this.viewProj);
            this.CamPos = Vector3.Transform(-Vector3.UnitZ * 2000, Matrix.Invert(overlayWorld));
            double aspectScale = ucsXYScale * (double)pAspect / 2.0;
            double heightScale = ucsXYScale / 2.0;
            // Projects through view and projection, then scales x by −aspectScale, y by
            // heightScale and z by 0; for aspect 1.5 those are −300 and 200, so a point that
            // projects to (0.5, 0.5) lands at (−150, 100, 0).
            BBMatrix44 rotationMatrixOnly = pRenderState.View * pRenderState.Projection.Matrix * BBMatrix44.Scaling(-aspectScale, heightScale, 0.0);
            double X;
            double Y;
            double Z;
            double Scale;
            double Pitch;
            double Yaw;
            double Roll;
            BBMatrix44 partMatrix = pPart.GetTransformationMatrix();
            // The part's matrix is split into position and angles so the position can be
            // re-projected while the angles are reapplied on top of the view rotation.
            MatrixUtil.GetParts(partMatrix, out X, out Y, out Z, out Scale, out Pitch, out Yaw, out Roll);
            BBMatrix44 translation = BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(X, Y, Z), ref rotationMatrixOnly));
            // In row-vector order the part's own angles apply first, then the view rotation, then
            // the screen-mapped translation.
            pPart.SetPosition(BBMatrix44.RotationYawPitchRoll(Yaw, Pitch, Roll) * rotationMatrix * translation, true);
            pPart.Draw(PointStyle3D.Standard, pRenderState);
            pPart.ResetPosition(true);
            this.viewProj = savedWorldViewProj;
            CamPos = savedCamPos;
            settings.SetRasterizerState( settings.CurrentFillMode);
            lighting.LightingReset();
            pRenderState.CrossSectionManager.Activate(this);
        }
        
        /// <summary>
        /// Works like the single-part overload but for a group: each part keeps its offset within
        /// the group while the group as a whole is re-placed.
        /// </summary>
        public override void DrawAsOverlay( Part3DGroup pParts, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f)
        {
            if( pParts == null || !pParts.Visible)
                return;
            
            settings.SetRasterizerState(FillMode.Solid);
            Lighting.UCSLightingOn();
            pRenderState.CrossSectionManager.Deactivate(this);

            double ucsDepth = 25.0;
            double ucsXYScale = 400.0;
            
            BBMatrix44 rotationMatrix   = MatrixUtil.GetRotationOnly(pRenderState.View);

            Matrix savedWorldViewProj   = this.viewProj;
            Vector4 savedCamPos  = this.camPos;
            
            Matrix worldMatrix  = Matrix.Scaling(1.0f, 1.0f, pZDepthRange) * Matrix.Translation(0.0f, 0.0f, (float)ucsDepth);
            Matrix projection   = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
            Matrix.Multiply( ref worldMatrix, ref projection, out this.viewProj);
            this.camPos = Vector3.Transform( -Vector3.UnitZ * 2000, Matrix.Invert(worldMatrix));
            
            double aspectScale = ucsXYScale * pAspect / 2.0;
            double heightScale = ucsXYScale / 2.0;

            BBMatrix44 rotationMatrixOnly = pRenderState.View * pRenderState.Projection.Matrix * BBMatrix44.Scaling(-aspectScale, heightScale, 0.0);
            
            double X;
            double Y;
            double Z;
            double Scale;
            double Pitch;
            double Yaw;
            double Roll;
            BBMatrix44 combinedMatrix = pParts.GetTransformationMatrix();
            MatrixUtil.GetParts(combinedMatrix, out X, out Y, out Z, out Scale, out Pitch, out Yaw, out Roll);
            BBMatrix44 translation= BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(X, Y, Z), ref rotationMatrixOnly));
            // Inverted in place only after the angles and translation were read from it; each
            // part's matrix times this inverse gives its transform relative to the group, onto
            // which the group's angles, the view rotation and the mapped translation are then
            // applied.
            combinedMatrix.Invert();
            foreach (APart3D part3D in pParts.Parts)
            {
                BBMatrix44 matrix = part3D.GetTransformationMatrix();
                part3D.SetPosition(matrix * combinedMatrix * BBMatrix44.RotationYawPitchRoll(Yaw, Pitch, Roll) * rotationMatrix * translation, true);
                part3D.Draw( PointStyle3D.Standard, pRenderState);
                // Each part gets its own matrix back after drawing, so the group leaves no
                // position changed.
                part3D.SetPosition(matrix, true);
            }
            this.viewProj = savedWorldViewProj;
            this.camPos = savedCamPos;
            settings.SetRasterizerState( settings.CurrentFillMode);
            Lighting.LightingReset();
            pRenderState.CrossSectionManager.Activate( this);
        }

        /// <summary>
        /// Runs only if some view has a markup indicator. With depth testing off and blending on,
        /// the indicator part is moved to each such view's projected position and drawn, marked
        /// Selected only for the view whose InternalName equals pSelectedView.
        /// </summary>
        public override void DrawMarkupIndicators(APart3D pPartMarkupIndicator, string pSelectedView,float pAspect, RenderState3D pRenderState)
        {
            if (pPartMarkupIndicator != null && m_oCommandCenter.Annotation3D.ViewsWithDefault.Any(s => s.HasMarkupIndicator()))
            {
                settings.EnableDepthBuffer(false);
                settings.SetRasterizerState(FillMode.Solid);
                settings.EnableBlending();
                Lighting.MarkupLightingOn();
                pRenderState.CrossSectionManager.Deactivate(this);
                Matrix saveWorldViewProj    = viewProj;
                Vector4 saveCamPos   = camPos;
                
                Matrix zOffsetMatrix= Matrix.Translation(0.0f, 0.0f, 25.0f);
                Matrix projection   = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
                
                Matrix.Multiply( ref zOffsetMatrix, ref projection, out viewProj);
                camPos       = Vector3.Transform( -Vector3.UnitZ * 2000, Matrix.Invert(zOffsetMatrix));

                float aspectScale = 400.0f * pAspect / 2.0f;
                float heightScale = 400.0f / 2.0f;
                BBMatrix44 rotationMatrix = pRenderState.View * pRenderState.Projection.Matrix * BBMatrix44.Scaling(-aspectScale, heightScale, 0);
                foreach (View3D view3D in m_oCommandCenter.Annotation3D.ViewsWithDefault)
                {
                    if (view3D.HasMarkupIndicator())
                    {
                        view3D.UpdateCenter();
                        BBVector3 vector3 = BBVector3.TransformCoordinate( view3D.MarkupIndicatorPosition, ref rotationMatrix);
                        // Indicators projected outside the visible rectangle (±aspectScale by
                        // ±heightScale) are pulled back onto its border along the line from the
                        // centre. With aspect 1.5 (300 by 200), (600, 200) has |x / y| = 3, so x
                        // becomes 300 and y becomes 200 × 200 / 400 = 100; (100, 400) has |x / y|
                        // = 0.25, so y becomes 200 and x becomes 300 × 100 / 600 = 50.
                        if (Math.Abs(vector3.X) > aspectScale || Math.Abs(vector3.Y) > heightScale)
                        {
                            // A zero y with non-zero x gives an infinite ratio, which takes the
                            // second branch; the zero checks on num4 and num5 keep the remaining
                            // divisions defined.
                            if (Math.Abs(vector3.X / vector3.Y) < pAspect)
                            {
                                double num4 = Math.Abs(vector3.Y * pAspect);
                                vector3.Y = heightScale * (vector3.Y > 0.0 ? 1 : -1);
                                vector3.X = num4 != 0.0 ? aspectScale * (vector3.X / num4) : 0.0;
                            }
                            else
                            {
                                double num5 = Math.Abs(vector3.X / pAspect);
                                vector3.X = aspectScale * (vector3.X > 0.0 ? 1 : -1);
                                vector3.Y = num5 != 0.0 ? heightScale * (vector3.Y / num5) : 0.0;
                            }
                        }
                        pPartMarkupIndicator.SetPosition( vector3);
                        pPartMarkupIndicator.Selected = view3D.InternalName == pSelectedView;
                        pPartMarkupIndicator.Draw(PointStyle3D.Standard, pRenderState);
                    }
                }
                // Depth testing is switched back on and blending off, the fill mode reapplied and
                // the saved matrices restored.
                settings.EnableDepthBuffer(true);
                settings.SetRasterizerState(settings.CurrentFillMode);
                settings.BlendingOff();
                
                viewProj = saveWorldViewProj;
                camPos   = saveCamPos;
                Lighting.LightingReset();
                pRenderState.CrossSectionManager.Activate(this);
            }
        }

        /// <summary>
        /// Draws the selection mesh with depth testing off in UCS space offset 25 along z; the
        /// camera becomes (0, 0, −2025, 1), because the inverse z translation moves (0, 0, −2000)
        /// back by a further 25.
        /// </summary>
        public override void DrawSelectionMesh(APart3D pSelectMesh, RenderState3D pRenderState)
        {
            settings.EnableDepthBuffer(false);
            settings.SetRasterizerState(FillMode.Solid);
            Lighting.SelectionMeshLightingOn();
            pRenderState.CrossSectionManager.Deactivate(this);
            
            Matrix saveWorldViewProj = viewProj;
            Vector4 saveCamPos  = camPos;
            Matrix zOffsetMatrix= Matrix.Translation(0.0f, 0.0f, 25.0f);
            Matrix projection   = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
            
            Matrix.Multiply( ref zOffsetMatrix, ref projection, out viewProj);
            camPos = Vector3.Transform( -Vector3.UnitZ * 2000, Matrix.Invert(zOffsetMatrix));

            pSelectMesh.Draw(PointStyle3D.Standard, pRenderState);
            
            viewProj = saveWorldViewProj;
            camPos = saveCamPos;
            settings.EnableDepthBuffer(true);
            settings.SetRasterizerState(settings.CurrentFillMode);
            Lighting.LightingReset();
            pRenderState.CrossSectionManager.Activate(this);
        }
        
        /// <summary>
        /// The lighting state changes first, and the GPU light buffer is refreshed from it
        /// afterwards.
        /// </summary>
        public override void UpdateLighting(Lighting3DEnum pLightingType)
        {
            lighting.Update( pLightingType);
            UpdateLightBuffer();
        }

        internal static BBVector3 ConvertToBB3D( Vector3 vector3D) => new BBVector3(vector3D.X, vector3D.Y, vector3D.Z);

        public override void UpdateState( RenderState3D pRenderState)
        {
            UpdateLighting(pRenderState.LightingMode);
        }

        /// <summary>
        /// NotVisible leaves the rasterizer unchanged. A value outside the listed cases keeps the
        /// default of culling front faces, and wireframe fill always turns culling off.
        /// </summary>
        public override void SetModelVisibility(ModelVisible pVisibility)
        {
            CullMode mode = CullMode.Front;
            switch (pVisibility)
            {
                case ModelVisible.NotVisible:
                    return;
                case ModelVisible.Front:
                    mode = CullMode.Front;
                    break;
                case ModelVisible.Back:
                    mode = CullMode.Back;
                    break;
                case ModelVisible.FrontAndBack:
                    mode = CullMode.None;
                    break;
            }
            if (settings.CurrentFillMode == FillMode.Wireframe)
                mode = CullMode.None;
            settings.SetRasterizerState( mode);
        }

        /// <summary>
        /// The plane is handed over with the current viewProj, so it takes this frame's matrix only
        /// when set after BeginFrame.
        /// </summary>
        public override void SetClipPlane( int pIndex, BBPlane pPlane)
        {
            SharpDX.Plane plane = new SharpDX.Plane(ConvertToSharpDX(pPlane.Normal), (float)pPlane.Distance);
            settings.SetClipPlane( pIndex, plane, this.viewProj);
        }

        /// <summary>
        /// A mask of zero or below disables all clip planes.
        /// </summary>
        public override void EnableClipPlane( int mask)
        {
            if(mask > 0)
                settings.EnableClipPlanes( mask, this.viewProj);
            else
                DisableClipPlane();
        }

        public override void DisableClipPlane()
        {
            settings.EnableClipPlanes( 0, this.viewProj);
        }

        /// <summary>
        /// Must match the material constant buffer read by the shaders: three colours and four
        /// floats, 64 bytes. The flags are floats where 1 means on and 0 off.
        /// </summary>
        private struct Material
        {
            public Color4 Diffuse;
            public Color4 Specular;
            public Color4 Ambient;
            public float Power;
            public float BackfaceLightingEnabled;
            public float TextureEnabled;
            public float TextureReplace;
        }

        /// <summary>
        /// TextureEnabled and TextureReplace stay zero here; BeginShader sets them when a texture
        /// is bound.
        /// </summary>
        private Material MaterialToStruct( Material3D pMaterial)
        {
            Material mat = new Material();
            mat.Diffuse = new Color4(pMaterial.Diffuse.Red, pMaterial.Diffuse.Green, pMaterial.Diffuse.Blue, pMaterial.Diffuse.Alpha);
            mat.Specular = new Color4(pMaterial.Specular.Red, pMaterial.Specular.Green, pMaterial.Specular.Blue, pMaterial.Specular.Alpha);
            mat.Ambient = new Color4(pMaterial.Ambient.Red, pMaterial.Ambient.Green, pMaterial.Ambient.Blue, pMaterial.Ambient.Alpha);
            mat.Power = pMaterial.Power;
            mat.BackfaceLightingEnabled = PreferenceKeg.Annotation3DBackfaceLighting ? 1 : 0;
            return mat;
        }

        /// <summary>
        /// Only a shader with exactly one texture and RenderTexture set binds pixel-shader slot 0,
        /// with TextureReplace 1 when that texture's blend function is Replace; the other cases
        /// clear slot 0. The material is uploaded last so the texture flags reach the shaders.
        /// </summary>
        public void BeginShader(Shader3D pShader)
        {
            Material3D material3DColor         = pShader.GetMaterial();
            Material material                   = MaterialToStruct(material3DColor);
            
            lock (m_oSyncRoot)
            {
                if (context != null)
                {
                    if (pShader.TextureCount == 1 && pShader.RenderTexture)
                    {
                        TextureItem texture     = pShader.FirstTexture;
                        SharpDXTexture textureObject  = texture.GetTexture(this) as SharpDXTexture;
                        if (textureObject != null)
                        {
                            context.PixelShader.SetShaderResource(0, textureObject.ShaderResourceView);
                            material.TextureEnabled     = 1.0f;
                            material.TextureReplace     = texture.BlendFunction == TextureBlendFunction.Replace ? 1 : 0;
                        }
                    }
                    else
                    {
                        context.PixelShader.SetShaderResource(0, null);
                        material.TextureEnabled     = 0;
                    }
                    context.UpdateSubresource(ref material, materialBuffer);
                }
            }
        }

        /// <summary>
        /// Unbinds the texture slot that BeginShader may have filled for a single-texture shader.
        /// </summary>
        public void EndShader(Shader3D pShader)
        {
            lock (m_oSyncRoot)
            {
                if (pShader.TextureCount == 1 && context != null)
                    context.PixelShader.SetShaderResource(0, null);
            }
        }

        public override void CheckPreview()
        {
            m_oParentControl.CheckPreview();
        }

        // Screenshot
        internal Texture2D TextureFromBackBuffer(int pWidth, int pHeight)
        {
            // Returns a new single-sampled texture that the caller owns and must dispose.
            // ResolveSubresource and CopyResource need matching sizes, so pWidth and pHeight must
            // equal the back buffer's size.
            lock (m_oSyncRoot)
            {
                // Get the back buffer image (texture)
                Texture2D pBackBuffer = swapChain.GetBackBuffer<Texture2D>(0);

                // Make texture description
                Texture2DDescription textureDescription = new Texture2DDescription
                {
                    CpuAccessFlags = CpuAccessFlags.None,
                    BindFlags = BindFlags.ShaderResource,
                    Format = Format.B8G8R8A8_UNorm,
                    Width = pWidth,
                    Height = pHeight,
                    OptionFlags = ResourceOptionFlags.None,
                    MipLevels = 1,
                    ArraySize = 1,
                    SampleDescription = {Count = 1, Quality = 0},
                    Usage = ResourceUsage.Default
                };

                // Copies (or resolves) the back buffer texture into a single-sampled texture.
                Texture2D cgpuBuffer = new Texture2D(device, textureDescription);

                // A multisampled back buffer cannot be copied into a single-sampled texture, so it
                // is resolved instead.
                if (desc.SampleDescription.Count > 1)
                {
                    context.ResolveSubresource(pBackBuffer, 0, cgpuBuffer, 0, textureDescription.Format);
                }
                else
                {
                    context.CopyResource(pBackBuffer, cgpuBuffer);
                }
                // GetBackBuffer hands out a new reference, released here; the swap chain keeps its
                // own.
                pBackBuffer.Dispose();
                return cgpuBuffer;
            }
        }

        /// <summary>
        /// Copies the back buffer into a CPU-readable staging texture and then, row by row, into a
        /// 32-bit ARGB bitmap; with no context the bitmap is returned without any pixels copied.
        /// </summary>
        public override Bitmap ToImage(int pWidth, int pHeight, bool pFlipImage = false)
        {
            Texture2D cgpuBuffer = TextureFromBackBuffer(pWidth, pHeight);
            Bitmap image = new Bitmap(pWidth, pHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            lock (m_oSyncRoot)
            {
                if (context != null)
                {
                    Texture2DDescription textureDescription = new Texture2DDescription
                    {
                        CpuAccessFlags = CpuAccessFlags.Read,
                        BindFlags = BindFlags.None,
                        Format = Format.B8G8R8A8_UNorm,
                        Width = pWidth,
                        Height = pHeight,
                        OptionFlags = ResourceOptionFlags.None,
                        MipLevels = 1,
                        ArraySize = 1,
                        SampleDescription = {Count = 1, Quality = 0},
                        Usage = ResourceUsage.Staging
                    };
                    Texture2D pCPUBuffer = new Texture2D(device, textureDescription);
                    context.CopyResource(cgpuBuffer, pCPUBuffer);

                    DataBox box = context.MapSubresource(pCPUBuffer, 0, MapMode.Read, MapFlags.None);

                    Rectangle rectangle = new Rectangle(0, 0, pWidth, pHeight);
                    System.Drawing.Imaging.BitmapData bmpData = image.LockBits(rectangle, System.Drawing.Imaging.ImageLockMode.WriteOnly, image.PixelFormat);

                    IntPtr pBoxEnd = box.DataPointer;
                    IntPtr pBitmap = bmpData.Scan0;

                    // The mapped RowPitch can exceed width × 4 and Stride can differ too, so each
                    // row copies exactly width × 4 bytes and each pointer advances by its own
                    // pitch. The BGRA byte order of B8G8R8A8_UNorm matches the in-memory order of
                    // Format32bppArgb, so no channel swap is needed.
                    for (int idy = 0; idy < pHeight; ++idy)
                    {
                        SharpDX.Utilities.CopyMemory(pBitmap, pBoxEnd, pWidth * 4);
                        pBoxEnd = IntPtr.Add(pBoxEnd, box.RowPitch);
                        pBitmap = IntPtr.Add(pBitmap, bmpData.Stride);
                    }

                    image.UnlockBits(bmpData);

                    context.UnmapSubresource(pCPUBuffer, 0);
                    pCPUBuffer.Dispose();

                    cgpuBuffer.Dispose();

                    // Rotate180FlipX amounts to a vertical flip.
                    if (pFlipImage)
                        image.RotateFlip(RotateFlipType.Rotate180FlipX);

                }
                return image;
            }
        }

        /// <summary>
        /// Performs the same readback as ToImage at the texture's own size, except that the result
        /// is always flipped vertically and the input texture is not disposed. The staging copy
        /// uses B8G8R8A8_UNorm with one sample, so CopyResource needs pTexture to be compatible
        /// with that.
        /// </summary>
        public System.Drawing.Bitmap TextureToImage(SharpDX.Direct3D11.Texture2D pTexture)
        {
            lock (m_oSyncRoot)
            {
                Bitmap image = new Bitmap(pTexture.Description.Width, pTexture.Description.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                if (context != null)
                {
                    Texture2DDescription textureDescription = new Texture2DDescription
                    {
                        CpuAccessFlags = CpuAccessFlags.Read,
                        BindFlags = BindFlags.None,
                        Format = Format.B8G8R8A8_UNorm,
                        Width = pTexture.Description.Width,
                        Height = pTexture.Description.Height,
                        OptionFlags = ResourceOptionFlags.None,
                        MipLevels = 1,
                        ArraySize = 1,
                        SampleDescription = {Count = 1, Quality = 0},
                        Usage = ResourceUsage.Staging
                    };
                    Texture2D pCPUBuffer = new Texture2D(device, textureDescription);
                    context.CopyResource(pTexture, pCPUBuffer);

                    DataBox box = context.MapSubresource(pCPUBuffer, 0, MapMode.Read, MapFlags.None);

                    Rectangle rectangle = new Rectangle(0, 0, pTexture.Description.Width, pTexture.Description.Height);
                    System.Drawing.Imaging.BitmapData bmpData = image.LockBits(rectangle, System.Drawing.Imaging.ImageLockMode.WriteOnly, image.PixelFormat);

                    IntPtr pBoxEnd = box.DataPointer;
                    IntPtr pBitmap = bmpData.Scan0;

                    for (int idy = 0; idy < pTexture.Description.Height; ++idy)
                    {
                        SharpDX.Utilities.CopyMemory(pBitmap, pBoxEnd, pTexture.Description.Width * 4);
                        pBoxEnd = IntPtr.Add(pBoxEnd, box.RowPitch);
                        pBitmap = IntPtr.Add(pBitmap, bmpData.Stride);
                    }

                    image.UnlockBits(bmpData);

                    context.UnmapSubresource(pCPUBuffer, 0);
                    pCPUBuffer.Dispose();

                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
                return image;
            }
        }
        

        /// <summary>
        /// Narrows each double element to float, losing any precision beyond float; element
        /// positions are kept, so nothing is transposed.
        /// </summary>
        public static Matrix ConvertToSharpDX(BBMatrix44 pMatrix)
        {
            return new Matrix
            {
                M11 = (float) pMatrix.M11,
                M12 = (float) pMatrix.M12,
                M13 = (float) pMatrix.M13,
                M14 = (float) pMatrix.M14,
                M21 = (float) pMatrix.M21,
                M22 = (float) pMatrix.M22,
                M23 = (float) pMatrix.M23,
                M24 = (float) pMatrix.M24,
                M31 = (float) pMatrix.M31,
                M32 = (float) pMatrix.M32,
                M33 = (float) pMatrix.M33,
                M34 = (float) pMatrix.M34,
                M41 = (float) pMatrix.M41,
                M42 = (float) pMatrix.M42,
                M43 = (float) pMatrix.M43,
                M44 = (float) pMatrix.M44,
            };
        }

        /// <summary>
        /// Widens each float to double, so a round trip starting from a SharpDX matrix is exact,
        /// while one starting from doubles is not.
        /// </summary>
        public static BBMatrix44 ConvertToBB3D(Matrix pMatrix)
        {
            return new BBMatrix44
            {
                M11 = pMatrix.M11,
                M12 = pMatrix.M12,
                M13 = pMatrix.M13,
                M14 = pMatrix.M14,
                M21 = pMatrix.M21,
                M22 = pMatrix.M22,
                M23 = pMatrix.M23,
                M24 = pMatrix.M24,
                M31 = pMatrix.M31,
                M32 = pMatrix.M32,
                M33 = pMatrix.M33,
                M34 = pMatrix.M34,
                M41 = pMatrix.M41,
                M42 = pMatrix.M42,
                M43 = pMatrix.M43,
                M44 = pMatrix.M44,
            };
        }

        /// <summary>
        /// 144 bytes in the order the matrix constant buffer expects: combined matrix, world
        /// matrix, camera position.
        /// </summary>
        private struct MatrixBuffer
        {
            public Matrix WorldViewProj;
            public Matrix World;
            public Vector4 CamPos;
        };

        /// <summary>
        /// Uploads an already combined matrix as WorldViewProj with an identity World, without
        /// applying viewProj. Transposing turns SharpDX's row-major storage into the column-major
        /// layout HLSL constant buffers read by default.
        /// </summary>
        internal void UpdateMatrixBuffer(Matrix pWorld)
        {
            pWorld.Transpose();
            MatrixBuffer pBuffer = new MatrixBuffer
            {
                WorldViewProj = pWorld,
                World = Matrix.Identity,
                CamPos = this.camPos,
            };

            lock (m_oSyncRoot)
            {
                if (this.context != null)
                    context.UpdateSubresource(ref pBuffer, this.constantBuffer);
            }
        }

        /// <summary>
        /// Multiplies the world by the frame's viewProj (world first, in row-vector order) and
        /// uploads both transposed with the current camPos, so overlay methods that swap viewProj
        /// and camPos change what this writes.
        /// </summary>
        internal void UpdateWorldMatrixBuffer(Matrix pWorld)
        {
            Matrix worldViewProj;
            Matrix.Multiply(ref pWorld, ref this.viewProj, out worldViewProj);
            worldViewProj.Transpose();
            pWorld.Transpose();

            MatrixBuffer pBuffer = new MatrixBuffer
            {
                WorldViewProj = worldViewProj,
                World = pWorld,
                CamPos = this.camPos,
            };

            lock (m_oSyncRoot)
            {
                if (this.context != null)
                    context.UpdateSubresource(ref pBuffer, this.constantBuffer);
            }
        }

        internal static Vector2 ConvertToSharpDX(BBVector2 pVector2D) => new Vector2((float)pVector2D.X, (float) pVector2D.Y);

        internal static Vector3 ConvertToSharpDX( BBVector3 pVector3D) => new Vector3((float)pVector3D.X, (float)pVector3D.Y, (float)pVector3D.Z);
    }
}
