/*
 * Implements the state for a settled markup view, in which the live scene is hidden and a snapshot
 * is shown instead, the scene stays enabled and the hover bar is blocked. Its callbacks move to
 * Selectable, Disabled, OffScreen, Transition, ActiveDefault or OutOfFocus when their condition
 * holds.
 */
using DradeZa;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.Graphics;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public class BB3DStateMarkupView : ABB3DState

    {

        public BB3DStateMarkupView(VisibleSceneContext displayContext) : base(displayContext)

        { }



        public override bool SceneVisible => false;

        public override bool ShowSnapshot => true;



        public override bool SceneEnabled => true;



        public override bool HoverBarAllowed => false;



        public override void OnSelectabilityChanged(bool allowed)

        {

            base.OnSelectabilityChanged(allowed);

            // A selectability change to true moves to Selectable.
            if (allowed)
            {
                _displayContext.Transition3DState(BB3DState.Selectable);
            }

        }



        internal override void OnPreferencesUpdated()

        {

            base.OnPreferencesUpdated();

            if (!APreferences.Keg.Annotation3DRenderingEnabled)

            {

                _displayContext.Transition3DState(BB3DState.Disabled);

            }

        }



        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)

        {

            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            // The inMarkup argument is not consulted here; this state is left for ActiveDefault
            // only through view updates.
            if (!parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty)

            {

                _displayContext.Transition3DState(BB3DState.OffScreen);

            }

        }



        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)

        {

            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            // A new animated move to a markup goes to Transition. Otherwise the state is kept only
            // while the view still settles on a markup that has an indicator position. Losing
            // either sends it to ActiveDefault, for example a view change with settleOnMarkup
            // false.
            if (transitioning & settleOnMarkup)

            {

                _displayContext.Transition3DState(BB3DState.Transition);

            }

            else if (!_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet || !settleOnMarkup)

            {

                _displayContext.Transition3DState(BB3DState.ActiveDefault);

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

    }

}
