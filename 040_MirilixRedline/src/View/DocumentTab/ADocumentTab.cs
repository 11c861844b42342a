/*
 * Draws a Windows Forms tab header for one open document and sizes it to its title. It paints a
 * rounded background, a progress fill, an optional spinner, the title and a close box, and it
 * forwards mouse input to its ViewManager. Progress updates arrive through the Progress setter,
 * which restarts a System.Timers.Timer. If no new update comes within 500 ms, the timer ticks
 * every 80 ms and animates a spinner until the next update, ResetProgress or Cleanup. Timer ticks
 * run off the UI thread, so they repaint through BeginInvoke, and the setter, the tick handler and
 * ResetProgress all share one lock on the timer. SetViewManager has to be called before mouse
 * presses and releases arrive, because those handlers use the view manager without checking it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Redline.View.NavBar;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;


namespace Mirilix.Redline.View.DocumentTab
{
    public class ADocumentTab : UserControl, IRedlineControl
    {

        public enum ProgressModeEnu { Draw, Load, Save, Snapshot }

        /// <summary>
        /// Look of the close box: Rollover while hovered, Down after a left press inside it, and
        /// Normal otherwise.
        /// </summary>
        private enum CloseBoxStateEnu { Normal, Rollover, Down };

        internal delegate void RefreshHandler();

        #region Static Variables

        /// <summary>
        /// Both fonts are static and built lazily from the Font of whichever tab first asks, so
        /// every later tab shares them.
        /// </summary>
        private static Font m_oBoldFont = null;
        /// <summary>
        /// Despite its name, this holds the regular-style font that TabFont returns.
        /// </summary>
        private static Font m_oBoldFontInactive = null;

        private static StringFormat m_oStringFormat;

        private static Brush loadBrush;
        private static Brush saveBrush;
        private static Brush progressBrush;

        #endregion Static Variables

        protected System.Windows.Forms.ToolTip toolTipFileName;

        protected Redline m_oRedline;

        protected ViewManager m_oViewManager;
        private System.ComponentModel.IContainer components;

        #region Member Variables

        private bool m_bMouseDown;

        private Point m_oMouseDownPosition;

        /// <summary>
        /// Per-tab values keyed by string. A null value is never stored, because SetData removes
        /// the key instead.
        /// </summary>
        private Dictionary<string, ICloneable> m_oDataDictionary;

        /// <summary>
        /// Measured size of the title in the bold font, with the width then capped at 256 or forced
        /// to 164. It drives the tab's height and width and the text rectangle in Paint.
        /// </summary>
        private Size m_oTextSize;

        private int m_iNavBarPos;

        /// <summary>
        /// The measured width before any cap. Paint compares it with m_oTextSize.Width to tell
        /// whether the title was cut.
        /// </summary>
        private int m_iTextWidth;

        protected string m_sText;

        private int m_iMaxProgress;

        private int m_iProgress;

        private ProgressModeEnu m_oProgressMode;

        /// <summary>
        /// Elapsed fires on a thread-pool thread, which is why every repaint from here goes through
        /// BeginInvoke.
        /// </summary>
        private System.Timers.Timer m_oTimer;

        /// <summary>
        /// Becomes true only once the timer has ticked after the last Progress update, and Paint
        /// draws the spinner only while it is true.
        /// </summary>
        private bool m_bTimerRunning;

        /// <summary>
        /// Spinner phase from 0 to 9. It advances once per tick and wraps back to 0.
        /// </summary>
        private int m_iTimerImage;

        /// <summary>
        /// Set on a left press only when this tab is already the active one, so the press that
        /// activates a tab cannot also close it.
        /// </summary>
        private bool m_bCanCloseDrag;

        private CloseBoxStateEnu closeButtonState;

        #endregion Member Variables

        static ADocumentTab()
        {
            m_oBoldFont = null;
            m_oBoldFontInactive = null;

            m_oStringFormat = StringFormat.GenericDefault;
            m_oStringFormat.FormatFlags = (StringFormatFlags.NoFontFallback |
                                          StringFormatFlags.MeasureTrailingSpaces |
                                          StringFormatFlags.NoWrap |
                                          StringFormatFlags.NoClip);
            m_oStringFormat.Trimming = StringTrimming.None;
            m_oStringFormat.Alignment = StringAlignment.Center;

            // Colours for the progress fill. The mode switch in Paint picks which brush each
            // ProgressMode uses.
            loadBrush = new SolidBrush(Color.FromArgb(78, 138, 190));
            saveBrush = new SolidBrush(Color.FromArgb(112, 185, 38));
            progressBrush = new SolidBrush(Color.FromArgb(255, 0, 0)); 
        }

        public ADocumentTab()
        {
            InitializeComponent();

            m_oRedline = null;
            m_oViewManager = null;

            m_bMouseDown = false;

            m_oMouseDownPosition = Point.Empty;

            m_oDataDictionary = new Dictionary<string, ICloneable>();

            // The field is set directly instead of through Text, so no measuring happens yet. If
            // Load then runs with an empty size, the tab becomes Height 7 and Width 0 + (7/2 - 4)
            // + 15 = 14.
            m_sText = "";
            m_oTextSize = Size.Empty;

            m_iMaxProgress = 100;
            m_iProgress = 0;
            m_oProgressMode = ProgressModeEnu.Load;

            m_oTimer = new System.Timers.Timer();
            // 80 ms is the frame interval of the spinner. The Progress setter switches the
            // interval to 500 ms so that it serves as a quiet delay.
            m_oTimer.Interval = 80;
            m_oTimer.Elapsed += new ElapsedEventHandler(m_oTimer_Elapsed);

            m_bTimerRunning = false;
            m_iTimerImage = 0;

            m_iNavBarPos = 0;

            closeButtonState = CloseBoxStateEnu.Normal;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipFileName = new System.Windows.Forms.ToolTip(this.components);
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
            Load += new System.EventHandler(ADocumentTab_Load);
            Click += new System.EventHandler(ADocumentTab_Click);
            MouseDown += new System.Windows.Forms.MouseEventHandler(ADocumentTab_MouseDown);
            MouseMove += new System.Windows.Forms.MouseEventHandler(ADocumentTab_MouseMove);
            Paint += new PaintEventHandler(ADocumentTab_Paint);
            MouseLeave += new EventHandler(ADocumentTab_MouseLeave);
            MouseUp += new System.Windows.Forms.MouseEventHandler(ADocumentTab_MouseUp);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Properties

        /// <summary>
        /// The font is cached in a static, so the Font of the first tab that asks fixes the bold
        /// font for every tab.
        /// </summary>
        private Font TabFontBold
        {
            get
            {
                if (m_oBoldFont == null)
                    m_oBoldFont = new Font(this.Font, FontStyle.Bold);
                return m_oBoldFont;
            }
        }

        private Font TabFont
        {
            get
            {
                if (m_oBoldFontInactive == null)
                    m_oBoldFontInactive = new Font(this.Font, FontStyle.Regular);
                return m_oBoldFontInactive;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public override string Text
        {
            get
            {
                return m_sText;
            }
            set
            {
                // Setting the title re-measures it and resizes the tab at once.
                m_sText = value;
                CalculateTextSize();
                CalculateSizeBySets();
            }
        }

        public int MaxProgress
        {
            get
            {
                return m_iMaxProgress;
            }
            set
            {
                // Zero and negative values are ignored, which keeps the division in Paint off a
                // zero divisor.
                if (value > 0)
                {
                    m_iMaxProgress = value;
                }
            }
        }

        public int Progress
        {
            get
            {
                return m_iProgress;
            }
            set
            {
                // The lock keeps this update from interleaving with a timer tick or with
                // ResetProgress.
                lock (m_oTimer)
                {
                    m_oTimer.Stop();
                    m_bTimerRunning = false;

                    // A value outside 0..MaxProgress, or one equal to the current value, skips the
                    // repaint but still restarts the timer below. For example, with MaxProgress
                    // 100, setting 150 changes nothing shown yet delays the spinner again.
                    if (value >= 0 && value <= m_iMaxProgress && m_iProgress != value)
                    {
                        m_iProgress = value;
                        // Refresh has to run on the UI thread. BeginInvoke queues it there, and
                        // without a handle there is nothing to post to.
                        if (IsHandleCreated)
                            BeginInvoke(new RefreshHandler(Refresh));
                    }

                    // The spinner appears only if no further update arrives within 500 ms of this
                    // one.
                    m_oTimer.Interval = 500;
                    m_oTimer.Start();
                }
            }
        }

        void m_oTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (m_oTimer)
            {
                // A tick that was already raised can still run after Stop. Enabled is then false,
                // so the tick is dropped and the spinner stays off.
                if (!m_oTimer.Enabled)
                    return;
                // The first tick after a quiet period switches the timer to 80 ms frames and turns
                // the spinner on.
                m_oTimer.Interval = 80;
                m_bTimerRunning = true;
                m_iTimerImage++;
                if (m_iTimerImage >= 10)
                    m_iTimerImage = 0;
                if (IsHandleCreated)
                    BeginInvoke(new RefreshHandler(Refresh));
            }
        }

        /// <summary>
        /// Stops the spinner and clears the fill. It takes the same lock as the Progress setter.
        /// </summary>
        public void ResetProgress()
        {
            lock (m_oTimer)
            {
                m_oTimer.Stop();
                m_bTimerRunning = false;
                // With zero progress, Paint skips the fill entirely.
                m_iProgress = 0;
                if (IsHandleCreated)
                    BeginInvoke(new RefreshHandler(Refresh));
            }
        }

        public ProgressModeEnu ProgressMode
        {
            get
            {
                return m_oProgressMode;
            }
            set
            {
                if (m_oProgressMode != value)
                    m_oProgressMode = value;
            }
        }

        #region Internal

        internal void SetNavBarPos(int pos)
        {
            m_iNavBarPos = pos;
        }

        internal virtual bool UseFixedWidth
        {
            get
            {
                return false;
            }
        }

        internal virtual ANavBar NavBar
        {
            get
            {
                return null;
            }
        }

        #endregion Internal

        #endregion Properties



        #region Functions
        
        #region Public Functions
       
        public virtual void SetRedline(Redline pRedline)
        {
            m_oRedline = pRedline;
        }

        public void LoadUserSettings(XmlNode pXmlNode)
        {
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
        }

        public ICloneable GetData(string pKey)
        {
            // A missing key returns null instead of throwing.
            return m_oDataDictionary.ContainsKey(pKey) ?
                m_oDataDictionary[pKey] : null;
        }

        public void SetData(string pKey, ICloneable pData)
        {
            // Passing null removes the entry, so GetData on that key returns null again.
            if (pData == null)
            {
                m_oDataDictionary.Remove(pKey);
                return;
            }
            m_oDataDictionary[pKey] = pData;
        }

        public void CopyDataFrom(ADocumentTab pSource)
        {
            // Each value is cloned, so the two tabs never share the same objects. Keys this tab
            // already has are overwritten, and keys only this tab has are kept.
            foreach (string key in pSource.m_oDataDictionary.Keys)
                m_oDataDictionary[key] = (ICloneable)pSource.m_oDataDictionary[key].Clone();
        }

        #endregion Public Functions



        #region Internal Functions

        internal void CalculateTextSize()
        {
            // The title is measured in the bold font used for the active tab, so switching between
            // bold and regular needs no resize.
            m_oTextSize = TextRenderer.MeasureText(m_sText, TabFontBold, Size.Empty, TextFormatFlags.NoPrefix);

            if (UseFixedWidth)
            {
                // Fixed-width tabs store 164 in both widths, so Paint never treats the title as
                // cut and simply ellipsizes it to 164 px.
                m_iTextWidth = 164;
                m_oTextSize.Width = 164;
            }
            else
            {
                m_iTextWidth = m_oTextSize.Width;
                // Titles wider than 256 px are capped. m_iTextWidth still holds the full width, so
                // Paint can tell the title was cut.
                if (m_oTextSize.Width > 256)
                    m_oTextSize.Width = 256;
            }
        }

        internal void CalculateSizeBySets()
        {
            // Example: a title 14 px high and 100 px wide gives Height 14+3+4 = 21, radius 21/2-4
            // = 6 and Width 100+6+15 = 121. Paint starts the text at x = radius.
            Height = m_oTextSize.Height + 3 + 4;
            int radius = (Height / 2) - 4;
            Width = m_oTextSize.Width + radius + 15;
        }

        internal void SetViewManager(ViewManager pViewManager)
        {
            m_oViewManager = pViewManager;
        }

        internal bool AllViewsClosed
        {
            get
            {
                // A tab with no view manager counts as closed, and Paint draws nothing for it.
                return m_oViewManager == null;
            }
        }

        internal ViewManager ViewManager
        {
            get
            {
                return m_oViewManager;
            }
        }

        internal virtual string GetToolTipText()
        {
            return "DocumentTab";
        }

        public void UpdateToolTip()
        {
            toolTipFileName.SetToolTip(this, GetToolTipText());
        }

        public void HideToolTip()
        {
            toolTipFileName.Hide(this);
        }

        internal virtual bool CanSplit
        {
            get
            {
                return false;
            }
        }

        #endregion Internal Functions

        #region Virtual Functions

        internal virtual void Cleanup()
        {
            // Stopping the timer prevents any further ticks from posting repaints. The timer
            // itself is not disposed here.
            m_oTimer.Stop();
        }

        internal virtual void ProcessActivation()
        {
        }

        internal virtual void DoFocus()
        {
        }

        #endregion Virtual Functions

        #region Event Functions

        void ADocumentTab_Load(object sender, EventArgs e)
        {
            CalculateSizeBySets();
        }

        void ADocumentTab_Paint(object sender, PaintEventArgs e)
        {
            // Before SetViewManager, nothing is painted over the default background.
            if (m_oViewManager == null)
                return;

            bool selected = m_oViewManager.ActiveTab == this;
            bool activeViewManager = m_oViewManager == m_oRedline.ActiveViewManager;
            // The title is bold only on the selected tab of the active view manager. The selected
            // tab in any other view manager uses the regular font.
            bool active = selected && activeViewManager;
            bool hasCursor = m_oViewManager.HasCursor(this);

            Font font = null;
            // Unselected tabs get the dark fill, and the selected tab gets the light one.
            Brush brush = ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark;
            if (selected)
            {
                brush = ColorUtil.BB_COLOR_TABLE.BrushControlLight;
                if (active)
                    font = TabFontBold;
                else
                    font = TabFont;
            }
            else
            {
                font = TabFont;
            }

            e.Graphics.Clear(m_oViewManager.TabBackColor);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            int radius = (this.Height / 2) - 4;

            GraphicsPath backgroundPath = GraphicUtil.BuildRoundedTab(
                new RectangleF(0, 0, Width, Height), 8f);
            e.Graphics.FillPath(brush, backgroundPath);
            // Clipping to the rounded shape keeps the square-cornered progress fill inside the
            // tab's corners.
            using (Region clipRegion = new Region(backgroundPath))
                e.Graphics.Clip = clipRegion;
            backgroundPath.Dispose();

            int width = 0;
            Brush progressImg = null;

            if (m_iProgress > 0)
            {
                // Float division keeps small fractions from truncating to zero. Example: 30 of 100
                // on a 121 px tab gives 0.3 * 119 = 35 px.
                width = (int)((float)m_iProgress / m_iMaxProgress * (Width - 2));
                GraphicsPath path = new GraphicsPath();
                // The open path runs up the left edge, across the top and down at the fill width.
                // FillPath closes it back to the start, which gives a filled rectangle.
                path.AddLine(0, Height, 0, 0);
                path.AddLine(0, 0, width, 0);
                path.AddLine(width, 0, width, Height);

                // Draw and Snapshot use the blue brush, Save uses the red brush, and Load or any
                // other mode uses the green one.
                switch (m_oProgressMode)
                {
                    case ProgressModeEnu.Draw:
                        progressImg = loadBrush;
                        break;
                    case ProgressModeEnu.Save:
                        progressImg = progressBrush;
                        break;
                    case ProgressModeEnu.Snapshot:
                        progressImg = loadBrush;
                        break;
                    case ProgressModeEnu.Load:
                    default:
                        progressImg = saveBrush;
                        break;
                }

                e.Graphics.FillPath(progressImg, path);
                path.Dispose();
            }
            // The clip is removed so the spinner, the text and the close box are not limited to
            // the rounded shape.
            e.Graphics.ResetClip();

            // Text in a view manager that is not active is greyed, whether or not the tab is
            // selected.
            Color color = activeViewManager ? ColorUtil.BB_COLOR_TABLE.ForeColor : ColorUtil.BB_COLOR_TABLE.GrayLightLight;

            // draw spinner
            int textOffsetX = 0;

            // The spinner sits left of the text and pushes the text right by twice the radius.
            if (m_bTimerRunning)
            {
                int size = radius;
                textOffsetX = size * 2;
                // The centre lies radius+4 from the top-left, which is about Height/2 vertically.
                // Height 21 gives radius 6 and origin (10, 10).
                Point origin = new Point(size + 4, size + 4);
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                // Ten spokes at 36 degree steps, matching the ten phases of m_iTimerImage.
                int num = 10; // dimness steps
                double step = System.Math.PI * 2.0 / num;
                int alphaStep = 15;
                double start = 0;
                Pen pen = new Pen(Color.White);
                for (int i = 0; i < num; i++)
                {
                    float x = (float)(size * System.Math.Cos(start));
                    float y = (float)(size * System.Math.Sin(start));
                    // The index is how many steps a spoke trails the current phase. FromArgb with
                    // three arguments is an RGB grey, so the spoke at the phase is white (255) and
                    // each earlier one is 15 darker, down to 120. As the phase advances, the
                    // bright spoke rotates.
                    int index = (i - m_iTimerImage + 10) % 10;
                    int alpha = 255 - index * alphaStep;
                    Color c = Color.FromArgb(alpha, alpha, alpha);
                    pen.Color = c;
                    e.Graphics.DrawLine(pen, origin, new PointF(origin.X + x, origin.Y + y));
                    start += step;
                }

                pen.Dispose();

                // The centre dot takes the progress colour once the fill reaches past the
                // spinner's centre, and the tab background brush otherwise.
                if (progressImg != null && width > origin.X)
                    e.Graphics.FillEllipse(progressImg, new Rectangle(origin.X - 3, origin.Y - 3, 6, 6));
                else
                    e.Graphics.FillEllipse(brush, new Rectangle(origin.X - 3, origin.Y - 3, 6, 6));
            }

            // When the title was cut and ends with "*", only the part before the star is
            // ellipsized. The star is then drawn on its own so it stays visible.
            if (m_iTextWidth > m_oTextSize.Width && m_sText.EndsWith("*"))
            {
                Size sz = TextRenderer.MeasureText("*", font);
                int halfSzWidth = sz.Width / 2;

                Size drawSize = new Size(m_oTextSize.Width - halfSzWidth - textOffsetX, m_oTextSize.Height);
                Rectangle rect = new Rectangle(new Point(radius + textOffsetX, 3), drawSize);
                // The star's box starts half a star width before the end of the shortened text
                // box, so the two overlap slightly instead of leaving a gap.
                Rectangle rectStar = new Rectangle(new Point(radius + textOffsetX + drawSize.Width - halfSzWidth, 3), sz);
                String starless = m_sText.Substring(0, m_sText.Length - 1);
                DrawingUtil.DrawText(e.Graphics, font, starless, rect, color, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                DrawingUtil.DrawText(e.Graphics, font, "*", rectStar, color, TextFormatFlags.NoPrefix);
            }
            else
            {
                Rectangle rect = new Rectangle(new Point(radius + textOffsetX, 3), new Size(m_oTextSize.Width - textOffsetX, m_oTextSize.Height));
                DrawingUtil.DrawText(e.Graphics, font, m_sText, rect, color, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }

            // Draw dividers between tabs
            if (hasCursor)
            {
                int dividerStartX = 5;
                e.Graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlHighlight, new Point(Width - 1, dividerStartX),
                    new Point(Width - 1, dividerStartX + m_oTextSize.Height - 4));
            }

            // Only the selected tab gets a close box.
            if (!selected)
            {
                return;
            }

            switch (closeButtonState)
            {

                case CloseBoxStateEnu.Normal:
                    // In the Normal state, the dark icon is used when ColorUtil asks for alternate
                    // icons. Rollover and Down share the highlight icon.
                    e.Graphics.DrawImage(ColorUtil.USE_ALTERNATE_ICONS ?
                        Properties.Resources.redlineTab_close_dark_16 : Properties.Resources.redlineTab_close_16,
                                        CloseBoxRectangle);
                    break;
                case CloseBoxStateEnu.Rollover:
                    e.Graphics.DrawImage(Properties.Resources.redlineTab_close_highlight_16, CloseBoxRectangle);
                    break;
                case CloseBoxStateEnu.Down:
                    e.Graphics.DrawImage(Properties.Resources.redlineTab_close_highlight_16, CloseBoxRectangle);
                    break;
                default:
                    break;
            }
        }

        private Rectangle CloseBoxRectangle
        {
            get
            {
                // A 16x16 box placed 2 px in from the right edge and centred vertically. For
                // example, Height 21 gives y = (int)(5.5 / 2) = 2.
                return new Rectangle(this.Width - 18, (int)( (this.Height - 16 + 0.5f) / 2 ), 16, 16);
            }
        }

        private void ADocumentTab_MouseDown(object sender, MouseEventArgs e)
        {
            MouseButtons mb = e.Button;

            if (mb == MouseButtons.Left)
            {
                m_bCanCloseDrag = m_oViewManager.ActiveTab == this;

                m_bMouseDown = true;
                m_oMouseDownPosition = e.Location;
                if (m_bCanCloseDrag)
                {
                    // The Down state is shown only for a press inside the close box of the
                    // already-active tab.
                    if (CloseBoxRectangle.Contains(e.Location))
                    {
                        closeButtonState = CloseBoxStateEnu.Down;
                        Invalidate();
                    }
                }
            }
            else // Don't initiate dragging if not left mouse
                m_bMouseDown = false;

            // Every press is forwarded, including right and middle ones, after the local state has
            // been set.
            m_oViewManager.ADocumentTab_MouseDown(sender, e);
        }

        private void ADocumentTab_MouseUp(object sender, MouseEventArgs e)
        {
            bool closed = false;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (m_bCanCloseDrag)
                    {
                        Rectangle closeBox = CloseBoxRectangle;
                        // Closing needs both the press and the release inside the box, so moving
                        // off the box before release cancels the close.
                        if (closeBox.Contains(m_oMouseDownPosition) && closeBox.Contains(e.Location))
                        {
                            m_oViewManager.Zoomify().Close(this);
                            closed = true;
                        }
                    }
                    break;
                case MouseButtons.Middle:
                    // Event coordinates are client-relative, so this closes the tab only when the
                    // middle button is released over it.
                    if (e.X >= 0 && e.Y >= 0 && e.X < Width && e.Y < Height)
                    {
                        m_oViewManager.Zoomify().Close(this);
                        closed = true;
                    }
                    break;
            }

            if (closeButtonState != CloseBoxStateEnu.Normal)
            {
                closeButtonState = CloseBoxStateEnu.Normal;
                // A tab that was just closed is not repainted.
                if (!closed)
                {
                    Invalidate();
                }
            }

            m_bMouseDown = false;
            m_oMouseDownPosition = Point.Empty;
        }

        private void ADocumentTab_MouseMove(object sender, MouseEventArgs e)
        {
            // While a button is held, hover is judged from the press point. A press in the close
            // box therefore keeps the hand cursor and never starts a drag, however far the pointer
            // moves.
            bool hasCloseBoxMouse = m_oViewManager == null ?
                false
                : m_oViewManager.ActiveTab == this && CloseBoxRectangle.Contains(m_bMouseDown ? m_oMouseDownPosition : e.Location);

            if (hasCloseBoxMouse)
            {
                if (Cursor != Cursors.Hand)
                {
                    Cursor = Cursors.Hand;
                    // The filename tooltip is blanked over the close box and restored when the
                    // pointer leaves it.
                    toolTipFileName.SetToolTip(this, "");
                }

                // Rollover is applied only with no button held, so the Down state set by the press
                // is not overwritten.
                if( !m_bMouseDown && closeButtonState != CloseBoxStateEnu.Rollover )
                {
                    closeButtonState = CloseBoxStateEnu.Rollover;
                    Invalidate();
                }

            }
            else
            {
                if (Cursor != Cursors.Default)
                {
                    Cursor = Cursors.Default;
                    toolTipFileName.SetToolTip(this, GetToolTipText());
                }

                if (m_bMouseDown)
                {
                    // A drag starts when the Manhattan distance from the press is over 10 px. For
                    // example, moving 6 right and 5 down gives 11.
                    if (Math.Abs(e.X - m_oMouseDownPosition.X) + Math.Abs(e.Y - m_oMouseDownPosition.Y) > 10)
                    {
                        // Raising Click first runs its handlers, including the tooltip refresh,
                        // before the drag begins.
                        OnClick(e);

                        DoDragDrop(this, DragDropEffects.Move);

                        // DoDragDrop returns only when the drag ends, so the flag is cleared
                        // afterwards to stop a second drag starting on the next move.
                        m_bMouseDown = false;
                    }
                }
                else if( closeButtonState != CloseBoxStateEnu.Normal )
                {
                    closeButtonState = CloseBoxStateEnu.Normal;
                    Invalidate();
                }
            }
        }

        private void ADocumentTab_MouseLeave(object sender, EventArgs e)
        {
            if (closeButtonState != CloseBoxStateEnu.Normal )
            {
                closeButtonState = CloseBoxStateEnu.Normal;
                Invalidate();
            }
        }

        private void ADocumentTab_Click(object sender, EventArgs e)
        {
            UpdateToolTip();
        }

        #endregion Event Functions

        #endregion Functions
    }
}
