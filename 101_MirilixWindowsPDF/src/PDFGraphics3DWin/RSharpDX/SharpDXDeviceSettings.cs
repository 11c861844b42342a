/*
 * Holds the Direct3D 11 depth-stencil, rasterizer and blend states for one renderer, plus six clip
 * planes and a constant buffer for uploading them. Initialize builds each state from a description
 * kept in a field and binds it on the renderer's context. Every later setter edits that stored
 * description, disposes the old state object, creates a new one and rebinds it, so changes build
 * on each other from call to call. The render-mode methods turn a scene render state into a
 * rasterizer setup and into part flags such as outlines, colour overrides and transparency, while
 * clip planes are stored per index with an enable mask and written to the buffer as a whole array.
 */
using SharpDX.Direct3D11;
using System.Linq;

namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// Initialize must run before any state setter, because the setters dispose mDS, mRS or mBlend
    /// directly and those objects are created only there.
    /// </summary>
    public class SharpDXDeviceSettings
    {
        /// <summary>
        /// Supplies the device, the shared context, the SyncRoot lock, the Disposed flag and the
        /// feature-level test; a null or disposed renderer makes the state-changing methods return
        /// without touching the device.
        /// </summary>
        private ASharpDXRenderer mRenderer;

        /// <summary>
        /// Descriptions are kept next to their state objects because Direct3D 11 state objects
        /// cannot be edited; each setter changes one field here and rebuilds from it, so an earlier
        /// edit such as a disabled depth write survives a later EnableDepth call.
        /// </summary>
        private DepthStencilStateDescription mDSD;
        private RasterizerStateDescription mRSD;

        private DepthStencilState mDS;
        private RasterizerState mRS;

        private BlendStateDescription mBlendD;
        private BlendState mBlend; 

        /// <summary>
        /// Six planes, indexed 0 to 5, matching the six Vector4 slots of mClipPlaneBuffer; an index
        /// outside that range throws in WriteClipPlane.
        /// </summary>
        private SharpDX.Plane[] mClipPlanes;
        /// <summary>
        /// All false after construction and set from a bit mask in WriteClipPlanes(int, Matrix); a
        /// disabled plane is uploaded as all zeros.
        /// </summary>
        private bool[] mClipPlanesEnabled;
        private Buffer mClipPlaneBuffer;

        private FillMode mFillMode;

        /// <summary>
        /// Mirrors the fill mode most recently bound by this class; SetCullMode leaves it unchanged
        /// because it does not touch the fill mode.
        /// </summary>
        public FillMode CurrentFillMode
        {
            get { return mFillMode; }
            private set { mFillMode = value; }
        }

        /// <summary>
        /// Null until Initialize has run on a live renderer, and null again after Dispose; this
        /// class only fills it, and binding it to a shader stage happens elsewhere.
        /// </summary>
        public Buffer ClipPlaneBuffer
        {
            get { return mClipPlaneBuffer; }
        }

        /// <summary>
        /// Only allocates clip-plane storage and sets the fill-mode mirror; no device objects are
        /// created here.
        /// </summary>
        public SharpDXDeviceSettings(ASharpDXRenderer pRenderer)
        {
            mRenderer = pRenderer;

            CurrentFillMode = FillMode.Solid;

            mClipPlanes = new SharpDX.Plane[6];
            mClipPlanesEnabled = new bool[6];
        }

        internal void Initialize()
        {
            // Skipped entirely for a null or disposed renderer, which leaves every state object
            // and the clip buffer null.
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // Creation and binding run under the renderer's SyncRoot so no other user of the
                // shared context interleaves calls while the initial states are set.
                lock (mRenderer.SyncRoot)
                {
                    //Initialize the depth stencil state
                    mDSD = DepthStencilStateDescription.Default();
                    mDS = new DepthStencilState(mRenderer.Device, mDSD);
                    mRenderer.Context.OutputMerger.SetDepthStencilState(mDS);

                    //Initialize the rasterizer state
                    mRSD = RasterizerStateDescription.Default();
                    // Culling off draws both faces of each triangle; solid fill with no culling is
                    // also what RenderModeShading restores later, and multisampling stays on
                    // through every rebuild.
                    mRSD.CullMode = CullMode.None;
                    mRSD.FillMode = FillMode.Solid;
                    mRSD.IsMultisampleEnabled = true;
                    mRS = new RasterizerState(mRenderer.Device, mRSD);
                    mRenderer.Context.Rasterizer.State = mRS;

                    //Initialize the blend state
                    mBlendD = new BlendStateDescription();
                    // Alpha-to-coverage is on unless the renderer reports feature level 9;
                    // EnableDepthWeighting uses the same rule to switch it back on.
                    mBlendD.AlphaToCoverageEnable = !mRenderer.IsFeatureLevel9;
                    mBlendD.RenderTarget[0].IsBlendEnabled = true;
                    // Standard over blending for colour: result = src × srcAlpha + dst × (1 −
                    // srcAlpha); for example, a source alpha of 0.25 keeps 75% of the destination
                    // colour.
                    mBlendD.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
                    mBlendD.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
                    mBlendD.RenderTarget[0].BlendOperation = BlendOperation.Add;
                    // With BlendOperation.Maximum, Direct3D 11 ignores the two alpha factors and
                    // stores the larger alpha, so a pixel already at 0.8 stays 0.8 when a 0.5
                    // fragment is blended over it.
                    mBlendD.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
                    mBlendD.RenderTarget[0].DestinationAlphaBlend = BlendOption.Zero;
                    mBlendD.RenderTarget[0].AlphaBlendOperation = BlendOperation.Maximum;
                    mBlendD.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
                    mBlend = new BlendState(mRenderer.Device, mBlendD);
                    mRenderer.Context.OutputMerger.SetBlendState(mBlend);

                    // Six Vector4 values take 6 × 16 = 96 bytes, a multiple of 16 as constant
                    // buffers need; with Default usage and no CPU access, the buffer is filled
                    // only through UpdateSubresource in WriteClipPlanes.
                    mClipPlaneBuffer = new Buffer(mRenderer.Device, SharpDX.Utilities.SizeOf<SharpDX.Vector4>() * 6, ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
                }
            }
        }

        /// <summary>
        /// Releases the buffer and the three state objects and nulls each field, so a second call
        /// finds nulls and does nothing; a later Initialize recreates everything from default
        /// descriptions and drops earlier edits.
        /// </summary>
        public void Dispose()
        {
            if (mClipPlaneBuffer != null)
            {
                mClipPlaneBuffer.Dispose();
            }
            mClipPlaneBuffer = null;

            if (mDS != null)
            {
                mDS.Dispose();
            }
            mDS = null;

            if (mRS != null)
            {
                mRS.Dispose();
            }
            mRS = null;

            if (mBlend != null)
            {
                mBlend.Dispose();
            }
            mBlend = null;
        }

        internal void EnableDepth(bool b)
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // Edits the stored description rather than a fresh default, so the depth write
                // mask and other settings from earlier calls carry over into the rebuilt state.
                mDSD.IsDepthEnabled = b;
                mDS.Dispose();
                mDS = new DepthStencilState(mRenderer.Device, mDSD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.OutputMerger.SetDepthStencilState(mDS);
                }
            }
        }

        internal void EnableDepthWrite(bool b)
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // True writes depth for every pixel that passes the test (All); false keeps the
                // depth test but leaves the depth buffer unchanged (Zero).
                if (b)
                {
                    mDSD.DepthWriteMask = DepthWriteMask.All;
                }
                else
                {
                    mDSD.DepthWriteMask = DepthWriteMask.Zero;
                }
                mDS.Dispose();
                mDS = new DepthStencilState(mRenderer.Device, mDSD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.OutputMerger.SetDepthStencilState(mDS);
                }
            }
        }

        internal void DisableDepthWeighting()
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // Only alpha-to-coverage changes; colour blending as set by EnableTransparency
                // stays as it is.
                mBlendD.AlphaToCoverageEnable = false;
                mBlend.Dispose();
                mBlend = new BlendState(mRenderer.Device, mBlendD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.OutputMerger.SetBlendState(mBlend);
                }
            }
        }

        internal void EnableDepthWeighting()
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // Restores the value chosen in Initialize: on, unless the renderer reports feature
                // level 9.
                mBlendD.AlphaToCoverageEnable = !mRenderer.IsFeatureLevel9;
                mBlend.Dispose();
                mBlend = new BlendState(mRenderer.Device, mBlendD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.OutputMerger.SetBlendState(mBlend);
                }
            }
        }

        internal void EnableTransparency(bool b)
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // Toggles blending on render target 0 only; the blend factors stay in the
                // description, so turning it back on restores the same source-alpha blend.
                mBlendD.RenderTarget[0].IsBlendEnabled = b;
                mBlend.Dispose();
                mBlend = new BlendState(mRenderer.Device, mBlendD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.OutputMerger.SetBlendState(mBlend);
                }
            }
        }

        internal void SetFillMode(FillMode b)
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                mRSD.FillMode = b;
                mRS.Dispose();
                mRS = new RasterizerState(mRenderer.Device, mRSD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.Rasterizer.State = mRS;
                }
                // Updated only after the new state is bound, so a disposed renderer leaves both
                // the device and this property unchanged.
                CurrentFillMode = b;
            }
        }

        internal void SetCullMode(CullMode b)
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // Only the cull mode in the description changes, so the current fill mode is kept.
                mRSD.CullMode = b;
                mRS.Dispose();
                mRS = new RasterizerState(mRenderer.Device, mRSD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.Rasterizer.State = mRS;
                }
            }
        }

        public void InitializeInSceneOverlay(DradeZa.PDFGraphics3D.Scene.RenderState3D pRenderState)
        {
            // The extra mRS null check makes this a no-op before Initialize; it sets solid,
            // two-sided rasterization as RenderModeShading does, but leaves part transparency
            // alone.
            if (mRenderer != null && !mRenderer.Disposed && mRS != null)
            {
                mRSD.CullMode = CullMode.None;
                mRSD.FillMode = FillMode.Solid;
                mRS.Dispose();
                mRS = new RasterizerState(mRenderer.Device, mRSD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.Rasterizer.State = mRS;
                }
                CurrentFillMode = FillMode.Solid;
            }
        }

        internal void WriteClipPlane(int i, SharpDX.Plane pPlane, SharpDX.Matrix pViewProj)
        {
            // The plane is stored untransformed; the upload of all six happens here only if this
            // index is already enabled, otherwise it waits for the next WriteClipPlanes call.
            mClipPlanes[i] = pPlane;
            if (mClipPlanesEnabled[i])
            {
                WriteClipPlanes(pViewProj);
            }
        }

        internal void WriteClipPlanes(int pClipPlanesEnabled, SharpDX.Matrix pViewProj)
        {
            // Bit j of the mask enables plane j; for a mask of 5 (binary 101), j=0 tests 1 (on),
            // j=1 tests 2 (off), j=2 tests 4 (on), and planes 3 to 5 are off; bits above bit 5 are
            // ignored.
            int i = 1;
            for (int j = 0; j < 6; j++)
            {
                mClipPlanesEnabled[j] = (pClipPlanesEnabled & i) > 0;
                i <<= 1;
            }
            // The whole array is uploaded, even when the mask has not changed.
            WriteClipPlanes(pViewProj);
        }

        internal void WriteClipPlanes(SharpDX.Matrix pViewProj)
        {
            // Builds a six-element array in plane order and copies it into the constant buffer; a
            // null buffer, as before Initialize or after Dispose, skips the upload.
            if (mRenderer != null && !mRenderer.Disposed && mClipPlaneBuffer != null)
            {
                SharpDX.Plane[] lPlanes;
                // At feature level 9 the enabled planes are transformed by pViewProj before
                // upload; otherwise they are sent as stored.
                if (mRenderer.IsFeatureLevel9)
                {
                    // The indexed Select overload supplies i, so each plane is paired with its own
                    // enable flag.
                    lPlanes = mClipPlanes.Select((x, i) => mClipPlanesEnabled[i] ? SharpDX.Plane.Transform(x, pViewProj) : new SharpDX.Plane(0, 0, 0, 0)).ToArray();
                }
                else
                {
                    lPlanes = mClipPlanes.Select((x, i) => GetPlaneIfEnabled(x, i)).ToArray();
                }
                lock(mRenderer.SyncRoot)
                {
                    // One write copies the 96 bytes of six planes, matching the buffer size set in
                    // Initialize; it runs under SyncRoot because it uses the shared context.
                    mRenderer.Context.UpdateSubresource(lPlanes, mClipPlaneBuffer);
                }
            }
        }

        internal void SetBaseMode(DradeZa.PDFGraphics3D.Scene.APart3D pRenderObject, DradeZa.PDFGraphics3D.Scene.RenderState3D pRenderState)
        {
            // The part is reset with (false, true) before the mode's flags are applied; a null
            // part still gets the device state changes, and most modes go through
            // RenderModeShading for solid, two-sided, opaque drawing.
            if (pRenderObject != null)
            {
                pRenderObject.Reset(false, true);
            }
            switch (pRenderState.RenderMode)
            {
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.OBJECT_SHADED:
                    RenderModeShading(pRenderObject);
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.NONE:
                    RenderModeShading(pRenderObject);
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TRANSCLUCENT_OLD:
                    // The translucent mode culls front faces and sets the part's transparency to
                    // 0.5.
                    RenderModeTransclucentOld(pRenderObject);
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.HIDDEN_LINE_MEASURE:
                    RenderModeShading(pRenderObject);
                    if (pRenderObject != null)
                    {
                        // The part is filled with the background colour, diffuse ignored and
                        // outline drawn, so its faces blend into the background and the outline
                        // carries the shape.
                        pRenderObject.SetColorOverride(pRenderState.BackgroundColor);
                        pRenderObject.IgnoreDiffuse(true);
                        pRenderObject.DrawOutline(true);
                        pRenderObject.DoDrawBoundingBox(false);
                    }
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.BACK_POLYGON:
                    RenderModeShading(pRenderObject);
                    if (pRenderObject != null)
                    {
                        pRenderObject.DrawShadedOutline(true, Mirilix.NORTEVEX.BBColor4.White);
                        pRenderObject.DoDrawBoundingBox(false);
                    }
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.SHADED_OUTLINE:
                    RenderModeShading(pRenderObject);
                    if (pRenderObject != null)
                    {
                        pRenderObject.DrawOutline(true);
                        pRenderObject.DoDrawBoundingBox(false);
                    }
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.BOUNDING_BOX_ONLY:
                    if (pRenderObject != null)
                    {
                        pRenderObject.DrawBoundingBoxOnly(true);
                    }
                    RenderModeShading(pRenderObject);
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.BOUNDING_MESH:
                    if (pRenderObject != null)
                    {
                        pRenderObject.DrawBoundingMeshOnly(true);
                    }
                    RenderModeShading(pRenderObject);
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TOP_PROFILE:
                    // Unlike the bounding box case, no rasterizer state is set here, so the
                    // previous fill and cull modes stay in effect.
                    if (pRenderObject != null)
                    {
                        pRenderObject.DrawBoundingBoxOnly(true);
                    }
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.SELECTED_OVERLAY:
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.IGNORED_OVERLAY:
                    // Both overlay modes draw wireframe in the render state's line colour, falling
                    // back to black, with diffuse ignored.
                    RenderModeWireFrameNoBack(pRenderObject);
                    if (pRenderObject != null)
                    {
                        pRenderObject.SetColorOverride(pRenderState != null ? pRenderState.LineColor : Mirilix.Core.Graphics.BBColor.Black);
                        pRenderObject.IgnoreDiffuse(true);
                    }
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.WIRE_FRAME_NO_BACK:
                    RenderModeWireFrameNoBack(pRenderObject);
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.LINE_THICKNESS_PDTOOLS_SHADED_OUTLINE:
                    if (pRenderObject != null)
                    {
                        pRenderObject.SetColorOverride(pRenderState.BackgroundColor);
                        pRenderObject.IgnoreDiffuse(true);
                    }
                    RenderModeShading(pRenderObject);
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.LINE_THICKNESS_PDTOOLS:
                    // Only the line colour is set; the current rasterizer state is kept.
                    if (pRenderObject != null)
                    {
                        pRenderObject.SetColorOverride(pRenderState != null ? pRenderState.LineColor : Mirilix.Core.Graphics.BBColor.Black);
                    }
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.LINE_THICKNESS_AND_BOUNDING_BOX_ONLY:
                    // The part stays as the reset left it, with no rasterizer change.
                    break;
                default:
                    RenderModeShading(pRenderObject);
                    break;
            }
        }

        /// <summary>
        /// Returns true only for NONE, TOP_PROFILE, IGNORED_OVERLAY and
        /// LINE_THICKNESS_PDTOOLS_SHADED_OUTLINE, each of which reconfigures the rasterizer and the
        /// part; NONE and LINE_THICKNESS_PDTOOLS_SHADED_OUTLINE switch to wireframe, TOP_PROFILE to
        /// solid shading and IGNORED_OVERLAY to translucent. Unlike SetBaseMode it resets the part
        /// only for IGNORED_OVERLAY.
        /// </summary>
        internal bool SetBaseModeReturnWireframe(DradeZa.PDFGraphics3D.Scene.APart3D pRenderObject, DradeZa.PDFGraphics3D.Scene.RenderState3D pRenderState)
        {
            switch (pRenderState.RenderMode)
            {
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.OBJECT_SHADED:
                    return false;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TRANSCLUCENT_OLD:
                    return false;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.NONE:
                    RenderModeWireFrameNoBack(pRenderObject);
                    if (pRenderObject != null)
                    {
                        pRenderObject.SetColorOverride(pRenderState != null ? pRenderState.LineColor : Mirilix.Core.Graphics.BBColor.Black);
                        pRenderObject.IgnoreDiffuse(true);
                    }
                    return true;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.HIDDEN_LINE_MEASURE:
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.SHADED_OUTLINE:
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.BACK_POLYGON:
                    // The outline modes switch the outline off again and keep the rest of the
                    // earlier setup, with no rasterizer change.
                    if (pRenderObject != null)
                    {
                        pRenderObject.DrawOutline(false);
                    }
                    return false;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.BOUNDING_BOX_ONLY:
                    return false;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.BOUNDING_MESH:
                    return false;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TOP_PROFILE:
                    if (pRenderObject != null)
                    {
                        // Switches to the bounding mesh and solid shading; SetBaseMode's
                        // TOP_PROFILE case sets the bounding box only.
                        pRenderObject.DrawBoundingMeshOnly(true);
                    }
                    RenderModeShading(pRenderObject);
                    return true;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.SELECTED_OVERLAY:
                    return false;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.WIRE_FRAME_NO_BACK:
                    return false;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.IGNORED_OVERLAY:
                    if (pRenderObject != null)
                    {
                        // The part is reset first and then drawn translucent: front faces culled
                        // and transparency 0.5.
                        pRenderObject.Reset(false, true);
                    }
                    RenderModeTransclucentOld(pRenderObject);
                    return true;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.LINE_THICKNESS_PDTOOLS_SHADED_OUTLINE:
                    RenderModeWireFrameNoBack(pRenderObject);
                    if (pRenderObject != null)
                    {
                        pRenderObject.SetColorOverride(pRenderState != null ? pRenderState.LineColor : Mirilix.Core.Graphics.BBColor.Black);
                        pRenderObject.IgnoreDiffuse(true);
                    }
                    return true;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.LINE_THICKNESS_PDTOOLS:
                    return false;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.LINE_THICKNESS_AND_BOUNDING_BOX_ONLY:
                    return false;
            }
            // Modes not listed, and every case returning false above, leave the device state
            // untouched.
            return false;
        }

        private void RenderModeShading(DradeZa.PDFGraphics3D.Scene.APart3D pRenderObject)
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                mRSD.CullMode = CullMode.None;
                mRSD.FillMode = FillMode.Solid;
                mRS.Dispose();
                mRS = new RasterizerState(mRenderer.Device, mRSD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.Rasterizer.State = mRS;
                }
                CurrentFillMode = FillMode.Solid;
                // Resetting the part's transparency is what sets this apart from
                // InitializeInSceneOverlay, which applies the same rasterizer state.
                SetPartOpaque(pRenderObject);
            }
        }

        private void RenderModeTransclucentOld(DradeZa.PDFGraphics3D.Scene.APart3D pRenderObject)
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // Culling front faces means only back-facing triangles are drawn in this pass.
                mRSD.CullMode = CullMode.Front;
                mRSD.FillMode = FillMode.Solid;
                mRS.Dispose();
                mRS = new RasterizerState(mRenderer.Device, mRSD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.Rasterizer.State = mRS;
                }
                CurrentFillMode = FillMode.Solid;
                SetPartTransparent(pRenderObject);
            }
        }

        private void RenderModeWireFrameNoBack(DradeZa.PDFGraphics3D.Scene.APart3D pRenderObject)
        {
            if (mRenderer != null && !mRenderer.Disposed)
            {
                // Wireframe with culling off, so edges of back-facing triangles are drawn as well
                // as front ones.
                mRSD.CullMode = CullMode.None;
                mRSD.FillMode = FillMode.Wireframe;
                mRS.Dispose();
                mRS = new RasterizerState(mRenderer.Device, mRSD);

                lock (mRenderer.SyncRoot)
                {
                    mRenderer.Context.Rasterizer.State = mRS;
                }
                CurrentFillMode = FillMode.Wireframe;
                SetPartOpaque(pRenderObject);
            }
        }

        private void SetPartTransparent(DradeZa.PDFGraphics3D.Scene.APart3D pRenderObject)
        {
            if (pRenderObject != null)
            {
                // The fixed 0.5 value is the only transparency this class applies.
                pRenderObject.SetTransparency(0.5f);
            }
        }

        private void SetPartOpaque(DradeZa.PDFGraphics3D.Scene.APart3D pRenderObject)
        {
            if (pRenderObject != null)
            {
                // A null part is skipped, so the render-mode methods can change only the device
                // state.
                pRenderObject.ResetTransparency();
            }
        }

        private SharpDX.Plane GetPlaneIfEnabled(SharpDX.Plane x, int i)
        {
            // Used above feature level 9: enabled planes pass through unchanged and disabled ones
            // become (0,0,0,0).
            return mClipPlanesEnabled[i] ? x : new SharpDX.Plane(0, 0, 0, 0);
        }
    }
}
