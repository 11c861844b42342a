/*
 * Drives the display while the scene's animation engine moves the view, and picks the next state
 * when that animation ends. Activation subscribes to the engine's AnimationFinished and
 * AnimationStopped events. Deactivation, a finished or stopped animation, or rendering being
 * switched off removes both handlers. Bounds and selectability updates only refresh fields here,
 * which the animation callbacks then read. A shared lock serialises the preference handler and the
 * two animation callbacks, and Draw renders the live scene with the selection mesh.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using System;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Display state which is active while the 3D model is switching its orientation, position, or zoom level.
    /// </summary>
    public class BB3DStateTransition : ABB3DState
    {
        /// <summary>
        /// Set only by OnBoundsUpdated; true when the 3D bounds miss the annotation bounds or are
        /// empty.
        /// </summary>
        private bool _isOutOfBounds;
        private bool _selectable;
        private bool _inMarkup;

        /// <summary>
        /// Taken by OnPreferencesUpdated, OnAnimationFinished and OnAnimationStopped, so only one
        /// of them at a time unsubscribes and chooses the next state.
        /// </summary>
        private readonly object _viewSyncLock = new object();

        /// <summary>
        /// Visibility follows the document view rather than a fixed value, so the live scene can be
        /// hidden mid-animation.
        /// </summary>
        public override bool SceneVisible       => _displayContext.DocumentViewIsVisible;
        public override bool ShowSnapshot       => false;
        public override bool SceneEnabled       => true;
        public override bool HoverBarAllowed    => true;

        public BB3DStateTransition(VisibleSceneContext displayContext) : base(displayContext) { }

        public override void OnSelectabilityChanged(bool allowed)
        {
            base.OnSelectabilityChanged(allowed);

            _selectable = allowed;
        }

        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)
        {
            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            _isOutOfBounds = !parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty;
            _inMarkup = inMarkup;
        }

        internal override void OnStateDeactivated()
        {
            base.OnStateDeactivated();

            _displayContext.Scene.AnimationEngine.AnimationFinished -= OnAnimationFinished;
            _displayContext.Scene.AnimationEngine.AnimationStopped -= OnAnimationStopped;
        }

        internal override void OnStateActivated()
        {
            base.OnStateActivated();

            _selectable = PreviousState == BB3DState.Selectable;

            // The handlers are attached here and removed in OnStateDeactivated, so a later
            // animation does not drive a state that is no longer active.
            _displayContext.Scene.AnimationEngine.AnimationFinished += OnAnimationFinished;
            _displayContext.Scene.AnimationEngine.AnimationStopped += OnAnimationStopped;

            _inMarkup = false;
        }

        internal override void OnPreferencesUpdated()
        {
            lock (_viewSyncLock)
            {
                if (!APreferences.Keg.Annotation3DRenderingEnabled)
                {
                    // The handlers come off before Stop, so a stop event raised by Stop cannot run
                    // OnAnimationStopped and pick a state other than Disabled.
                    _displayContext.Scene.AnimationEngine.AnimationFinished -= OnAnimationFinished;
                    _displayContext.Scene.AnimationEngine.AnimationStopped -= OnAnimationStopped;
                    _displayContext.Scene.AnimationEngine.Stop();
                    _displayContext.Transition3DState(BB3DState.Disabled);
                }
            }
        }

        public override void Draw(bool isMidTransform = false, Action drawOverlay = null, Action<SectionPlane, RenderState3D> drawCSTransformer = null)
        {
            _displayContext.Scene.Render(_displayContext.Renderer, false, isMidTransform, DrawSelectMesh, drawOverlay, drawCSTransformer);
        }

        private void DrawSelectMesh()
        {
            if (_displayContext.Scene.WorldSelectMesh != null)
            {
                A3DRenderer renderer = _displayContext.Scene.RenderState.CurrentRenderer;

                renderer.Lighting.SelectionMeshLightingOn();
                renderer.DisableClipPlane();

                _displayContext.Scene.WorldSelectMesh.DrawParts(0, _displayContext.Scene.RenderState, false);

                _displayContext.Scene.RenderState.CrossSectionManager.PushClippingInfoToRenderer(renderer);

                renderer.Lighting.LightingReset();
            }
        }

        private void OnAnimationFinished(BBMatrix44 arg1, BBMatrix44 arg2)
        {
            lock (_viewSyncLock)
            {
                // Both handlers come off first, so later events from the engine do not trigger
                // another state choice.
                _displayContext.Scene.AnimationEngine.AnimationFinished -= OnAnimationFinished;
                _displayContext.Scene.AnimationEngine.AnimationStopped -= OnAnimationStopped;

                // Visibility is checked first, then focus, selectability and the indicator
                // position. For example, in bounds with the document view visible, focus held, not
                // selectable and the indicator set, the result is MarkupView.
                if (_isOutOfBounds || !_displayContext.DocumentViewIsVisible) // Model is not visible
                    _displayContext.Transition3DState(BB3DState.OffScreen);
                else if (!_displayContext.HasFocus)
                    _displayContext.Transition3DState(BB3DState.OutOfFocus);
                else if (_selectable)
                    _displayContext.Transition3DState(BB3DState.Selectable);
                else if (_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet)
                    _displayContext.Transition3DState(BB3DState.MarkupView);
                else
                    _displayContext.Transition3DState(BB3DState.ActiveDefault);
            }
        }

        private void OnAnimationStopped()
        {
            lock (_viewSyncLock)
            {
                _displayContext.Scene.AnimationEngine.AnimationFinished -= OnAnimationFinished;
                _displayContext.Scene.AnimationEngine.AnimationStopped -= OnAnimationStopped;

                // Uses the same order as a finished animation, but a stopped animation never goes
                // to MarkupView; when nothing else applies, it falls back to ActiveDefault.
                if (_isOutOfBounds || !_displayContext.DocumentViewIsVisible)  // Model is not visible
                    _displayContext.Transition3DState(BB3DState.OffScreen);
                else if (!_displayContext.HasFocus)
                    _displayContext.Transition3DState(BB3DState.OutOfFocus);
                else if (_selectable)
                    _displayContext.Transition3DState(BB3DState.Selectable);
                else
                    _displayContext.Transition3DState(BB3DState.ActiveDefault);
            }
        }
    }
}
