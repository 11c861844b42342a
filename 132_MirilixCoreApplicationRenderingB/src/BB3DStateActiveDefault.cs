/*
 * Runs the live, interactive 3D display: the scene is visible and enabled, the hover bar is
 * allowed, and no snapshot is shown. Each event handler checks its arguments and either asks the
 * context for a new state through Transition3DState or leaves the state as it is. Draw renders the
 * scene and passes DrawSelectMesh as a callback, so the selection mesh is drawn inside the same
 * render pass.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Default display state for the <see cref="VisibleSceneContext"/> containing a live 3D model.
    /// </summary>
    public class BB3DStateActiveDefault : ABB3DState
    {
        public override bool SceneVisible      => true;
        public override bool ShowSnapshot      => false;
        public override bool SceneEnabled      => true;
        public override bool HoverBarAllowed   => true;

        public BB3DStateActiveDefault(VisibleSceneContext displayContext) : base(displayContext) { }

        public override void OnSelectabilityChanged(bool allowed)
        {
            base.OnSelectabilityChanged(allowed);

            // Losing selectability is ignored here; only gaining it moves the display to
            // Selectable.
            if (allowed)
                _displayContext.Transition3DState(BB3DState.Selectable);
        }

        internal override void OnPreferencesUpdated()
        {
            base.OnPreferencesUpdated();

            if (!APreferences.Keg.Annotation3DRenderingEnabled)
                _displayContext.Transition3DState(BB3DState.Disabled);
        }

        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)
        {
            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            // An empty 3D rectangle counts as off screen even when it intersects the annotation
            // bounds. The off-screen test runs before inMarkup, so a pointer inside a markup that
            // is not visible still leads to OffScreen.
            if (!parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty)
                _displayContext.Transition3DState(BB3DState.OffScreen);
            else if (inMarkup)
                _displayContext.Transition3DState(BB3DState.MarkupView);
        }

        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)
        {
            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            // Both branches need settleOnMarkup. For example, transitioning true with
            // settleOnMarkup false matches neither branch, and the state stays ActiveDefault.
            if (transitioning && settleOnMarkup)
                _displayContext.Transition3DState(BB3DState.Transition);
            else if (_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet && settleOnMarkup)
                _displayContext.Transition3DState(BB3DState.MarkupView);
        }

        internal override void OnFocusChanging(bool willAcquireFocus)
        {
            base.OnFocusChanging(willAcquireFocus);

            if (!willAcquireFocus)
                _displayContext.Transition3DState(BB3DState.OutOfFocus);
        }

        public override void Draw(bool isMidTransform = false, System.Action drawOverlay = null, System.Action<SectionPlane, RenderState3D> drawCSTransformer = null)
        {
            _displayContext.Scene.Render(_displayContext.Renderer, false, isMidTransform, DrawSelectMesh, drawOverlay, drawCSTransformer);
        }

        private void DrawSelectMesh()
        {
            if (_displayContext.Scene.WorldSelectMesh != null)
            {
                A3DRenderer renderer = _displayContext.Scene.RenderState.CurrentRenderer;

                // Selection lighting is switched on and the clip plane disabled before drawing, so
                // section clipping does not cut the selection mesh. PushClippingInfoToRenderer
                // then restores the cross-section clipping and LightingReset restores the
                // lighting; skipping either would carry the changes into the rest of the render.
                renderer.Lighting.SelectionMeshLightingOn();
                renderer.DisableClipPlane();

                _displayContext.Scene.WorldSelectMesh.DrawParts(0, _displayContext.Scene.RenderState, false);

                _displayContext.Scene.RenderState.CrossSectionManager.PushClippingInfoToRenderer(renderer);

                renderer.Lighting.LightingReset();
            }
        }
    }
}
