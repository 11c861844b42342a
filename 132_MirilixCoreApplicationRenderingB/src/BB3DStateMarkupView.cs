/*
 * Shows a snapshot instead of the live scene while the markup view applies; the scene stays
 * enabled but the hover bar is not allowed. The handlers store nothing and only hand the display
 * on to Selectable, Disabled, OffScreen, Transition, OutOfFocus or back to ActiveDefault.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Display state used when the mouse is inside of the 3D scene.
    /// </summary>
    public class BB3DStateMarkupView : ABB3DState
    {
        public override bool SceneVisible       => false;
        public override bool ShowSnapshot       => true;
        public override bool SceneEnabled       => true;
        public override bool HoverBarAllowed    => false;

        public BB3DStateMarkupView(VisibleSceneContext displayContext) : base(displayContext) { }

        public override void OnSelectabilityChanged( bool allowed)
        {
            base.OnSelectabilityChanged(allowed);

            if (allowed)
                _displayContext.Transition3DState(BB3DState.Selectable);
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

            // inMarkup is ignored here, so leaving the markup area alone does not end this state;
            // only leaving the visible bounds does.
            if (!parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty)
                _displayContext.Transition3DState(BB3DState.OffScreen);
        }

        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)
        {
            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            // Staying in markup view needs the indicator position set and settleOnMarkup true. For
            // example, transitioning false with settleOnMarkup false returns the display to
            // ActiveDefault, while transitioning true with settleOnMarkup true hands it to
            // Transition.
            if (transitioning && settleOnMarkup)
                _displayContext.Transition3DState(BB3DState.Transition);
            else if(!_displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet || !settleOnMarkup)
                _displayContext.Transition3DState(BB3DState.ActiveDefault);
        }

        internal override void OnFocusChanging(bool willAcquireFocus)
        {
            base.OnFocusChanging(willAcquireFocus);

            if (!willAcquireFocus)
                _displayContext.Transition3DState(BB3DState.OutOfFocus);
        }
    }
}
