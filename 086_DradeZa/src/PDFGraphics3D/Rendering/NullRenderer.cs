/*
 * Implements A3DRenderer without drawing anything: the frame, state, lighting, clip, depth, buffer
 * and draw overrides are empty, ToImage returns null and UpdateRenderModePass2 returns false. It
 * keeps only the width and height given to InitDirect3D or Resize, reports an origin of 0,0 and a
 * depth range of 0 to 1, and always claims to be initialized. The lighting and factory objects are
 * created once in the constructor and handed out by the Lighting and Factory properties.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics3D.Rendering
{
    public class NullRenderer : A3DRenderer
    {
        private NullLighting m_oLighting;
        private NullFactory m_oFactory;

        private int m_iWidth, m_iHeight;

        public int Allocations;

        /// <summary>
        /// Passes null as the second base argument; the factory is given this renderer.
        /// </summary>
        public NullRenderer(Scene3D scene)
            : base(scene, null)
        {
            m_oLighting = new NullLighting();
            m_oFactory = new NullFactory(this);
        }

        public override int X
        {
            get { return 0; }
        }

        public override int Y
        {
            get { return 0; }
        }

        public override float MinZ
        {
            get { return 0f; }
        }

        public override float MaxZ
        {
            get { return 1f; }
        }

        public override A3DFactory Factory
        {
            get { return m_oFactory; }
        }

        public override A3DLighting Lighting
        {
            get { return m_oLighting; }
        }

        public override bool IsInitialized
        {
            get { return true; }
        }

        /// <summary>
        /// Records the size, never asks for a remesh, ignores pToBitmap and always reports success.
        /// </summary>
        public override bool InitDirect3D(int pWidth, int pHeight, bool pToBitmap, out bool pRemeshRequired)
        {
            pRemeshRequired = false;
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            return true;
        }

        public override void Resize(int pWidth, int pHeight)
        {
            m_iWidth = pWidth;
            m_iHeight = pHeight;
        }

        /// <summary>
        /// Declared with new, so it hides the inherited Disposed and returns false only when read
        /// through a NullRenderer reference; through an A3DRenderer reference the base member is
        /// used.
        /// </summary>
        public new bool Disposed
        {
            get { return false; }
        }

        /// <summary>
        /// Has nothing to release and does not call the base implementation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Always null, so any caller asking for an image must handle a missing bitmap.
        /// </summary>
        public override PDFBitmap ToImage(bool pFlipImage = false)
        {
            return null;
        }

        /// <summary>
        /// A plain method, not an override, that does nothing.
        /// </summary>
        public void CheckPreview()
        {
        }

        public override void UpdateState(RenderState3D pRenderState)
        {
        }

        public override void UpdateLighting(Lighting3D.Lighting3DEnum pMode)
        {
        }

        public override void ClearDepthBuffer(RenderState3D pRenderState)
        {
        }

        public override void EnableDepthBuffer(bool pEnable)
        {
        }

        public override void SetModelVisibility(ModelVisible pVisibility)
        {
        }

        public override void EnableClipPlane(int pMask)
        {
        }

        public override void DisableClipPlane()
        {
        }

        public override void SetClipPlane(int pIndex, BBPlane pPlane)
        {
        }

        public override void BeginFrame(RenderState3D pRenderState)
        {
        }

        public override void FinalizeModel(RenderState3D pRenderState)
        {
        }

        public override void InitializeInSceneOverlay(RenderState3D pRenderState)
        {
        }

        public override void EndFrame(RenderState3D pRenderState, bool pToImage)
        {
        }

        public override void UpdateRenderModePass1(SceneNode pPart, RenderState3D pRenderState)
        {
        }

        /// <summary>
        /// Always false, whatever part or state is passed.
        /// </summary>
        public override bool UpdateRenderModePass2(SceneNode pPart, RenderState3D pRenderState)
        {
            return false;
        }

        public override void DrawSelectionMesh(SceneNode pSelectMesh, RenderState3D pRenderState)
        {
        }

        public override void DrawMarkupIndicators(SceneNode pPartMarkupIndicator, float pAspectRatio, RenderState3D pRenderState)
        {
        }

        public override void DrawUCS(SceneNode pPartUCS, RenderState3D pRenderState, float pAspectRatio)
        {
        }

        public override void DrawAsOverlay(SceneNode pPart, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f)
        {
        }

        public override void DrawMessage(SceneNode pPartMessage, RenderState3D pRenderState, float pFontSize)
        {
        }

        /// <summary>
        /// Zero until InitDirect3D or Resize supplies a size.
        /// </summary>
        public override int Width
        {
            get { return m_iWidth; }
        }

        public override int Height
        {
            get { return m_iHeight; }
        }

        /// <summary>
        /// Ignores the requested size, so Width and Height stay as they were.
        /// </summary>
        public override void PrepareOffscreenBuffer(int pWidth, int pHeight)
        {
        }

        public override void CleanUpOffscreenBuffer()
        {
        }
    }
}
