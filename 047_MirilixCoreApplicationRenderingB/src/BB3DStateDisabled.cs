/*
 * Implements the state used while 3D rendering is switched off in preferences, in which nothing is
 * shown or enabled. While here it only records what it learns: whether the annotation is in
 * bounds, selectable or in markup, and whether the model failed to build. When rendering is turned
 * back on, it uses those records to pick the state to return to.
 */
using DradeZa;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.Graphics;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public class BB3DStateDisabled : ABB3DState

    {

        private bool _inBounds;

        private bool _selectable;

        private bool _inMarkup;



        private bool _modelError;



        public BB3DStateDisabled(VisibleSceneContext displayContext) : base(displayContext)

        { }



        public override bool SceneVisible => false;

        public override bool ShowSnapshot => false;



        public override bool SceneEnabled => false;



        public override bool HoverBarAllowed => false;



        internal override void OnStateActivated()

        {

            base.OnStateActivated();

            // Seeds the flags from the state that was left, so a return from Selectable restores
            // selection. Any previous state other than OffScreen is taken as in bounds.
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



        internal override void OnPreferencesUpdated()

        {

            base.OnPreferencesUpdated();

            // Checks run in priority order: a build error without an initialized scene, then
            // focus, bounds, selectability and markup. For example, with focus held, in bounds,
            // not selectable, _inMarkup false, but PreviousState MarkupView and an indicator
            // position set, the last branch chooses MarkupView.
            if(APreferences.Keg.Annotation3DRenderingEnabled)

            {

                if (_modelError && !_displayContext.Scene.Initialized)

                    _displayContext.Transition3DState(BB3DState.Error);

                else if (!_displayContext.HasFocus)

                    _displayContext.Transition3DState(BB3DState.OutOfFocus);

                else if (!_inBounds)

                    _displayContext.Transition3DState(BB3DState.OffScreen);

                else if (_selectable)

                    _displayContext.Transition3DState(BB3DState.Selectable);

                else if(!_inMarkup && (PreviousState != BB3DState.MarkupView || !_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet))

                    _displayContext.Transition3DState(BB3DState.ActiveDefault);

                else

                    _displayContext.Transition3DState(BB3DState.MarkupView);

            }

        }



        internal override void OnModelBuildError()

        {

            // A build error reported after the scene is initialized is ignored, so an already
            // built scene does not lead to the Error state when rendering is re-enabled.
            if (!_displayContext.Scene.Initialized)

            {

                _modelError = true;

            }

        }

    }

}
