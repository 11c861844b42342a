/*
 * Implements the state used while selection is allowed, in which the live scene is hidden and a
 * snapshot is shown, the scene is enabled and the hover bar is blocked. It stays until
 * selectability is withdrawn, which returns to ActiveDefault. It also leaves when rendering is
 * turned off, the annotation leaves view, an animated move to a markup begins, or focus is lost.
 */
using DradeZa;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.Graphics;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public class BB3DStateSelectable : ABB3DState

    {

        private bool _inMarkup;



        public BB3DStateSelectable(VisibleSceneContext displayContext) : base(displayContext)

        { }



        public override bool SceneVisible => false;

        public override bool ShowSnapshot => true;



        public override bool SceneEnabled => true;



        public override bool HoverBarAllowed => false;



        public override void OnSelectabilityChanged(bool allowed)

        {

            base.OnSelectabilityChanged(allowed);

            // Withdrawal always goes to ActiveDefault, even when the view was in markup; the
            // markup state is not restored from here.
            if (!allowed)

            {

                _displayContext.Transition3DState(BB3DState.ActiveDefault);

            }

        }



        internal override void OnStateActivated()

        {

            base.OnStateActivated();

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



        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)

        {

            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            // The move to OffScreen is requested before _inMarkup is updated, and the flag takes
            // the newest inMarkup value either way.
            if(!parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty)

            {

                _displayContext.Transition3DState(BB3DState.OffScreen);

            }

            _inMarkup = inMarkup;

        }



        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)

        {

            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            if (transitioning & settleOnMarkup)

            {

                _displayContext.Transition3DState(BB3DState.Transition);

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
