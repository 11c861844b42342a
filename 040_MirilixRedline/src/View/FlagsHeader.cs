/*
 * Header strip drawn beside the flags view: a 16-pixel toggle tab on the left and, while the view
 * is visible, a thin strip and the title text across the view's width. On a PDF tab, clicking the
 * tab toggles the overlay flags through the view manager; every other mouse event is passed to the
 * flags view. Attach must be called before any mouse input, because the handlers use the flags
 * view and view manager without null checks. Its Resize hook keeps the width in step with the
 * view.
 */
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Utilities.GUI.Support;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa.Util;

namespace Mirilix.Redline.View
{
    public partial class FlagsHeader : UserControl
    {
        #region Helpers

        private FlagsView m_oFlagsView = null;
        private ViewManager m_oViewManager = null;

        #endregion

        #region Styles

        private RectangleF rOpenFlags;
        private Size szOpenFlags;

        #endregion

        public FlagsHeader()
        {
            InitializeComponent();

            // Opaque stops the background from being erased, so OnPaint fills the whole client
            // area itself first.
            this.SetStyle(ControlStyles.Opaque, true);
        }

        internal void Attach(FlagsView pFlagsView, ViewManager pViewManager)
        {
            m_oFlagsView = pFlagsView;
            m_oViewManager = pViewManager;

            m_oFlagsView.Resize += new System.EventHandler(FlagsHeader_ClientSizeChanged);
        }

        #region Events

        private void Rebuild()
        {
            // A 7-pixel-wide strip starting right after the 16-pixel tab, x 16 to 23, at full
            // height.
            rOpenFlags = new RectangleF(16, 0, 7, Height);
        }

        internal void SetSizes()
        {
            if ((m_oFlagsView != null) && (m_oFlagsView.Visible))
            {
                // E.g. a 200-pixel view with a 17-pixel scrollbar gives 16 + 200 + 17 = 233. With
                // no view, or a hidden one, only the tab's 16 pixels remain.
                Width = 16 + m_oFlagsView.Width + m_oViewManager.VScrollBarWidth;

                Rebuild();
            }
            else
                Width = 16;

            Invalidate();
        }

        private Rectangle rOverLayPopup
        {
            get
            {
                // E.g. Height 40 gives indent 5, so the tab has y 5 and height 40 - 10 - 1 = 29.
                int iIndent = Height / 8;
                return new Rectangle(0, iIndent, 16, Height - (iIndent * 2) - 1);
            }
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            Rebuild();

            // Populate the local variables
            bool bVisible = true;
            if (m_oFlagsView != null)
                bVisible = m_oFlagsView.Visible;
            int iControlHeight = Height;

            // Draw the background
            e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, ClientRectangle);

            // Draw the open flags strip
            if (bVisible)
                e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControl, rOpenFlags);

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            // Draw the open flags toggle title
            Rectangle rTitle = rOverLayPopup;
            var myPathOP = GraphicUtil.BuildRoundedTabVertical(rTitle, 6);

            e.Graphics.FillPath(ColorUtil.BB_COLOR_TABLE.BrushControl, myPathOP);
            myPathOP.Dispose();

            var image = Resources.MeasurementDropArrow;

            if (null != m_oViewManager && m_oViewManager.ActiveTab is PDFDocumentTab)
            {
                image = m_oViewManager.OpenFlagsVisible
                    ? Resources.DisableArrow
                    : Resources.Arrow;
            }

            // In the 40-pixel example the image sits at x 16 - 12 = 4 and y 5 + (29 - 11) / 2 + 1
            // = 15.
            e.Graphics.DrawImageUnscaled(image, new Point(rTitle.X + rTitle.Width - 12, rTitle.Y + ((rTitle.Height - 11) / 2) + 1));

            // szOpenFlags is measured in FlagsHeader_Load and is an empty size before that.
            if (bVisible)
                DrawingUtil.DrawText(e.Graphics, Font, Resources.FlagsHeader, new Rectangle(27, ((iControlHeight - szOpenFlags.Height) / 2), szOpenFlags.Width, szOpenFlags.Height), ColorUtil.BB_COLOR_TABLE.ForeColor, TextFormatFlags.NoPrefix);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Outside a PDF tab, a click on the tab falls through to the flags view like any other
            // click.
            if (m_oViewManager.ActiveTab is PDFDocumentTab)
            {
                if (rOverLayPopup.Contains(e.Location))
                {
                    m_oViewManager.ToggleOverlayFlags(!m_oViewManager.OpenFlagsVisible);
                    return;
                }
            }
            m_oFlagsView.OnMouseDown(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            m_oFlagsView.OnMouseMove(this, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_oFlagsView.OnMouseUp(this, e);
        }

        private void FlagsHeader_Load(object sender, System.EventArgs e)
        {
            SetSizes();
            szOpenFlags = TextRenderer.MeasureText(Resources.FlagsHeader, Font, Size.Empty, TextFormatFlags.NoPrefix);
        }

        private void FlagsHeader_ClientSizeChanged(object sender, System.EventArgs e)
        {
            SetSizes();
        }
    }
}
