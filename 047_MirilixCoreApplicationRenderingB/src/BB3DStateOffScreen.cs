/*
 * Implements the state for an annotation outside the visible area, in which nothing is drawn or
 * shown, the scene stays enabled and the hover bar is blocked. It tracks selectability while away.
 * When a bounds update brings the annotation back into view, it picks the next state by focus,
 * selectability and markup. Turning rendering off goes to Disabled, and an animated move to a
 * markup goes to Transition.
 */
using DradeZa;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.Graphics;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public class BB3DStateOffScreen : ABB3DState

    {

        private bool _selectable;

        public BB3DStateOffScreen(VisibleSceneContext displayContext) : base(displayContext)

        { }



        public override bool SceneVisible => false;

        public override bool ShowSnapshot => false;



        public override bool SceneEnabled => true;



        public override bool HoverBarAllowed => false;



        public override void OnSelectabilityChanged(bool allowed)

        {

            base.OnSelectabilityChanged(allowed);

            _selectable = allowed;

        }



        internal override void OnStateActivated()

        {

            base.OnStateActivated();

            // Carries selection over from a previous Selectable state; later selectability changes
            // overwrite it.
            _selectable = PreviousState == BB3DState.Selectable;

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

            // Back in view, focus is checked before selectability, so an unfocused annotation goes
            // to OutOfFocus even if it is selectable. The markup test uses this update's inMarkup
            // argument together with PreviousState; for example, not in markup with a previous
            // ActiveDefault picks ActiveDefault.
            if (parentBounds.IntersectsWith(bb3DBounds) && !bb3DBounds.IsEmpty)

            {

                if (!_displayContext.HasFocus)

                {

                    _displayContext.Transition3DState(BB3DState.OutOfFocus);

                }

                else if (_selectable)

                {

                    _displayContext.Transition3DState(BB3DState.Selectable);

                }

                else if (!inMarkup && (PreviousState != BB3DState.MarkupView || !_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet))

                {

                    _displayContext.Transition3DState(BB3DState.ActiveDefault);

                }

                else

                {

                    _displayContext.Transition3DState(BB3DState.MarkupView);

                }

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

    }

}
