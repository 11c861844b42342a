/*
 * Implements a document tab header that paints its own title, progress fill, spinning loading
 * indicator, close box and drag-insert marker, and turns mouse input into activate, close and
 * drag-to-undock actions. A title change runs through UpdateTextSize and then UpdateLayout, which
 * cache the measured text width and the tab's collapsed and full widths; the painter later uses
 * these to shrink and truncate the title. Progress setters and a System.Timers timer use the timer
 * object as a shared lock; the timer fires on a worker thread and posts Refresh back to the UI
 * thread with BeginInvoke. Mouse down caches the press position, and mouse move and mouse up
 * compare against it to choose between a close-box click, a drag start, or nothing. Subclasses
 * extend the tab through virtual hooks for extra painting, mouse events, tooltip text, width
 * policy and lifecycle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Framework;
using Mirilix.Framework.Dependencies;
using static Mirilix.Framework.Redline;
using DradeZa;
using Mirilix.Utilities.GUI.Support;
using System.Windows.Forms.VisualStyles;
using Mirilix.Windows.Properties;
using System.Drawing.Drawing2D;
using Mirilix.Windows.View.NavBar;

namespace Mirilix.Windows.View.DocumentTab
{
    /// <summary>
    /// Base tab header control. Painting draws nothing until a ViewManager has been assigned
    /// through SetViewManager.
    /// </summary>
    public class ADocumentTab : UserControl
    {
        #region Members

        /// <summary>
        /// Parameterless signature matching Control.Refresh, so timer callbacks and progress
        /// setters can post a repaint to the UI thread with BeginInvoke.
        /// </summary>
        internal delegate void RefreshHandler();

        #region Static Members
        /// <summary>
        /// Close box images shared by all tabs. The normal state has a dark and a light variant,
        /// chosen by ColorUtil.USE_ALTERNATE_ICONS, and one image serves both the rollover and
        /// pressed states.
        /// </summary>
        private static Image csCloseBoxImage = Resources.tab_close_dark_16x16;
        private static Image csCloseBoxImageLight = Resources.tab_close_light_16x16;
        private static Image csCloseBoxImageOver = Resources.tab_close_over_16x16;
        protected static readonly int LEADING_IMAGE_OFFSET = FormsUtil.ScaleUIHiRes(14);
        /// <summary>
        /// Title width limits in scaled pixels. Measured titles wider than the max are clamped to
        /// it, the min caps the collapsed display width, and fixed-width tabs use the fixed value
        /// whatever their text.
        /// </summary>
        private static readonly int cnTEXT_MAX_WIDTH = FormsUtil.ScaleUIHiRes(512);
        private static readonly int cnTEXT_MIN_WIDTH = FormsUtil.ScaleUIHiRes(32);
        private static readonly int cnTEXT_FIXED_WIDTH = FormsUtil.ScaleUIHiRes(164);
        private static StringFormat moFormat;
        /// <summary>
        /// Progress fill colours: one shared by both synchronisation modes, one for normal progress
        /// and one for errors.
        /// </summary>
        private static Brush csBrushSynch = new SolidBrush(Color.FromArgb(78, 138, 190));
        private static Brush csBrushProgress = new SolidBrush(Color.FromArgb(112, 185, 38));
        private static Brush csBrushError = new SolidBrush(Color.FromArgb(255, 0, 0));
        #endregion

        /// <summary>
        /// Owner of this tab. Null marks the tab as orphaned, which OrphanedTab reports and which
        /// stops painting and mouse-move handling.
        /// </summary>
        protected ViewManager m_oViewManager = null;
        /// <summary>
        /// True from a left press until the release or a drag start. While it is set, mouse move
        /// tests the close box against the cached press position instead of the live pointer.
        /// </summary>
        protected bool m_bMouseDown = false;
        /// <summary>
        /// Set once a drag has been handed to the drag manager, and cleared by that drag's
        /// completion callback or by the next mouse down. While it is set, mouse move returns at
        /// once.
        /// </summary>
        bool m_bStartDrag;
        /// <summary>
        /// Client position of the left press. It is the origin for the drag threshold, and a close
        /// needs both press and release inside the close box.
        /// </summary>
        protected Point m_oCachedMousePosition = Point.Empty;
        /// <summary>
        /// Measured title size, with its width clamped to the max or forced to the fixed width.
        /// Painting draws the title within this width, minus any shortfall in the tab's actual
        /// width.
        /// </summary>
        Size m_oTextSize = Size.Empty;
        /// <summary>
        /// Unclamped measured width, or the fixed width. Painting compares it with the drawn width
        /// to tell whether the title is cut off.
        /// </summary>
        int m_nTextMinWidth = 0;
        int m_nTabHeaderSize = 0;
        /// <summary>
        /// Width the tab needs to show the clamped title in full, computed by UpdateLayout and
        /// exposed as FullSize.
        /// </summary>
        int m_nTabPaintableSize = 0;
        protected string m_sText = "";
        /// <summary>
        /// The bar value stays within 0..m_nMaxProgress through SetProgress, and MaxProgress
        /// rejects non-positive values, so the fill ratio always has a positive divisor.
        /// </summary>
        int m_nMaxProgress = 100;
        int m_nProgress = 0;
        ProgressModeEnu m_eProgressMode = ProgressModeEnu.Progress_Normal;
        /// <summary>
        /// Collapsed width: the smaller of the min text width and the measured width, plus padding
        /// and leading offset. It is exposed as VisibleSize.
        /// </summary>
        int m_nTabDisplaySize = 0;

        /// <summary>
        /// Drives the loading animation on a worker thread. It is also the lock object for all
        /// progress and animation state.
        /// </summary>
        private System.Timers.Timer m_oTimerProgress;
        /// <summary>
        /// Set once the timer fires after the latest progress call. Painting then draws the
        /// spinner, and m_nImageCycle (0 to 9) picks which spoke is brightest.
        /// </summary>
        private bool m_bCyclingImage = false;
        private int m_nImageCycle = 0;
        /// <summary>
        /// Records whether this tab was already the active tab at the moment of the left press.
        /// Only then can a press and release on the close box close it.
        /// </summary>
        private bool m_bCurrentActive = false;
        private CloseBoxStateEnu m_eCloseBoxState = CloseBoxStateEnu.Normal;

        /// <summary>
        /// Created lazily by the ToolTip property and replaced when the tab moves to another
        /// ViewManager.
        /// </summary>
        protected ToolTip m_oToolTipFileName = null;

        /// <summary>
        /// Built from the Font of whichever instance first asks for them, then shared by every tab.
        /// Later font changes on a tab do not reach them.
        /// </summary>
        private static System.Drawing.Font sFont = null;
        private static System.Drawing.Font sBoldFont = null;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor
        static ADocumentTab()
        {
            moFormat = StringFormat.GenericDefault;
            moFormat.FormatFlags = StringFormatFlags.NoFontFallback | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            moFormat.Trimming = StringTrimming.None;
            moFormat.Alignment = StringAlignment.Center;
        }

        /// <summary>
        /// Resets every field to its idle state and prepares the progress timer at the fast 80 ms
        /// frame interval without starting it. Only SetProgress starts the timer.
        /// </summary>
        public ADocumentTab()
        {
            this.InitializeComponent();
            this.m_oToolTipFileName = null;
            this.m_oViewManager = null;
            this.m_bMouseDown = false;
            this.m_bStartDrag = false;
            this.m_oCachedMousePosition = Point.Empty;
            this.m_sText = "";
            this.m_oTextSize = System.Drawing.Size.Empty;
            this.m_nTextMinWidth = 0;
            this.m_nMaxProgress = 100;
            this.m_nTabDisplaySize = 0;
            this.m_nTabPaintableSize = 0;
            this.m_nProgress = 0;
            this.m_eProgressMode = ProgressModeEnu.Progress_Normal;
            this.m_oTimerProgress = new System.Timers.Timer();
            this.m_oTimerProgress.Interval = 80;
            this.m_oTimerProgress.Elapsed += new System.Timers.ElapsedEventHandler(m_oTimerProgress_Elapsed);
            this.m_bCyclingImage = false;
            this.m_nImageCycle = 0;
            this.m_nTabHeaderSize = 0;
            this.m_eCloseBoxState = CloseBoxStateEnu.Normal;
        }
        #endregion

        #region Fonts
        /// <summary>
        /// Bold title font, used only for the tab that is active in the active view manager.
        /// </summary>
        private System.Drawing.Font BoldFont
        {
            get
            {
                if (ADocumentTab.sBoldFont == null)
                    ADocumentTab.sBoldFont = new System.Drawing.Font(this.Font, FontStyle.Bold);
                return ADocumentTab.sBoldFont;
            }
        }

        private System.Drawing.Font RegularFont
        {
            get
            {
                if (ADocumentTab.sFont == null)
                    ADocumentTab.sFont = new System.Drawing.Font(this.Font, FontStyle.Regular);
                return ADocumentTab.sFont;
            }
        }
        #endregion

            #region Public Properties
        /// <summary>
        /// Kept in its own field instead of the base Text. Setting it remeasures and recomputes the
        /// cached widths, but the control's Width is applied by the owner through Resize.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return m_sText;
            }
            set
            {
                m_sText = value;
                // Calculate the tab size for the new text
                UpdateTextSize();
                // Update layout with the new size
                UpdateLayout();
            }
        }
        /// <summary>
        /// Zero or negative values are ignored, which keeps the divisor used for the fill width
        /// positive.
        /// </summary>
        public int MaxProgress
        {
            get
            {
                return this.m_nMaxProgress;
            }
            set
            {
                if (value > 0)
                    this.m_nMaxProgress = value;
            }
        }
        /// <summary>
        /// The mode is always recorded, but the value only when it lies in 0..MaxProgress. Every
        /// call hides the spinner and restarts the timer with a 500 ms delay, so the spinner
        /// appears only after half a second without updates. Example: updates every 200 ms keep it
        /// hidden; after the last one it shows 500 ms later and then advances every 80 ms.
        /// </summary>
        public void SetProgress(ProgressModeEnu pProgressMode, int pProgress)
        {
            lock (this.m_oTimerProgress)
            {
                this.m_eProgressMode = pProgressMode;
                this.m_oTimerProgress.Stop();
                this.m_bCyclingImage = false;
                if (pProgress >= 0 && pProgress <= this.m_nMaxProgress)
                {
                    if (this.m_nProgress != pProgress)
                    {
                        this.m_nProgress = pProgress;
                        // A repaint is posted only when the value actually changed and a window
                        // handle exists, because BeginInvoke needs a handle.
                        if (this.IsHandleCreated)
                            this.BeginInvoke(new RefreshHandler(this.Refresh));
                    }
                }
                this.m_oTimerProgress.Interval = 500.0;
                this.m_oTimerProgress.Start();
            }
        }
        /// <summary>
        /// Runs on a timer thread. The Enabled check under the lock drops a tick that was already
        /// queued before SetProgress or ResetProgress stopped the timer.
        /// </summary>
        private void m_oTimerProgress_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (this.m_oTimerProgress)
            {
                if (!this.m_oTimerProgress.Enabled)
                    return;
                // We cannot control the anti aliasing of the timer's refresh so
                // make sure the faster cycle is slow enough to look reasonable.
                this.m_oTimerProgress.Interval = 80.0;
                // Flag whether we should draw the cyclic image or not
                this.m_bCyclingImage = true;
                // Advance the current frame until it wraps around
                this.m_nImageCycle += 1;
                // Ten frames, one for each spoke drawn in TabPaint.
                if (this.m_nImageCycle >= 10)
                    this.m_nImageCycle = 0;
                // Refresh the control only if we have a valid handle
                if (this.IsHandleCreated)
                    this.BeginInvoke(new RefreshHandler(this.Refresh));
            }
        }
        /// <summary>
        /// This takes the same timer lock as SetProgress and the Elapsed handler.
        /// </summary>
        public void ResetProgress()
        {
            lock (this.m_oTimerProgress)
            {
                // Clears the bar and the spinner but keeps the progress mode. The timer stays
                // stopped until the next SetProgress.
                this.m_oTimerProgress.Stop();
                this.m_bCyclingImage = false;
                this.m_nProgress = 0;
                if (this.IsHandleCreated)
                    this.BeginInvoke(new RefreshHandler(this.Refresh));
            }
        }

        internal void SetTabTopOverflow(int nTabTopOffset)
        {
            this.m_nTabHeaderSize = nTabTopOffset;
        }

        /// <summary>
        /// When a subclass returns true, UpdateTextSize gives the tab the same width whatever its
        /// title.
        /// </summary>
        internal virtual bool UseFixedWidth
        {
            get { return false; }
        }

        internal virtual ANavBar NavBar
        {
            get { return null; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Example, if the scaled max is 512: a 600 px title keeps 600 as the min width but is
        /// drawn in 512. Painting then sees min width above drawn width and truncates. NoPrefix
        /// keeps an ampersand in a name from being treated as a mnemonic.
        /// </summary>
        internal void UpdateTextSize()
        {
            // Use Text Renderer to calculate the length of the Tab string
            this.m_oTextSize = TextRenderer.MeasureText(this.m_sText, this.Font, System.Drawing.Size.Empty, TextFormatFlags.NoPrefix);
            if (this.UseFixedWidth)
            {
                this.m_nTextMinWidth = ADocumentTab.cnTEXT_FIXED_WIDTH;
                this.m_oTextSize.Width = ADocumentTab.cnTEXT_FIXED_WIDTH;
            }
            else
            {
                this.m_nTextMinWidth = this.m_oTextSize.Width;
                // Constrain the size of the drawn text
                if (this.m_oTextSize.Width > ADocumentTab.cnTEXT_MAX_WIDTH)
                    this.m_oTextSize.Width = ADocumentTab.cnTEXT_MAX_WIDTH;
            }
        }

        /// <summary>
        /// If a tooltip already exists, it is disposed and replaced by a fresh ToolTip carrying the
        /// same text before the owner is switched.
        /// </summary>
        internal virtual void SetViewManager(ViewManager pViewManager)
        {
            if (m_oToolTipFileName != null)
            {
                string sToolTip = m_oToolTipFileName.GetToolTip(this);
                m_oToolTipFileName.Dispose();
                m_oToolTipFileName = null;
                m_oToolTipFileName = new ToolTip();
                m_oToolTipFileName.SetToolTip(this, sToolTip);
            }
            m_oViewManager = pViewManager;
        }

        /// <summary>
        /// Creates the ToolTip on first use, so UpdateToolTip and HideToolTip work even before
        /// SetViewManager runs.
        /// </summary>
        internal ToolTip ToolTip
        {
            get
            {
                if (m_oToolTipFileName == null)
                {
                    m_oToolTipFileName = new ToolTip();
                }
                return m_oToolTipFileName;
            }
        }

        internal bool OrphanedTab
        {
            get { return this.m_oViewManager == null; }
        }

        internal ViewManager ViewManager
        {
            get { return this.m_oViewManager; }
        }

        /// <summary>
        /// Default text; subclasses override it to describe their document. Mouse move and
        /// UpdateToolTip both read it.
        /// </summary>
        internal virtual string GetToolTipText()
        {
            return "DocumentTab";
        }

        public void UpdateToolTip()
        {
            this.ToolTip.SetToolTip(this, GetToolTipText());
        }

        public void HideToolTip()
        {
            this.ToolTip.Hide(this);
        }

        internal virtual bool CanSplit
        {
            get { return false; }
        }

        /// <summary>
        /// Stops the animation timer so it posts no further Refresh calls. An override that skips
        /// the base call leaves the timer running.
        /// </summary>
        internal virtual void Cleanup()
        {
            this.m_oTimerProgress.Stop();
        }

        /// <summary>
        /// Empty hooks for subclasses to handle activation, deactivation, closing and focus.
        /// </summary>
        internal virtual void ProcessDeactivate()
        {
        }

        internal virtual void ProcessActivate()
        {
        }

        internal virtual void ProcessClose()
        {
        }

        internal virtual void DoFocus()
        {
        }

        internal int FullSize
        {
            get { return this.m_nTabPaintableSize; }
        }

        internal int VisibleSize
        {
            get { return this.m_nTabDisplaySize; }
        }

        /// <summary>
        /// Fixes the height to the shared header size and derives the two widths from the cached
        /// text metrics. Example, with scaled padding 15, leading offset 6 and min 32: a 100 px
        /// title gives VisibleSize 32+15+6=53 and FullSize 100+15+6=121. A 20 px title gives 41 for
        /// both.
        /// </summary>
        internal void UpdateLayout()
        {
            this.Height = Constants.TAB_HEADER_SIZE;
            int textPaddingSize = FormsUtil.ScaleUIHiRes(15);
            this.m_nTabDisplaySize = Math.Min(cnTEXT_MIN_WIDTH, this.m_nTextMinWidth) + textPaddingSize + this.LeadingOffset;
            this.m_nTabPaintableSize = this.m_oTextSize.Width + textPaddingSize + this.LeadingOffset;
        }

        /// <summary>
        /// Sets only the width. When it is below FullSize, TabPaint shrinks the title area by the
        /// difference.
        /// </summary>
        internal void Resize(int pWidth)
        {
            this.Width = pWidth;
        }

        #endregion

        #region Static Helpers

        /// <summary>
        /// Pixels to offset the tab text and bounding box horizontally
        /// </summary>
        protected virtual int LeadingOffset
        {
            get { return FormsUtil.ScaleUIHiRes(6); }
        }

        /// <summary>
        /// The Tab text truncation setting from application preferences
        /// </summary>
        protected virtual TabTruncationEnum TabTruncation
        {
            // Read on every paint, so a change to the preference shows at the next repaint.
            get { return WinPreferences.Keg.TabTruncation; }
        }

        /// <summary>
        /// Paint automatically inserted by control
        /// </summary>
        private void TabPaint(object sender, PaintEventArgs e)
        {
            // Paint event path. Printing is false, so the background is cleared and the progress
            // fill, spinner and close box are all drawn.
            this.TabPaint(e.Graphics, false);
        }

        /// <summary>
        /// Paint entire tab, with optional print-like properties
        /// </summary>
        private void TabPaint(Graphics g, bool bPrinting)
        {
            // Nothing is drawn when the tab is orphaned or while the application core is closing.
            if (m_oViewManager == null)
                return; // Orphaned Tab

            if (Framework.Redline.Core.Closing)
                return; // Might be active but its parent form is closing

            // There are three looks. The active tab of the active manager uses a bold font on the
            // document background. The active tab of another manager uses the regular font on the
            // document background. Any other tab uses the regular font on the inactive background.
            bool bCurrentTab = m_oViewManager.ActiveTab == this;
            bool bCurrentViewManager = m_oViewManager == Revu.Application.ActiveViewManager;
            bool bCurrentActive = bCurrentTab && bCurrentViewManager;

            // Background color of each tab
            Brush oBkgrdBrush = ColorUtil.BB_COLOR_TABLE.BrushInactiveTab;

            // Select font and the background brush based upon state of the tab
            System.Drawing.Font oTextFont = null;
            if (bCurrentTab)
            {
                oBkgrdBrush = ColorUtil.BB_COLOR_TABLE.BrushDocumentBackground;
                if (bCurrentActive)
                    oTextFont = this.BoldFont;
                else
                    oTextFont = this.RegularFont;
            }
            else
            {
                oTextFont = this.RegularFont;
            }

            // Clear the tab header control background, but don't clear it twice when
            // printing or smoothing will fail on repaint (aka flicker).
            if (!bPrinting)
                g.Clear(m_oViewManager.MAT_PanelBackColor);

            // Rectangle to hold background and border
            Rectangle oRectTab
                = new Rectangle(0, 0, this.Width, this.Height);

            // Paint the tab background color
            g.FillRectangle(oBkgrdBrush, oRectTab);

            // Limits the progress fill to the tab rectangle until ResetClip below.
            using (Region oClipRegion = new Region(oRectTab))
                g.Clip = oClipRegion;

            // Layout the progress bar
            int nWidthProgress = 0;
            Brush oProgressBrush = null;
            if (m_nProgress > 0 && !bPrinting)
            {
                // The fill width scales the progress ratio to Width-2. Example: progress 25 of 100
                // on a 122 px tab gives 0.25*120 = 30 px. The path traces the left, top and right
                // edges, and FillPath closes it along the bottom.
                nWidthProgress = (int)(((float)m_nProgress / (float)m_nMaxProgress) * (this.Width - 2));
                GraphicsPath oPath = new GraphicsPath();
                // Paint the tab progress mode on the tab with a path
                // Outline the tab with a path
                oPath.AddLine(0, this.Height, 0, 0);
                oPath.AddLine(0, 0, nWidthProgress, 0);
                oPath.AddLine(nWidthProgress, 0, nWidthProgress, this.Height);
                // Both synchronisation modes share the blue brush. Normal and any other mode get
                // green.
                switch (m_eProgressMode)
                {
                    case ProgressModeEnu.Progress_Synch:
                        oProgressBrush = ADocumentTab.csBrushSynch;
                        break;
                    case ProgressModeEnu.Progress_Error:
                        oProgressBrush = ADocumentTab.csBrushError;
                        break;
                    case ProgressModeEnu.Progress_Studio_Synch:
                        oProgressBrush = ADocumentTab.csBrushSynch;
                        break;
                    case ProgressModeEnu.Progress_Normal:
                    default:
                        oProgressBrush = ADocumentTab.csBrushProgress;
                        break;
                }
                g.FillPath(oProgressBrush, oPath);
                oPath.Dispose();
            }
            g.SmoothingMode = SmoothingMode.AntiAlias;

            g.ResetClip();

            // Base the Color of the Font on the Active State of the Window
            Color foreColor = (bCurrentViewManager) ? ColorUtil.BB_COLOR_TABLE.ForeColor : ColorUtil.BB_COLOR_TABLE.GrayLightLight;

            int nImageOffset = 0;
            // Skipped for the drag preview. Ten spokes of length Height/4 radiate from
            // (Height/4+4, Height/2). The spoke at m_nImageCycle is white, and each later one is
            // 15 levels darker, down to 120, so advancing the frame rotates the bright spoke.
            // Example: Height 32 gives spokes of 8 px, centre (12,16) and a text offset of 20.
            if (this.m_bCyclingImage && !bPrinting)
            {
                // Draw a loading animation with vector art
                int loadRadius = 4;
                int loadDiameter = (this.Height / 4);
                nImageOffset = (loadDiameter * 2) + loadRadius;
                Point loadCenter = new Point(loadDiameter + loadRadius, this.Height / 2);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                const int loadVectors = 10;
                const double loadPhase = (Math.PI * 2) / loadVectors;
                const int loadIntensity = 15;
                double loadAngle = 0;
                using (Pen loadPen = new Pen(Color.White))
                {
                    for (int radian = 0; radian < loadVectors; radian++)
                    {
                        float loadX = (float)((double)loadDiameter * Math.Cos(loadAngle));
                        float loadY = (float)((double)loadDiameter * Math.Sin(loadAngle));
                        int circle = (radian - this.m_nImageCycle + loadVectors) % loadVectors;
                        int color = 255 - (circle * loadIntensity);
                        Color loadColor = Color.FromArgb(color, color, color);
                        loadPen.Color = loadColor;
                        g.DrawLine(loadPen, loadCenter, new PointF(loadCenter.X + loadX, loadCenter.Y + loadY));
                        loadAngle += loadPhase;
                    }
                }

                // And put a paint bucket in the center
                if (oProgressBrush != null && nWidthProgress > loadCenter.X)
                {
                    // The centre dot takes the progress colour once the fill reaches past the
                    // spinner centre; otherwise it matches the background.
                    g.FillEllipse(oProgressBrush, new Rectangle(loadCenter.X - 3, loadCenter.Y - 3, 6, 6));
                }
                else
                {
                    g.FillEllipse(oBkgrdBrush, new Rectangle(loadCenter.X - 3, loadCenter.Y - 3, 6, 6));
                }
            }

            // Pad by FormsUtil scaled value for text starting offset
            int leadingOffset = LeadingOffset;

            // Text size above is the default width of the string, so
            // subtracting out the paintable area on close.
            int nTextWidth = this.m_oTextSize.Width;
            // When the tab is narrower than FullSize, the drawn text width drops by the shortfall.
            // Example: FullSize 121, text width 100 and Width 90 leave 100-31=69 px for the text.
            if (oRectTab.Width < this.m_nTabPaintableSize)
                nTextWidth -= this.m_nTabPaintableSize - oRectTab.Width;

            // Draw end ellipsis on text
            if (m_nTextMinWidth > nTextWidth && this.m_sText.EndsWith("*"))
            {
                // A title ending in '*' that is cut off is split so the asterisk stays visible.
                // The rest is truncated in a rectangle half an asterisk narrower, and the asterisk
                // is drawn in its own rectangle. That rectangle starts half an asterisk width
                // before the text rectangle ends.
                Size starSize = TextRenderer.MeasureText("*", oTextFont);
                int starCenter = starSize.Width / 2;
                Size textSize = new Size(nTextWidth - starCenter - nImageOffset, this.m_oTextSize.Height);
                Rectangle textRect = new Rectangle(new Point(nImageOffset + leadingOffset, (this.Height - textSize.Height) / 2), textSize);
                Rectangle starRect = new Rectangle(new Point(nImageOffset + leadingOffset + textSize.Width - starCenter, (this.Height - textSize.Height) / 2), starSize);
                string prefixText = this.m_sText.Substring(0, this.m_sText.Length - 1);
                // Start truncation keeps the end of the name visible; End truncation keeps the
                // beginning.
                switch (this.TabTruncation)
                {
                        case TabTruncationEnum.Start:
                            // ellipses appear at beginning of text - we want the tab name shown instead of the root folder ( pdf version for instance)
                            DrawingUtil.DrawTextStartEllipses(g, oTextFont, prefixText, textRect, foreColor, TextFormatFlags.NoPrefix);
                        break;
                        case TabTruncationEnum.End:
                            // ellipses appear at end of text after asterisk - we don't normally care since tab name should be short enough
                            DrawingUtil.DrawText(g, oTextFont, prefixText, textRect, foreColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                        break;
                }

                DrawingUtil.DrawText(g, oTextFont, "*", starRect, foreColor, TextFormatFlags.NoPrefix);
            }
            else
            {
                Size textSize = new Size(nTextWidth - nImageOffset, this.m_oTextSize.Height);
                // Same truncation choice as above for titles that fit or have no trailing
                // asterisk. The text rectangle is vertically centred and starts after the spinner
                // offset.
                switch (this.TabTruncation)
                {
                    case TabTruncationEnum.Start:
                        // ellipses appear at beginning of text - we want the tab name shown instead of the root folder ( pdf version for instance)
                        DrawingUtil.DrawTextStartEllipses(g, oTextFont, m_sText, new Rectangle(new Point(nImageOffset + leadingOffset, (this.Height - textSize.Height) / 2), textSize), foreColor, TextFormatFlags.NoPrefix);
                        break;
                    case TabTruncationEnum.End:
                        // ellipses appear at end of text - we don't normally care since tab name should be short enough
                        DrawingUtil.DrawText(g, oTextFont, m_sText, new Rectangle(new Point(nImageOffset + leadingOffset, (this.Height - textSize.Height) / 2), textSize), foreColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);                
                        break;
                }
            }

            // Draw the close box on the active tab
            if (bCurrentTab && !bPrinting)
            {
                // Draw close box
                switch (this.m_eCloseBoxState)
                {
                    // Drawn only on the active tab and never in the drag preview. Pressed and
                    // rollover states show the same image.
                    case CloseBoxStateEnu.Normal:
                        g.DrawImage(ColorUtil.USE_ALTERNATE_ICONS ? ADocumentTab.csCloseBoxImageLight : ADocumentTab.csCloseBoxImage, this.CloseBoxLocation);
                        break;
                    case CloseBoxStateEnu.Rollover:
                        g.DrawImage(ADocumentTab.csCloseBoxImageOver, this.CloseBoxLocation);
                        break;
                    case CloseBoxStateEnu.Down:
                        g.DrawImage(ADocumentTab.csCloseBoxImageOver, this.CloseBoxLocation);
                        break;
                }
            }

            // Draw Triangle over tabs during drag and drop
            if (m_oViewManager != null && m_oViewManager.DragInsertIndex >= 0)
            {
                // A non-negative DragInsertIndex marks where a dragged tab would land. The tab at
                // that index draws a down triangle near its left edge. An index past the last
                // visible tab puts the triangle near the right edge of the last tab.
                List<ADocumentTab> tabList = m_oViewManager.TabsVisible;
                // Draw triangle to either the left or right of the tab
                if (m_oViewManager.DragInsertIndex < tabList.Count)
                {
                    if (tabList[m_oViewManager.DragInsertIndex] == this)
                    {
                        DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Down, new Point(5, 5), 3);
                    }
                }
                else if (tabList[tabList.Count - 1] == this) // Insert at end
                {
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Down, new Point(this.Width - 5, 5), 3);
                }
            }

            // Draw any extended paint items
            this.PaintExtented(g, bCurrentTab);
        }

        /// <summary>
        /// Stub for subclasses to paint anything else - in top layer
        /// relative to the inherited version's rendering.  Is
        /// called in all painting situations.
        /// </summary>
        protected virtual void PaintExtented(Graphics g, bool pActive)
        {
        }

        /// <summary>
        /// The size of the image to be drawn.
        /// </summary>
        /// <remarks>
        /// It may be useful for this to flex with the size of the control.
        /// </remarks>
        private Rectangle CloseBoxLocation
        {
            get
            {
                // Right-aligned with a scaled 2 px margin and vertically centred. Mouse down, move
                // and up all hit-test against it, so moving it also moves the clickable area.
                // Example: a 16x16 box on a 100x31 tab gives (82, 7).
                Size closeBoxSize = FormsUtil.ImageScalingSizeSmall;
                return new Rectangle(this.Width - closeBoxSize.Width - FormsUtil.ScaleUIHiRes(2), (int)((this.Height - closeBoxSize.Height + 0.5F) / 2), closeBoxSize.Width, closeBoxSize.Height);
            }
        }

        /// <summary>
        /// User initiated mouse down event
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Resetting dragging for a new mouse down.
            m_bStartDrag = false;

            // Every press clears the drag flag. Only the left button arms dragging and close-box
            // presses; other buttons clear m_bMouseDown. m_bCurrentActive is captured before the
            // owner is notified of the press.
            switch (e.Button)
            {
                case MouseButtons.Left:
                    this.m_bCurrentActive = m_oViewManager.ActiveTab == this;
                    this.m_bMouseDown = true;

                    m_oCachedMousePosition = e.Location;
                    // Highlight box if user clicked in it
                    if (this.m_bCurrentActive)
                    {
                        // Bounds checking for close button
                        if (this.CloseBoxLocation.Contains(e.Location))
                        {
                            m_eCloseBoxState = CloseBoxStateEnu.Down;
                            this.Invalidate();
                        }
                    }
                    break;

                default:
                    this.m_bMouseDown = false;
                    break;
            }

            m_oViewManager.OnTabHeaderMouseDown(sender, e);

            this.MouseDownExtented(e);
        }

        /// <summary>
        /// User initiated mouse up event
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            bool bClosed = false;

            // A left release closes the tab only if it was active at press time and both press and
            // release fall inside the close box, so sliding off the box cancels. A middle release
            // anywhere inside the tab closes it whether or not it is active.
            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (this.m_bCurrentActive)
                    {
                        Rectangle closeBox = this.CloseBoxLocation;
                        if (closeBox.Contains(this.m_oCachedMousePosition)
                            && closeBox.Contains(e.Location))
                        {
                            Revu.Application.DockContainer.DocumentViewManager.Close(this);
                            bClosed = true;
                        }
                    }
                    break;

                case MouseButtons.Middle:
                    if (e.X >= 0 && e.Y >= 0 && e.X < this.Width && e.Y < this.Height)
                    {
                        Revu.Application.DockContainer.DocumentViewManager.Close(this);
                        bClosed = true;
                    }
                    break;
            }
            // Clear the button states
            if (this.m_eCloseBoxState != CloseBoxStateEnu.Normal)
            {
                this.m_eCloseBoxState = CloseBoxStateEnu.Normal;
                // No repaint is requested once the tab has been closed.
                if (!bClosed)
                    this.Invalidate();
            }
            MouseUpExtended(e);
            // Press state is cleared after the extension hook, so MouseUpExtended still sees it.
            this.m_bMouseDown = false;
            this.m_oCachedMousePosition = Point.Empty;
        }

        /// <summary>
        /// User initiated mouse move event
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Ignored while a drag is in progress or while the tab has no owner.
            if (m_bStartDrag)
                return;

            if (OrphanedTab)
                return;

            // Button that is over region?
            bool bOver = false;
            if (this.m_oViewManager != null)
            {
                if (this.m_oViewManager.ActiveTab == this)
                {
                    //When mouse left down, cached the location of the mouse, use it to determine whether mouse is over the region.
                    //This way, long click on the Button can be detected.
                    bOver = this.CloseBoxLocation.Contains(m_bMouseDown ? m_oCachedMousePosition : e.Location);
                }
                else
                {
                    bOver = false;
                }
            }
            else
            {
                bOver = false;
            }

            // Display our tool tip if the user is over the active close box
            if (bOver)
            {
                // Hand cursor and an empty tooltip while over the close box.
                if (this.Cursor != Cursors.Hand)
                {
                    this.Cursor = Cursors.Hand;
                    this.ToolTip.SetToolTip(this, "");
                }

                // Rollover is set only while no button is held, so a pressed box keeps its Down
                // look.
                if (!this.m_bMouseDown && this.m_eCloseBoxState != CloseBoxStateEnu.Rollover)
                {
                    this.m_eCloseBoxState = CloseBoxStateEnu.Rollover;

                    this.Invalidate();
                }
            }
            else
            {
                // Subclasses report their own hot areas through IsOverExtended, so the default
                // cursor and tooltip are not restored over them.
                if (!IsOverExtended(e.Location) && this.Cursor != Cursors.Default)
                {
                    this.Cursor = Cursors.Default;
                    this.ToolTip.SetToolTip(this, GetToolTipText());
                }

                if (this.m_bMouseDown)
                {
                    // Sum of the horizontal and vertical distance from the press point. Example:
                    // moving 6 right and 5 down gives 11, which starts a drag.
                    int deltaMouse = Math.Abs(e.X - m_oCachedMousePosition.X) + Math.Abs(e.Y - m_oCachedMousePosition.Y);

                    // Need mouse to move at least 10 pixels to begin drag - rule comes from outlook
                    if (deltaMouse > 10)
                    {
                        // Raises Click first, which refreshes the tooltip. The drag manager then
                        // gets a preview bitmap and a grab point 5 px right of the press, shifted
                        // down by the tab's Y. It also gets an undock callback that clones the tab
                        // when Ctrl was down as the drag began, and a completion callback that
                        // clears m_bStartDrag.
                        this.OnClick(e);

                        DocumentViewManager pvm = Revu.Application.DockContainer.DocumentViewManager;
                        int nDist = this.Location.Y;
                        bool cloneTab = Framework.Redline.Core.InputManager.CTRLDown;
						Point p = new Point(5 + m_oCachedMousePosition.X, m_oCachedMousePosition.Y + nDist);
                        Revu.Application.DragManager.DoDragDrop(
                            m_oViewManager.DragScreenBounds,
                            this,
                            this,
                            pvm.CanUndockTab,
                            GeneratePreviewBitmap(),
                            p,
                            delegate(Rectangle pRectangle, FormWindowState pWindowState) { pvm.UndockTab(pRectangle, pWindowState, cloneTab); },
                            delegate { this.m_bStartDrag = false; });
                        // Set after DoDragDrop returns. Clearing m_bMouseDown ends threshold
                        // checks for this press.
                        this.m_bStartDrag = true;
                        this.m_bMouseDown = false;
                    }
                }
                else if (this.m_eCloseBoxState != CloseBoxStateEnu.Normal)
                {
                    this.m_eCloseBoxState = CloseBoxStateEnu.Normal;

                    this.Invalidate();
                }
            }
            MouseMoveExtented(e);
        }

        /// <summary>
        /// Builds the drag image in three steps. It captures the screen under the manager below the
        /// tab strip, paints the tab in printing mode at x 5 and its own Y, then halves every
        /// pixel's alpha. Hardware acceleration is off during the capture. Outside an undocked
        /// form, the three slider extenders are also hidden until the image is done.
        /// </summary>
        protected virtual unsafe Bitmap GeneratePreviewBitmap()
        {
            // If dragging within the document window do not hide the toolbars.
            bool outsideApp = !(this.ViewManager.ViewParent is FormUndockedView);

            //since the dimmer bitmaps are drawn incorrectly if hwaccel is enabled, we have to turn it off around here
            RenderTools.EnableHardwareAcceleration = false;

            if (outsideApp)
            {
                Revu.Application.DockContainer.SliderLeft.SetExtenderVisible(false);
                Revu.Application.DockContainer.SliderRight.SetExtenderVisible(false);
                Revu.Application.DockContainer.SliderBottom.SetExtenderVisible(false);
            }

            Size sz = m_oViewManager.Size;
            Bitmap previewBitmap = new Bitmap(sz.Width, sz.Height);
            int tabHeight = this.m_oViewManager.TabPanelVerticalPosition;

            // Write the document view into bitmap
            Graphics previewGraphics = Graphics.FromImage(previewBitmap);
            // A transparent clear leaves the area above tabHeight see-through, except where the
            // tab is drawn in later.
            previewGraphics.Clear(Color.Transparent);
            previewGraphics.CopyFromScreen(
                m_oViewManager.PointToScreen(new System.Drawing.Point(0, tabHeight)),
                new System.Drawing.Point(0, tabHeight),
                new Size(sz.Width, sz.Height - tabHeight));

            // Write the tab into a bitmap
            Bitmap tabBitmap = new Bitmap(this.Width, this.Height);
            Graphics tabGraphics = Graphics.FromImage(tabBitmap);
            tabGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // Printing mode skips the background clear, progress fill, spinner and close box.
            this.TabPaint(tabGraphics, true);
            // Immediately discard graphics so the buffer is not referenced when taking a snapshot of the tab panel bitmap
            tabGraphics.Dispose();

            // Copy the tab image to the main drag snapshot
            const int WHY = 5;
            previewGraphics.DrawImage(tabBitmap, WHY, this.Location.Y, this.Width, this.Height);
            tabBitmap.Dispose();
            previewGraphics.Dispose();

            // Decrease the alpha channel value so it looks like it is going behind the control
            BitmapData data = previewBitmap.LockBits(
                new Rectangle(0, 0, sz.Width, sz.Height),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);
            try
            {
                // Format32bppArgb stores each pixel as B, G, R, A bytes, so offset x*4+3 is the
                // alpha byte. Halving turns 255 into 127. Rows are stepped by Stride, not by
                // Width*4.
                for (int scanLine = 0; scanLine < sz.Height; ++scanLine)
                {
                    byte* pixel = ((byte*)data.Scan0 + (scanLine * data.Stride));
                    for (int x = 0; x < sz.Width; ++x) //loop thru each PIXEL
                    {
                        int alpha = x * 4 + 3;
                        pixel[alpha] /= 2;
                    }
                }
            }
            finally
            {
                previewBitmap.UnlockBits(data);
            }

            // Restores the extenders and hardware acceleration in the reverse of the order they
            // were changed.
            if (outsideApp)
            {
                Revu.Application.DockContainer.SliderLeft.SetExtenderVisible(true);
                Revu.Application.DockContainer.SliderRight.SetExtenderVisible(true);
                Revu.Application.DockContainer.SliderBottom.SetExtenderVisible(true);
            }
            //restore HW accel
            RenderTools.EnableHardwareAcceleration = true;

            return previewBitmap;
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            // Drops a rollover or pressed close-box look when the pointer leaves. m_bMouseDown is
            // left as it is.
            if (this.m_eCloseBoxState != CloseBoxStateEnu.Normal)
            {
                this.m_eCloseBoxState = CloseBoxStateEnu.Normal;

                this.Invalidate();
            }
            MouseLeaveExtended(e);
        }

        /// <summary>
        /// Refreshes the tooltip text on every click, including the Click raised at the start of a
        /// drag.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            UpdateToolTip();
        }

        /// <summary>
        /// No-op extension points, each run after the base handling of its mouse event.
        /// </summary>
        protected virtual void MouseDownExtented(MouseEventArgs e) { }

        protected virtual void MouseUpExtended(MouseEventArgs e) { }

        protected virtual void MouseMoveExtented(MouseEventArgs e) { }

        protected virtual void MouseLeaveExtended(EventArgs e) { }

        protected virtual bool IsOverExtended(Point pMouseLocation) { return false; }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the click, mouse and paint handlers and turns on double buffering, so the repaints
        /// posted every 80 ms during animation draw into a back buffer.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // ADocumentTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.4F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ADocumentTab";
            this.Size = new System.Drawing.Size(96, 31);
            this.Click += new System.EventHandler(this.OnClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.TabPaint);
            this.MouseLeave += new System.EventHandler(this.OnMouseLeave);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.ResumeLayout(false);
        }

        #endregion

        #region Sub Class
        /// <summary>
        /// Close box look: Normal, hovered (Rollover) or pressed (Down).
        /// </summary>
        enum CloseBoxStateEnu
        {
            Normal,
            Rollover,
            Down,
        }
        #endregion
    }
}
