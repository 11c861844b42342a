/*
 * Toolbar button that switches the preview to scrolling-pages mode and marks itself selected while
 * that mode is active. It refreshes on two events: the document context being replaced, and a
 * PageViewMode change inside the current context. A click stores ScrollPage in the context, which
 * triggers that same refresh. The icon shows the bottom of one page above a second page, with a
 * horizontal two-headed arrow.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarButtonScrollPageMode : ToolBarButtonBase
    {
        public ToolBarButtonScrollPageMode(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
            : base(parentControl, theme, previewViewModel)
        {
            _previewViewModel.PropertyChanged += PreviewViewModel_PropertyChanged;
            _previewViewModel.PreviewDocumentContextPropertyChanged += PreviewViewModel_PreviewDocumentContextPropertyChanged;
        }

        private void PreviewViewModel_PreviewDocumentContextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only PageViewMode changes matter here; other context property names fall through the
            // switch without effect.
            switch(e.PropertyName)
            {
                case "PageViewMode":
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
            Enabled = _previewViewModel.PreviewDocumentContext != null;
            // Selected only when a context exists and its mode is ScrollPage; a null context
            // compares as not equal.
            Selected =  _previewViewModel.PreviewDocumentContext?.PageViewMode == PageViewModeEnum.ScrollPage;
        }

        public override void OnClick()
        {
            // With no document loaded the click is ignored.
            if (_previewViewModel.PreviewDocumentContext != null)
                _previewViewModel.PreviewDocumentContext.PageViewMode = PageViewModeEnum.ScrollPage;
        }

        protected override void DrawButton(Graphics graphics)
        {
            base.DrawButton(graphics);

            var oldTransform = graphics.Transform;
            graphics.Transform = GDIUtils.CreateTransform(new Rectangle(0, 0, 20, 20), _bbox);

            // Open shape forming the bottom edge of a preceding page, cut off at the top of the
            // grid.
            using (var path = GDIUtils.CreatePolyline(new[]
                {
                   16.5f, 1.0f,
                   16.5f, 4.5f,
                    3.5f, 4.5f,
                    3.5f, 1.0f,
                }))
            {
                graphics.DrawPath(_theme.ButtonIconPen(_enabled), path);
            }

            // Next page, open at the bottom so it runs off the grid, with its top-right corner cut
            // between (12, 7.5) and (16.5, 12).
            using (var path = GDIUtils.CreatePolyline(new[]
                {
                   16.5f, 19.0f,
                   16.5f, 12.0f,
                   12.0f,  7.5f,
                    3.5f,  7.5f,
                    3.5f, 19.0f
                }))
            {
                graphics.DrawPath(_theme.ButtonIconPen(_enabled), path);
            }

            // Folded corner drawn inside that cut.
            using (var path = GDIUtils.CreatePolyline(new[]
                {
                   11.5f,  8.0f,
                   11.5f, 12.5f,
                   16.0f, 12.5f,
                }))
            {
                graphics.DrawPath(_theme.ButtonIconPen(_enabled), path);
            }

            // Horizontal two-headed arrow across the lower part of the page, with filled heads at
            // x 4 and x 16.
            graphics.DrawLine(_theme.ButtonIconPen(_enabled),
                6.51f, 16.5f,
                13.49f, 16.5f);

            using (var path = GDIUtils.CreatePolygon(new[]
                {
                   7.02f, 18.25f,
                   4.0f,  16.5f,
                   7.02f, 14.76f,
                   7.02f, 18.25f
                }))
            {
                graphics.FillPath(_theme.ButtonIconBrush(_enabled), path);
            }

            using (var path = GDIUtils.CreatePolygon(new[]
                {
                   12.98f, 18.25f,
                   16.0f,  16.5f,
                   12.98f, 14.76f,
                   12.98f, 18.25f
                }))
            {
                graphics.FillPath(_theme.ButtonIconBrush(_enabled), path);
            }

            graphics.ResetClip();

            // Clip is cleared and the caller's transform restored before returning.
            graphics.Transform = oldTransform;
        }

        public override string ToolTip => CoreLoc.Translated.StrFeatureScrollingPages;
    }
}
