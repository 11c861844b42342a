/*
 * Holds the Direct3D 11 depth-stencil, rasterizer and blend states for a SharpDX renderer, plus a
 * constant buffer of six clip planes. initialize must run first: it builds the descriptions,
 * creates the state objects and binds them to the device context. Every setter then edits one
 * field of the stored description, disposes the old state object, creates a new one and binds it
 * under the renderer's device-context lock, so settings changed earlier are kept. The render-mode
 * methods turn a RenderState3D mode into a fill/cull state and per-object overrides such as color,
 * transparency and outline drawing. The clip-plane methods keep plane values and enable flags in
 * arrays and upload all six to the buffer.
 */
using System;
using System.Linq;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using DradeZa.PDFGraphics3D;

namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
    /// <summary>
    /// Direct3D 11 state objects are immutable, so each change is made by recreating the object
    /// from the stored description rather than editing it in place.
    /// </summary>
    public class SharpDXDeviceSettings
    {
        /// <summary>
        /// Supplies Device, Context, the context lock, Disposed and IsFeatureLevel9; every
        /// device-touching method is skipped when it is null or disposed, and this class never
        /// disposes it.
        /// </summary>
        private SharpDXRenderer sharpDXRenderer;

        /// <summary>
        /// The descriptions are kept after their state objects are created, so each setter changes
        /// only one field and the others survive; the state objects stay null until initialize
        /// runs, so the setters throw if called before it.
        /// </summary>
        private DepthStencilStateDescription depthStencilDesc;
        private RasterizerStateDescription rasterizerStateDescription;
        private DepthStencilState depthStencilState;
        private RasterizerState rasterizerState;
        private BlendStateDescription blendStateDescription;
        private BlendState blendState;

        /// <summary>
        /// Indexed 0 to 5 in both arrays; an index outside that range throws in updateClipPlane.
        /// </summary>
        private Plane[] clipPlanes;
        private bool[] clippingPlanesEnabled;
        /// <summary>
        /// Created in initialize with room for six Vector4 values, matching the six planes uploaded
        /// by updateClipPlanes.
        /// </summary>
        private Buffer clipPlanesBuffer;
        /// <summary>
        /// Updated by every method that sets FillMode, except that the CullMode overload leaves it
        /// as is because the fill mode does not change there.
        /// </summary>
        public FillMode CurrentFillMode { get; private set; } = FillMode.Solid;
        public Buffer ClipPlaneBuffer => clipPlanesBuffer;

        /// <summary>
        /// Only allocates the plane arrays; no GPU objects exist until initialize is called.
        /// </summary>
        public SharpDXDeviceSettings(SharpDXRenderer pRenderer)
        {
            this.sharpDXRenderer = pRenderer;
            clipPlanes = new Plane[6];
            clippingPlanesEnabled = new bool[6];
        }

        /// <summary>
        /// Does nothing if the renderer is null or disposed; all creation and binding happens under
        /// the context lock so no other thread uses the context halfway through.
        /// </summary>
        internal void initialize()
        {
            if(sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    // Default depth state: depth test on, depth writes on, Less comparison,
                    // stencil off.
                    depthStencilDesc = DepthStencilStateDescription.Default();
                    depthStencilState = new DepthStencilState(sharpDXRenderer.Device, depthStencilDesc);
                    sharpDXRenderer.Context.OutputMerger.SetDepthStencilState(depthStencilState, 0);

                    rasterizerStateDescription = RasterizerStateDescription.Default();
                    // No culling, so both faces of every triangle are drawn until a render mode
                    // changes it.
                    rasterizerStateDescription.CullMode = CullMode.None;
                    rasterizerStateDescription.FillMode = FillMode.Solid;
                    rasterizerStateDescription.IsMultisampleEnabled = true;
                    rasterizerState = new RasterizerState(sharpDXRenderer.Device, rasterizerStateDescription);
                    sharpDXRenderer.Context.Rasterizer.State = rasterizerState;

                    // Blend states have to be explicitly set, otherwise anti-aliasing could be off on first render
                    blendStateDescription = new BlendStateDescription();
                    // Alpha-to-coverage is turned on except on feature level 9 devices.
                    blendStateDescription.AlphaToCoverageEnable = !sharpDXRenderer.IsFeatureLevel9;
                    blendStateDescription.RenderTarget[0].IsBlendEnabled = true;
                    // Standard alpha blending of color: for a source alpha of 0.25 the result is
                    // 0.25 times the source plus 0.75 times the destination.
                    blendStateDescription.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
                    blendStateDescription.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
                    blendStateDescription.RenderTarget[0].BlendOperation = BlendOperation.Add;
                    blendStateDescription.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
                    blendStateDescription.RenderTarget[0].DestinationAlphaBlend = BlendOption.Zero;
                    // For the Maximum operation Direct3D ignores the blend factors, so the stored
                    // alpha is the larger of source and destination alpha.
                    blendStateDescription.RenderTarget[0].AlphaBlendOperation = BlendOperation.Maximum;
                    blendStateDescription.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
                    blendState = new BlendState(sharpDXRenderer.Device, blendStateDescription);
                    sharpDXRenderer.Context.OutputMerger.SetBlendState(blendState);

                    // Default usage with no CPU access, so contents change only through
                    // UpdateSubresource; the size is 16 bytes times 6, that is 96 bytes.
                    clipPlanesBuffer = new Buffer(sharpDXRenderer.Device, SharpDX.Utilities.SizeOf<Vector4>() * 6,
                                                  ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None,
                                                  ResourceOptionFlags.None, 0);
                }
            }
        }

        /// <summary>
        /// Each field is nulled after disposal, so a second call does nothing; the renderer itself
        /// is left alone.
        /// </summary>
        public void Dispose()
        {
            if (clipPlanesBuffer != null) clipPlanesBuffer.Dispose();
            clipPlanesBuffer = null;

            if (depthStencilState != null) depthStencilState.Dispose();
            depthStencilState = null;
            
            if (rasterizerState != null) rasterizerState.Dispose();
            rasterizerState = null;

            if (blendState != null) blendState.Dispose();
            blendState = null;
            
        }

        /// <summary>
        /// Changes only IsDepthEnabled; the depth write mask set by setDepthWriteEnabled is kept
        /// because the same description is reused.
        /// </summary>
        internal void setDepthTestingEnabled(bool enabled)
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                depthStencilDesc.IsDepthEnabled = enabled;
                // The old state is disposed and the new one created before the lock is taken; only
                // the bind happens inside it.
                depthStencilState.Dispose();
                depthStencilState = new DepthStencilState(sharpDXRenderer.Device, depthStencilDesc);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.OutputMerger.SetDepthStencilState(depthStencilState, 0);
                }
            }
        }

        /// <summary>
        /// DepthWriteMask.Zero keeps depth testing but stops the depth buffer from being updated;
        /// All restores writes.
        /// </summary>
        internal void setDepthWriteEnabled(bool enabled)
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                if (enabled)
                {
                    depthStencilDesc.DepthWriteMask = DepthWriteMask.All;
                }
                else
                {
                    depthStencilDesc.DepthWriteMask = DepthWriteMask.Zero;
                }
                depthStencilState.Dispose();
                depthStencilState = new DepthStencilState(sharpDXRenderer.Device, depthStencilDesc);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.OutputMerger.SetDepthStencilState(depthStencilState, 0);
                }
            }
        }

        /// <summary>
        /// Despite the name, this sets AlphaToCoverageEnable to false and rebinds the blend state,
        /// keeping the blend settings.
        /// </summary>
        internal void setAlphaToCoverageEnabled()
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                blendStateDescription.AlphaToCoverageEnable = false;
                blendState.Dispose();
                blendState = new BlendState(sharpDXRenderer.Device, blendStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.OutputMerger.SetBlendState(blendState);
                }
            }
        }

        /// <summary>
        /// Restores the initial alpha-to-coverage setting: on, except on feature level 9.
        /// </summary>
        internal void disableAlphaToCoverage()
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                blendStateDescription.AlphaToCoverageEnable = !sharpDXRenderer.IsFeatureLevel9;
                blendState.Dispose();
                blendState = new BlendState(sharpDXRenderer.Device, blendStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.OutputMerger.SetBlendState(blendState);
                }
            }
        }

        /// <summary>
        /// Only render target 0 is affected; when blending is off its color is written without
        /// mixing with the destination.
        /// </summary>
        internal void setBlendStateEnabled(bool enabled)
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                blendStateDescription.RenderTarget[0].IsBlendEnabled = enabled;
                blendState.Dispose();
                blendState = new BlendState(sharpDXRenderer.Device, blendStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.OutputMerger.SetBlendState(blendState);
                }
            }
        }

        /// <summary>
        /// Changes fill mode only; the current cull mode stays as set by the last call.
        /// </summary>
        internal void setRasterizerState(FillMode fillMode)
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                rasterizerStateDescription.FillMode = fillMode;
                rasterizerState.Dispose();
                rasterizerState = new RasterizerState(sharpDXRenderer.Device, rasterizerStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.Rasterizer.State = rasterizerState;
                }
                CurrentFillMode = fillMode;
            }
        }

        /// <summary>
        /// Changes cull mode only; fill mode and CurrentFillMode stay as they were.
        /// </summary>
        internal void setRasterizerState(CullMode cullMode)
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                rasterizerStateDescription.CullMode = cullMode;
                rasterizerState.Dispose();
                rasterizerState = new RasterizerState(sharpDXRenderer.Device, rasterizerStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.Rasterizer.State = rasterizerState;
                }
            }
        }

        /// <summary>
        /// Forces solid fill and no culling, like useRasterState_solid, but without touching any
        /// object's transparency; the render state argument is not read.
        /// </summary>
        public void InitializeInSceneOverlay(RenderState3D pRenderState)
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                rasterizerStateDescription.CullMode = CullMode.None;
                rasterizerStateDescription.FillMode = FillMode.Solid;
                rasterizerState.Dispose();
                rasterizerState = new RasterizerState(sharpDXRenderer.Device, rasterizerStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.Rasterizer.State = rasterizerState;
                }
                CurrentFillMode = FillMode.Solid;
            }
            
        }

        /// <summary>
        /// Stores the plane but uploads only if that plane is enabled; a disabled plane is stored
        /// and uploaded later by updateClipPlanes.
        /// </summary>
        internal void updateClipPlane(int index, Plane plane, Matrix viewProj)
        {
            clipPlanes[index] = plane;
            if(clippingPlanesEnabled[index])
            {
                updateClipPlanes(viewProj);
            }
        }

        /// <summary>
        /// Bit i of planesEnabled enables plane i; only bits 0 to 5 are read. For example 5, binary
        /// 101, enables planes 0 and 2 and disables the rest.
        /// </summary>
        internal void updateClipPlanes(int planesEnabled, Matrix viewProj)
        {
            int clippingPlanesEnableMask = 1;
            for (int i = 0; i < 6; i++)
            {
                clippingPlanesEnabled[i] = (planesEnabled & clippingPlanesEnableMask) > 0;
                clippingPlanesEnableMask <<= 1;
            }
            updateClipPlanes(viewProj);
        }

        /// <summary>
        /// All six entries are always uploaded, with disabled planes replaced by a zero plane, so
        /// the buffer never holds stale values for them.
        /// </summary>
        internal void updateClipPlanes(Matrix viewProj)
        {
            Plane[] transformedPlanes;
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                // On feature level 9 the enabled planes are transformed by viewProj before upload;
                // on higher levels they are uploaded as given.
                if (sharpDXRenderer.IsFeatureLevel9)
                {
                    transformedPlanes =
                    clipPlanes.Select((x, i) => clippingPlanesEnabled[i] ? Plane.Transform(x, viewProj) : new Plane(0, 0, 0, 0)).ToArray();
                }
                else
                {
                    // inverseDepth only replaces disabled planes with zero and returns enabled
                    // planes unchanged.
                    transformedPlanes =
                    clipPlanes.Select((x, i) => inverseDepth(x, i)).ToArray();
                }

                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    // Writes the whole array into the default-usage constant buffer; the array
                    // holds exactly six planes, matching the buffer size.
                    sharpDXRenderer.Context.UpdateSubresource(transformedPlanes, clipPlanesBuffer);
                }
            }
        }

        /// <summary>
        /// pRenderState must not be null, because the switch reads RenderMode before anything else;
        /// pObject may be null, and then only the device state changes.
        /// </summary>
        internal void SetObjectFillMode(APart3D pObject, RenderState3D pRenderState)
        {
            if (pObject != null)
            {
                // Clears earlier per-object overrides first, so each mode starts from the same
                // state before adding its own.
                pObject.Reset(false, true);
            }
            switch (pRenderState.RenderMode)
            {
                case RenderMode3D.RenderModeEnum.Solid:
                    useRasterState_solid(pObject);
                    break;
                case RenderMode3D.RenderModeEnum.SolidWireframe:
                    useRasterState_solid(pObject);
                    break;
                case RenderMode3D.RenderModeEnum.Transparent:
                    useRasterState_transparent(pObject);
                    break;
                case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    // Wireframe fill with the line color and no diffuse lighting;
                    // useRasterState_wireframe also resets the object's transparency.
                    useRasterState_wireframe(pObject);
                    if (pObject != null)
                    {
                        pObject.SetColorOverride((pRenderState != null ? pRenderState.LineColor : System.Drawing.Color.Black));
                        pObject.IgnoreDiffuse(true);
                    }
                    break;
                case RenderMode3D.RenderModeEnum.BoundingBox:
                    if (pObject != null)
                    {
                        pObject.DrawBoundingBoxOnly(true);
                    }
                    useRasterState_solid(pObject);
                    break;
                case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    if (pObject != null)
                    {
                        pObject.DrawBoundingMeshOnly(true);
                    }
                    useRasterState_solid(pObject);
                    break;
                // Only sets the bounding-box flag and leaves the rasterizer state as the last call
                // set it.
                case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    if (pObject != null)
                    {
                        pObject.DrawBoundingBoxOnly(true);
                    }
                    break;
                case RenderMode3D.RenderModeEnum.Wireframe:
                    useRasterState_wireframe(pObject);
                    if (pObject != null)
                    {
                        pObject.SetColorOverride((pRenderState != null ? pRenderState.LineColor : System.Drawing.Color.Black));
                        pObject.IgnoreDiffuse(true);
                    }
                    break;
                case RenderMode3D.RenderModeEnum.ShadedWireframe:
                    useRasterState_wireframe(pObject);
                    break;
                // Fills the surfaces in the background color with no diffuse lighting, in solid
                // mode with no culling.
                case RenderMode3D.RenderModeEnum.HiddenWireframe:
                    if (pObject != null)
                    {
                        pObject.SetColorOverride(pRenderState.BackgroundColor);
                        pObject.IgnoreDiffuse(true);
                    }
                    useRasterState_solid(pObject);
                    break;
                // Vertices only sets the line color, and ShadedVertices sets nothing, so both
                // leave the rasterizer and blend states as they were.
                case RenderMode3D.RenderModeEnum.Vertices:
                    if (pObject != null)
                    {
                        pObject.SetColorOverride((pRenderState != null ? pRenderState.LineColor : System.Drawing.Color.Black));
                    }
                    break;
                case RenderMode3D.RenderModeEnum.ShadedVertices:
                    break;
                // The surface takes the background color while outlines are drawn and the bounding
                // box is hidden.
                case RenderMode3D.RenderModeEnum.Illustration:
                    useRasterState_solid(pObject);
                    if (pObject != null)
                    {
                        pObject.SetColorOverride(pRenderState.BackgroundColor);
                        pObject.IgnoreDiffuse(true);
                        pObject.DrawOutline(true);
                        pObject.DoDrawBoundingBox(false);
                    }
                    break;
                case RenderMode3D.RenderModeEnum.SolidOutline:
                    useRasterState_solid(pObject);
                    if (pObject != null)
                    {
                        pObject.DrawOutline(true);
                        pObject.DoDrawBoundingBox(false);
                    }
                    break;
                case RenderMode3D.RenderModeEnum.ShadedIllustration:
                    useRasterState_solid(pObject);
                    if (pObject != null)
                    {
                        // Outlines are drawn shaded with a white color; unlike Illustration, no
                        // color override or diffuse change is applied.
                        pObject.DrawShadedOutline(true, new Mirilix.NORTEVEX.BBColor4(System.Drawing.Color.White));
                        pObject.DoDrawBoundingBox(false);
                    }
                    break;
                default:
                    useRasterState_solid(pObject);
                    break;
            }
        }

        /// <summary>
        /// Returns true only for SolidWireframe, TransparentWireframe,
        /// TransparentBoundingBoxOutline and HiddenWireframe, which are the only modes where it
        /// applies a further raster setup; every other mode returns false with, at most, outlines
        /// turned off.
        /// </summary>
        internal bool SetObjectToWire(APart3D pObject, RenderState3D pRenderState)
        {
            switch (pRenderState.RenderMode)
            {
                case RenderMode3D.RenderModeEnum.Solid:
                    break;
                case RenderMode3D.RenderModeEnum.SolidWireframe:
                    useRasterState_wireframe(pObject);
                    if (pObject != null)
                    {
                        pObject.SetColorOverride((pRenderState != null ? pRenderState.LineColor : System.Drawing.Color.Black));
                        pObject.IgnoreDiffuse(true);
                    }
                    return true;
                case RenderMode3D.RenderModeEnum.Transparent:
                    break;
                case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    // Clears the wireframe color override before switching to transparent state,
                    // so the object is drawn half transparent with front faces culled.
                    if (pObject != null)
                    {
                        pObject.Reset(false, true);
                    }
                    useRasterState_transparent(pObject);
                    return true;
                case RenderMode3D.RenderModeEnum.BoundingBox:
                    break;
                case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    break;
                case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    if (pObject != null)
                    {
                        pObject.DrawBoundingMeshOnly(true);
                    }
                    useRasterState_solid(pObject);
                    return true;
                case RenderMode3D.RenderModeEnum.Wireframe:
                    break;
                case RenderMode3D.RenderModeEnum.ShadedWireframe:
                    break;
                case RenderMode3D.RenderModeEnum.HiddenWireframe:
                    useRasterState_wireframe(pObject);
                    if (pObject != null)
                    {
                        pObject.SetColorOverride((pRenderState != null ? pRenderState.LineColor : System.Drawing.Color.Black));
                        pObject.IgnoreDiffuse(true);
                    }
                    return true;
                case RenderMode3D.RenderModeEnum.Vertices:
                    break;
                case RenderMode3D.RenderModeEnum.ShadedVertices:
                    break;
                case RenderMode3D.RenderModeEnum.Illustration:
                    // These three modes only switch outline drawing off and leave the device state
                    // unchanged.
                    pObject?.DrawOutline(false);
                    break;
                case RenderMode3D.RenderModeEnum.SolidOutline:
                    pObject?.DrawOutline(false);
                    break;
                case RenderMode3D.RenderModeEnum.ShadedIllustration:
                    pObject?.DrawOutline(false);
                    break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Solid fill, no culling; also clears the object's transparency through
        /// useBlendState_solid.
        /// </summary>
        private void useRasterState_solid(APart3D pObject)
        {

            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                rasterizerStateDescription.CullMode = CullMode.None;
                rasterizerStateDescription.FillMode = FillMode.Solid;
                rasterizerState.Dispose();
                rasterizerState = new RasterizerState(sharpDXRenderer.Device, rasterizerStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.Rasterizer.State = rasterizerState;
                }
                CurrentFillMode = FillMode.Solid;
                useBlendState_solid(pObject);
            }
        }

        private void useRasterState_transparent(APart3D pObject)
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                // Culling front faces leaves only the back faces visible; the object is also set
                // to 0.5 transparency.
                rasterizerStateDescription.CullMode = CullMode.Front;
                rasterizerStateDescription.FillMode = FillMode.Solid;
                rasterizerState.Dispose();
                rasterizerState = new RasterizerState(sharpDXRenderer.Device, rasterizerStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.Rasterizer.State = rasterizerState;
                }
                CurrentFillMode = FillMode.Solid;
                useBlendState_transparent(pObject);
            }
        }

        /// <summary>
        /// Wireframe fill with no culling, so the edges of both faces are drawn; transparency is
        /// cleared as in solid mode.
        /// </summary>
        private void useRasterState_wireframe(APart3D pObject)
        {
            if (sharpDXRenderer != null && !sharpDXRenderer.Disposed)
            {
                rasterizerStateDescription.CullMode = CullMode.None;
                rasterizerStateDescription.FillMode = FillMode.Wireframe;
                rasterizerState.Dispose();
                rasterizerState = new RasterizerState(sharpDXRenderer.Device, rasterizerStateDescription);
                lock (sharpDXRenderer.GetDeviceContextLock())
                {
                    sharpDXRenderer.Context.Rasterizer.State = rasterizerState;
                }
                CurrentFillMode = FillMode.Wireframe;
                useBlendState_solid(pObject);
            }
        }

        /// <summary>
        /// Only the object's own transparency changes here; the device blend state is not touched.
        /// </summary>
        private void useBlendState_transparent(APart3D pObject)
        {
            if (pObject != null)
            {
                pObject.SetTransparency(.5f);
            }
        }

        private void useBlendState_solid(APart3D pObject)
        {
            if (pObject != null)
            {
                pObject.ResetTransparency();
            }
        }
        
        /// <summary>
        /// Returns a zero plane for a disabled index and the plane unchanged otherwise; no
        /// transformation is applied.
        /// </summary>
        private Plane inverseDepth(Plane plane, int index)
        {
            if (!clippingPlanesEnabled[index])
            {
                return new Plane(0, 0, 0, 0);
            }
            return plane;
        }
    }
}
