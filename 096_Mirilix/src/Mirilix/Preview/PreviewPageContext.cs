// PreviewPageContext's callers are PreviewControl.cs (GetRenderBox, DrawPage, UpdateRenderResponce,
// ScaledBBox), Services/PreviewRenderResult.cs (ContextID, PageWidthInches, PageHeightInches),
// Services/PreviewRenderingService.cs (ContextID, Release; RenderPage stands in
// PreviewPageContext.Render.cs because it needs the render service) and the page label of the
// toolbar (PageLabel, through PreviewDocumentContext.ActivePageLabel).
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Preview.Services;
using Mirilix.Preview.View;

namespace Mirilix.Preview
{
    /// <summary>
    /// One page of the previewed document: its size as shown (page rotation plus the view's
    /// rotation), where the document context has laid it out in the view, and the last render
    /// result that came back for it.
    /// </summary>
    public partial class PreviewPageContext
    {
        private readonly PreviewDocumentContext _documentContext;
        private readonly object _syncRoot = new object();
        private PreviewRenderResult _renderResult;

        internal PreviewPageContext(PreviewDocumentContext pDocumentContext, Page pPage, int pIndex)
        {
            _documentContext = pDocumentContext;
            Page = pPage;
            Index = pIndex;
            ContextID = pDocumentContext.ContextID + ":" + pIndex;
        }

        internal Page Page { get; private set; }

        /// <summary>0-based index of the page in the document.</summary>
        internal int Index { get; }

        /// <summary>Key of this page in the render cache and queue, unique across loaded documents.</summary>
        public string ContextID { get; }

        /// <summary>The page label that the document defines for this page, null if it defines none.</summary>
        public string PageLabel => Page?.PageLabel(false);

        /// <summary>Width in points as shown: the page's own rotation is in Page.Width, the view's is added here.</summary>
        internal float PageWidthPoints => _documentContext.ViewRotation % 180 == 90 ? Page.Height : Page.Width;

        internal float PageHeightPoints => _documentContext.ViewRotation % 180 == 90 ? Page.Width : Page.Height;

        public float PageWidthInches => PageWidthPoints / 72f;

        public float PageHeightInches => PageHeightPoints / 72f;

        /// <summary>The page's rectangle in view (window) coordinates at the current scale, set by the layout.</summary>
        public BBRectangleF ScaledBBox { get; internal set; }

        /// <summary>
        /// The part of the page that the viewport shows, in page pixels (0,0 at the page's top-left
        /// corner at the current scale); empty when the page is out of view.
        /// </summary>
        public BBRectangleF GetRenderBox(BBRectangleF pViewPort)
        {
            BBRectangleF box = BBRectangleF.Intersect(ScaledBBox, pViewPort);
            if (box.IsEmpty)
            {
                return BBRectangleF.Empty;
            }
            box.Offset(-ScaledBBox.X, -ScaledBBox.Y);
            return box;
        }

        /// <summary>
        /// Takes a render result for this page. Returns true when it differs from the one held, so
        /// the view must repaint.
        /// </summary>
        public bool UpdateRenderResponce(PreviewRenderResult pRenderResult)
        {
            lock (_syncRoot)
            {
                if (pRenderResult == null || ReferenceEquals(pRenderResult, _renderResult) || !pRenderResult.Validate())
                {
                    return false;
                }
                _renderResult = pRenderResult;
                return true;
            }
        }

        /// <summary>
        /// Paints the page: its background, the rendered bitmap where one is held (stretched to
        /// its bounds at the current scale) and the border when the theme asks for one.
        /// </summary>
        public void DrawPage(PaintEventArgs e, BBRectangleF pViewPort)
        {
            BBRectangleF box = ScaledBBox;
            if (!box.IntersectsWith(pViewPort))
            {
                return;
            }
            RectangleF pageRect = new RectangleF(box.X, box.Y, box.Width, box.Height);
            PreviewTheme theme = _documentContext.Theme;
            e.Graphics.FillRectangle(theme.DocumentBackgroundBrush ?? Brushes.White, pageRect);

            PreviewRenderResult result;
            lock (_syncRoot)
            {
                result = _renderResult;
            }
            if (result != null && result.Validate() && result.Rotation == _documentContext.ViewRotation)
            {
                // The bitmap was rendered at result.Scale; its bounds are brought to the current scale.
                BBRectangleF bounds = BBRectangleF.Scale(result.Bounds, _documentContext.Scale / result.Scale);
                RectangleF target = new RectangleF(box.X + bounds.X, box.Y + bounds.Y, bounds.Width, bounds.Height);
                Bitmap bitmap = result.PDFBitmap.Bitmap;
                if (bitmap != null)
                {
                    e.Graphics.DrawImage(bitmap, target);
                }
            }

            if (theme.DrawPageBorder)
            {
                e.Graphics.DrawRectangle(theme.ControlPen, pageRect.X, pageRect.Y, pageRect.Width, pageRect.Height);
            }
        }

        /// <summary>Drops the render result held for this page (the cache evicted it).</summary>
        public void Release()
        {
            lock (_syncRoot)
            {
                _renderResult = null;
            }
        }
    }
}
