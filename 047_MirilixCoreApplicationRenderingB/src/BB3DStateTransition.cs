/*
 * Implements the state used while the camera animates towards a new view, in which the scene is
 * drawn while the document view is visible, stays enabled and allows the hover bar. On activation
 * it subscribes to the scene's animation engine. When the animation finishes or is stopped, it
 * picks the next state from its recorded bounds, its selectability and the current view. Both
 * event handlers, the preferences check and deactivation all unsubscribe, and a shared lock keeps
 * a preference change and an animation end from running at the same time.
 */
using System;






using DradeZa;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.Graphics;



using Mirilix.Core.NORTEVEX;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public class BB3DStateTransition : ABB3DState

    {

        private bool _isOutOfBounds;

        private bool _selectable;

        private bool _inMarkup;



        /// <summary>
        /// Guards the preferences handler and both animation handlers, so only one of them can
        /// choose the next state at a time.
        /// </summary>
        private object _viewSyncLock = new object();



        public BB3DStateTransition(VisibleSceneContext displayContext) : base(displayContext)

        { }



        public override bool SceneVisible => _displayContext.DocumentViewIsVisible;

        public override bool ShowSnapshot => false;



        public override bool SceneEnabled => true;



        public override bool HoverBarAllowed => true;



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

            // Subscribing here and unsubscribing in OnStateDeactivated ties the handlers to the
            // time this state is active. Selectability is carried over only from a previous
            // Selectable state.
            _selectable = PreviousState == BB3DState.Selectable;

            _displayContext.Scene.AnimationEngine.AnimationFinished += OnAnimationFinished;

            _displayContext.Scene.AnimationEngine.AnimationStopped += OnAnimationStopped;

            _inMarkup = false;

        }



        internal override void OnPreferencesUpdated()

        {

            lock (_viewSyncLock)

            {

                // Handlers are removed before Stop is called so that, if stopping raises
                // AnimationStopped, OnAnimationStopped does not choose a state ahead of Disabled.
                if (!APreferences.Keg.Annotation3DRenderingEnabled)

                {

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



        /// <summary>
        /// Draws the selection mesh without clipping under selection lighting, then restores
        /// cross-section clipping and lighting. It does nothing without a mesh.
        /// </summary>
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

                // Both handlers are removed first, so a later Stopped or Finished event cannot
                // trigger a second transition from this state.
                _displayContext.Scene.AnimationEngine.AnimationFinished -= OnAnimationFinished;

                _displayContext.Scene.AnimationEngine.AnimationStopped -= OnAnimationStopped;

                // The order is: hidden or out of bounds, then focus, then selectability, then the
                // markup indicator. For example, in view and focused, not selectable, with the
                // current view's indicator position set, the animation ends in MarkupView.
                if (_isOutOfBounds || !_displayContext.DocumentViewIsVisible)

                {

                    _displayContext.Transition3DState(BB3DState.OffScreen);

                }

                else if (!_displayContext.HasFocus)

                {

                    _displayContext.Transition3DState(BB3DState.OutOfFocus);

                }

                else if (_selectable)

                {

                    _displayContext.Transition3DState(BB3DState.Selectable);

                }

                else if (_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet)

                {

                    _displayContext.Transition3DState(BB3DState.MarkupView);

                }

                else

                {

                    _displayContext.Transition3DState(BB3DState.ActiveDefault);

                }

            }

        }



        private void OnAnimationStopped()

        {

            lock (_viewSyncLock)

            {

                _displayContext.Scene.AnimationEngine.AnimationFinished -= OnAnimationFinished;

                _displayContext.Scene.AnimationEngine.AnimationStopped -= OnAnimationStopped;

                // This follows the same order as on finish, except that a stopped animation never
                // ends in MarkupView. Once visibility, focus and selectability pass, it always
                // goes to ActiveDefault.
                if (_isOutOfBounds || !_displayContext.DocumentViewIsVisible)

                {

                    _displayContext.Transition3DState(BB3DState.OffScreen);

                }

                else if (!_displayContext.HasFocus)

                {

                    _displayContext.Transition3DState(BB3DState.OutOfFocus);

                }

                else if (_selectable)

                {

                    _displayContext.Transition3DState(BB3DState.Selectable);

                }

                else

                {

                    _displayContext.Transition3DState(BB3DState.ActiveDefault);

                }

            }

        }

    }

}
