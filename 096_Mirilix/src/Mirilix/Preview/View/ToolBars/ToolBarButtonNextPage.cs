/*
 * Toolbar button that advances the preview by one page. It recomputes its enabled state when the
 * view model replaces its document context or when the context reports an ActivePage change. A
 * click writes ActivePage + 1 back into the context. The icon is a right-pointing triangle outline
 * in a 20 by 20 grid.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarButtonNextPage : ToolBarButtonBase
    {
        public ToolBarButtonNextPage(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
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

        /// <summary>
        /// Declared public, unlike the matching methods of the other buttons. It enables the button
        /// only with a document open and ActivePage below PageCount, so with 4 pages it turns off
        /// on page 4.
        /// </summary>
        public void Update()
        {
            Enabled = _previewViewModel.PreviewDocumentContext != null && _previewViewModel.PreviewDocumentContext.ActivePage < _previewViewModel.PreviewDocumentContext.PageCount;
        }

        public override void OnClick()
        {
            // Adds one to ActivePage with no bound checked in this method; for example, page 2 of
            // 4 becomes page 3.
            if (_previewViewModel.PreviewDocumentContext != null)
                _previewViewModel.PreviewDocumentContext.ActivePage = _previewViewModel.PreviewDocumentContext.ActivePage + 1; 
        }

        protected override void DrawButton(Graphics graphics)
        {
            base.DrawButton(graphics);

            var oldTransform = graphics.Transform;
            // The grid rectangle and _bbox define the mapping for the icon coordinates; the saved
            // transform is put back afterwards.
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

            graphics.ResetClip();

            graphics.Transform = oldTransform;
        }
        public override string ToolTip => CoreLoc.Translated.StrFeatureNextPage;
    }
}
