/*
 * A WinForms user control that hosts a document canvas with optional rulers, a flags side panel,
 * both scrollbars and a corner button, and keeps the scrollbars and the document context's offset
 * in step in both directions. syncScrollBars turns the active page's place in the page layout and
 * the context offset into scrollbar values. OnHScroll and the timer tick turn scrollbar values
 * back into offsets. Vertical scroll events only add pixel deltas to pendingScroll, and a short
 * one-shot timer then applies the total at once, turning to another page when a page edge has been
 * reached. Core events are attached in the constructor and in ShowRulers and detached in Dispose,
 * and every read of PageLayout also resets the timer interval.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View
{
    /// <summary>
    /// Hosts a document canvas together with its rulers, scrollbars and flags view.
    /// </summary>
    public class DocumentView : UserControl
    {
        /// <summary>
        /// Last NewValue seen by OnVScroll; getHPageIndex reads it to find which page lies under
        /// the thumb.
        /// </summary>
        private int vScrollValue;
        /// <summary>
        /// True while the thumb is being dragged in the SinglePage, OneColumn or TwoColumnLeft
        /// layouts, and cleared by the EndScroll that follows; while it is true, PaintOverlay draws
        /// the page badge.
        /// </summary>
        private bool thumbTracking;
        /// <summary>
        /// Debounce timer: OnVScroll stops and restarts it on each event, so a burst of events
        /// leads to one PnDisplay_Tick. The tick stops the timer first, so it fires once per start.
        /// </summary>
        private Timer scrollTimer;
        private bool showRulers;
        /// <summary>
        /// Starts true; flagsView is shown only when this is false and a document context exists.
        /// </summary>
        private bool flagsCollapsed;
        /// <summary>
        /// Layout returned by PageLayout when no document context is open. It is updated only when
        /// a layout is actually applied to a context.
        /// </summary>
        private PageLayoutEnum lastPageLayout;
        /// <summary>
        /// Callback run by the corner button's Click handler; it stays null until SetCornerButton
        /// is called.
        /// </summary>
        private Handler cornerButtonHandler;
        private bool vScrollBarOnLeft;
        /// <summary>
        /// Queued vertical scroll distance in pixels that has not been applied yet. Positive means
        /// down and negative means up. The tick's finally block and a page change at the end of a
        /// thumb drag set it back to zero.
        /// </summary>
        private int pendingScroll;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panelRulerFrame;
        private DocumentCanvas documentCanvas;
        private Ruler rulerLeft;
        private System.Windows.Forms.Panel panelRulerTop;
        private Ruler rulerTop;
        private System.Windows.Forms.Panel panelSpacer;
        private FlagsView flagsView;
        private System.Windows.Forms.Panel panelHScrollBar;
        private System.Windows.Forms.Button buttonCorner;
        private System.Windows.Forms.HScrollBar hScrollBar;
        private System.Windows.Forms.VScrollBar vScrollBar;
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary>
        /// Event that is fired whenever the flag bar is collapsed or expanded
        /// </summary>
        public event DradeZa.HandlerBool OnFlagsCollapsedChanged;

        /// <summary>
        /// Builds the child controls first. The remaining setup depends on Redline.Core, because
        /// the scrollbar sizes, colours, timer and event hooks all need it.
        /// </summary>
        public DocumentView()
        {
            InitializeComponent();
            // With no core, the control keeps only the designer layout: no timer is created and no
            // core events are attached.
            if (Redline.Core == null)
            {
                return;
            }

            // Scrollbar thickness follows the system metrics instead of the designer's fixed 21
            // pixels.
            this.vScrollBar.Width = SystemInformation.VerticalScrollBarWidth;
            this.hScrollBar.Height = SystemInformation.HorizontalScrollBarHeight;
            this.panelHScrollBar.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            this.buttonCorner.FlatAppearance.BorderColor = this.panelHScrollBar.BackColor;
            BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;

            this.vScrollValue = 0;
            this.thumbTracking = false;
            this.scrollTimer = new Timer();
            // This is only an initial value; the PageLayout getter and setter later switch it to
            // 10 ms for two-page layouts and 30 ms for all others.
            this.scrollTimer.Interval = 10;
            this.scrollTimer.Tick += new EventHandler(PnDisplay_Tick);
            // The canvas and both rulers receive this view so they can call back into it, for
            // example the canvas calling PaintOverlay or the rulers reading the scroll state.
            this.documentCanvas.SetDocumentView(this);

            this.showRulers = false;
            this.panelSpacer.BackColor = ColorUtil.BB_COLOR_TABLE.ControlLightLight;
            this.panelSpacer.Paint += new PaintEventHandler(PnCorner_Paint);
            this.rulerLeft.SetDocumentView(this);
            this.rulerTop.SetDocumentView(this);
            // Makes the corner spacer a square as thick as the thicker ruler and gives both rulers
            // that thickness. For example, a 16-wide left ruler and a 20-high top ruler both
            // become 20, the spacer becomes 20x20, and the left ruler starts at Top 20.
            if (this.rulerLeft.Width != this.rulerTop.Height)
            {
                int s = Math.Max(this.rulerLeft.Width, this.rulerTop.Height);
                this.panelSpacer.Width = s;
                this.panelSpacer.Height = s;
                this.rulerLeft.Top = s;
                this.rulerLeft.Width = s;
                this.rulerTop.Left = s;
                this.rulerTop.Height = s;
            }

            // The flags panel starts collapsed and hidden, whatever the designer set.
            this.flagsCollapsed = true;
            this.flagsView.Visible = false;
            this.flagsView.SetDocumentView(this);

            this.lastPageLayout = PageLayoutEnum.SinglePage;
            this.cornerButtonHandler = null;
            this.vScrollBarOnLeft = false;

            if (Redline.Core != null)
            {
                Redline.Core.OnViewRefresh += new HandlerDocumentView(this.OnViewRefresh);
                Redline.Core.OnColorUpdate += new DradeZa.Handler(this.OnColorsChanged);

                // If preferences are already loaded, rulers are shown at once. Otherwise the ruler
                // preference is checked again when PreferenceManager.OnLoaded fires.
                if (Redline.Core.IsRedlineLoadComplete && APreferences.Keg.ShowRulers)
                {
                    this.ShowRulers = true;
                }
                else
                {
                    Redline.Core.PreferenceManager.OnLoaded += new HandlerDouble(this.OnVersionUIstabilized);
                }
            }

        }

        /// <summary>
        /// Is the vertical scrollbar on the left side?
        /// </summary>
        [Browsable(false)]
        public bool VScrollBarOnLeft
        {
            get
            {
                return this.vScrollBarOnLeft;
            }
        }

        /// <summary>
        /// Places the vertical scrollbar on the left or right side of the document
        /// </summary>
        /// <param name="pLeft">whether the vertical scrollbar is on the left</param>
        public void SetVScrollbarSide(bool pLeft)
        {
            // In both placements the horizontal bar is the panel width minus the vertical bar
            // width, and the corner button fills the square below the vertical bar. Example with a
            // 300-wide panel and a 21-wide bar: on the left, the button is at x 0 and the bar at x
            // 21 with width 279; on the right, the bar is at x 0 with width 279 and the button at
            // x 279. The anchor keeps the button on that side when the control is resized.
            this.vScrollBarOnLeft = pLeft;
            if (this.vScrollBarOnLeft)
            {
                this.vScrollBar.Dock = DockStyle.Left;
                this.hScrollBar.Location = new Point(this.vScrollBar.Width, 0);
                this.hScrollBar.Width = this.panelHScrollBar.Width - this.vScrollBar.Width;
                this.buttonCorner.Location = new Point(0, 0);
                this.buttonCorner.Height = this.hScrollBar.Height;
                this.buttonCorner.Width = this.vScrollBar.Width;
                this.buttonCorner.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            else
            {
                this.vScrollBar.Dock = DockStyle.Right;
                this.hScrollBar.Location = new Point(0, 0);
                this.hScrollBar.Width = this.panelHScrollBar.Width - this.vScrollBar.Width;
                this.buttonCorner.Location = new Point(this.hScrollBar.Width, 0);
                this.buttonCorner.Height = this.hScrollBar.Height;
                this.buttonCorner.Width = this.vScrollBar.Width;
                this.buttonCorner.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            }
        }

        /// <summary>
        /// Paint handler for the corner spacer between the two rulers.
        /// </summary>
        private void PnCorner_Paint(object iSender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // One pixel is subtracted from the width and height because DrawRectangle draws one
            // pixel beyond the given size, and the border must stay inside the panel.
            g.DrawRectangle(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, 0, 0, this.panelSpacer.Width - 1, this.panelSpacer.Height - 1);
        }

        /// <summary>
        /// Handler for PreferenceManager.OnLoaded. The version argument is not read.
        /// </summary>
        private void OnVersionUIstabilized(double pVer)
        {
            // This handler can only turn rulers on, never off.
            if (APreferences.Keg.ShowRulers)
            {
                this.ShowRulers = true;
            }
        }
        #region Button Corner Buttons

        /// <summary>
        /// Sets the image of the corner button, as well as setting the tooltip, and the
        /// event that is escalated if the button is clicked
        /// </summary>
        /// <param name="pImage">the image the button will use</param>
        /// <param name="pToolTip">the tooltip that the button will contain</param>
        /// <param name="pHandler">the event that will be escalated when clicked</param>
        public void SetCornerButton(Image pImage, string pToolTip, Handler pHandler)
        {
            // A square one pixel smaller than the button's shorter side is the target size; for a
            // 21x21 button that is 20x20.
            int s = Math.Min(this.buttonCorner.Width, this.buttonCorner.Height) - 1;
            // Only the width is compared, so an image that is already that wide is used as it is,
            // whatever its height. Any other image is redrawn into a new transparent 32-bit bitmap
            // with bicubic interpolation.
            if (s != pImage.Width)
            {
                Size sz = new Size(s, s);
                Bitmap b = new Bitmap(sz.Width, sz.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.Transparent);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(pImage, 0, 0, sz.Width, sz.Height);
                }
                pImage = b;
            }
            this.buttonCorner.Image = pImage;
            this.buttonCorner.Visible = true;
            // OnFlagVisibilityChanged runs this handler when the button is clicked; passing null
            // turns clicks into no-ops.
            this.cornerButtonHandler = pHandler;
            this.toolTip.SetToolTip(this.buttonCorner, pToolTip);
        }
        #endregion
        /// <summary>
        /// Retrieves the document canvas that this view contains
        /// </summary>
        [Browsable(false)]
        public DocumentCanvas DocumentCanvas
        {
            get
            {
                return this.documentCanvas;
            }
        }

        /// <summary>
        /// Retrieves the Document Context that this view contains
        /// </summary>
        [Browsable(false)]
        public DocumentContext DocumentContext
        {
            get
            {
                return this.documentCanvas.DocumentContext;
            }
        }

        /// <summary>
        /// Scrollbar side placement runs at load rather than in the constructor and uses the
        /// panel's width at that moment.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The horizontal panel is made exactly as tall as the system-sized scrollbar.
            this.panelHScrollBar.Height = this.hScrollBar.Height;
            this.SetVScrollbarSide(APreferences.Keg.ShowVerticalScrollbarOnLeft);
        }

        /// <summary>
        /// Handler for the core's OnColorUpdate. It applies the same colour table entries as the
        /// constructor, including the button border that matches the panel.
        /// </summary>
        private void OnColorsChanged()
        {
            BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;
            this.panelHScrollBar.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            this.panelSpacer.BackColor = ColorUtil.BB_COLOR_TABLE.ControlLightLight;
            this.buttonCorner.FlatAppearance.BorderColor = this.panelHScrollBar.BackColor;
        }

        // All of the components
        #region Document View Components

        /// <summary>
        /// Retrieves the corner button next to the horizontal scrollbar
        /// </summary>
        [Browsable(false)]
        public Button ButtonCorner
        {
            get
            {
                return this.buttonCorner;
            }
        }
        #endregion
        /// <summary>
        /// gets or sets the page layout
        /// </summary>
        /// <remarks>
        /// setting this to anything except PageLayoutEnum.SinglePage during edit text will cause a revert to Single.
        /// </remarks>
        [Browsable(false)]
        public PageLayoutEnum PageLayout
        {
            get
            {
                // With no context, the last layout that was set is returned.
                DocumentContext cxt = this.DocumentContext;
                PageLayoutEnum p = (cxt == null) ? this.lastPageLayout : cxt.PageLayout;
                // Reading the layout also sets the timer interval: 10 ms for the two-page layouts
                // and 30 ms for all others. Because OnVScroll and the tick read PageLayout, the
                // interval follows the current layout.
                switch (p)
                {
                    case PageLayoutEnum.TwoPageLeft:
                    case PageLayoutEnum.TwoPageRight:
                        this.scrollTimer.Interval = 10;
                        break;
                    default:
                        this.scrollTimer.Interval = 30;
                        break;
                }
                return p;
            }
            set
            {
                DocumentContext cxt = this.DocumentContext;
                if (cxt == null)
                {
                    return;
                }

                // While the current interaction is "EditText", any requested layout is replaced by
                // SinglePage before it is compared or applied.
                if (Redline.Core.InputManager.CurrentInteraction.Key == "EditText")
                {
                    value = PageLayoutEnum.SinglePage;
                }
                // Assigning the layout that is already in effect does nothing, so it causes no
                // refit or redraw.
                if (cxt.PageLayout != value)
                {
                    cxt.PageLayout = value;
                    this.lastPageLayout = value;
                    switch (cxt.PageLayout)
                    {
                        case PageLayoutEnum.TwoPageLeft:
                        case PageLayoutEnum.TwoPageRight:
                            this.scrollTimer.Interval = 10;
                            break;
                        default:
                            this.scrollTimer.Interval = 30;
                            break;
                    }
                    // For the fit scale types, ZoomFit runs again because a new layout changes
                    // what fits. For any other scale type, the buffer is dropped and the view is
                    // redrawn at the current scale.
                    switch (cxt.ScaleType)
                    {
                        case ZoomFitEnu.Page:
                        case ZoomFitEnu.Width:
                        case ZoomFitEnu.Height:
                        case ZoomFitEnu.Actual:
                            this.DocumentCanvas.ZoomFit(cxt.ScaleType);
                            break;
                        default:
                            this.DocumentCanvas.DrawBuffer.Reset();
                            this.DocumentCanvas.LightRefresh(true);
                            Redline.Core.RefreshDisplay();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// sets the page layout and scale ype in a non destructive way
        /// </summary>
        internal void SetupUI(PageLayoutEnum iLayout, ZoomFitEnu iScale)
        {
            // Applies a page layout and a scale type together. When only one of them differs, that
            // one goes through its usual path. When both differ, they are set directly on the
            // context, followed by one ZoomFit or one redraw.
            DocumentContext cxt = this.DocumentContext;
            if (cxt == null)
            {
                return;
            }

            // If both already match, nothing is changed or redrawn.
            if (cxt.PageLayout != iLayout || cxt.ScaleType != iScale)
            {
                if (cxt.PageLayout == iLayout)
                {
                    // ScaleType guaranteed to be different here.
                    cxt.DocumentCanvas.ZoomFit(iScale);
                }
                else if (cxt.ScaleType == iScale)
                {
                    // PageLayout guaranteed to be different here.
                    this.PageLayout = iLayout;
                }
                else
                {
                    // In this branch the layout is written straight to the context, so the
                    // PageLayout setter's EditText rule and its equality check are not applied.
                    cxt.PageLayout = iLayout;
                    this.lastPageLayout = iLayout;
                    switch (cxt.PageLayout)
                    {
                        case PageLayoutEnum.TwoPageLeft:
                        case PageLayoutEnum.TwoPageRight:
                            this.scrollTimer.Interval = 10;
                            break;
                        default:
                            this.scrollTimer.Interval = 30;
                            break;
                    }
                    // The scale type is stored first so that it is the context's scale before the
                    // fit or redraw below.
                    cxt.SetScaleType(iScale);
                    switch (iScale)
                    {
                        case ZoomFitEnu.Page:
                        case ZoomFitEnu.Width:
                        case ZoomFitEnu.Height:
                        case ZoomFitEnu.Actual:
                            this.DocumentCanvas.ZoomFit(iScale);
                            break;
                        default:
                            this.DocumentCanvas.DrawBuffer.Reset();
                            this.DocumentCanvas.LightRefresh(true);
                            Redline.Core.RefreshDisplay();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Gets the page layout that was last set
        /// </summary>
        [Browsable(false)]
        public PageLayoutEnum LastSetPageLayout
        {
            get
            {
                return this.lastPageLayout;
            }
        }
        /// <summary>
        /// Gets the width of the vertical scrollbar on the display
        /// </summary>
        [Browsable(false)]
        public int VScrollBarWidth
        {
            get
            {
                return this.vScrollBar.Width;
            }
        }
        /// <summary>
        /// Gets or sets whether or not the rulers are displayed
        /// </summary>
        [Browsable(false)]
        public bool ShowRulers
        {
            get
            {
                return this.showRulers;
            }
            set
            {
                // One value sets the field and the visibility of both rulers, the spacer and the
                // top ruler panel.
                this.showRulers = this.rulerLeft.Visible = this.rulerTop.Visible = this.panelSpacer.Visible = this.panelRulerTop.Visible = value;
                if (this.showRulers)
                {
                    // Equal Top values mean the left ruler sits beside the top ruler panel instead
                    // of below it. Giving the left ruler the top panel's child index changes the
                    // order in which the frame docks them. The attempt is reported silently.
                    if (this.rulerLeft.Top == this.rulerTop.Top)
                    {
                        PDFUtil.Report.MsgSilent("Attempting to re-layout left ruler position");
                        int i = this.panelRulerFrame.Controls.IndexOf(this.panelRulerTop);
                        this.panelRulerFrame.Controls.SetChildIndex(this.rulerLeft, i);
                    }
                    // Any existing pair of mouse-move handlers is removed before adding, so at most
                    // one pair is attached. Each set to false removes that pair.
                    Redline.Core.InputManager.MouseMoveEvent -= new MouseEventHandler(this.rulerLeft.OnMouseMove);
                    Redline.Core.InputManager.MouseMoveEvent -= new MouseEventHandler(this.rulerTop.OnMouseMove);
                    Redline.Core.InputManager.MouseMoveEvent += new MouseEventHandler(this.rulerLeft.OnMouseMove);
                    Redline.Core.InputManager.MouseMoveEvent += new MouseEventHandler(this.rulerTop.OnMouseMove);
                }
                else
                {
                    Redline.Core.InputManager.MouseMoveEvent -= new MouseEventHandler(this.rulerLeft.OnMouseMove);
                    Redline.Core.InputManager.MouseMoveEvent -= new MouseEventHandler(this.rulerTop.OnMouseMove);
                }
            }
        }

        /// <summary>
        /// Called from OnViewRefresh when rulers are shown, so both rulers redraw after any view
        /// change.
        /// </summary>
        internal void DoRefreshRulers()
        {
            this.rulerLeft.DoRefresh();
            this.rulerTop.DoRefresh();
        }

        /// <summary>
        /// Forwards a mouse-leave to both rulers with the original sender, so both can react to the
        /// pointer leaving the canvas.
        /// </summary>
        internal void DoMouseLeaveRulers(object iSender)
        {
            this.rulerLeft.OnMouseLeave(iSender);
            this.rulerTop.OnMouseLeave(iSender);
        }

        /// <summary>
        /// Click handler of the corner button. It runs whatever SetCornerButton registered and does
        /// nothing when no handler was set.
        /// </summary>
        private void OnFlagVisibilityChanged(object iSender, EventArgs e)
        {
            if (this.cornerButtonHandler != null)
            {
                this.cornerButtonHandler();
            }
        }

        /// <summary>
        /// The core raises this for every view, so each view acts only when it is the one named.
        /// </summary>
        private void OnViewRefresh(DocumentView pDocView)
        {
            // Scrollbars are synced only while the vertical bar is visible.
            if (pDocView == this && this.vScrollBar.Visible)
            {
                this.syncScrollBars();
            }
            if (pDocView == this && this.ShowRulers)
            {
                this.DoRefreshRulers();
            }

        }

        /// <summary>
        /// Gets or sets the visibility of the bottom-right hand corner of the display
        /// </summary>
        public bool HScrollBarPanelVisible
        {
            get
            {
                return this.panelHScrollBar.Visible;
            }
            set
            {
                this.panelHScrollBar.Visible = value;
            }
        }
        #region Scroll bar related items

        /// <summary>
        /// Gets or sets whether or not the vertical scrollbar is visible
        /// </summary>
        public bool VScrollBarVisible
        {
            get
            {
                return this.vScrollBar.Visible;
            }
            set
            {
                this.vScrollBar.Visible = value;
            }
        }
        /// <summary>
        /// Synchronizes the scroll bars with the active page
        /// </summary>
        internal void syncScrollBars()
        {
            // Maps the active page's position onto the scrollbars. The scrollbar value is the
            // page's offset inside the whole layout minus the context offset, with a 10-pixel page
            // gap at the current scale.
            try
            {
                DocumentContext cxt = this.DocumentContext;
                if (cxt == null)
                {
                    return;
                }

                // The scale combines the context zoom with Redline.BaseScaleY, and the same
                // product is used in OnHScroll and the tick, so positions agree across the three.
                float scale = cxt.Scale * Redline.BaseScaleY;
                DradeZa.Page pge = cxt.ActivePage;
                // The summed size of all pages in the current layout gives the scroll range, and
                // the page offset gives the active page's place in it.
                BBSizeF sze = cxt.Document.Pages.GetSummedSize(pge, 10f, scale, this.PageLayout, cxt.Rotation);
                BBPointF pt = cxt.Document.Pages.GetPageOffset(pge, 10f, scale, this.PageLayout, cxt.Rotation);

                BBPointF offset = cxt.Offset;

                // Example: the active page starts at 1210 in the layout and the context offset Y
                // is 10, so the vertical value becomes 1200. The tick uses the inverse, offset
                // equals page offset minus value.
                int yOffset = (int)(pt.Y - offset.Y);
                int xOffset = (int)(pt.X - offset.X);


                int vMax = (int)sze.Height;
                // Value is brought down to the new maximum before Maximum is set, so Value never
                // lies above the range.
                if (this.vScrollBar.Value > vMax)
                {
                    this.vScrollBar.Value = vMax;
                }

                this.vScrollBar.Maximum = vMax;
                // The computed offset is clamped into Minimum..vMax because ScrollBar.Value throws
                // ArgumentOutOfRangeException outside that range.
                if (yOffset < this.vScrollBar.Minimum)
                {
                    this.vScrollBar.Value = this.vScrollBar.Minimum;
                }
                else if (yOffset > vMax)
                {
                    this.vScrollBar.Value = vMax;
                }
                else
                {
                    this.vScrollBar.Value = yOffset;
                }
                // One large step equals one canvas height. The bar is disabled when the whole
                // layout fits: for example, a 600-pixel canvas over a 500-pixel layout.
                this.vScrollBar.LargeChange = this.documentCanvas.Height;
                this.vScrollBar.SmallChange = 36;
                this.vScrollBar.Enabled = this.vScrollBar.LargeChange < this.vScrollBar.Maximum;

                // The horizontal bar is updated only while its panel is shown; otherwise it keeps
                // its old range and value.
                if (this.panelHScrollBar.Visible)
                {
                    // Same clamping as the vertical bar, using the summed layout width and the
                    // canvas width.
                    int hMax = (int)(sze.Width);
                    if (this.hScrollBar.Value > hMax)
                    {
                        this.hScrollBar.Value = hMax;
                    }

                    this.hScrollBar.Maximum = hMax;
                    if (xOffset < this.hScrollBar.Minimum)
                    {
                        this.hScrollBar.Value = this.hScrollBar.Minimum;
                    }
                    else if (xOffset > hMax)
                    {
                        this.hScrollBar.Value = hMax;
                    }
                    else
                    {
                        this.hScrollBar.Value = xOffset;
                    }
                    // The horizontal page step is the width of the canvas.
                    this.hScrollBar.LargeChange = this.documentCanvas.Width;
                    this.hScrollBar.SmallChange = 36;
                    this.hScrollBar.Enabled = this.hScrollBar.LargeChange < this.hScrollBar.Maximum;
                }
            }
            catch (Exception x)
            {
                // Failures are reported, not thrown, so a sync error never escapes into the
                // caller's paint or scroll path.
                PDFUtil.Report.Err(x);
            }
        }

        /// <summary>
        /// Handler for the vertical bar and for the synthetic events from doVScroll. It records the
        /// value, ends thumb drags, and turns each moving event into a pixel delta in pendingScroll
        /// that the tick applies.
        /// </summary>
        private void OnVScroll(object iSender, ScrollEventArgs e)
        {
            try
            {
                // Set only when a drag ends on the page that is already active; it lets that
                // EndScroll continue to the timer restart below.
                bool vertWasForced = false;
                DocumentContext cxt = this.DocumentContext;
                if (cxt == null)
                {
                    return;
                }

                PageLayoutEnum pageLayout = this.PageLayout;
                // Stored before any early return, so getHPageIndex and PaintOverlay see the thumb
                // position even during a drag.
                this.vScrollValue = e.NewValue;

                // A NewValue equal to the bar's current Value means the bar is not moving, as with
                // EndScroll. Apart from ending a thumb drag, such an event is ignored.
                if (e.NewValue == this.vScrollBar.Value)
                {
                    switch (pageLayout)
                    {
                        case PageLayoutEnum.SinglePage:
                        case PageLayoutEnum.OneColumn:
                        case PageLayoutEnum.TwoColumnLeft:
                            if (e.Type == ScrollEventType.EndScroll)
                            {
                                // A drag has just ended. If the thumb rests on another page,
                                // SetPage moves there, the queued drag distance is dropped and the
                                // method returns. If it is the same page, a view refresh is
                                // broadcast and the method carries on.
                                if (this.thumbTracking)
                                {
                                    this.thumbTracking = false;
                                    int pageIndx = this.getHPageIndex();
                                    if (pageIndx != cxt.ActivePageIndex)
                                    {
                                        cxt.SetPage(pageIndx, true);
                                        this.pendingScroll = 0;
                                        e.NewValue = this.vScrollBar.Value;
                                    }
                                    else
                                    {
                                        Redline.Core.DoViewRefresh(this);
                                        vertWasForced = true;
                                    }
                                }
                            }
                            break;
                    }
                    if (!vertWasForced)
                    {
                        return;
                    }
                }

                // The bar keeps its old value on ThumbPosition; the drag's final position takes
                // effect through the EndScroll path.
                if (e.Type == ScrollEventType.ThumbPosition)
                {
                    e.NewValue = e.OldValue;
                    return;
                }

                // Stopping before the restart below pushes the tick back with every event, so
                // rapid wheel or arrow input is applied in one go.
                this.scrollTimer.Stop();

                // The highest value that still leaves a full screen of content: for example,
                // Maximum 3000 and LargeChange 600 give 2400.
                int jshMax = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                switch (e.Type)
                {
                    // Upward steps are always queued in full as a negative delta.
                    case ScrollEventType.SmallDecrement:
                    case ScrollEventType.LargeDecrement:
                        this.pendingScroll += e.NewValue - e.OldValue;
                        break;
                    // Downward and other moves are queued only below jshMax. A move that crosses
                    // it queues only the part up to it; for example, Old 2350 to New 2450 with
                    // jshMax 2400 adds 50. Moves starting at or past jshMax add nothing.
                    case ScrollEventType.SmallIncrement:
                    default:
                        if (jshMax > e.NewValue)
                        {
                            this.pendingScroll += e.NewValue - e.OldValue;
                        }
                        else if (jshMax > e.OldValue)
                        {
                            this.pendingScroll += jshMax - e.OldValue;
                        }
                        break;
                }

                // In single-page style layouts, a thumb drag only redraws quickly. The delta stays
                // queued and the timer is not started, so the drag is settled when it ends.
                switch (pageLayout)
                {
                    case PageLayoutEnum.SinglePage:
                    case PageLayoutEnum.OneColumn:
                    case PageLayoutEnum.TwoColumnLeft:
                        switch (e.Type)
                        {
                            case ScrollEventType.ThumbTrack:
                                this.thumbTracking = true;
                                this.documentCanvas.QuickDraw();
                                if (!vertWasForced)
                                {
                                    return;
                                }
                                break;
                        }
                        break;
                }
                // Starts the countdown to PnDisplay_Tick, which applies pendingScroll.
                this.scrollTimer.Start();
            }
            catch (Exception x)
            {
                PDFUtil.Report.Err(x);
            }
        }

        /// <summary>
        /// scrolls left the specified number of pixels
        /// </summary>
        /// <param name="pTicks">The number of ticks to scroll left by</param>
        public void ScrollLeft(float pTicks)
        {
            // The target is the current value minus the jump computed by FormsUtil.GetScrollJump
            // from the tick count; doHScroll clamps it.
            if (this.hScrollBar != null)
            {
                this.doHScroll(ScrollEventType.SmallDecrement, this.hScrollBar.Value - FormsUtil.GetScrollJump(this.hScrollBar, pTicks));
            }
        }

        /// <summary>
        /// scrolls right the specified number of pixels
        /// </summary>
        /// <param name="pTicks">The number of ticks to scroll right by</param>
        public void ScrollRight(float pTicks)
        {
            if (this.hScrollBar != null)
            {
                // OnHScroll does not read the event type, so only the target value matters here.
                this.doHScroll(ScrollEventType.SmallDecrement, this.hScrollBar.Value + FormsUtil.GetScrollJump(this.hScrollBar, pTicks));
            }
        }

        /// <summary>
        /// Programmatic horizontal scroll. Setting Value in code does not raise the Scroll event,
        /// so this method calls OnHScroll itself and then moves the bar.
        /// </summary>
        private void doHScroll(ScrollEventType iEventType, int pTo)
        {
            // A disabled bar means the content fits the canvas width, so nothing moves.
            if (!this.hScrollBar.Enabled)
            {
                return;
            }
            DocumentContext cxt = this.DocumentContext;
            if (cxt == null)
            {
                return;
            }
            int f = this.hScrollBar.Value;

            int offset = pTo;
            if (offset < this.hScrollBar.Minimum)
            {
                offset = this.hScrollBar.Minimum;
            }
            // The target is capped where one canvas width of content still remains; for example,
            // Maximum 1500, LargeChange 500 and target 1200 give 1000.
            if (offset > (this.hScrollBar.Maximum - this.hScrollBar.LargeChange))
            {
                offset = this.hScrollBar.Maximum - this.hScrollBar.LargeChange;
            }
            // Nothing happens when the position is unchanged or the content is narrower than the
            // canvas.
            if (f != offset && this.hScrollBar.Maximum >= this.hScrollBar.LargeChange)
            {
                ScrollEventArgs args = new ScrollEventArgs(iEventType, f, offset);
                // Moves the document first, then sets the bar from args.NewValue, clamped again so
                // Value stays in range.
                this.OnHScroll(this.hScrollBar, args);
                offset = args.NewValue;
                if (offset < this.hScrollBar.Minimum)
                {
                    this.hScrollBar.Value = this.hScrollBar.Minimum;
                }
                else if (offset > this.hScrollBar.Maximum)
                {
                    this.hScrollBar.Value = this.hScrollBar.Maximum;
                }
                else
                {
                    this.hScrollBar.Value = offset;
                }
            }
        }

        /// <summary>
        /// The new X offset is the active page's X position in the layout minus the scroll value,
        /// with Y unchanged. For example, a page at X 0 and value 200 give offset X -200, so the
        /// content shifts 200 pixels left.
        /// </summary>
        private void OnHScroll(object iSender, ScrollEventArgs e)
        {
            try
            {
                DocumentContext cxt = this.DocumentContext;
                if (cxt == null)
                {
                    return;
                }

                DradeZa.Page pge = cxt.ActivePage;
                float scale = cxt.Scale * Redline.BaseScaleY;
                PageLayoutEnum pageLayout = this.PageLayout;

                float curX = cxt.Document.Pages.GetPageOffset(pge, 10f, scale, pageLayout, cxt.Rotation).X;

                float newX = curX - e.NewValue;
                cxt.SetOffset(new BBPointF(newX, cxt.Offset.Y), true);
            }
            catch (Exception x)
            {
                PDFUtil.Report.Err(x);
            }
        }

        /// <summary>
        /// Finds which page the vertical thumb is over, walking the pages by scaled height plus the
        /// 10-pixel gap until the running total passes the scroll position.
        /// </summary>
        private int getHPageIndex()
        {
            DocumentContext cxt = this.DocumentContext;
            if (cxt == null)
            {
                return 0;
            }

            // The scroll value is multiplied by the spread size from GetPageOffsetCount before it
            // is compared with the running sum of page heights.
            int spreadSize = cxt.GetPageOffsetCount();
            Pages pgs = cxt.Document.DocCatalog.Pages;
            int vwV = this.vScrollValue * spreadSize;
            int cntr = 0;
            int i = -1;
            // Example with a spread size of 1, pages 800 pixels tall and value 1500: after page 0
            // the total is 810, and after page 1 it is 1620, which is past 1500, so the result is
            // 1.
            while (cntr <= vwV)
            {
                cntr += (int)(cxt.GetScaledTrueHeight(pgs[++i]) + 10f);
            }
            // The loop does not run for a negative value, so the index is set to the first page.
            if (i == -1)
            {
                i = 0;
            }
            // Dividing by spreadSize recovers the plain scroll value. When less than one screen
            // remains below it, the last page is chosen; for example, Maximum 3000, LargeChange
            // 600 and value 2401 give the last page.
            if (vwV / spreadSize + this.vScrollBar.LargeChange > this.vScrollBar.Maximum)
            {
                i = pgs.Count - 1;
            }
            return i;
        }

        /// <summary>
        /// One-shot handler that applies the queued vertical scroll. It either turns pages when the
        /// active page's edge has been reached or a large distance is queued, or it moves the
        /// offset within the current page.
        /// </summary>
        private void PnDisplay_Tick(object iSender, EventArgs e)
        {
            // Stopped first so each start of the timer gives exactly one tick.
            this.scrollTimer.Stop();
            try
            {
                // A zero queue returns at once; the finally block still runs ResetRefresh.
                if (this.pendingScroll == 0)
                {
                    return;
                }

                DocumentContext cxt = this.DocumentContext;
                if (cxt == null)
                {
                    return;
                }

                DradeZa.Page pge = cxt.ActivePage;
                float scale = cxt.Scale * Redline.BaseScaleY;
                PageLayoutEnum pageLayout = this.PageLayout;

                float pgOffset = 0;
                BBPointF p2 = BBPointF.Empty;
                // Canvas refreshes are bracketed by BeginRefresh and EndRefresh on each
                // single-page style path, and the finally block calls ResetRefresh on every path.
                this.documentCanvas.BeginRefresh();
                switch (pageLayout)
                {
                    case PageLayoutEnum.SinglePage:
                    case PageLayoutEnum.OneColumn:
                    case PageLayoutEnum.TwoColumnLeft:
                        // b and t say whether the bottom and top of the active page are on screen;
                        // p means the whole page is visible.
                        bool b = cxt.ActivePageBottomVisible;
                        bool t = cxt.ActivePageTopVisible;
                        bool p = b && t;
                        bool scrolled = false;
                        float visH = (int)cxt.GetScaledHeight();
                        // A queued distance taller than the visible page height counts as a big
                        // jump, which turns pages even when the edge is not in view.
                        bool scrolledALot = Math.Abs(this.pendingScroll) > visH;

                        if (this.pendingScroll > 0)
                        {
                            // Each pass moves one page on and takes off that page's height plus
                            // the 10-pixel gap, until the rest fits in the new page. For example,
                            // 2000 queued with 800-pixel pages gives 1190 and then 380, so two
                            // pages.
                            if (b || scrolledALot)
                            {
                                do
                                {
                                    this.pendingScroll -= ((int)(visH + 10f));
                                    scrolled = cxt.GoToNextPage();
                                    visH = (int)cxt.GetScaledHeight();
                                } while (this.pendingScroll > visH);
                                // After a page turn, if the old page was not fully visible and its
                                // top was hidden or the jump was big, the new page is refit. With
                                // a custom scale, its top is placed 5 pixels below the canvas top
                                // instead.
                                if (scrolled && !p)
                                {
                                    if (!t || scrolledALot)
                                    {
                                        if (cxt.ScaleType != ZoomFitEnu.Custom)
                                        {
                                            this.documentCanvas.ZoomFit(cxt.ScaleType);
                                        }
                                        else
                                        {
                                            BBPointF p1 = new BBPointF(cxt.Offset.X, 5f);
                                            cxt.SetOffset(p1, false);
                                        }
                                    }
                                }
                                // Returns after a page turn; any distance left in the queue is
                                // cleared by the finally block.
                                this.documentCanvas.EndRefresh();
                                return;
                            }
                        }
                        else if (this.pendingScroll < 0)
                        {
                            // Mirror of the downward case. It moves to the previous page first,
                            // then adds that page's height plus the gap, until the rest is no more
                            // than one page height up.
                            if (t || scrolledALot)
                            {
                                do
                                {
                                    scrolled = cxt.GoToPrevPage();
                                    visH = (int)cxt.GetScaledHeight();
                                    this.pendingScroll += ((int)(visH + 10f));
                                } while (this.pendingScroll < -visH);
                                if (scrolled && !p)
                                {
                                    // A big jump shows the new page from its top. Otherwise, if
                                    // the old page's bottom was hidden, the new page is placed
                                    // with its bottom 5 pixels above the canvas bottom. For
                                    // example, a 600-pixel canvas and an 800-pixel page give
                                    // offset Y -205.
                                    if (scrolledALot)
                                    {
                                        BBPointF p1 = new BBPointF(cxt.Offset.X, 5f);
                                        cxt.SetOffset(p1, false);
                                    }
                                    else if (!b)
                                    {
                                        // The height is taken before any refit; the ZoomFit branch
                                        // reads the canvas height again after fitting.
                                        int ctrlhgt = this.documentCanvas.Height;
                                        if (cxt.ScaleType != ZoomFitEnu.Custom)
                                        {
                                            this.documentCanvas.ZoomFit(cxt.ScaleType);
                                            p2 = cxt.Offset;
                                            p2.Y = this.documentCanvas.Height - visH - 5f;
                                            cxt.SetOffset(p2, false);
                                        }
                                        else
                                        {
                                            BBPointF p1 = new BBPointF(cxt.Offset.X, ctrlhgt - 5f - visH);
                                            cxt.SetOffset(p1, false);
                                        }
                                    }
                                }
                                this.documentCanvas.EndRefresh();
                                return;
                            }
                        }

                        // Scroll within the page: the offset is the page's layout position minus
                        // the bar value, the inverse of syncScrollBars.
                        pgOffset = cxt.Document.Pages.GetPageOffset(pge, 10f, scale, pageLayout, cxt.Rotation).Y;
                        float yOffset = pgOffset - this.vScrollBar.Value;
                        p2 = new BBPointF(cxt.Offset.X, yOffset);
                        cxt.SetOffset(p2, false);

                        // If the move brought the page's bottom into view, the bottom is pinned 5
                        // pixels above the canvas edge. The page does not scroll past its edge in
                        // this tick; a later tick that starts with the edge visible turns the
                        // page.
                        if (this.pendingScroll > 0)
                        {
                            if (cxt.ActivePageBottomVisible)
                            {
                                int ctrlhgt = this.documentCanvas.Height;
                                p2 = new BBPointF(cxt.Offset.X, ctrlhgt - 5f - visH);
                                cxt.SetOffset(p2, false);
                            }
                        }
                        else
                        {
                            // The upward twin: once the top is visible, it is pinned 5 pixels
                            // below the canvas top.
                            if (cxt.ActivePageTopVisible)
                            {
                                p2 = new BBPointF(cxt.Offset.X, 5f);
                                cxt.SetOffset(p2, false);
                            }
                        }
                        this.documentCanvas.EndRefresh();
                        return;
                    default:
                        // Other layouts scroll as one continuous surface. The offset comes from
                        // the active page's position before any page index change below.
                        pgOffset = cxt.Document.Pages.GetPageOffset(pge, 10f, scale, pageLayout, cxt.Rotation).Y;
                        // At the top of the range the first page becomes active, is refit for fit
                        // scale types, and is placed 5 pixels from the top.
                        if (this.vScrollBar.Value == this.vScrollBar.Minimum)
                        {
                            cxt.ActivePageIndex = 0;
                            if (cxt.ScaleType != ZoomFitEnu.Custom)
                            {
                                this.documentCanvas.ZoomFit(cxt.ScaleType);
                            }
                            p2 = new BBPointF(cxt.Offset.X, 5f);
                        }
                        else if (this.vScrollBar.Value + this.vScrollBar.LargeChange >= this.vScrollBar.Maximum)
                        {
                            // When the bar cannot go lower, the last page becomes active and its
                            // bottom is placed 5 pixels above the canvas bottom.
                            cxt.ActivePageIndex = cxt.PageCount - 1;
                            if (cxt.ScaleType != ZoomFitEnu.Custom)
                            {
                                this.documentCanvas.ZoomFit(cxt.ScaleType);
                            }
                            p2 = new BBPointF(cxt.Offset.X, this.documentCanvas.Height - cxt.GetScaledHeight() - 5f);
                        }
                        else
                        {
                            // Between the ends, the offset is the active page's layout position
                            // minus the bar value.
                            p2 = new BBPointF(cxt.Offset.X, pgOffset - this.vScrollBar.Value);
                        }
                        // In this layout the refresh state is reset before the offset is set, and
                        // that SetOffset call passes true instead of false.
                        this.documentCanvas.ResetRefresh();
                        cxt.SetOffset(p2, true);
                        break;
                }
            }
            catch (Exception x)
            {
                PDFUtil.Report.Err(x);
            }
            finally
            {
                // Runs on every path, so the refresh state is reset and the queue is empty after
                // each tick, even after an error.
                this.documentCanvas.ResetRefresh();
                this.pendingScroll = 0;
            }
        }

        /// <summary>
        /// Programmatic vertical scroll. It clamps the target, and if the bar can move, it sends a
        /// synthetic event through OnVScroll before moving the bar. If the bar cannot move, it
        /// turns the page instead.
        /// </summary>
        private void doVScroll(ScrollEventType iEventType, int pTo)
        {
            try
            {
                DocumentContext cxt = this.DocumentContext;
                if (cxt == null)
                {
                    return;
                }

                int f = this.vScrollBar.Value;

                // Only the lower limit is applied here; the upper limit depends on the layout.
                int offset = pTo;
                if (offset < this.vScrollBar.Minimum)
                {
                    offset = this.vScrollBar.Minimum;
                }
                switch (cxt.PageLayout)
                {
                    case PageLayoutEnum.SinglePage:
                    case PageLayoutEnum.OneColumn:
                    case PageLayoutEnum.TwoColumnLeft:
                        // In single-page style layouts, while the active page's top is visible,
                        // the target may go up to Maximum. Otherwise it stops one screen short of
                        // Maximum.
                        if (cxt.ActivePageTopVisible)
                        {
                            if (offset > this.vScrollBar.Maximum)
                            {
                                offset = this.vScrollBar.Maximum;
                            }
                        }
                        else if (offset > (this.vScrollBar.Maximum - this.vScrollBar.LargeChange))
                        {
                            offset = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                        }
                        break;
                    default:
                        // Other layouts always stop one screen short; for example, Maximum 3000
                        // and LargeChange 600 cap the target at 2400.
                        if (offset > (this.vScrollBar.Maximum - this.vScrollBar.LargeChange))
                        {
                            offset = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                        }
                        break;
                }
                // Value is set only after OnVScroll runs, because OnVScroll treats a NewValue
                // equal to the current Value as an event that does not move.
                if (f != offset && this.vScrollBar.Maximum >= this.vScrollBar.LargeChange)
                {
                    // The synthetic event is always a SmallDecrement, so OnVScroll queues the full
                    // delta in either direction, without the jshMax cap.
                    ScrollEventArgs args = new ScrollEventArgs(ScrollEventType.SmallDecrement, f, offset);
                    this.OnVScroll(this.vScrollBar, args);
                    // OnVScroll may rewrite NewValue, so the bar takes whatever value it left,
                    // clamped into range.
                    offset = args.NewValue;
                    if (offset < this.vScrollBar.Minimum)
                    {
                        this.vScrollBar.Value = this.vScrollBar.Minimum;
                    }
                    else if (offset > this.vScrollBar.Maximum)
                    {
                        this.vScrollBar.Value = this.vScrollBar.Maximum;
                    }
                    else
                    {
                        this.vScrollBar.Value = offset;
                    }
                }
                else
                {
                    // The bar cannot move, because it is already at its limit or the content is
                    // shorter than one screen. Upward requests go to the previous page, if any.
                    switch (iEventType)
                    {
                        case ScrollEventType.LargeDecrement:
                        case ScrollEventType.SmallDecrement:
                            if (cxt.ActivePageIndex > 0)
                            {
                                cxt.PrevPage();
                            }
                            break;
                        case ScrollEventType.LargeIncrement:
                        case ScrollEventType.SmallIncrement:
                            // The value cap for a downward page change is clamped at 0. For
                            // example, Maximum 500 and LargeChange 600 give -100, which becomes 0,
                            // so a bar at 0 turns to the next page.
                            int fshMax = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                            if (fshMax < 0)
                            {
                                fshMax = 0;
                            }
                            if (f == fshMax)
                            {
                                // In OneColumn and TwoColumnLeft, reaching the bottom does not
                                // turn the page; other layouts move to the next page unless the
                                // last one is active.
                                switch (cxt.PageLayout)
                                {
                                    case PageLayoutEnum.OneColumn:
                                    case PageLayoutEnum.TwoColumnLeft:
                                        break;
                                    default:
                                        if (cxt.ActivePageIndex < cxt.PageCount - 1)
                                        {
                                            cxt.NextPage();
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception x)
            {
                PDFUtil.Report.Err(x);
            }
        }

        /// <summary>
        /// scrolls up the specified number of ticks
        /// </summary>
        /// <param name="pTicks">The number of ticks to scroll up</param>
        public void ScrollUp(float pTicks)
        {
            if (this.vScrollBar != null)
            {
                // The distance in pixels comes from FormsUtil.GetScrollJump for this bar and tick
                // count.
                this.doVScroll(ScrollEventType.SmallDecrement, this.vScrollBar.Value - FormsUtil.GetScrollJump(this.vScrollBar, pTicks));
            }
        }

        /// <summary>
        /// scrolls down the specified number of ticks
        /// </summary>
        /// <param name="pTicks">The number of ticks to scroll down</param>
        public void ScrollDown(float pTicks)
        {
            if (this.vScrollBar != null)
            {
                this.doVScroll(ScrollEventType.SmallIncrement, this.vScrollBar.Value + FormsUtil.GetScrollJump(this.vScrollBar, pTicks));
            }
        }

        internal void pageUp()
        {
            // One page step is one LargeChange, which syncScrollBars sets to the canvas height.
            if (this.vScrollBar != null)
            {
                this.doVScroll(ScrollEventType.LargeDecrement, this.vScrollBar.Value - this.vScrollBar.LargeChange);
            }
        }

        internal void pageDown()
        {
            if (this.vScrollBar != null)
            {
                this.doVScroll(ScrollEventType.LargeIncrement, this.vScrollBar.Value + this.vScrollBar.LargeChange);
            }
        }

        /// <summary>
        /// Capture-change handler of both scrollbars. Pressing a bar makes this view the core's
        /// active view, so scrolling affects the document being looked at.
        /// </summary>
        private void DocumentView_MouseCaptureChanged(object iSender, EventArgs e)
        {
            try
            {
                // Nothing is done when this view is already active.
                if (this == Redline.Core.ActiveDocumentView)
                {
                    return;
                }
                Redline.Core.DoActivate(this);
            }
            catch (Exception x)
            {
                PDFUtil.Report.Err(x);
            }
        }

        #endregion
        /// <summary>
        /// Gets or sets whether or not the flags view is collapsed
        /// </summary>
        [Browsable(false)]
        public bool FlagsCollapsed
        {
            get
            {
                return this.flagsCollapsed;
            }
            set
            {
                // The field is always stored and the event always raised, even when the value does
                // not change. The panel's visibility changes only while a document context exists.
                this.flagsCollapsed = value;
                DocumentContext cxt = this.DocumentContext;
                if (cxt != null)
                {
                    this.flagsView.Visible = !this.flagsCollapsed;
                }
                if (this.OnFlagsCollapsedChanged != null)
                {
                    OnFlagsCollapsedChanged(this.flagsCollapsed);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the flags view in a DPI-agnostic way
        /// </summary>
        [Browsable(false)]
        public int FlagsWidth
        {
            // In hi-res mode the getter divides the control width by ScaleFactorHiRes; for
            // example, 240 pixels with a factor of 1.5 reads as 160. The setter passes the value
            // through FormsUtil.ScaleUIHiRes.
            get
            {
                if (FormsUtil.IsHiRes)
                {
                    return (int)(this.flagsView.Width / FormsUtil.ScaleFactorHiRes);
                }
                else
                {
                    return this.flagsView.Width;
                }
            }
            set
            {
                this.flagsView.Width = FormsUtil.ScaleUIHiRes(value);
            }
        }
        /// <summary>
        /// Gives the flags panel the current context without changing its visibility;
        /// UpdateFlagsVisible does both.
        /// </summary>
        internal void UpdateFlagsView()
        {
            this.flagsView.OnDocumentContext(this.DocumentContext);
        }

        /// <summary>
        /// Update the flags view component
        /// </summary>
        /// <param name="pDocumentContext">a new document context or null</param>
        public void UpdateFlagsVisible(DocumentContext pDocumentContext)
        {
            this.flagsView.OnDocumentContext(pDocumentContext);
            // A null context always hides the panel; otherwise the collapsed flag decides.
            if (pDocumentContext != null)
            {
                this.flagsView.Visible = !this.flagsCollapsed;
            }
            else
            {
                this.flagsView.Visible = false;
            }
        }

        /// <summary>
        /// Scroll to the last flag in the flagsview (used when new flags are added).
        /// </summary>
        /// <remarks>Only works if flagsview is visible and document is open.</remarks>
        public void FlagsJumpToEnd()
        {
            // Passes the request straight to the flags panel.
            this.flagsView.JumpToEnd();
        }

        /// <summary>
        /// Get the flagsview component for this document view
        /// </summary>
        [Browsable(false)]
        public FlagsView FlagsView
        {
            get
            {
                return this.flagsView;
            }
        }

        /// <summary>
        /// Redraws the canvas so free text callouts are drawn again at the current scale. Markup
        /// events may come from other threads, so the redraw is posted to the UI thread.
        /// </summary>
        internal void InvokeCalloutsScaled()
        {
            if (this.InvokeRequired)
            {
                // Without a window handle, BeginInvoke would throw InvalidOperationException, so
                // the redraw is skipped.
                if (this.IsHandleCreated)
                    this.BeginInvoke(new MethodInvoker(this.documentCanvas.Invalidate));
                return;
            }
            this.documentCanvas.Invalidate();
        }

        /// <summary>
        /// Redraws the annotation outlines shown over the canvas after the selection or the
        /// visible area changed.
        /// </summary>
        internal void ShowAnnotationOutlines_OnSelectionChanged()
        {
            this.documentCanvas.Invalidate();
        }

        /// <summary>
        /// Redraws the text edit zones shown over the canvas after the selection or the visible
        /// area changed.
        /// </summary>
        internal void ShowTextEditZones_OnSelectionChanged()
        {
            this.documentCanvas.Invalidate();
        }

        /// <summary>
        /// Called with the canvas Graphics. While the vertical thumb is being dragged, it draws a
        /// badge such as "3 of 10" near the right edge showing the page under the thumb.
        /// </summary>
        internal void PaintOverlay(Graphics g)
        {
            if (this.thumbTracking)
            {
                DocumentContext cxt = this.DocumentContext;
                if (cxt == null)
                {
                    return;
                }

                // getHPageIndex gives a zero-based index, so one is added for display, and the
                // total is the document's page count.
                int spread = this.getHPageIndex();
                int total = cxt.Document.DocCatalog.Pages.Count;

                StringBuilder sb = new StringBuilder();
                sb.Append(spread + 1);
                sb.Append(" ");
                sb.Append(Resources.StrOf);
                sb.Append(" ");
                sb.Append(total);
                int height = 24;
                int width = 100;
                // The 100x24 badge sits 16 pixels in from the right edge and 28 pixels above the
                // vertical middle; for example, a 600x500 canvas puts it at (484, 222).
                Point pt1 = new Point(this.documentCanvas.Width - width - 16, this.documentCanvas.Height / 2 - 28);

                g.SmoothingMode = SmoothingMode.AntiAlias;

                BBRectangleF bounds = new BBRectangleF(pt1.X, pt1.Y, width, height);
                // The rounded path is disposed after filling because GraphicsPath holds a GDI+
                // resource.
                GraphicsPath gp = WinGraphicUtil.BuildRoundedRectangle(bounds, 4);
                g.FillPath(ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, gp);
                gp.Dispose();

                string txt = sb.ToString();
                Size szTxt = TextRenderer.MeasureText(g, txt, this.Font);
                // The text is centred in the badge using its measured size, so longer page numbers
                // stay centred.
                Rectangle r = new Rectangle(new Point(pt1.X + (width - szTxt.Width) / 2, pt1.Y + (height - szTxt.Height) / 2), szTxt);
                TextRenderer.DrawText(g, txt, this.Font, r, ColorUtil.BB_COLOR_TABLE.ForeColor);
            }
        }

        /// <summary>
        /// Releases the designer components and the timer, and detaches every core handler added by
        /// the constructor and ShowRulers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                // The timer is created outside the designer container, so it is stopped, unhooked
                // and disposed here.
                if (this.scrollTimer != null)
                {
                    this.scrollTimer.Stop();
                    this.scrollTimer.Tick -= new EventHandler(PnDisplay_Tick);
                    this.scrollTimer.Dispose();
                }
                if (Redline.Core != null)
                {
                    Redline.Core.OnViewRefresh -= new HandlerDocumentView(this.OnViewRefresh);
                    Redline.Core.OnColorUpdate -= new DradeZa.Handler(this.OnColorsChanged);
                    // This handler is removed even when the rulers were shown at once in the
                    // constructor and it was never added.
                    Redline.Core.PreferenceManager.OnLoaded -= new HandlerDouble(this.OnVersionUIstabilized);
                    Redline.Core.InputManager.MouseMoveEvent -= new MouseEventHandler(this.rulerLeft.OnMouseMove);
                    Redline.Core.InputManager.MouseMoveEvent -= new MouseEventHandler(this.rulerTop.OnMouseMove);
                }
            }
            // The base call comes last so the child controls are disposed after the core handlers
            // are detached.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer layout: a fill frame holds the canvas, the left ruler, the top ruler panel with
        /// its spacer, and the flags panel on the right. Beside it are the vertical bar and a
        /// bottom panel holding the horizontal bar and the hidden corner button, and rulers and
        /// spacer start hidden.
        /// </summary>
        private void InitializeComponent() 
        {
			this.components = new System.ComponentModel.Container();
			this.panelRulerFrame = new System.Windows.Forms.Panel();
			this.documentCanvas = new Mirilix.Framework.View.DocumentCanvas();
			this.rulerLeft = new Mirilix.Framework.View.Ruler();
			this.panelRulerTop = new System.Windows.Forms.Panel();
			this.rulerTop = new Mirilix.Framework.View.Ruler();
			this.panelSpacer = new System.Windows.Forms.Panel();
			this.flagsView = new Mirilix.Framework.View.FlagsView();
			this.panelHScrollBar = new System.Windows.Forms.Panel();
			this.buttonCorner = new System.Windows.Forms.Button();
			this.hScrollBar = new System.Windows.Forms.HScrollBar();
			this.vScrollBar = new Mirilix.Framework.View.BBVScrollBar();
			this.toolTip = new System.Windows.Forms.ToolTip( this.components );
			this.panelRulerFrame.SuspendLayout();
			this.panelRulerTop.SuspendLayout();
			this.panelHScrollBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelRulerFrame
			// 
			this.panelRulerFrame.Controls.Add( this.documentCanvas );
			this.panelRulerFrame.Controls.Add( this.rulerLeft );
			this.panelRulerFrame.Controls.Add( this.panelRulerTop );
			this.panelRulerFrame.Controls.Add( this.flagsView );
			this.panelRulerFrame.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRulerFrame.Location = new System.Drawing.Point( 0,0 );
			this.panelRulerFrame.Name = "panelRulerFrame";
			this.panelRulerFrame.Size = new System.Drawing.Size( 279,479 );
			this.panelRulerFrame.TabIndex = 4;
			// 
			// documentCanvas
			// 
			this.documentCanvas.BackColor = System.Drawing.Color.White;
			this.documentCanvas.Dimmer = false;
			this.documentCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
			this.documentCanvas.Location = new System.Drawing.Point( 16,16 );
			this.documentCanvas.Margin = new System.Windows.Forms.Padding( 3,2,3,2 );
			this.documentCanvas.Name = "documentCanvas";
			this.documentCanvas.Size = new System.Drawing.Size( 143,463 );
			this.documentCanvas.TabIndex = 1;
			// 
			// rulerLeft
			// 
			this.rulerLeft.BackColor = System.Drawing.Color.White;
			this.rulerLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.rulerLeft.Location = new System.Drawing.Point( 0,16 );
			this.rulerLeft.Name = "rulerLeft";
			this.rulerLeft.Size = new System.Drawing.Size( 16,463 );
			this.rulerLeft.TabIndex = 3;
			this.rulerLeft.Visible = false;
			// 
			// panelRulerTop
			// 
			this.panelRulerTop.Controls.Add( this.rulerTop );
			this.panelRulerTop.Controls.Add( this.panelSpacer );
			this.panelRulerTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelRulerTop.Location = new System.Drawing.Point( 0,0 );
			this.panelRulerTop.Name = "panelRulerTop";
			this.panelRulerTop.Size = new System.Drawing.Size( 159,16 );
			this.panelRulerTop.TabIndex = 5;
			this.panelRulerTop.Visible = false;
			// 
			// rulerTop
			// 
			this.rulerTop.BackColor = System.Drawing.Color.White;
			this.rulerTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rulerTop.Location = new System.Drawing.Point( 16,0 );
			this.rulerTop.Name = "rulerTop";
			this.rulerTop.Size = new System.Drawing.Size( 143,16 );
			this.rulerTop.TabIndex = 4;
			this.rulerTop.Visible = false;
			// 
			// panelSpacer
			// 
			this.panelSpacer.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelSpacer.Location = new System.Drawing.Point( 0,0 );
			this.panelSpacer.Name = "panelSpacer";
			this.panelSpacer.Size = new System.Drawing.Size( 16,16 );
			this.panelSpacer.TabIndex = 5;
			this.panelSpacer.Visible = false;
			// 
			// flagsView
			// 
			this.flagsView.AllowDrop = true;
			this.flagsView.BackColor = System.Drawing.Color.FromArgb( 54,54,54 );
			this.flagsView.Dock = System.Windows.Forms.DockStyle.Right;
			this.flagsView.Editable = false;
			this.flagsView.EditingFlag = false;
			this.flagsView.Location = new System.Drawing.Point( 159,0 );
			this.flagsView.Name = "flagsView";
			this.flagsView.Size = new System.Drawing.Size( 120,479 );
			this.flagsView.TabIndex = 6;
			// 
			// panelHScrollBar
			// 
			this.panelHScrollBar.Controls.Add( this.buttonCorner );
			this.panelHScrollBar.Controls.Add( this.hScrollBar );
			this.panelHScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelHScrollBar.Location = new System.Drawing.Point( 0,479 );
			this.panelHScrollBar.Name = "panelHScrollBar";
			this.panelHScrollBar.Size = new System.Drawing.Size( 300,21 );
			this.panelHScrollBar.TabIndex = 5;
			// 
			// buttonCorner
			// 
			this.buttonCorner.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.buttonCorner.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCorner.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonCorner.Location = new System.Drawing.Point( 279,0 );
			this.buttonCorner.Name = "buttonCorner";
			this.buttonCorner.Size = new System.Drawing.Size( 21,21 );
			this.buttonCorner.TabIndex = 4;
			this.buttonCorner.TabStop = false;
			this.buttonCorner.Visible = false;
			this.buttonCorner.Click += new System.EventHandler( this.OnFlagVisibilityChanged );
			// 
			// hScrollBar
			// 
			this.hScrollBar.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.hScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.hScrollBar.Location = new System.Drawing.Point( 0,0 );
			this.hScrollBar.Name = "hScrollBar";
			this.hScrollBar.Size = new System.Drawing.Size( 279,21 );
			this.hScrollBar.TabIndex = 0;
			this.hScrollBar.MouseCaptureChanged += new System.EventHandler( this.DocumentView_MouseCaptureChanged );
			this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler( this.OnHScroll );
			// 
			// vScrollBar
			// 
			this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.vScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.vScrollBar.Location = new System.Drawing.Point( 279,0 );
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new System.Drawing.Size( 21,479 );
			this.vScrollBar.SmallChange = 10;
			this.vScrollBar.TabIndex = 6;
			this.vScrollBar.MouseCaptureChanged += new System.EventHandler( this.DocumentView_MouseCaptureChanged );
			this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler( this.OnVScroll );
			// 
			// DocumentView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 8F,16F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.panelRulerFrame );
			this.Controls.Add( this.vScrollBar );
			this.Controls.Add( this.panelHScrollBar );
			this.Name = "DocumentView";
			this.Size = new System.Drawing.Size( 300,500 );
			this.panelRulerFrame.ResumeLayout( false );
			this.panelRulerTop.ResumeLayout( false );
			this.panelHScrollBar.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion
    }
}
