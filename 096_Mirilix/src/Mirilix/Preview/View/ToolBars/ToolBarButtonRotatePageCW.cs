/*
 * Toolbar button that turns the preview view clockwise. Like the counterclockwise button, it
 * reacts only to the document context being replaced, and it is enabled whenever a context exists.
 * A click adds 90 to ViewRotation. The icon mirrors the counterclockwise one, with the arrowhead
 * on the right.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarButtonRotatePageCW : ToolBarButtonBase
    {
        public ToolBarButtonRotatePageCW(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
            : base(parentControl, theme, previewViewModel)
        {
            _previewViewModel.PropertyChanged += PreviewViewModel_PropertyChanged;
        }

        private void PreviewViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PreviewDocumentContext":
                    Update();
                    break;
            }
        }

        private void Update()
        {
            // Enabled exactly when a document context is present.
            Enabled = _previewViewModel.PreviewDocumentContext != null;
        }

        public override void OnClick()
        {
            // Without a document nothing happens; otherwise ViewRotation grows by 90 per click,
            // with no wrapping done here.
            if (_previewViewModel.PreviewDocumentContext != null)
                _previewViewModel.PreviewDocumentContext.ViewRotation += 90;
        }

        protected override void DrawButton(Graphics graphics)
        {
            base.DrawButton(graphics);

            var oldTransform = graphics.Transform;
            graphics.Transform = GDIUtils.CreateTransform(new Rectangle(0, 0, 20, 20), _bbox);

            graphics.DrawRectangle(
                _theme.ButtonIconPen(_enabled),
                1.5f, 1.5f,
                17f, 17f);

            using (var path = GDIUtils.CreatePolyline(new[]
                {
                    14.5f, 6.0f,
                    14.5f, 10.5f,
                   10.0f, 10.5f
                }))
            {
                graphics.DrawPath(_theme.ButtonIconHighlightPen(_enabled), path);
            }

            // Starts at 90 degrees (the bottom) and sweeps 270 clockwise through the left and top,
            // ending on the right. There it meets the arrowhead polyline drawn at x 14.5.
            graphics.DrawArc(
                _theme.ButtonIconHighlightPen(_enabled),
                7f, 7f, 7f, 7f,
                90, 270f);

            // Same top line as the counterclockwise icon, so the two buttons differ only in the
            // arrow's direction.
            graphics.DrawLine(_theme.ButtonIconPen(_enabled),
                1.5f, 3.5f,
                18.5f, 3.5f
                );

            graphics.ResetClip();

            graphics.Transform = oldTransform;
        }

        public override string ToolTip => CoreLoc.Translated.StrFeatureRotateClockwise;
    }
}
