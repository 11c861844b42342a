/*
 * Draws a clickable path bar in which each folder of Path becomes a crumb laid out left to right,
 * led by a backtrack crumb when BrowseDirectories is on. Setting Path or BrowseDirectories, or
 * resizing, runs SetControlSizeAndPosition. It rebuilds the whole breadcrumbs list from splitPath,
 * hides the leftmost crumbs behind a 30-pixel overflow hotspot when they don't fit, and
 * repositions the rest. Mouse handlers send clicks to the overflow menu, to a crumb's arrow menu
 * of drives or subfolders, to a crumb's text to cut the path back, or past the last crumb to a
 * hidden text box. Navigation ends by assigning Path, so the list is rebuilt rather than edited in
 * place.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.Breadcrumb
{
    public class BreadcrumbControl : UserControl
    {
        #region Constructors

        public BreadcrumbControl()
        {
            this.InitializeComponent();
            // Color settings from the preferences are applied before any crumb is built or
            // painted.
            ColorUtil.SetColorFactor(PreferenceCan.UIClassicMode, PreferenceCan.UIBrightness);
            this.breadcrumbs = new List<BreadcrumbItem>();
            // Two small triangle outlines, kept in hitShape and upDownShape; each AddLine extends
            // the same open figure.
            this.hitShape = new GraphicsPath();
            this.hitShape.AddLine(new System.Drawing.Point(0, 0), new System.Drawing.Point(0, 10));
            this.hitShape.AddLine(new System.Drawing.Point(0, 0), new System.Drawing.Point(5, 5));
            this.hitShape.AddLine(new System.Drawing.Point(5, 5), new System.Drawing.Point(0, 10));
            this.upDownShape = new GraphicsPath();
            this.upDownShape.AddLine(new System.Drawing.Point(0, 0), new System.Drawing.Point(10, 0));
            this.upDownShape.AddLine(new System.Drawing.Point(10, 0), new System.Drawing.Point(5, 10));
            this.upDownShape.AddLine(new System.Drawing.Point(5, 10), new System.Drawing.Point(0, 0));
            // The height is set before the first layout because every crumb rectangle and arrow
            // area takes its height from this.Height, overriding the 34 pixels set in
            // InitializeComponent.
            this.Height = 25;
            // At this point splitPath is still null, so the layout clears the list and returns
            // early (browsing is off by default, so no backtrack crumb is added either).
            SetControlSizeAndPosition(true);
        }

        #endregion
        #region Properties

        public string Path
        {
            get
            {
                return this.path;
            }
            set
            {
                // Null or empty clears the crumbs but keeps firstLoadPath, so a later non-empty
                // path does not replace the remembered first path.
                if (string.IsNullOrEmpty(value))
                {
                    this.path = string.Empty;
                    this.splitPath = new List<string>();
                }
                else
                {
                    // Only the first non-empty path is remembered (until BrowseDirectories is set
                    // to false); without browsing, its segments decide how far the right arrows
                    // can extend the path.
                    if (string.IsNullOrEmpty(this.firstLoadPath))
                    {
                        this.firstLoadPath = value;
                        this.firstLoadedSplitPath = UiHelper.SplitPath(this.firstLoadPath);
                    }

                    this.path = value;
                    // Both separator kinds split the path and empty pieces are dropped, so
                    // "C:\Users\x\" gives three segments: "C:", "Users" and "x".
                    this.splitPath = new List<string>(this.path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries));
                }

                SetControlSizeAndPosition(true);
            }
        }

        public bool BrowseDirectories
        {
            get
            {
                return this.browseDirectories;
            }
            set
            {
                // Turning browsing off forgets the first-loaded path; the layout then stops before
                // building any folder crumb until Path is assigned again, so set this before Path.
                if (!value)
                {
                    this.firstLoadPath = string.Empty;
                    this.firstLoadedSplitPath = null;
                }

                this.browseDirectories = value;
                SetControlSizeAndPosition(true);
            }
        }

        #endregion
        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // The text box exists only after OnLoad runs; OpenTextBox, OnLostFocus and OnLeave
                // use it without a null check and assume the control has loaded.
                this.textBoxControl = new TextBox();
                this.textBoxControl.Visible = false;
                this.textBoxControl.Location = new Point(0, 0);
                this.textBoxControl.Size = new Size(this.Width, this.Height);
                // Anchored on all sides and sized to the control, the box covers the whole crumb
                // row while it is visible.
                this.textBoxControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                this.textBoxControl.KeyUp += delegate(object sender, KeyEventArgs a)
                {
                    switch (a.KeyData)
                    {
                        case Keys.Escape:
                            {
                                this.textBoxControl.Visible = false;
                            }
                            break;
                        case Keys.Return:
                            {
                                // Only an existing directory is accepted; the box stays open on a
                                // bad entry so the text can be corrected.
                                if (Directory.Exists(this.textBoxControl.Text))
                                {
                                    this.Path = this.textBoxControl.Text;
                                    this.textBoxControl.Visible = false;
                                }
                                else
                                {
                                    MessageBox.Show(string.Format(Mirilix.Utilities.Properties.Resources.DirectoryDoesNotExist(), this.textBoxControl.Text));
                                }
                            }
                            break;
                    }
                };
                this.Controls.Add(this.textBoxControl);
            }
            finally
            {
                base.OnLoad(e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                if (this.textBoxControl != null)
                {
                    // The text box is also resized here because it is created after the first
                    // layout and must keep covering the control.
                    this.textBoxControl.Size = this.Size;
                }

                // A new width changes how many crumbs fit, so the overflow split is recomputed on
                // every resize.
                this.SetControlSizeAndPosition(true);
            }
            finally
            {
                base.OnResize(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics graphics = e.Graphics;

                // The overflow hotspot is drawn first, in the 30 pixels left free at x = 0 by
                // IterateBreadCrumbs.
                if (shouldDisplayDownArrow)
                {
                    this.DrawDownArrowHotspot(graphics);
                }

                if (this.breadcrumbs != null)
                {
                    // Only crumbs from startDrawingFromBreadcrumb onward are painted, from the
                    // last to the first; crumbs before that index are reachable only through the
                    // overflow menu.
                    for (int i = this.breadcrumbs.Count - 1; i >= startDrawingFromBreadcrumb; i--)
                    {
                        BreadcrumbItem breadcrumb = this.breadcrumbs[i];

                        if (breadcrumb != null)
                        {
                            breadcrumb.Paint(graphics);
                        }
                    }
                }
            }
            finally
            {
                base.OnPaint(e);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            try
            {
                // breadcrumbMaxX is the right edge of the last visible crumb, so a click in the
                // empty space after the path opens the text box for typing a path.
                if (e.Location.X > this.breadcrumbMaxX)
                {
                    this.OpenTextBox();
                }
                else if (this.downArrowHotSpot.Contains(e.Location))
                {
                    this.OpenDownArrowMenu();
                }
                else
                {
                    bool ate = false;

                    // Each visible crumb decides whether the click hit its arrow or its text; the
                    // first crumb that reports a hit handles it and the loop stops.
                    for (int i = this.startDrawingFromBreadcrumb; i < this.breadcrumbs.Count; i++)
                    {
                        BreadcrumbItem breadcrumb = this.breadcrumbs[i];
                        MouseClickState result = breadcrumb.ProcessOnMouseClick(e);

                        if (result == MouseClickState.Arrow)
                        {
                            this.BreadCrumbArrowState(breadcrumb);

                            ate = true;
                        }
                        else if (result == MouseClickState.Directory)
                        {
                            this.BackTrackAtCertainBreadCrumb(breadcrumb);

                            ate = true;
                        }

                        if (ate)
                        {
                            this.Invalidate();

                            break;
                        }
                    }
                }
            }
            finally
            {
                base.OnMouseClick(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                if (this.downArrowHotSpot.Contains(e.Location))
                {
                    downArrowState = true;

                    this.Invalidate();
                }
                else
                {
                    // Leaving the hotspot forces a repaint only if it was highlighted before.
                    bool repaint = downArrowState;
                    downArrowState = false;

                    foreach (BreadcrumbItem breadcrumb in this.breadcrumbs)
                    {
                        // ProcessOnMouseMove returns the crumb's new hover state; comparing it
                        // with the old IsActive repaints only when some crumb's highlight actually
                        // changed.
                        bool wasActive = breadcrumb.IsActive;

                        if (breadcrumb.ProcessOnMouseMove(e) != wasActive)
                        {
                            repaint = true;
                        }
                    }

                    if (repaint)
                    {
                        this.Invalidate();
                    }
                }
            }
            finally
            {
                base.OnMouseMove(e);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                // Hover flags are cleared directly, because no further mouse-move event will reach
                // the crumbs once the pointer is gone.
                foreach (BreadcrumbItem crumb in this.breadcrumbs)
                {
                    crumb.MouseOver = false;
                }

                downArrowState = false;

                this.Invalidate();
            }
            finally
            {
                base.OnMouseLeave(e);
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            try
            {
                this.textBoxControl.Visible = false;
            }
            finally
            {
                base.OnLostFocus(e);
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            try
            {
                // Leaving the control resets every crumb arrow and hides the folder menu, so no
                // menu stays open for a control that lost focus.
                this.CloseAllTreeDepthContextMenus();

                this.textBoxControl.Visible = false;
            }
            finally
            {
                base.OnLeave(e);
            }
        }

        #endregion
        #region UI Methods

        private void SetControlSizeAndPosition(bool invalidate)
        {
            if (this.breadcrumbs == null)
            {
                this.breadcrumbs = new List<BreadcrumbItem>();
            }

            // The list is always rebuilt from splitPath; any crumb added earlier by
            // CreateBreadCrumb is discarded here.
            this.breadcrumbs.Clear();          

            int current_X = 0;
            int breadcrumb_index = 0;

            // When browsing, the backtrack crumb is placed at list index 0 and the folder crumbs
            // start after its text and arrow width.
            if (this.browseDirectories)
            {
                var computer = this.CreateBacktrackBreadcrumb();

                Rectangle r1 = computer.BreadcrumbSize;
                Rectangle r2 = computer.DownArrowSize;

                current_X = r1.Width + r2.Width;

                this.breadcrumbMaxX = current_X;
            }

            // Without a split path or a first-loaded split path the method returns before the
            // overflow pass and without invalidating; clearing the first-loaded path therefore
            // leaves only the backtrack crumb.
            if (this.splitPath == null || this.firstLoadedSplitPath == null)
            {
                return;
            }

            StringBuilder currentTabPath = new StringBuilder();

            foreach (string folder in this.splitPath)
            {
                // Each crumb gets the cumulative path up to and including its folder, followed by
                // the separator string, so the second crumb of "C:\Users\x" carries the path of
                // "C:" plus "Users".
                currentTabPath.Append(folder + LookupStrings.DecodeString("ᓅ"));

                // Depth counts folders from 0, independent of the backtrack crumb; in browse mode
                // the folder crumb at list index k has depth k - 1, while the backtrack crumb also
                // has depth 0.
                var control = this.CreateBreadCrumb(folder, currentTabPath.ToString(), current_X, breadcrumb_index++);

                if (control != null)
                {
                    // A crumb whose route failed is not added and its empty rectangles contribute
                    // zero width.
                    Rectangle r1 = control.BreadcrumbSize;
                    Rectangle r2 = control.DownArrowSize;

                    current_X += r1.Width + r2.Width;
                }
            }

            this.breadcrumbMaxX = current_X;

            // The overflow pass must run before repositioning, since it sets
            // startDrawingFromBreadcrumb, which IterateBreadCrumbs reads.
            this.IterateDownArowSize();

            this.IterateBreadCrumbs();

            if (invalidate)
            {
                this.Invalidate();
            }
        }

        private BreadcrumbItem CreateBacktrackBreadcrumb()
        {
            BreadcrumbItem b = new BreadcrumbItem();
            b.BreadcrumbDescription = LookupStrings.DecodeString("ᒬᓘᓖᓙᓞᓝᓎᓛ");
            b.BreadcrumbPath = string.Empty;
            var newControl = b;

            SizeF s = SizeF.Empty;

            using (Graphics g = this.CreateGraphics())
            {
                // The text is measured with a Graphics from the control itself, which is needed
                // because CreateGraphics works from the constructor onward.
                s = TextRenderer.MeasureText(g, newControl.BreadcrumbDescription, this.Font);
            }

            newControl.TextSize = s;
            newControl.UseableSize = new Size((int)s.Width + 5, this.Height); //+5 Just for aesthetical reasons

            // The text rectangle starts at x = 0 and is vertically centred: for a height of 25 and
            // a text height of 15 its top is 12 - 7 = 5.
            Rectangle textDrawOriginRectangle = new Rectangle(new Point(0, (this.Height / 2) - (int)(s.Height / 2)),
                            new Size((int)s.Width, this.Height));

            newControl.BreadcrumbSize = textDrawOriginRectangle;

            // The backtrack crumb always has a 30-pixel arrow area, because it can always list
            // drives.
            Rectangle downArrowRectangle = new Rectangle(new Point(textDrawOriginRectangle.Width, 0),
        new Size(30, this.Height));

            newControl.DownArrowSize = downArrowRectangle;
            newControl.IsBackTrackComputer = true;
            newControl.CanvasControl = this;
            newControl.OwnTreeDepth = 0;
            this.breadcrumbs.Add(newControl);

            return newControl;
        }

        private BreadcrumbItem CreateBreadCrumb(string folderName, string path, int current_X, int treeDepth)
        {
            BreadcrumbItem b = new BreadcrumbItem();
            b.BreadcrumbDescription = folderName;
            b.BreadcrumbPath = path;
            var newControl = b;

            bool validRoute = true;

            DirectoryInfo di = new DirectoryInfo(newControl.BreadcrumbPath);

            bool arrowDraw = false;

            try
            {
                // With browsing, an arrow is drawn only when the folder has subfolders; without
                // browsing, every crumb but the last level of the first-loaded path gets one, e.g.
                // three first-loaded segments give arrows at depths 0 and 1 only.
                arrowDraw = this.BrowseDirectories ? di.GetDirectories().Length > 0 : this.firstLoadedSplitPath.Count - 1 != treeDepth;
            }
            catch (UnauthorizedAccessException)
            {
                // The folder cannot be listed, so its crumb is shown without an arrow.
            }
            catch (IOException)
            {
                // An I/O failure drops this crumb from the list and hides any open menu that may
                // refer to the old route.
                validRoute = false;

                if (this.downArrowTreeDepthContextMenu != null)
                {
                    this.downArrowTreeDepthContextMenu.Hide();
                }

                if (this.drivesContextMenuStrip != null)
                {
                    this.drivesContextMenuStrip.Hide();
                }
            }

            // An unreadable folder keeps validRoute true, so it still gets a crumb, just without
            // an arrow.
            if (validRoute)
            {
                SizeF s = TextRenderer.MeasureText(folderName, this.Font);

                newControl.TextSize = s;
                newControl.UseableSize = new Size((int)s.Width, this.Height);

                Rectangle textDrawOriginRectangle = new Rectangle(new Point(current_X, (this.Height / 2) - (int)(s.Height / 2)),
                                new Size((int)s.Width, this.Height));

                newControl.BreadcrumbSize = textDrawOriginRectangle;

                if (arrowDraw)
                {
                    // The arrow area sits right after the text; its vertical position is reset to
                    // 0 later by IterateBreadCrumbs.
                    Rectangle downArrowRectangle = new Rectangle(new Point(current_X + textDrawOriginRectangle.Width, textDrawOriginRectangle.Height / 2),
                    new Size(30, this.Height));

                    // With no arrow, DownArrowSize keeps its empty default, which adds zero width
                    // and fails the IsEmpty check in IterateBreadCrumbs.
                    newControl.DownArrowSize = downArrowRectangle;
                }

                newControl.CanvasControl = this;
                newControl.OwnTreeDepth = treeDepth;
                this.breadcrumbs.Add(newControl);
            }

            return newControl;
        }

        private void DrawDownArrowHotspot(Graphics g)
        {
            // Draws two chevrons pointing left, the second shifted 5 pixels right of the first,
            // centred near x = 15 and 20 at mid-height.
            int x = 15;
            int y = this.Height / 2;

            GraphicsPath shape = new GraphicsPath();
            shape.AddLine(new Point(x + 2, y - 3), new Point(x - 3, y));
            shape.AddLine(x - 2, y, x + 2, y + 3);

            g.DrawPath(Pens.Black, shape);

            using (Matrix translationMatrix = new Matrix())
            {
                translationMatrix.Translate(5, 0);

                shape.Transform(translationMatrix);
            }

            g.DrawPath(Pens.Black, shape);
            shape.Dispose();

            // The hotspot rectangle is recorded while painting, so mouse tests use the area from
            // the last paint; IterateBreadCrumbs clears it whenever no crumb is hidden.
            this.downArrowHotSpot = new Rectangle(new Point(0, 0), new Size(30, this.Height));

            if (this.downArrowState)
            {
                DrawingUtil.DrawHeader(g, this.downArrowHotSpot);
            }
        }

        private void IterateBreadCrumbs()
        {
            if (this.breadcrumbs != null)
            {
                int current_X = 0;

                // When crumbs are hidden, the first visible crumb starts at x = 30 to leave room
                // for the overflow hotspot.
                if (this.startDrawingFromBreadcrumb > 0)
                {
                    this.shouldDisplayDownArrow = true;

                    current_X += 30;
                }
                else
                {
                    this.shouldDisplayDownArrow = false;

                    this.downArrowHotSpot = Rectangle.Empty;
                }

                // Hidden crumbs keep their old rectangles; only visible crumbs are packed left to
                // right, each one's text followed by its arrow area.
                for (int i = this.startDrawingFromBreadcrumb; i < this.breadcrumbs.Count; i++)
                {
                    BreadcrumbItem breadcrumb = this.breadcrumbs[i];

                    breadcrumb.BreadcrumbSize = new Rectangle(new Point(current_X, (this.Height / 2) - (int)(breadcrumb.BreadcrumbSize.Height / 2)),
                        new Size((int)breadcrumb.BreadcrumbSize.Width, (int)breadcrumb.BreadcrumbSize.Height));

                    Rectangle r = breadcrumb.DownArrowSize;

                    if (!r.IsEmpty)
                    {
                        // The arrow area is moved to y = 0 and placed right after the text; a
                        // crumb with no arrow keeps its empty rectangle.
                        breadcrumb.DownArrowSize = new Rectangle(new Point(current_X + breadcrumb.BreadcrumbSize.Width, 0),
                            new Size(breadcrumb.DownArrowSize.Width, breadcrumb.DownArrowSize.Height));
                    }

                    current_X += breadcrumb.BreadcrumbSize.Width + breadcrumb.DownArrowSize.Width;
                }
            }
        }

        /// <summary>
        /// Walks from the last crumb backwards adding text and arrow widths until the sum passes
        /// the control width, then starts drawing at the crumb after the one that overflowed.
        /// </summary>
        private int IterateDownArowSize()
        {
            // The starting 30 reflects the overflow flag from the previous layout, because
            // IterateBreadCrumbs updates that flag only after this method runs.
            int aggregateDownArrowSize = this.shouldDisplayDownArrow ? 30 : 0;
            this.startDrawingFromBreadcrumb = 0;
            if (this.breadcrumbs != null)
            {
                for (int i = this.breadcrumbs.Count - 1; i >= 0; i--)
                {
                    BreadcrumbItem breadcrumb = this.breadcrumbs[i];

                    if (breadcrumb != null)
                    {
                        aggregateDownArrowSize = aggregateDownArrowSize + breadcrumb.BreadcrumbSize.Width + breadcrumb.DownArrowSize.Width;
                    }

                    // Example with Width 300, no previous overflow and crumb widths 80, 100, 90,
                    // 70: the sum runs 70, 160, 260, then 340 at index 0, so drawing starts at 1
                    // and the total becomes 340 + 30 - 80 = 290.
                    if (aggregateDownArrowSize > this.Width)
                    {
                        this.startDrawingFromBreadcrumb = i + 1;

                        // The overflowing crumb's width is taken back out and the hotspot's 30
                        // pixels are added once if they were not already counted.
                        aggregateDownArrowSize += (this.shouldDisplayDownArrow ? 0 : 30) - breadcrumb.BreadcrumbSize.Width - breadcrumb.DownArrowSize.Width;

                        break;
                    }
                }

                // The total is the right edge of the last visible crumb, which OnMouseClick uses
                // to decide when a click opens the text box.
                this.breadcrumbMaxX = aggregateDownArrowSize;
            }

            return aggregateDownArrowSize;
        }

        private void OpenTextBox()
        {
            this.textBoxControl.Visible = true;
            this.textBoxControl.Focus();
            this.textBoxControl.BringToFront();
            // Text is set after the box gets focus and is then fully selected, so typing replaces
            // the whole current path.
            this.textBoxControl.Text = this.Path;
            this.textBoxControl.SelectAll();
        }

        private void OpenDownArrowMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            // Lists hidden crumbs from the nearest one (just left of the visible ones) down to
            // index 0.
            for (int i = this.startDrawingFromBreadcrumb - 1; i >= 0; --i)
            {
                BreadcrumbItem crumb = this.breadcrumbs[i];

                if (crumb != null)
                {
                    var toolStripMenuItem = new ToolStripMenuItem(crumb.BreadcrumbDescription);

                    // The backtrack entry gets a submenu with one item per drive; clicking a drive
                    // sets Path to the drive's name through dropDownItemClicked.
                    if (crumb.IsBackTrackComputer)
                    {
                        DriveInfo[] info = DriveInfo.GetDrives();

                        foreach (DriveInfo dinfo in info)
                        {
                            var ti = new ToolStripMenuItem(dinfo.Name);

                            ti.Click += new EventHandler(dropDownItemClicked);

                            ti.DropDownItemClicked += new ToolStripItemClickedEventHandler(UpDownContextMenuItemClicked);

                            ti.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(UpDownContextMenuItemClicked);

                            ti.Tag = crumb;

                            toolStripMenuItem.DropDownItems.Add(ti);
                        }
                    }
                    else
                    {
                        // Other entries carry their crumb in Tag, which
                        // UpDownContextMenuItemClicked reads to jump back to that crumb's own
                        // path.
                        toolStripMenuItem.Tag = crumb;
                    }

                    menu.Items.Add(toolStripMenuItem);
                }
            }

            // The previous overflow menu is unsubscribed and disposed before being replaced, so
            // only one such menu is kept and its handler is not left attached.
            if (this.downArrowTreeDepthContextMenu != null)
            {
                this.downArrowTreeDepthContextMenu.ItemClicked -= new ToolStripItemClickedEventHandler(this.UpDownContextMenuItemClicked);

                this.downArrowTreeDepthContextMenu.Dispose();

                this.downArrowTreeDepthContextMenu = null;
            }

            this.downArrowTreeDepthContextMenu = menu;

            this.downArrowTreeDepthContextMenu.Show(this, new Point(0, this.Height));

            this.downArrowTreeDepthContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(this.UpDownContextMenuItemClicked);
        }

        private void UpDownContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ContextMenuStrip contextMenu = sender as ContextMenuStrip;

            if (contextMenu != null)
            {
                ToolStripItem uiItem = e.ClickedItem;

                BreadcrumbItem breadcrumb = uiItem.Tag as BreadcrumbItem;

                if (breadcrumb != null)
                {
                    // True makes OpenFolderContextMenu use the crumb's own path instead of adding
                    // the clicked text to it.
                    this.OpenFolderContextMenu(uiItem, breadcrumb, true);
                }
            }
        }

        private void dropDownItemClicked(object sender, EventArgs e)
        {
            ToolStripDropDownItem ti = sender as ToolStripDropDownItem;

            BreadcrumbItem b = ti.Tag as BreadcrumbItem;

            if (b != null)
            {
                // Only drive items under the backtrack entry carry that crumb, so the item's text
                // is a drive root that becomes the new Path.
                if (b.IsBackTrackComputer)
                {
                    this.Path = ti.Text;
                }
            }
        }

        private void BackTrackAtCertainBreadCrumb(BreadcrumbItem breadcrumb)
        {
            this.RemoveBreadCrumbsAfter(breadcrumb);
        }

        private void RemoveBreadCrumbsAfter(BreadcrumbItem breadcrumb)
        {
            // Cuts the path back to this crumb by trimming splitPath and reassigning Path, which
            // rebuilds the list from splitPath; the list removal itself is overwritten by that
            // rebuild.
            if (this.breadcrumbs != null)
            {
                int total_breadcrumbs_count = this.breadcrumbs.Count;

                // The crumb's depth is used as a list index, which lines up with list positions
                // only without the backtrack crumb; the browse branches below shift by one to
                // match splitPath.
                int breadcrumb_index = breadcrumb.OwnTreeDepth;

                // The range is the number of list entries after that index: with 4 entries and
                // depth 1 it is 2; it is 0 when the last crumb is clicked, which leaves the path
                // unchanged.
                int breadcrumb_range_to_remove = total_breadcrumbs_count - (breadcrumb_index + 1); //Breadcrumb count Should be 10, Selected breadcrumb index is 5, Range is 4

                if (breadcrumb_range_to_remove > 0 && breadcrumb_range_to_remove < this.breadcrumbs.Count)
                {
                    this.breadcrumbs.RemoveRange(breadcrumb_index + 1, breadcrumb_range_to_remove);

                    if (this.BrowseDirectories)
                    {
                        if (breadcrumb.IsBackTrackComputer)
                        {
                            // For the backtrack crumb (depth 0) the range equals the number of
                            // folders when each one got a crumb, so every segment is removed and
                            // Path becomes empty.
                            this.splitPath.RemoveRange(breadcrumb_index, breadcrumb_range_to_remove);
                        }
                        else
                        {
                            // In browse mode list index = depth + 1, so one fewer segment is
                            // removed: with folders "C:", "Users", "x" and depth 1, the range is 2
                            // and only "x" is dropped.
                            this.splitPath.RemoveRange(breadcrumb_index + 1, breadcrumb_range_to_remove - 1);
                        }
                    }
                    else
                    {
                        // Without browsing, list index and segment index match: with three crumbs
                        // and depth 1, only segment 2 is removed.
                        this.splitPath.RemoveRange(breadcrumb_index + 1, breadcrumb_range_to_remove);
                    }
                }

                // The segments are rejoined with the same separator string used for crumb paths;
                // assigning Path rebuilds the crumbs and redraws.
                this.Path = string.Join(LookupStrings.DecodeString("ᓅ"), this.splitPath.ToArray());

                SetControlSizeAndPosition(true);
            }
        }

        private void BreadCrumbArrowState(BreadcrumbItem breadcrumb)
        {
            // A right-pointing arrow either opens the subfolder menu (browsing) or extends the
            // path by one level of the first-loaded path.
            if (breadcrumb.CurrentArrowState == ArrowState.Right)
            {
                if (this.BrowseDirectories)
                {
                    this.CloseAllTreeDepthContextMenus();

                    this.OpenArrowTreeDepthMenu(breadcrumb);
                }
                else
                {
                    int currentIndex = breadcrumb.OwnTreeDepth;

                    // Example: with first-loaded segments "C:", "A", "B", the crumb at depth 1
                    // adds "B", while the crumb at depth 2 has no next segment and does nothing.
                    if (currentIndex + 1 >= this.firstLoadedSplitPath.Count)
                    {
                        return;
                    }

                    string newPath = UiHelper.CombinePath(breadcrumb.BreadcrumbPath, this.firstLoadedSplitPath[currentIndex + 1]);

                    int current_X = breadcrumb.BreadcrumbSize.Location.X + (breadcrumb.BreadcrumbSize.Size.Width + breadcrumb.DownArrowSize.Size.Width);

                    this.CreateBreadCrumb(this.firstLoadedSplitPath[currentIndex + 1], newPath, current_X, currentIndex + 1);

                    // Assigning Path rebuilds the row from the new path, replacing the crumb
                    // created just above.
                    this.Path = newPath;

                    this.SetControlSizeAndPosition(true);
                }
            }
            else
            {
                // A down-pointing arrow is only turned back to right here; hiding the open menu is
                // left to the menu itself.
                if (breadcrumb.CurrentArrowState == ArrowState.Down)
                {
                    breadcrumb.CurrentArrowState = ArrowState.Right;
                }
            }
        }

        private void CloseAllTreeDepthContextMenus()
        {
            // Every arrow is reset to right and the folder menu is hidden; the overflow menu is
            // not touched here.
            foreach (BreadcrumbItem crumb in this.breadcrumbs)
            {
                if (crumb != null)
                {
                    crumb.CurrentArrowState = ArrowState.Right;
                }
            }

            if (this.drivesContextMenuStrip != null)
            {
                this.drivesContextMenuStrip.Hide();
            }
        }

        private void OpenArrowTreeDepthMenu(BreadcrumbItem crumb)
        {
            if (crumb != null)
            {
                // The arrow is switched to down before the menu appears;
                // drivesContextMenuStrip_VisibleChanged switches it back when the menu hides.
                crumb.CurrentArrowState = ArrowState.Down;
              
                ContextMenuStrip menu = new ContextMenuStrip();

                // The backtrack crumb lists drive roots; any other crumb lists the names of its
                // direct subfolders.
                if (crumb.IsBackTrackComputer)
                {
                    DriveInfo[] info = DriveInfo.GetDrives();

                    foreach (DriveInfo dinfo in info)
                    {
                        var ti = new ToolStripMenuItem(dinfo.Name);

                        menu.Items.Add(ti);
                    }
                }
                else
                {
                    DirectoryInfo dinfo = new DirectoryInfo(crumb.BreadcrumbPath);

                    foreach (DirectoryInfo i in dinfo.GetDirectories())
                    {
                        var ti = new ToolStripMenuItem(i.Name);

                        menu.Items.Add(ti);
                    }
                }

                // The old folder menu has both handlers removed and is disposed before the new one
                // replaces it.
                if (this.drivesContextMenuStrip != null)
                {
                    this.drivesContextMenuStrip.ItemClicked -= new ToolStripItemClickedEventHandler(this.drivesContextMenuStrip_ItemClicked);

                    this.drivesContextMenuStrip.VisibleChanged -= new EventHandler(this.drivesContextMenuStrip_VisibleChanged);
                    this.drivesContextMenuStrip.Dispose();

                    this.drivesContextMenuStrip = null;
                }

                this.drivesContextMenuStrip = menu;

                this.drivesContextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(this.drivesContextMenuStrip_ItemClicked);
               
                this.drivesContextMenuStrip.VisibleChanged += new EventHandler(this.drivesContextMenuStrip_VisibleChanged);

                // The menu opens just below the crumb's arrow area.
                this.drivesContextMenuStrip.Show(this, new Point(crumb.DownArrowSize.X, crumb.DownArrowSize.Y + crumb.DownArrowSize.Height));

                // The crumb is stored in Tag so the click handler knows which crumb to extend; a
                // click can only arrive after Show returns, so setting it here is in time.
                this.drivesContextMenuStrip.Tag = crumb;
            }
        }

        private void drivesContextMenuStrip_VisibleChanged(object sender, EventArgs e)
        {
            ContextMenuStrip strip = sender as ContextMenuStrip;

            if (strip != null)
            {
                // Any way the menu closes, by a click elsewhere or a selection, arrows are reset
                // and the row redrawn.
                if (!strip.Visible)
                {
                    this.CloseAllTreeDepthContextMenus();

                    this.Invalidate();
                }
            }
        }

        private void drivesContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem item = e.ClickedItem;

            ContextMenuStrip strip = sender as ContextMenuStrip;

            if (strip != null)
            {
                BreadcrumbItem crumb = strip.Tag as BreadcrumbItem;

                if (crumb != null)
                {
                    // False makes OpenFolderContextMenu add the clicked subfolder or drive name to
                    // the crumb's path.
                    this.OpenFolderContextMenu(item, crumb, false);
                }
            }
        }

        private void OpenFolderContextMenu(ToolStripItem item, BreadcrumbItem breadcrumb, bool isBackTrack)
        {
            // The trim runs first and already reassigns Path, so if the drive check below fails
            // the path stays cut back at this crumb.
            this.RemoveBreadCrumbsAfter(breadcrumb);

            int treeDepth = breadcrumb.OwnTreeDepth;

            string newPath = string.Empty;

            if (!isBackTrack)
            {
                newPath = UiHelper.CombinePath(breadcrumb.BreadcrumbPath, item.Text);
            }
            else
            {
                newPath = breadcrumb.BreadcrumbPath;
            }

            DirectoryInfo checkDrive = new DirectoryInfo(newPath);

            // Readiness is checked on the root of the target path, so picking a removable drive
            // with no media shows a message instead of listing an unreadable folder.
            DriveInfo driveChecker = new DriveInfo(checkDrive.Root.Name);

            if (!driveChecker.IsReady)
            {
                this.CloseAllTreeDepthContextMenus();

                MessageBox.Show(string.Format(Mirilix.Utilities.Properties.Resources.DriveIsNotReady(), checkDrive.Root.Name),
                    string.Format(Mirilix.Utilities.Properties.Resources.DriveIsNotReadyTitle(), checkDrive.Root.Name));

                return;
            }

            int current_X = breadcrumb.BreadcrumbSize.Location.X + (breadcrumb.BreadcrumbSize.Size.Width + breadcrumb.DownArrowSize.Size.Width);

            // The crumb added here is replaced by the rebuild that assigning Path triggers on the
            // next line.
            this.CreateBreadCrumb(item.Text, newPath, current_X, treeDepth + 1);

            this.Path = newPath;

            this.SetControlSizeAndPosition(true);
        }

        #endregion
        #region Private Fields

        /// <summary>
        /// Triangle outlines built in the constructor.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath hitShape;
        private System.Drawing.Drawing2D.GraphicsPath upDownShape;
        private string path;
        /// <summary>
        /// First non-empty path assigned while browsing was on or before it was turned off; reset
        /// only by setting BrowseDirectories to false.
        /// </summary>
        private string firstLoadPath;
        /// <summary>
        /// Segments of the current path; RemoveBreadCrumbsAfter trims this list and rejoins it into
        /// Path.
        /// </summary>
        private List<string> splitPath;
        /// <summary>
        /// Crumbs in left-to-right order; when browsing, index 0 is the backtrack crumb and folder
        /// crumbs follow.
        /// </summary>
        private List<BreadcrumbItem> breadcrumbs;
        private ContextMenuStrip drivesContextMenuStrip;
        private ContextMenuStrip downArrowTreeDepthContextMenu;
        private TextBox textBoxControl;
        /// <summary>
        /// Right edge of the last visible crumb; clicks to its right open the path text box.
        /// </summary>
        private int breadcrumbMaxX;
        /// <summary>
        /// Index of the first crumb drawn; crumbs before it appear only in the overflow menu.
        /// </summary>
        private int startDrawingFromBreadcrumb;
        private bool shouldDisplayDownArrow;
        /// <summary>
        /// Overflow hotspot area, set while painting and emptied when nothing is hidden.
        /// </summary>
        private Rectangle downArrowHotSpot;
        private bool downArrowState;
        /// <summary>
        /// Segments of firstLoadPath; without browsing they bound how far right arrows can go, and
        /// null stops the layout before folder crumbs.
        /// </summary>
        private List<string> firstLoadedSplitPath;
        private bool browseDirectories;
        private System.ComponentModel.IContainer components;

        #endregion
        #region Shit

        protected override void Dispose(bool disposing)
        {
            // There are no resources to dispose besides the components container.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Call base method.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = LookupStrings.DecodeString("ᒫᓛᓎᓊᓍᓌᓛᓞᓖᓋᒬᓘᓗᓝᓛᓘᓕ");
            this.Size = new System.Drawing.Size(957, 34);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
