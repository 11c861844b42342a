/*
 * Implements the fully interactive state, in which the live scene is drawn and enabled and the
 * hover bar is allowed. Each callback checks one condition and, when it holds, hands control to
 * another state through Transition3DState. The conditions are selectability turning on, 3D
 * rendering being switched off in preferences, the annotation leaving the visible area or entering
 * markup, a view change that settles on a markup, and focus loss. Draw renders the scene and
 * passes the selection mesh drawing as a callback.
 */
using System;






using DradeZa;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.Graphics;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public class BB3DStateActiveDefault : ABB3DState

    {

        public BB3DStateActiveDefault(VisibleSceneContext displayContext) : base(displayContext)

        { }



        public override bool SceneVisible => true;

        public override bool ShowSnapshot => false;



        public override bool SceneEnabled => true;



        public override bool HoverBarAllowed => true;



        public override void OnSelectabilityChanged(bool allowed)

        {

            base.OnSelectabilityChanged(allowed);

            if(allowed)

            {

                _displayContext.Transition3DState(BB3DState.Selectable);

            }

        }



        internal override void OnPreferencesUpdated()

        {

            base.OnPreferencesUpdated();

            if(!APreferences.Keg.Annotation3DRenderingEnabled)

            {

                _displayContext.Transition3DState(BB3DState.Disabled);

            }            

        }



        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)

        {

            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            // An empty annotation rectangle counts as off-screen even when it overlaps the parent,
            // and off-screen wins over inMarkup, so a markup annotation scrolled out of view goes
            // to OffScreen.
            if (!parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty)

            {

                _displayContext.Transition3DState(BB3DState.OffScreen);

            }

            else if (inMarkup)

            {

                _displayContext.Transition3DState(BB3DState.MarkupView);

            }

        }



        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)

        {

            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            // A view change still animating towards a markup goes to Transition. One that has
            // already settled goes straight to MarkupView, but only if the current view has a
            // markup indicator position. With settleOnMarkup false neither branch runs and the
            // state stays.
            if(transitioning & settleOnMarkup)

            {

                _displayContext.Transition3DState(BB3DState.Transition);

            }

            else if (_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet & settleOnMarkup)

            {

                _displayContext.Transition3DState(BB3DState.MarkupView);

            }

        }



        internal override void OnFocusChanging(bool willAcquireFocus)

        {

            base.OnFocusChanging(willAcquireFocus);

            if (!willAcquireFocus)

            {

                _displayContext.Transition3DState(BB3DState.OutOfFocus);

            }

        }



        public override void Draw(bool isMidTransform = false, Action drawOverlay = null, Action<SectionPlane, RenderState3D> drawCSTransformer = null)

        {

            _displayContext.Scene.Render(_displayContext.Renderer, false, isMidTransform, DrawSelectMesh, drawOverlay, drawCSTransformer);

        }



        /// <summary>
        /// Draws the selection mesh under selection lighting with clipping turned off. It then
        /// pushes the cross-section clipping back to the renderer and resets lighting, so the rest
        /// of the scene is drawn as before. Without a mesh nothing happens.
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
