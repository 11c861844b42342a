/*
 * Toolbar button that jumps to the first page of the document being previewed. It listens to the
 * view model's property changes and to its document context's property changes, and it recomputes
 * Enabled when the context is replaced or its active page changes. Until one of those events
 * fires, the button stays enabled as the base constructor set it. The icon, a left-pointing
 * triangle beside a vertical bar, is drawn in a 20 by 20 design space scaled into the button's
 * box.
 */
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Core.Localization;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarButtonFirstPage : ToolBarButtonBase
    {
        public ToolBarButtonFirstPage(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel) 
            : base(parentControl, theme, previewViewModel)
        {
            _previewViewModel.PropertyChanged += PreviewViewModel_PropertyChanged;
            _previewViewModel.PreviewDocumentContextPropertyChanged += PreviewViewModel_PreviewDocumentContextPropertyChanged;
        }

        private void PreviewViewModel_PreviewDocumentContextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(PreviewDocumentContext.ActivePage):
                    Update();
                    break;
                default:
                    break;
            }
        }

        private void PreviewViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(PreviewHandlerViewModel.PreviewDocumentContext):
                    Update();
                    break;
                default:
                    break;
            }
        }

        private void Update()
        {
            // Enabled only when there is a document and it is past the first page; for example,
            // ActivePage 1 disables the button and ActivePage 3 enables it.
            Enabled = _previewViewModel.PreviewDocumentContext != null && _previewViewModel.PreviewDocumentContext.ActivePage > 1;
        }

        public override void OnClick()
        {
            // With no document loaded, a click does nothing.
            if (_previewViewModel.PreviewDocumentContext != null)
            {
                _previewViewModel.PreviewDocumentContext.ActivePage = 1;
            }
        }

        protected override void DrawButton(Graphics graphics)
        {


            base.DrawButton(graphics);

            var oldTransform = graphics.Transform;

            // Maps the 20 by 20 icon space onto the button's box; the original transform saved
            // above is restored after drawing.
            graphics.Transform = GDIUtils.CreateTransform(new Rectangle(0, 0, 20, 20), _bbox);

            // The tip at (7,10) points left, and the repeated first point closes the triangle
            // where it started.
            using (var triPath = GDIUtils.CreatePolygon(12.5F, 13.5F, 12.5F, 6.5F, 7.0F, 10.0F, 12.5F, 13.5F))
            {
                graphics.DrawPath(_theme.ButtonIconPen(_enabled), triPath);
            }
            graphics.DrawLine(_theme.ButtonIconPen(_enabled), 4.5F, 15.0F, 4.5F, 5.0F);

            // Clears any clip region and restores the transform, so later drawing on the same
            // Graphics is unaffected by this icon.
            graphics.ResetClip();
            graphics.Transform = oldTransform;
        }

        /// <summary>
        /// The tooltip text comes from the localized string table.
        /// </summary>
        public override string ToolTip => CoreLoc.Translated.StrFeatureFirstPage;

    }

}
