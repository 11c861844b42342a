/*
 * Toolbar button that jumps the preview to the final page. It refreshes its enabled state when the
 * document context is replaced or when the context reports an ActivePage change. It is enabled
 * only while a document is open and the active page is below PageCount. A click sets ActivePage
 * straight to PageCount, and the icon is a right-pointing triangle outline followed by a vertical
 * bar.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarButtonLastPage : ToolBarButtonBase
    {
        public ToolBarButtonLastPage(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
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
            // Example: with PageCount 5, ActivePage 3 enables the button and ActivePage 5 disables
            // it; having no context disables it as well.
            Enabled = _previewViewModel.PreviewDocumentContext != null && _previewViewModel.PreviewDocumentContext.ActivePage < _previewViewModel.PreviewDocumentContext.PageCount;
        }

        public override void OnClick()
        {
            // Ignored without a document; otherwise ActivePage is set directly to PageCount rather
            // than stepped one page at a time.
            if (_previewViewModel.PreviewDocumentContext != null)
                _previewViewModel.PreviewDocumentContext.ActivePage = _previewViewModel.PreviewDocumentContext.PageCount;
        }

        protected override void DrawButton(Graphics graphics)
        {
            base.DrawButton(graphics);

            var oldTransform = graphics.Transform;
            // Icon coordinates are in a 20 by 20 grid mapped onto _bbox; the old transform is
            // restored at the end.
            graphics.Transform = GDIUtils.CreateTransform(new Rectangle(0, 0, 20, 20), _bbox);

            using (var path = GDIUtils.CreatePolygon(new[]
               {
                    7.5f, 6.5f,
                    7.5f, 13.5f,
                   13.0f, 10.0f,
                    7.5f, 6.5f,
                }))
            {
                graphics.DrawPath(_theme.ButtonIconPen(_enabled), path);
            }

            // The bar at x 15.5 sits to the right of the triangle's tip at x 13.
            graphics.DrawLine(_theme.ButtonIconPen(_enabled),
                15.5f, 15f,
                15.5f, 5f);

            graphics.ResetClip();

            graphics.Transform = oldTransform;
        }
        public override string ToolTip => CoreLoc.Translated.StrFeatureLastPage;
    }
}
