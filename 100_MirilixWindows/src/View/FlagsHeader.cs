using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.View.DocumentTab.PDFTab;

namespace Mirilix.Windows.View
{
    /// <summary>
    /// This control draws above the flags area, on which there
    /// is a handle that can be used to expand/collapse the
    /// flags view.
    /// </summary>
    public class FlagsHeader : UserControl
    {
        /// <summary>
        /// The flags UI that this header is bound to. The FlagsView
        /// control does the actual drawing of the flags themselves.
        /// </summary>
        private FlagsView m_FlagsView;

        /// <summary>
        /// The ViewManager instance that this header is bound to.
        /// </summary>
        private ViewManager m_ViewManager;

        /// <summary>
        /// The rectangle to draw the slider handle in.
        /// </summary>
        private RectangleF m_HandleRect;

        /// <summary>
        /// The size of the flags header, will be measured
        /// each time the control loads.
        /// </summary>
        private Size m_FlagsTextSize;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        public FlagsHeader()
        {
            InitializeComponent();

            // To support hi DPI images drawn in OnPaint and transparent areas
            SetStyle(ControlStyles.Opaque, true);
        }


        #region Initializing

        /// <summary>
        /// Must be called before the control paints or receives mouse input; until then
        /// m_ViewManager is null, so the paint path skips the handle-rectangle update and
        /// OnMouseDown would throw.
        /// </summary>
        internal void Initialize(FlagsView pFlagsView, ViewManager pViewManager)
        {
            m_FlagsView = pFlagsView;
            m_ViewManager = pViewManager;

            // Invalidate occurs before control correctly sized,
            // need to resize header to maintain outline
            m_FlagsView.Resize += this.OnWidthChanged;

            m_ViewManager.DocumentView.OnFlagsCollapsedChanged += this.OnFlagsCollapsedChanged;
            m_FlagsView.OnFlagsCursorChanged += this.OnFlagsCursorChanged;
        }


        /// <summary>
        /// Recomputes the strip drawn just right of the handle. At standard DPI the handle width
        /// follows the document view's scrollbar width; in hi-res mode it keeps the scaled static
        /// value.
        /// </summary>
        private void OnPageDisplayChanged()
        {
            // Validate that everything is setup
            if (m_ViewManager == null)
            {
                return;
            }

            if (!FormsUtil.IsHiRes)
            {
                // m_VScrollBarWidth is static, so this assignment changes the handle width seen by
                // every FlagsHeader instance.
                m_VScrollBarWidth = m_ViewManager.DocumentView.VScrollBarWidth;
            }

            // Calculate slider + gap width
            m_HandleRect = new RectangleF(m_VScrollBarWidth, 0, Constants.SLIDER_WIDTH, this.Height);
        }


        /// <summary>
        /// Sizes the header to span the handle, the flags view and, when the scrollbar sits on the
        /// right, an extra scrollbar-width gap. With the flags view hidden, only the handle
        /// remains.
        /// </summary>
        internal void OnResizeFlagsView()
        {
            // Validate that everything is setup
            if (m_ViewManager == null)
            {
                return;
            }

            if (!FormsUtil.IsHiRes)
            {
                m_VScrollBarWidth = m_ViewManager.DocumentView.VScrollBarWidth;
            }

            if (m_FlagsView != null && m_FlagsView.Visible)
            {
                var vgapWidth = 0;

                // The scrollbar is shifted so we need to account for the gapWidth
                // to keep the outline symmetrical
                if (!m_ViewManager.DocumentView.VScrollBarOnLeft)
                {
                    vgapWidth = m_ViewManager.DocumentView.VScrollBarWidth;
                }

                // Account for slider and view
                Width = m_VScrollBarWidth + m_FlagsView.Width + vgapWidth;
                OnPageDisplayChanged();
            }
            else
            {
                // Only show slider
                Width = m_VScrollBarWidth;
            }

            // Invalidate even when the width is unchanged, because collapse toggles change what
            // OnPaint draws.
            Invalidate();
        }
        #endregion


        #region Control Handling

        /// <summary>
        /// Get the rectangle of the flags slider handle
        /// </summary>
        private Rectangle FlagsHandleRectangle
        {
            get
            {
                // The handle area stops one eighth of the height, plus one pixel, short of the
                // bottom. With a height of 24 the handle is 20 high.
                var vhandleHeight = Height / 8;
                return new Rectangle(0, 0, m_VScrollBarWidth, Height - vhandleHeight - 1);
            }
        }
        #endregion

        #region Painting

        /// <summary>
        /// Current image to paint in the slider handle.
        /// </summary>
        private static Image CurrentHandleImage = Properties.Resources.flag_16x16;

