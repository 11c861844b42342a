/*
 * Implements the state used while the annotation lacks focus, in which the live scene is still
 * drawn and enabled and the hover bar is allowed. It records bounds, selectability and markup from
 * events instead of acting on them. When focus is about to be acquired, it picks the next state
 * from those records. Rendering being switched off goes to Disabled, an animated move to a markup
 * goes to Transition, and Draw renders the scene with the selection mesh as the default state
 * does.
 */
using System;






using DradeZa;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.Graphics;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public class BB3DStateOutOfFocus : ABB3DState

    {

        private bool _isOutOfBounds;

        private bool _selectable;

        private bool _inMarkup;



        public BB3DStateOutOfFocus(VisibleSceneContext displayContext) : base(displayContext)

        { }



        public override bool SceneVisible => true;

        public override bool ShowSnapshot => false;



        public override bool SceneEnabled => true;

        public override bool HoverBarAllowed => true;



        public override void OnSelectabilityChanged(bool allowed)

        {

            base.OnSelectabilityChanged(allowed);

            _selectable = allowed;

        }



        internal override void OnStateActivated()

        {

            base.OnStateActivated();

            // Flags start from the state that was left: a previous OffScreen means out of bounds,
            // a previous Selectable means selectable, and a previous MarkupView means in markup.
            // Later events overwrite them.
            _selectable = PreviousState == BB3DState.Selectable;

            _isOutOfBounds = PreviousState == BB3DState.OffScreen;

            _inMarkup = PreviousState == BB3DState.MarkupView;

        }



        internal override void OnPreferencesUpdated()

        {

            base.OnPreferencesUpdated();

            if (!APreferences.Keg.Annotation3DRenderingEnabled)

            {

                _displayContext.Transition3DState(BB3DState.Disabled);

            }

        }



        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)

        {

            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            if (transitioning & settleOnMarkup)

            {

                _displayContext.Transition3DState(BB3DState.Transition);

            }

        }



        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)

        {

            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            _isOutOfBounds = !parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty;

            _inMarkup = inMarkup;

        }



        /// <summary>
        /// A focus loss leaves the state unchanged, and the base method is not called.
        /// </summary>
        internal override void OnFocusChanging(bool willAcquireFocus)

        {

            // On gaining focus, bounds come first, then selectability, then markup. For example,
            // in bounds, not selectable, _inMarkup false and PreviousState MarkupView with an
            // indicator position set gives MarkupView; without the indicator position it gives
            // ActiveDefault.
            if (willAcquireFocus)

            {

                if (_isOutOfBounds)

                {

                    _displayContext.Transition3DState(BB3DState.OffScreen);

                }

                else if (_selectable)

                {

                    _displayContext.Transition3DState(BB3DState.Selectable);

                }

                else if (!_inMarkup && (PreviousState != BB3DState.MarkupView || !_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet))

                {

                    _displayContext.Transition3DState(BB3DState.ActiveDefault);

                }

                else

                {

                    _displayContext.Transition3DState(BB3DState.MarkupView);

                }

            }

        }



        public override void Draw(bool isMidTransform = false, Action drawOverlay = null, Action<SectionPlane, RenderState3D> drawCSTransformer = null)

        {

            _displayContext.Scene.Render(_displayContext.Renderer, false, isMidTransform, DrawSelectMesh, drawOverlay, drawCSTransformer);

        }



        /// <summary>
        /// Draws the selection mesh with selection lighting and clipping disabled, then restores
        /// cross-section clipping and default lighting before the scene continues. It is skipped
        /// when there is no mesh.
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

    }

}
