/*
 * Toolbar button that switches the open preview document to fit-page viewing and shows that mode
 * as selected. It listens to two change streams from the view model: replacement of the whole
 * PreviewDocumentContext, and property changes inside the current context. Both lead to Update,
 * which recomputes Enabled and Selected. Clicking writes FitPage into the context's PageViewMode,
 * which raises the context change that then marks this button as selected.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarButtonFitPageMode : ToolBarButtonBase
    {
        public ToolBarButtonFitPageMode(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
            : base(parentControl, theme, previewViewModel)
        {
            // Both subscriptions are needed: the first catches a new or removed document context,
            // and the second catches mode changes on the context that is already open.
            _previewViewModel.PropertyChanged += PreviewViewModel_PropertyChanged;
            _previewViewModel.PreviewDocumentContextPropertyChanged += PreviewViewModel_PreviewDocumentContextPropertyChanged;
        }

        private void PreviewViewModel_PreviewDocumentContextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PageViewMode":
                    Update();
                    break;
                // Scale and Offset changes run the same refresh as a mode change, so the selected
                // state is read again whenever those values change.
                case "Scale":
                case "Offset":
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
        /// Without a document the button is disabled; with one, it is selected only while the mode
        /// equals FitPage.
        /// </summary>
        private void Update()
        {
            Enabled = _previewViewModel.PreviewDocumentContext != null;
            // With a null context the null-conditional yields null, which never equals FitPage, so
            // Selected becomes false.
            Selected = _previewViewModel.PreviewDocumentContext?.PageViewMode == PageViewModeEnum.FitPage;
        }

        public override void OnClick()
        {
            // With no document loaded a click does nothing.
            if (_previewViewModel.PreviewDocumentContext != null)
                _previewViewModel.PreviewDocumentContext.PageViewMode = PageViewModeEnum.FitPage;
        }

        protected override void DrawButton(Graphics graphics)
        {
            base.DrawButton(graphics);

            // The caller's transform is saved so it can be put back at the end; the icon
            // coordinates below are in the 0 to 20 grid passed to CreateTransform together with
            // _bbox.
            var oldTransform = graphics.Transform;
            graphics.Transform = GDIUtils.CreateTransform(new Rectangle(0, 0, 20, 20), _bbox);

            // Page outline whose top-right corner is cut off between (12, 1.5) and (16.5, 6).
            using (var path = GDIUtils.CreatePolygon(new[]
                {
                   12.0f, 1.5f,
                    3.5f, 1.5f,
                    3.5f, 18.5f,
                   16.5f, 18.5f,
                   16.5f, 6.0f,
                   12.0f, 1.5f,
                }))
            {
                graphics.DrawPath(_theme.ButtonIconPen(_enabled), path);
            }

            // Folded corner drawn inside the cut.
            using (var path = GDIUtils.CreatePolyline(new[]
                {
                   11.5f, 2.0f,
                   11.5f, 6.5f,
                   16.0f, 6.5f,
                }))
            {
                graphics.DrawPath(_theme.ButtonIconPen(_enabled), path);
            }

            // Vertical shaft of a two-headed arrow; the filled triangles below put its heads at y
            // 17 and y 6.
            graphics.DrawLine(_theme.ButtonIconPen(_enabled),
                9.5f, 14.49f,
                9.5f, 8.51f);

            using (var path = GDIUtils.CreatePolygon(new[]
                {
                   11.24f, 13.98f,
                    9.5f,  17.0f,
                    7.75f, 13.98f,
                   11.24f, 13.98f
                }))
            {
                graphics.FillPath(_theme.ButtonIconBrush(_enabled), path);
            }

            using (var path = GDIUtils.CreatePolygon(new[]
                {
                   11.24f, 9.02f,
                    9.5f,  6.0f,
                    7.75f, 9.02f,
                   11.24f, 9.02f
                }))
            {
                graphics.FillPath(_theme.ButtonIconBrush(_enabled), path);
            }

            // Horizontal shaft with filled heads at x 4 and x 15, which together with the vertical
            // one forms a cross of arrows inside the page.
            graphics.DrawLine(_theme.ButtonIconPen(_enabled),
                6.51f, 11.5f,
                12.49f, 11.5f);

            using (var path = GDIUtils.CreatePolygon(new[]
                {
                   7.02f, 13.24f,
                   4.0f,  11.5f,
                   7.02f,  9.76f,
                   7.02f, 13.24f
                }))
            {
                graphics.FillPath(_theme.ButtonIconBrush(_enabled), path);
            }

            using (var path = GDIUtils.CreatePolygon(new[]
                {
                    11.98f, 13.24f,
                    15.0f,  11.5f,
                    11.98f,  9.76f,
                    11.98f, 13.24f
                }))
            {
                graphics.FillPath(_theme.ButtonIconBrush(_enabled), path);
            }

            // The clip is cleared and the saved transform restored so later drawing on the same
            // Graphics does not inherit the icon's mapping.
            graphics.ResetClip();
            graphics.Transform = oldTransform;
        }

        /// <summary>
        /// Tooltip text comes from the localized string table.
        /// </summary>
        public override string ToolTip => CoreLoc.Translated.StrFeatureOneFullPage;
    }
}
