/*
 * Keeps rendering the live scene while the application lacks input focus, and remembers where to
 * return when focus comes back. OnStateActivated seeds the bounds, selectability and markup flags
 * from PreviousState. Bounds and selectability events keep these flags current without changing
 * state, and OnFocusChanging uses them when focus is regained. Draw and DrawSelectMesh render the
 * same way as the active default state.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using System;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Display state which is active when the application loses input focus.
    /// </summary>
    public class BB3DStateOutOfFocus : ABB3DState
    {
        /// <summary>
        /// True means the last known 3D bounds were off screen or empty. It starts false unless the
        /// state before this one was OffScreen.
        /// </summary>
        private bool _isOutOfBounds;
        private bool _selectable;
        private bool _inMarkup;

        public override bool SceneVisible       => true;
        public override bool ShowSnapshot       => false;
        public override bool SceneEnabled       => true;
        public override bool HoverBarAllowed    => true;

        public BB3DStateOutOfFocus(VisibleSceneContext displayContext) : base(displayContext) { }

        public override void OnSelectabilityChanged(bool allowed)
        {
            base.OnSelectabilityChanged(allowed);

            _selectable = allowed;
        }

        internal override void OnStateActivated()
        {
            base.OnStateActivated();

            _selectable = PreviousState == BB3DState.Selectable;
            _isOutOfBounds = PreviousState == BB3DState.OffScreen;
            _inMarkup = PreviousState == BB3DState.MarkupView;
        }

        internal override void OnPreferencesUpdated()
        {
            base.OnPreferencesUpdated();

            if (!APreferences.Keg.Annotation3DRenderingEnabled)
                _displayContext.Transition3DState(BB3DState.Disabled);
        }

        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)
        {
            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            if (transitioning && settleOnMarkup)
                _displayContext.Transition3DState(BB3DState.Transition);
        }

        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)
        {
            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            // Only records the change; unlike the active states, moving off screen here does not
            // change state until focus returns.
            _isOutOfBounds = !parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty;
            _inMarkup = inMarkup;
        }

        internal override void OnFocusChanging(bool willAcquireFocus)
        {
            // A focus-loss notification does nothing here. On regaining focus, the order is
            // bounds, selectability, then markup. For example, PreviousState Selectable with no
            // later bounds update returns to Selectable, but a bounds update that reported empty
            // 3D bounds sends the display to OffScreen first.
            if (willAcquireFocus)
            {
                if (_isOutOfBounds) // Model is not visible
                    _displayContext.Transition3DState(BB3DState.OffScreen);
                else if (_selectable)
                    _displayContext.Transition3DState(BB3DState.Selectable);
                else if (_inMarkup || (PreviousState == BB3DState.MarkupView && _displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet))
                    _displayContext.Transition3DState(BB3DState.MarkupView);
                else
                    _displayContext.Transition3DState(BB3DState.ActiveDefault);
            }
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

                // Uses the same sequence as the active default draw: selection lighting and no
                // clip plane for the selection mesh, then cross-section clipping and lighting are
                // restored so the rest of the render is unaffected.
                renderer.Lighting.SelectionMeshLightingOn();
                renderer.DisableClipPlane();

                _displayContext.Scene.WorldSelectMesh.DrawParts(0, _displayContext.Scene.RenderState, false);

                _displayContext.Scene.RenderState.CrossSectionManager.PushClippingInfoToRenderer(renderer);

                renderer.Lighting.LightingReset();
            }
        }
    }
}
