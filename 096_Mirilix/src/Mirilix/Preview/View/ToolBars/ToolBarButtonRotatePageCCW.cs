/*
 * Toolbar button that turns the preview view counterclockwise. It listens only for the view
 * model's PreviewDocumentContext change, because its enabled state depends solely on whether a
 * context exists. A click subtracts 90 from the context's ViewRotation. The icon is a framed
 * square with a line near its top and a highlighted curved arrow.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarButtonRotatePageCCW : ToolBarButtonBase
    {
        public ToolBarButtonRotatePageCCW(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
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
            Enabled =_previewViewModel.PreviewDocumentContext != null;
        }

        public override void OnClick()
        {
            // Without a document the click is ignored; each click changes ViewRotation by exactly
            // 90, and this method does not wrap the value into a range.
            if (_previewViewModel.PreviewDocumentContext != null)
                _previewViewModel.PreviewDocumentContext.ViewRotation -= 90;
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
                            5.5f, 6.0f,
                    5.5f, 10.5f,
                   10.0f, 10.5f
                }))
            {
                graphics.DrawPath(_theme.ButtonIconHighlightPen(_enabled), path);
            }

            // GDI+ angles run clockwise from the positive x axis. Starting at 180 and sweeping 270
            // therefore goes from the left point over the top and down the right side, ending at
            // the bottom. The polyline above forms the arrowhead beside the arc's starting point.
            graphics.DrawArc(
                _theme.ButtonIconHighlightPen(_enabled),
                6f, 7f, 7f, 7f,
                180f, 270f);

            // Horizontal line two units below the frame's top edge, drawn with the normal icon pen
            // rather than the highlight pen.
            graphics.DrawLine(_theme.ButtonIconPen(_enabled),
                1.5f, 3.5f,
                18.5f,3.5f
                );

            graphics.ResetClip();

            graphics.Transform = oldTransform;
        }

        public override string ToolTip => CoreLoc.Translated.StrFeatureRotateCounterclockwise;
    }
}
