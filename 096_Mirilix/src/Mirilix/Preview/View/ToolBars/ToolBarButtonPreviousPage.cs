/*
 * Toolbar button that steps the preview back one page. It updates its enabled state when the
 * document context is replaced or its ActivePage changes, and is enabled only above the first
 * page. A click writes ActivePage - 1 into the context. The icon is a left-pointing triangle
 * outline in the same 20 by 20 grid the other page buttons use.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarButtonPreviousPage : ToolBarButtonBase
    {
        public ToolBarButtonPreviousPage(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
            : base(parentControl, theme, previewViewModel)
        {
            _previewViewModel.PropertyChanged += PreviewViewModel_PropertyChanged;
            _previewViewModel.PreviewDocumentContextPropertyChanged += PreviewViewModel_PreviewDocumentContextPropertyChanged;
        }

        private void PreviewViewModel_PreviewDocumentContextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ActivePage":
                    Update();
                    break;
            }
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
            // Enabled only above page 1: with ActivePage 1 the button is off, and with ActivePage
            // 2 it is on; it is also off without a context.
            Enabled = _previewViewModel.PreviewDocumentContext != null && _previewViewModel.PreviewDocumentContext.ActivePage > 1;
        }

        public override void OnClick()
        {
            // Subtracts one from ActivePage; no lower bound is checked in this method.
            if (_previewViewModel.PreviewDocumentContext != null)
                _previewViewModel.PreviewDocumentContext.ActivePage = _previewViewModel.PreviewDocumentContext.ActivePage - 1;
        }

        protected override void DrawButton(Graphics graphics)
        {
            base.DrawButton(graphics);

            var oldTransform = graphics.Transform;
            graphics.Transform = GDIUtils.CreateTransform(new Rectangle(0, 0, 20, 20), _bbox);

            // Triangle outline with its tip at x 7, pointing left, the mirror image of the
            // next-page icon.
            using (var path = GDIUtils.CreatePolygon(new[]
               {
                    12.5f, 13.5f,
                    12.5f, 6.5f,
                   7.0f, 10.0f,
                    12.5f, 13.5f,
                }))
            {
                graphics.DrawPath(_theme.ButtonIconPen(_enabled), path);
            }

            graphics.ResetClip();

            graphics.Transform = oldTransform;
        }
        public override string ToolTip => CoreLoc.Translated.StrFeaturePreviousPage;
    }
}
