/*
 * Implements the state shown when the 3D model could not be built, in which the scene is hidden
 * and disabled. Like the disabled state, it records bounds, selectability and markup as events
 * arrive. Once a model loads and the scene is initialized, it leaves by the same priority order
 * used when rendering is re-enabled. It checks preferences first, so a load with rendering off
 * lands in Disabled.
 */
using DradeZa;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.Graphics;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public class BB3DStateError : ABB3DState

    {

        private bool _inBounds;

        private bool _selectable;

        private bool _inMarkup;



        public BB3DStateError(VisibleSceneContext displayContext) : base(displayContext)

        { }



        public override bool SceneVisible => false;

        public override bool ShowSnapshot => false;



        public override bool SceneEnabled => false;



        public override bool HoverBarAllowed => false;



        internal override void OnStateActivated()

        {

            base.OnStateActivated();

            // Flags are seeded from the state that was left. Anything but OffScreen counts as in
            // bounds until the next bounds update says otherwise.
            _inBounds = PreviousState != BB3DState.OffScreen;

            _selectable = PreviousState == BB3DState.Selectable;

            _inMarkup = PreviousState == BB3DState.MarkupView;

        }



        public override void OnSelectabilityChanged(bool allowed)

        {

            // This overrides the new state for the VisibleSceneContext

            // but doesn't transition the state (since we are disabled anyway).

            // Uses this new information if/when we transition back

            // on Preferences changed.

            _selectable = allowed;

        }



        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)

        {

            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            _inBounds = parentBounds.IntersectsWith(bb3DBounds) && !bb3DBounds.IsEmpty;

            _inMarkup = inMarkup;

        }



        internal override void OnModelLoaded()

        {

            base.OnModelLoaded();

            // A load that leaves the scene uninitialized keeps this state. The markup branch needs
            // either _inMarkup or a previous MarkupView with an indicator position set; for
            // example, a previous ActiveDefault with _inMarkup false yields ActiveDefault.
            if (_displayContext.Scene.Initialized)

            {

                // If we have successfully loaded a model.

                if (!APreferences.Keg.Annotation3DRenderingEnabled)

                    _displayContext.Transition3DState(BB3DState.Disabled);

                else if (!_displayContext.HasFocus)

                    _displayContext.Transition3DState(BB3DState.OutOfFocus);

                else if (!_inBounds)

                    _displayContext.Transition3DState(BB3DState.OffScreen);

                else if (_selectable)

                    _displayContext.Transition3DState(BB3DState.Selectable);

                else if (!_inMarkup && (PreviousState != BB3DState.MarkupView || !_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet))

                    _displayContext.Transition3DState(BB3DState.ActiveDefault);

                else

                    _displayContext.Transition3DState(BB3DState.MarkupView);

            }

        }

    }

}
