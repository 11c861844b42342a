/*
 * Keeps the 3D display hidden but enabled while its bounds miss the annotation bounds or are
 * empty. It remembers only selectability. When a bounds update makes the model visible again, it
 * picks the next state from focus, that flag and the markup position.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Display state which is active when the current markup is not visible on the current page.
    /// </summary>
    public class BB3DStateOffScreen :  ABB3DState
    {
        private bool _selectable;

        public override bool SceneVisible => false;
        public override bool ShowSnapshot => false;
        public override bool SceneEnabled => true;
        public override bool HoverBarAllowed => false;

        public BB3DStateOffScreen(VisibleSceneContext displayContext) : base(displayContext) { }

        public override void OnSelectabilityChanged(bool allowed)
        {
            base.OnSelectabilityChanged(allowed);

            _selectable = allowed;
        }

        internal override void OnStateActivated()
        {
            base.OnStateActivated();

            // Seeded from PreviousState, so a display that was selectable before going off screen
            // returns to Selectable.
            _selectable = PreviousState == BB3DState.Selectable;
        }

        internal override void OnPreferencesUpdated()
        {
            base.OnPreferencesUpdated();

            if (!APreferences.Keg.Annotation3DRenderingEnabled)
                _displayContext.Transition3DState(BB3DState.Disabled);
        }

        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)
        {
            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            if (parentBounds.IntersectsWith(bb3DBounds) && !bb3DBounds.IsEmpty) // Model is visible
            {
                // Focus is checked first, so a model that scrolls back into view while the
                // application lacks focus goes to OutOfFocus, not Selectable. inMarkup comes from
                // this call rather than from a stored field.
                if (!_displayContext.HasFocus)
                    _displayContext.Transition3DState(BB3DState.OutOfFocus);
                else if (_selectable)
                    _displayContext.Transition3DState(BB3DState.Selectable);
                else if (inMarkup || (PreviousState == BB3DState.MarkupView && _displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet))
                    _displayContext.Transition3DState(BB3DState.MarkupView);
                else
                    _displayContext.Transition3DState(BB3DState.ActiveDefault);
            }
        }

        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)
        {
            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            // A settling view transition starts the Transition state even while off screen; the
            // Transition state checks visibility again when its animation ends.
            if (transitioning && settleOnMarkup)
                _displayContext.Transition3DState(BB3DState.Transition);
        }
    }
}