        /// <summary>
        /// Width of the slider handle, scaled for the screen resolution.
        /// </summary>
        private static int m_VScrollBarWidth = FormsUtil.ScaleUIHiRes(20);


        /// <summary>
        /// Repaint the control each time it is invalidated.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pArg)
        {
            // Refresh m_HandleRect first, because Height may have changed since the last resize
            // notification.
            OnPageDisplayChanged();

            var visible = true;
            if (m_FlagsView != null)
                visible = m_FlagsView.Visible;

            var vHeight = Height;
            var vGraphics = pArg.Graphics;

            // The control is Opaque, so every pixel has to be painted here or stale content shows
            // through.
            vGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushFrameBackground, ClientRectangle);

            if (visible)
            {
                vGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, m_HandleRect);
            }

            var vSliderBounds = FlagsHandleRectangle;

            vGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, vSliderBounds);

            PaintHandleImage(vGraphics, vSliderBounds);

            if (visible)
            {
                // The label starts 4 pixels past the slider strip and is centred vertically using
                // the size measured in OnLoad. Before OnLoad runs, that size is empty.
                DrawingUtil.DrawText(vGraphics, Font,
                    Properties.Resources.StrFlags,
                    new Rectangle(m_VScrollBarWidth + Constants.SLIDER_WIDTH + 4,
                    (vHeight - m_FlagsTextSize.Height) / 2,
                     m_FlagsTextSize.Width,
                     m_FlagsTextSize.Height),
                     ColorUtil.BB_COLOR_TABLE.ForeColor, TextFormatFlags.NoPrefix);
            }
        }


        private void PaintHandleImage(Graphics pGraphics, Rectangle pSliderBounds)
        {
            var vRes = FormsUtil.ScreenDPI;
            // Screens below 120 DPI horizontally use the fixed 12-pixel base size; higher DPIs use
            // the shared small-image edge. Either value is then DPI-scaled.
            var vIsHiQuality = vRes.Width < 120;

            var vImageSize = FormsUtil.ScaleUIHiRes(vIsHiQuality ? 12 : FormsUtil.ImageScalingSizeSmallEdge);

            // The image is right-aligned inside the handle with a one-pixel margin and centred
            // vertically.
            var vImageBounds = new Rectangle(pSliderBounds.X + (pSliderBounds.Width - vImageSize - 1),
                                             pSliderBounds.Y + (pSliderBounds.Height - vImageSize) / 2,
                                             vImageSize, vImageSize);

            // The flag image is only shown as enabled when a PDF tab is active, matching the only
            // case where clicking toggles collapse.
            if (m_ViewManager != null && m_ViewManager.ActiveTab is PDFDocumentTab)
            {
                pGraphics.DrawImage(CurrentHandleImage, vImageBounds);
            }
            else
            {
                DrawingUtil.DrawImageDisabled(pGraphics, CurrentHandleImage, vImageBounds);
            }
        }
        #endregion


        #region Mouse Events

        protected override void OnMouseDown(MouseEventArgs pArg)
        {
            // Only PDF tabs can collapse flags. Any other click, or a PDF click outside the
            // handle, goes on to the flags view.
            if (m_ViewManager.ActiveTab is PDFDocumentTab)
            {
                if (FlagsHandleRectangle.Contains(pArg.Location))
                {
                    m_ViewManager.DocumentView.FlagsCollapsed = !m_ViewManager.DocumentView.FlagsCollapsed;
                    return;
                }
            }

            m_FlagsView.ProcessMouseDown(this, pArg);
        }


        protected override void OnMouseMove(MouseEventArgs pArg)
        {
            m_FlagsView.ProcessMouseMove(this, pArg);
        }


        protected override void OnMouseUp(MouseEventArgs pArg)
        {
            m_FlagsView.ProcessMouseUp(this, pArg);
        }
        #endregion


        #region Event handling

        private void OnLoad(object pSender, EventArgs pArg)
        {
            // Resize before measuring, so the width is right when the first paint happens. The
            // text size is read only at paint time.
            OnResizeFlagsView();

            m_FlagsTextSize = TextRenderer.MeasureText(Properties.Resources.StrFlags, Font,
                                                       Size.Empty, TextFormatFlags.NoPrefix);
        }


        private void OnWidthChanged(object pSender, EventArgs pArg)
        {
            OnResizeFlagsView();
        }

        private void OnFlagsCollapsedChanged(bool pNewValue)
        {
            OnResizeFlagsView();
        }


        private void OnFlagsCursorChanged()
        {
            Cursor = m_FlagsView.Cursor;
        }
        #endregion


        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "FlagsHeader";
            this.Load += new EventHandler(this.OnLoad);
            this.ResumeLayout(false);
        }
        #endregion
    };
}
