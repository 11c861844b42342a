/*
 * Draws an inch or centimeter scale along the displayed page, horizontal when the control is wider
 * than tall and vertical otherwise, with a blue line that follows the mouse. The control polls
 * rather than waits: a 33 ms timer, enabled while visible, finds the enclosing ViewManager on its
 * first useful tick and subscribes to the view's mouse-move and refresh events. From then on each
 * tick updates the mouse position and invalidates only the thin strips where the mouse line was
 * and now is. UpdateRuler copies the page offset, displayed size and page size from the active PDF
 * tab and flags a full repaint, which the next tick carries out. OnPaint draws only a white fill
 * until OnLoad has created the font and SetRedline has been called. A right-click menu switches
 * the application-wide units.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


using Mirilix.Redline.Commands;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using System.Xml;

namespace Mirilix.Redline.View
{
    /// <summary>
    /// windows.forms.control to hold horizontal/vertical Ruler (scale)
    /// </summary>
    public class Ruler : UserControl, IRedlineControl
    {
        #region Fields

        /// <summary>
        /// Last mouse position in document view client coordinates, set by OnMouseMove; the paint
        /// code draws the blue line at its X or Y.
        /// </summary>
        Point mMousePosition = new Point();
        /// <summary>
        /// Position whose strip OnTimerTick last invalidated, kept so the old blue line can be
        /// erased when the mouse moves.
        /// </summary>
        Point mLastMousePosition = new Point();
        /// <summary>
        /// Page origin in display pixels, copied from the active tab's offset by UpdateRuler; the
        /// background fills and every tick position are shifted by it.
        /// </summary>
        PointF mPageOffset = new PointF();
        /// <summary>
        /// Size of the current page in display pixels; divided by mPageSize it gives the scale from
        /// page units to pixels.
        /// </summary>
        SizeF mPageDisplaySize = new SizeF();
        /// <summary>
        /// Size of the current page in page units; the paint code converts it to inches by dividing
        /// by 72.
        /// </summary>
        SizeF mPageSize = new SizeF();
        Redline mRedline;
        Font mFont;
        /// <summary>
        /// Set by UpdateRuler when any copied value changed and cleared by the next timer tick,
        /// which then invalidates the whole control.
        /// </summary>
        bool mNeedsRepaint;
        /// <summary>
        /// Found by OnTimerTick; stays null until an ancestor ViewManager with a DocumentView is
        /// found.
        /// </summary>
        ViewManager mViewManager;
        Timer mTimer;

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem inchesToolStripMenuItem;
        private ToolStripMenuItem centimetersToolStripMenuItem;

        #endregion Fields 

        #region Constructors

        /// <summary>
        /// c'tor.
        /// </summary>
        public Ruler()
        {
            InitializeComponent();

            this.VisibleChanged += new EventHandler(OnVisibleChanged);

            // About every 33 ms the tick finds the view manager, tracks the mouse and carries out
            // any pending repaint.
            mTimer = new Timer();
            mTimer.Interval = 33;
            mTimer.Tick += new EventHandler(OnTimerTick);

            // Menu colors follow the shared color table; OnColorUpdate reapplies the fore color
            // when the redline raises its color update.
            contextMenuStrip.Renderer = ColorUtil.BB_RENDERER;
            contextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

        }

        #endregion Constructors 
        #region Methods

        // Public Methods

        /// <summary>
        /// StartRulerTimer runs the timer while the ruler is visible.
        /// </summary>
        public void StartRulerTimer()
        {
            // Starting the timer while hidden leaves it off; OnVisibleChanged turns it on when the
            // ruler is shown.
            mTimer.Enabled = Visible;
        }
        /// <summary>
        /// set redline.
        /// </summary>
        /// <param name="pRedline">new redline</param>
        public void SetRedline(Redline pRedline)
        {
            // The old redline's handler is removed first, so a replaced redline no longer updates
            // this ruler.
            if (mRedline != null)
                mRedline.OnColorUpdate -= new Redline.RedlineHandler(this.OnColorUpdate);
            mRedline = pRedline;
            // Handlers are removed before being added, so calling this more than once keeps a
            // single handler per event.
            PreferenceKeg.OnUnitsChanged -= new PreferenceKeg.UnitsHandler(OnUnitsChanged);
            PreferenceKeg.OnUnitsChanged += new PreferenceKeg.UnitsHandler(OnUnitsChanged);
            mRedline.OnColorUpdate += new Redline.RedlineHandler(this.OnColorUpdate);
        }

        private void OnColorUpdate()
        {
            contextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
        }

        /// <summary>
        /// read in settings.
        /// </summary>
        /// <param name="pNode">settings node</param>
        public void LoadUserSettings(XmlNode pNode) { }

        /// <summary>
        /// write out settings.
        /// </summary>
        /// <param name="pXmlTextWriter">settings writer</param>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter) { }

        /// <summary>
        /// draw the ruler.
        /// </summary>
        /// <param name="e">paint args.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gra = e.Graphics;

            // OnPaintBackground draws nothing, so even this early exit must fill the whole
            // control; the font exists only after OnLoad and the redline only after SetRedline.
            if ((mFont == null) || (mRedline == null))
            {
                gra.FillRectangle(Brushes.White, new Rectangle(0, 0, Width, Height));

                return;
            }

            // Display pixels per 72 page units, used as one inch; the next value is the same scale
            // per centimeter. For example, a page 612 units wide shown 850 pixels wide gives 100
            // pixels per inch and about 39.4 per centimeter.
            float one = mPageDisplaySize.Width / mPageSize.Width * 72;
            float seven = mPageDisplaySize.Width / mPageSize.Width * 72 / 2.54f;

            if (IsVisual)
            {
                /* horizontal ruler, left to right */

                gra.FillRectangle(Brushes.LightGray, new Rectangle(0, 0, (int)mPageOffset.X, Height));
                // The page span is white and the areas before and after it light gray, so the
                // ruler shows where the page lies; these fills take the place of background
                // painting.
                gra.FillRectangle(Brushes.White, new Rectangle((int)mPageOffset.X, 0, (int)mPageDisplaySize.Width, Height));
                gra.FillRectangle(Brushes.LightGray, new Rectangle((int)(mPageOffset.X + mPageDisplaySize.Width), 0, (int)(Width - (mPageOffset.X + mPageDisplaySize.Width)), Height));

                gra.DrawLine(Pens.Black, e.ClipRectangle.Left, Height - 1, e.ClipRectangle.Right, Height - 1);

                if (mRedline != null)
                {
                    if (PreferenceKeg.ApplicationUnits == PreferenceKeg.UnitsEnu.Inches)
                    {
                        /* inch stops. */

                        double five = (e.ClipRectangle.Left - mPageOffset.X) * mPageSize.Width / mPageDisplaySize.Width / 72;
                        // The clip edges are converted to inches from the page origin and widened
                        // to whole inches. With 100 pixels per inch, an offset of 50 and a clip
                        // from 0 to 300, the range is -1 to 3, so the loop runs for -1 through 2.
                        double six = (e.ClipRectangle.Right - mPageOffset.X) * mPageSize.Width / mPageDisplaySize.Width / 72;

                        five = Math.Floor(five);
                        six = Math.Ceiling(six);

                        for (int iep = (int)five; iep < (int)six; iep++)
                        {
                            float ntl = iep * mPageDisplaySize.Width / mPageSize.Width * 72 + mPageOffset.X;

                            // The label stride grows until a quarter inch in pixels is at least
                            // the font size divided by the stride. At 12 pixels per inch with a
                            // 9-point font it stops at 3, and because half an inch (6) is not
                            // above 9, only every third inch is labeled. At 20 pixels per inch
                            // every inch is labeled.
                            int mbs = 1;

                            while (one / 4f < mFont.Size / mbs)
                                mbs++;

                            if (one / 2f > mFont.Size || iep % mbs == 0)
                                gra.DrawString(iep.ToString(), mFont, Brushes.Black, ntl, 0);

                            // Level tha places ticks at odd multiples of 1/c, with c = 1, 2, 4, 8,
                            // 16, so each fraction is drawn once: the whole inch ending this span,
                            // then halves, quarters, eighths and sixteenths. Each level is drawn
                            // only while its spacing in pixels exceeds the font size, and finer
                            // levels start lower, so they are shorter. At 100 pixels per inch with
                            // a 9-point font, sixteenths (6.25 px) are dropped.
                            for (int tha = 0; tha < 5; tha++)
                            {
                                float c = 1 << tha;

                                if (1f / c * mPageDisplaySize.Width / mPageSize.Width * 72 > mFont.Size)
                                    for (int ten = 1; ten <= c; ten += 2)
                                    {
                                        ntl = (iep + ten / c) * mPageDisplaySize.Width / mPageSize.Width * 72 + mPageOffset.X;

                                        gra.DrawLine(Pens.Black, ntl, Height * (tha + 1) / 6, ntl, Height);
                                    }
                            }
                        }
                    }
                    else
                    {
                        /* centimeter stops. */

                        double vic = (e.ClipRectangle.Left - mPageOffset.X) * mPageSize.Width / mPageDisplaySize.Width / 72 * 2.54;
                        // Same widening as the inch case, in centimeters, which are the inch value
                        // times 2.54.
                        double wis = (e.ClipRectangle.Right - mPageOffset.X) * mPageSize.Width / mPageDisplaySize.Width / 72 * 2.54;

                        vic = Math.Floor(vic);
                        wis = Math.Ceiling(wis);

                        for (int jes = (int)vic; jes < (int)wis; jes++)
                        {
                            float mob = jes * mPageDisplaySize.Width / mPageSize.Width * 72 / 2.54f + mPageOffset.X;

                            // Label stride chosen as in the inch case, comparing a quarter
                            // centimeter in pixels with the font size.
                            int nod = 1;

                            while (seven / 4f < mFont.Size / nod)
                                nod++;

                            if (seven / 2f > mFont.Size || jes % nod == 0)
                                gra.DrawString(jes.ToString(), mFont, Brushes.Black, mob, 0);

                            // Each centimeter gets a tall tick that starts a sixth of the way
                            // down.
                            gra.DrawLine(Pens.Black, mob, Height / 6, mob, Height);

                            // The nine tenths between centimeters are drawn at half height when
                            // 0.1 cm, computed from the display and page heights, exceeds the font
                            // size.
                            if (0.1f * mPageDisplaySize.Height / mPageSize.Height * 72 / 2.54f > mFont.Size)
                                for (int ten = 1; ten < 10; ten++)
                                {
                                    mob = (jes + ten / 10f) * mPageDisplaySize.Width / mPageSize.Width * 72 / 2.54f + mPageOffset.X;

                                    gra.DrawLine(Pens.Black, mob, Height * 3 / 6, mob, Height);
                                }
                        }
                    }
                }

                // The blue mouse line is drawn only when its X lies in the clip; OnTimerTick
                // invalidates 3-pixel strips around the old and new X to move it.
                if (GraphicUtil.Bounded(e.ClipRectangle.Left, e.ClipRectangle.Right, mMousePosition.X))
                    gra.DrawLine(Pens.Blue, mMousePosition.X, 0, mMousePosition.X, Height);
            }
            else
            {
                /* vertical ruler top to bottom */

                gra.FillRectangle(Brushes.LightGray, new Rectangle(0, 0, Width, (int)mPageOffset.Y));
                gra.FillRectangle(Brushes.White, new Rectangle(0, (int)mPageOffset.Y, Width, (int)mPageDisplaySize.Height));
                gra.FillRectangle(Brushes.LightGray, new Rectangle(0, (int)(mPageOffset.Y + mPageDisplaySize.Height), Width, (int)(Height - (mPageOffset.Y + mPageDisplaySize.Height))));

                gra.DrawLine(Pens.Black, Width - 1, e.ClipRectangle.Top, Width - 1, e.ClipRectangle.Bottom);

                if (mRedline != null)
                {
                    if (PreferenceKeg.ApplicationUnits == PreferenceKeg.UnitsEnu.Inches)
                    {
                        /* inch stops. */

                        double cat = -mPageOffset.Y * mPageSize.Height / mPageDisplaySize.Height / 72;
                        // This range comes from the page offset and the control height rather than
                        // from the clip, so every inch the control shows is visited on each paint.
                        double dog = (-mPageOffset.Y + Height) * mPageSize.Height / mPageDisplaySize.Height / 72;

                        cat = Math.Floor(cat);
                        dog = Math.Ceiling(dog);

                        for (int mon = (int)cat; mon < (int)dog; mon++)
                        {
                            float six = mon * mPageDisplaySize.Height / mPageSize.Height * 72 + mPageOffset.Y;

                            // Label stride as in the horizontal case, computed from the same
                            // per-inch value one.
                            int nch = 1;

                            while (one / 4f < mFont.Size / nch)
                                nch++;

                            if (one / 2f > mFont.Size || mon % nch == 0)
                                gra.DrawString(mon.ToString(), mFont, Brushes.Black, 0, six);

                            // Same halving levels as the horizontal ruler, drawn as horizontal
                            // lines whose left end moves right for finer levels.
                            for (int ois = 0; ois < 5; ois++)
                            {
                                float bat = 1 << ois;

                                if (1f / bat * mPageDisplaySize.Width / mPageSize.Width * 72 > mFont.Size)
                                    for (int cow = 1; cow <= bat; cow += 2)
                                    {
                                        six = (mon + cow / bat) * mPageDisplaySize.Height / mPageSize.Height * 72 + mPageOffset.Y;

                                        gra.DrawLine(Pens.Black, Width * (ois + 1) / 6, six, Width, six);
                                    }
                            }
                        }
                    }
                    else
                    {
                        /* centimeter stops */

                        double rat = (e.ClipRectangle.Top - mPageOffset.Y) * mPageSize.Height / mPageDisplaySize.Height / 72 * 2.54;
                        double eel = (e.ClipRectangle.Bottom - mPageOffset.Y) * mPageSize.Height / mPageDisplaySize.Height / 72 * 2.54;

                        rat = Math.Floor(rat);
                        eel = Math.Ceiling(eel);

                        for (int owl = (int)rat; owl < (int)eel; owl++)
                        {
                            float say = owl * mPageDisplaySize.Height / mPageSize.Height * 72 / 2.54f + mPageOffset.Y;

                            int gat = 1;

                            while (seven / 4f < mFont.Size / gat)
                                gat++;

                            if (seven / 2f > mFont.Size || owl % gat == 0)
                                gra.DrawString(owl.ToString(), mFont, Brushes.Black, 0, say);

                            // Major centimeter ticks start a sixth of the way across the width;
                            // the tenths below start at half the width.
                            gra.DrawLine(Pens.Black, Width / 6, say, Width, say);

                            if (0.1f * mPageDisplaySize.Height / mPageSize.Height * 72 / 2.54f > mFont.Size)
                                for (int far = 1; far < 10; far++)
                                {
                                    say = (owl + far / 10f) * mPageDisplaySize.Height / mPageSize.Height * 72 / 2.54f + mPageOffset.Y;

                                    gra.DrawLine(Pens.Black, Width * 3 / 6, say, Width, say);
                                }
                        }
                    }
                }

                // Horizontal blue line at the mouse Y, drawn only when that Y lies within the
                // clip.
                if (GraphicUtil.Bounded(e.ClipRectangle.Top, e.ClipRectangle.Bottom, mMousePosition.Y))
                    gra.DrawLine(Pens.Blue, 0, mMousePosition.Y, Width, mMousePosition.Y);
            }
        }

        /// <summary>
        /// suppress grey background drawing
        /// </summary>
        /// <param name="e">paint args.</param>
        protected override void OnPaintBackground(PaintEventArgs e) { }

        // Private Methods
        private void OnUnitsChanged(PreferenceKeg.UnitsEnu pUnits)
        {
            // Repaints the whole ruler so the scale is redrawn in the new units.
            Invalidate();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Events from the document view already carry its client coordinates.
            if (sender == mViewManager.DocumentView)
            {
                mMousePosition = new Point(e.X, e.Y);
            }
            else
            {
                Control ctl = sender as Control;

                if (ctl != null)
                {
                    // Points from other senders go through screen coordinates and are checked in
                    // view manager coordinates against DocumentView.Bounds; a position outside the
                    // view keeps the last value.
                    Point vp = ctl.PointToScreen(e.Location);
                    Point p = mViewManager.PointToClient(vp);

                    if (mViewManager.DocumentView.Bounds.Contains(p))
                    {
                        // Stores the position converted into document view coordinates.
                        mMousePosition = mViewManager.DocumentView.PointToClient(vp);
                    }
                }
            }
        }

        private void OnRefresh(ViewManager pDockViewManager)
        {
            UpdateRuler(pDockViewManager);
        }

        internal void UpdateRuler(ViewManager pDockViewManager)
        {
            // Only the view manager this ruler found is followed; refreshes from any other manager
            // are ignored.
            if (mViewManager == pDockViewManager)
            {
                PDFDocumentTab pDocTab = mViewManager.ActiveTab as PDFDocumentTab;

                // A tab that is not a PDF tab leaves the previous values in place.
                if (pDocTab == null)
                    return;

                PDFTabInfo pTabInfo = pDocTab.PDFTabInfo;

                // Each value is copied only when it differs, and each change marks mNeedsRepaint;
                // the repaint itself happens on the next timer tick.
                if (mPageOffset != pTabInfo.Offset)
                {
                    mPageOffset = new PointF(pTabInfo.Offset.X, pTabInfo.Offset.Y);
                    mNeedsRepaint = true;
                }

                // Displayed size of the current page, from the tab's GetPageWidth and
                // GetPageHeight; the next block takes the page's own Width and Height.
                SizeF siz = new SizeF(
                    pTabInfo.GetPageWidth(pTabInfo.CurrentPage),
                    pTabInfo.GetPageHeight(pTabInfo.CurrentPage));

                if (mPageDisplaySize != siz)
                {
                    mPageDisplaySize = siz;
                    mNeedsRepaint = true;
                }

                siz = new SizeF(pTabInfo.CurrentPage.Width, pTabInfo.CurrentPage.Height);
               
                if (mPageSize != siz)
                {
                    mPageSize = siz;
                    mNeedsRepaint = true;
                }
            }
        }

        private void OnRightClick(object sender, EventArgs e)
        {
            PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Inches;
        }

        private void OnCmClick(object sender, EventArgs e)
        {
            PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Centimeters;
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu, and the item for the current units is checked
            // first.
            if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
                switch (PreferenceKeg.ApplicationUnits)
                {
                    case PreferenceKeg.UnitsEnu.Inches:
                        {
                            inchesToolStripMenuItem.Checked = true;
                            centimetersToolStripMenuItem.Checked = false;
                            break;
                        }
                    case PreferenceKeg.UnitsEnu.Centimeters:
                        {
                            inchesToolStripMenuItem.Checked = false;
                            centimetersToolStripMenuItem.Checked = true;
                            break;
                        }
                }

                contextMenuStrip.Show(this, e.X, e.Y);
            }
        }

        private void OnInchesClick(object sender, EventArgs e)
        {
            PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Inches;
            // Recalculate is called on the redline after the units change; the ruler repaints
            // itself through OnUnitsChanged when PreferenceKeg raises its event.
            mRedline.Recalculate();
        }

        private void OnCmToolStripMenuItemClick(object sender, EventArgs e)
        {
            PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Centimeters;
            mRedline.Recalculate();
        }

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            mTimer.Enabled = Visible;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            //timer driven, again, sorry...
            if (mRedline == null) return;

            // Nothing happens until a redline is set and it has an active page.
            Page page = mRedline.ActivePage;

            if (page == null) return;

            //we don't really  know the state of the System at this point
            if (mViewManager == null)
            {
                //find the view manager
                Control ctl = Parent;

                // The search starts at the parent's parent, so the direct parent is never tested.
                while (ctl != null)
                {
                    ctl = ctl.Parent;

                    if (ctl is ViewManager)
                    {
                        mViewManager = ctl as ViewManager;

                        break;
                    }
                }

                // Clears mViewManager if the DocumentView is null, so a later tick searches again
                // and subscribes.
                if ((mViewManager == null) || (mViewManager.DocumentView == null))
                {
                    mViewManager = null;
                    return;
                }
                //listen for things I can't preemptively tell you I care about
                mRedline.View.MouseMoveEvent += new MouseEventHandler(OnMouseMove);
                // These subscriptions happen once, when the manager is first found, and OnRefresh
                // then copies the page state at once.
                mRedline.OnViewRefresh += new Redline.ViewHandler(this.OnRefresh);

                OnRefresh(mViewManager);
            }

            //keep my mouse position updated
            mViewManager.UpdateMousePosition();

            //clear out our last rendering of things
            if (mLastMousePosition != mMousePosition)
            {
                // The 3-pixel strip around the previous line is repainted without the blue line,
                // then the strip at the new position is repainted with it; the rest of the ruler
                // is left alone.
                if (IsVisual)
                {
                    Invalidate(new Rectangle(mLastMousePosition.X - 1, 0, 3, Height - 1));
                }
                else
                {
                    Invalidate(new Rectangle(0, mLastMousePosition.Y - 1, Width - 1, 3));
                }

                // save last draw point
                mLastMousePosition = mMousePosition;

                //update the Ruler
                if (IsVisual)
                {
                    Invalidate(new Rectangle(mMousePosition.X - 1, 0, 3, Height - 1));
                }
                else
                {
                    Invalidate(new Rectangle(0, mMousePosition.Y - 1, Width - 1, 3));
                }
            }

            //update?
            if (mNeedsRepaint)
            {
                // The flag is cleared before Invalidate, so values changed by later refreshes flag
                // a new repaint.
                mNeedsRepaint = false;
                Invalidate();
            }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            int spr;

            if (IsVisual)
            {
                spr = Height;
            }
            else
            {
                spr = Width;
            }

            // Font size is half the ruler's thickness less 2, with a minimum of 7. A horizontal
            // ruler 24 pixels high gets 11, and one 14 pixels high gets 7.
            float tch = (spr - 2f) / 2f;

            if (tch < 7f)
                tch = 7f;

            mFont = new Font(
                "Arial",
                tch);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // The static PreferenceKeg event would keep this control reachable and would keep
                // calling OnUnitsChanged after disposal, so its handler is removed here.
                mTimer.Dispose();
                if (mFont != null)
                    mFont.Dispose();
                PreferenceKeg.OnUnitsChanged -= new PreferenceKeg.UnitsHandler(OnUnitsChanged);
                if (mRedline != null)
                    mRedline.OnColorUpdate -= new Redline.RedlineHandler(this.OnColorUpdate);
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ruler));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.inchesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centimetersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inchesToolStripMenuItem,
            this.centimetersToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // inchesToolStripMenuItem
            // 
            this.inchesToolStripMenuItem.Name = "inchesToolStripMenuItem";
            resources.ApplyResources(this.inchesToolStripMenuItem, "inchesToolStripMenuItem");
            this.inchesToolStripMenuItem.Click += new System.EventHandler(this.OnInchesClick);
            // 
            // centimetersToolStripMenuItem
            // 
            this.centimetersToolStripMenuItem.Name = "centimetersToolStripMenuItem";
            resources.ApplyResources(this.centimetersToolStripMenuItem, "centimetersToolStripMenuItem");
            this.centimetersToolStripMenuItem.Click += new System.EventHandler(this.OnCmToolStripMenuItemClick);
            // 
            // Ruler
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = "Ruler";
            this.Load += new System.EventHandler(this.OnLoad);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        bool IsVisual
        {
            get
            {
                // True for the horizontal ruler; a square control counts as vertical.
                return Width > Height;
            }
        }

        /// <summary>
        /// true if the page begins past the start of the ruler.
        /// </summary>
        internal bool HasPageMargin
        {
            get
            {
                if (IsVisual)
                    return (int)mPageOffset.X > 0;

                return (int)mPageOffset.Y > 0;
            }
        }

        #endregion Methods 
    } 
}
