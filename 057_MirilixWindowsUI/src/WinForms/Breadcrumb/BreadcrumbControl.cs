/*
 * Shows a file-system path as a row of clickable segments, each with an optional arrow, and lets
 * the user navigate by clicking segments, arrows or menus, or by typing a path. Assigning Path
 * splits it into parts and calls Rebuild. Rebuild measures one Crumb per part, picks a pivot so
 * the trailing crumbs fit the control's width, and lays out only those. Crumbs left of the pivot
 * are reached through a chevron menu at the left edge. Navigation ends by assigning Path, which
 * recomputes the parts, crumb list and layout together. With BrowseDirectories on, a root crumb
 * comes first and arrows list real drives or subfolders; otherwise arrows step forward along the
 * first path assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Breadcrumb
{
    /// <summary>
    /// Represents a breadcrumb-style control.
    /// </summary>
    public class BreadcrumbControl : UserControl
    {
        /// <summary>
        /// Height in pixels that the constructor applies; crumb and arrow rectangles take the
        /// control's current Height.
        /// </summary>
        private const int CrumbHeight = 25;
        /// <summary>
        /// Width in pixels reserved both for the chevron strip at the left edge and for each
        /// crumb's arrow rectangle, so layout, painting and hit testing agree on these widths.
        /// </summary>
        private const int EdgeBuffer = 30;

        /// <summary>
        /// Graphics path of a right-facing arrow.
        /// </summary>
        private GraphicsPath m_oRightArrow;

        /// <summary>
        /// Graphics path of a down-facing arrow.
        /// </summary>
        private GraphicsPath m_oDownArrow;

        /// <summary>
        /// List of breadcrumb items.
        /// </summary>
        private List<Crumb> m_oCrumbs;

        /// <summary>
        /// Drop-down listing the drives or subfolders under a crumb's arrow; its Tag holds the
        /// crumb it was opened from, and a new listing unhooks and disposes the previous one.
        /// </summary>
        private ContextMenuStrip m_oFolderListing;
        /// <summary>
        /// Path as last assigned; the getter returns it and the text editor is filled from it.
        /// </summary>
        private string m_sCurrentPath;
        /// <summary>
        /// Path segments with empty entries dropped; with BrowseDirectories on, the crumb list
        /// holds one more entry than this list because of the leading root crumb.
        /// </summary>
        private List<string> m_oSplitPath;
        /// <summary>
        /// Path editor, created in OnLoad and shown only while the user types a path.
        /// </summary>
        private TextBox m_oDirectoryText;
        /// <summary>
        /// Right edge of the laid-out visible crumbs; a click to the right of it opens the path
        /// editor instead of testing crumbs.
        /// </summary>
        private int m_iTotalWidth;
        /// <summary>
        /// Position in m_oCrumbs of the first crumb that is painted and hit-tested; earlier crumbs
        /// are offered through the chevron menu.
        /// </summary>
        private int m_iPivotIndex;
        /// <summary>
        /// Set by UpdateButtonLocations when some crumbs are hidden, and read by the next
        /// UpdatePivotIndex to reserve EdgeBuffer for the chevron.
        /// </summary>
        private bool m_bDrawChevron;
        /// <summary>
        /// Chevron hit area: DrawChevron sets it to the left EdgeBuffer strip, and layout resets it
        /// to an empty rectangle when no chevron is needed, so Contains then fails.
        /// </summary>
        private Rectangle m_oChevron;
        private bool m_bHighlightChevron;
        /// <summary>
        /// Menu of hidden crumbs; it is replaced and disposed on each chevron click.
        /// </summary>
        private ContextMenuStrip m_oChevronMenu;
        private bool m_bBrowseDirectories = false;
        /// <summary>
        /// Parts of the first non-empty path assigned; without BrowseDirectories, an arrow adds the
        /// next one of these parts, and Rebuild builds path crumbs only while this is set.
        /// </summary>
        private List<string> m_oOriginalParts;
        private string m_sOriginalPath;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Constructor for a <see cref="BreadcrumbControl"/> object.
        /// </summary>
        public BreadcrumbControl()
        {
            // Runs first so the designer settings exist before Height is overridden below.
            this.InitializeComponent();
            m_oCrumbs = new List<Crumb>();
            // Arrow glyph outlines in local coordinates from the origin: a right-pointing triangle
            // 5 wide and 10 tall, and a down-pointing one 10 by 10.
            m_oRightArrow = new GraphicsPath();
            m_oRightArrow.AddLine(new Point(0,0), new Point(0, 10));
            m_oRightArrow.AddLine(new Point(0,0), new Point(5, 5));
            m_oRightArrow.AddLine(new Point(5,5), new Point(0, 10));

            m_oDownArrow = new GraphicsPath();
            m_oDownArrow.AddLine(new Point(0, 0), new Point(10, 0));
            m_oDownArrow.AddLine(new Point(10, 0), new Point(5, 10));
            m_oDownArrow.AddLine(new Point(5, 10), new Point(0, 0));

            // Replaces the designer's 34-pixel height with CrumbHeight.
            Height = CrumbHeight;
            // No path is set yet and browsing is off, so this only leaves an empty crumb list.
            Rebuild(true);
        }

        /// <summary>
        /// Gets or sets the path of the breadcrumb control.
        /// </summary>
        public string Path
        {
            get { return m_sCurrentPath; }
            set
            {
                // Null and empty are treated alike; the recorded original path is kept.
                if (string.IsNullOrEmpty(value))
                {
                    m_sCurrentPath = string.Empty;
                    m_oSplitPath = new List<string>();
                }
                else
                {
                    // Only the first non-empty path is recorded as the original; it stays until
                    // BrowseDirectories is turned off.
                    if(string.IsNullOrEmpty(m_sOriginalPath))
                    {
                        m_sOriginalPath = value;
                        m_oOriginalParts = Utilities.SplitPath(m_sOriginalPath);
                    }

                    m_sCurrentPath = value;
                    // Both slash kinds separate parts and empty entries are dropped, so
                    // C:\Users\\Bob\ gives the three parts C:, Users and Bob.
                    m_oSplitPath = new List<string>(m_sCurrentPath.Split(new[] { '\\', '/' }, System.StringSplitOptions.RemoveEmptyEntries));
                }

                // Each assignment, even of the current value, clears and re-measures every crumb.
                Rebuild(true);
            }
        }

        /// <summary>
        /// Whether or not the user may browse the computer's file system.
        /// </summary>
        public bool BrowseDirectories
        {
            get { return m_bBrowseDirectories; }
            set
            {
                // Turning browsing off forgets the original path, so no path crumbs are built
                // until Path is assigned again, and that assignment becomes the new original.
                if(!value)
                {
                    m_sOriginalPath = string.Empty;
                    m_oOriginalParts = null;
                }
                m_bBrowseDirectories = value;
                Rebuild(true);
            }
        }

        /// <summary>
        /// Called when the control is loaded.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/> for the load event.</param>
        protected override void OnLoad(System.EventArgs e)
        {
            try
            {
                // The editor covers the whole control, and its anchors keep it sized with the
                // control; it stays hidden until a click lands past the last crumb.
                m_oDirectoryText = new TextBox();
                m_oDirectoryText.Visible = false;
                m_oDirectoryText.Location = new Point(0, 0);
                m_oDirectoryText.Size = new Size(Width, Height);
                m_oDirectoryText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                m_oDirectoryText.KeyUp += m_oDirectoryText_KeyUp;
                Controls.Add(m_oDirectoryText);
            }
            finally
            {
                // The finally block makes sure the base Load event is raised even if building the
                // editor throws.
                base.OnLoad(e);
            }
        }

        private void m_oDirectoryText_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyData includes modifier keys, so Shift+Enter or Ctrl+Escape match neither case and
            // do nothing.
            switch (e.KeyData)
            {
                case Keys.Return:
                    // Only an existing directory is accepted: the editor then hides and Path
                    // rebuilds the crumbs, while other text leaves the editor open and shows a
                    // message.
                    if (System.IO.Directory.Exists(m_oDirectoryText.Text))
                    {
                        Path = m_oDirectoryText.Text;
                        m_oDirectoryText.Visible = false;
                    }
                    else
                    {
                        MessageBox.Show(string.Format(CoreLoc.Translated.ErrStrInvalidDirectory,
                                                      m_oDirectoryText.Text));
                    }
                    break;
                case Keys.Escape:
                    m_oDirectoryText.Visible = false;
                    break;
            }
        }

        private void Rebuild(bool pInvalidate)
        {
            if (m_oCrumbs == null)
            {
                m_oCrumbs = new List<Crumb>();
            }
            // The list is rebuilt from scratch, so crumb objects from earlier layouts are
            // discarded and their Index values describe only the layout that made them.
            m_oCrumbs.Clear();

            var iCrumbX = 0;
            var iCrumbIndex = 0;
            // The root crumb takes Index 0 and the first path crumb also gets Index 0, so in
            // browse mode a path crumb's Index is one less than its position in m_oCrumbs.
            if (BrowseDirectories)
            {
                var oCrumb = AddRootComputerCrumb();
                // The next crumb starts after the root text and its EdgeBuffer-wide arrow; a root
                // text 60 wide puts it at x 90.
                iCrumbX = oCrumb.TextBoundingBox.Width + oCrumb.Arrow.Width;
                m_iTotalWidth = iCrumbX;
            }

            // Without recorded original parts no path crumbs are made, and pivot, layout and
            // repaint are skipped as well.
            if (m_oSplitPath != null && m_oOriginalParts != null)
            {
                var sb = new StringBuilder();
                foreach (var sPart in m_oSplitPath)
                {
                    // Each crumb's path is the running join with a trailing backslash: parts C:,
                    // Users, Bob give C:\, C:\Users\ and C:\Users\Bob\.
                    sb.Append(sPart + "\\");
                    var oCrumb = AddCrumb(sPart, sb.ToString(), iCrumbX, iCrumbIndex++);
                    if (oCrumb != null)
                    {
                        iCrumbX += oCrumb.TextBoundingBox.Width + oCrumb.Arrow.Width;
                    }
                }

                // The pivot is chosen before layout because UpdateButtonLocations places only
                // crumbs from the pivot onward.
                UpdatePivotIndex();
                UpdateButtonLocations();

                if (pInvalidate)
                {
                    Invalidate();
                }
            }
        }

        private void UpdateButtonLocations()
        {
            if (m_oCrumbs != null)
            {
                var xd = 0;

                // Adjust the xd if the chevron has to be drawn so the breadcrumb control doesn't
                // draw over the drawn chevron.
                if (m_iPivotIndex > 0)
                {
                    m_bDrawChevron = true;
                    // The first visible crumb starts EdgeBuffer pixels in so it does not cover the
                    // chevron strip.
                    xd += EdgeBuffer;
                }
                else
                {
                    m_bDrawChevron = false;
                    m_oChevron = new Rectangle();
                }

                for(var i = m_iPivotIndex; i < m_oCrumbs.Count; i++)
                {
                    var oCrumb = m_oCrumbs[i];
                    // Vertical centering: with Height 25 and text 15 pixels high the top is 12 - 7
                    // = 5.
                    oCrumb.TextBoundingBox = new Rectangle(
                        new Point(xd, Height / 2 - (int) oCrumb.TextSize.Height/2),
                        oCrumb.TextBoundingBox.Size);

                    // A crumb without an arrow keeps its empty rectangle, which adds zero width
                    // below.
                    if(!oCrumb.Arrow.IsEmpty)
                    {
                        // The arrow sits right after the text at y 0, replacing the y that
                        // AddCrumb gave it.
                        oCrumb.Arrow = new Rectangle(new Point(xd + oCrumb.TextBoundingBox.Width, 0),
                                                     oCrumb.Arrow.Size);
                    }
                    xd += oCrumb.TextBoundingBox.Width + oCrumb.Arrow.Width;
                }
                // Only crumbs from the pivot on count toward this edge, plus the chevron strip
                // when shown.
                m_iTotalWidth = xd;
            }
        }

        private int UpdatePivotIndex()
        {
            // Uses m_bDrawChevron as left by the previous UpdateButtonLocations, since Rebuild
            // calls this method first.
            var xd = m_bDrawChevron ? EdgeBuffer : 0;

            m_iPivotIndex = 0;
            if (m_oCrumbs != null)
            {
                // Sums widths from the last crumb backward; with Width 200, no chevron and widths
                // 80, 70, 60, 50, the sums are 50, 110, 180, 260, which passes 200 at position 0,
                // so the pivot becomes 1.
                for (var i = m_oCrumbs.Count - 1; i >= 0; i--)
                {
                    var oCrumb = m_oCrumbs[i];
                    if(oCrumb != null)
                    {
                        xd += oCrumb.TextBoundingBox.Width + oCrumb.Arrow.Width;
                    }

                    if (xd > Width)
                    {
                        // The pivot is the crumb just after the first one that no longer fits; 0
                        // means every crumb fits.
                        m_iPivotIndex = i + 1;
                        break;
                    }                
                }
            }

            // Returns the summed width up to where the walk stopped.
            return xd;
        }

        private Crumb AddRootComputerCrumb()
        {
            var oRootComputer = new Crumb
                                    {
                                        Text = "Computer",
                                        Path = string.Empty
                                    };

            var oTextSize = SizeF.Empty;
            using (var g = CreateGraphics())
            {
                // The root text is measured with the control's own Graphics, which the using block
                // disposes.
                oTextSize = TextRenderer.MeasureText(g, oRootComputer.Text, Font);
            }

            oRootComputer.TextSize = oTextSize;
            // Size is 5 pixels wider than the text, while the bounding box uses the exact text
            // width.
            oRootComputer.Size = new Size((int)oTextSize.Width + 5, Height);
            var oTextBoundingBox = new Rectangle(new Point(0, Height / 2 - (int) oTextSize.Height/2), 
                new Size((int) oTextSize.Width, Height));
            oRootComputer.TextBoundingBox = oTextBoundingBox;

            // The root always gets an arrow, so its drive listing can always be opened.
            var oImageRect = new Rectangle(new Point(oTextBoundingBox.Width, 0), new Size(EdgeBuffer, Height));
            oRootComputer.Arrow = oImageRect;
            oRootComputer.IsRoot = true;
            oRootComputer.Parent = this;
            oRootComputer.Index = 0;

            m_oCrumbs.Add(oRootComputer);
            return oRootComputer;
        }

        private Crumb AddCrumb(string pPart, string pPath, int pXLocation, int pIndex)
        {
            var oCrumb = new Crumb
                             {
                                 Text = pPart,
                                 Path = pPath
                             };

            var bValid = true;
            // Without browsing, no directory is read: a crumb gets an arrow when it is not the
            // last original part, because the arrow then adds the next original part.
            var oDirInfo = new DirectoryInfo(pPath);
            var bHasFolders = false;
            try
            {
                bHasFolders = BrowseDirectories ? oDirInfo.GetDirectories().Length != 0 : pIndex != m_oOriginalParts.Count-1;
            }
            catch (UnauthorizedAccessException)
            {
                // The folder cannot be listed, so its crumb is shown without an arrow.
            }
            catch (IOException)
            {                
                // This usually happens if the drive is ejected/changed while browsing
                bValid = false;
                // Open menus are closed so none stays up for a path that can no longer be read.
                if (m_oChevronMenu != null)
                {
                    m_oChevronMenu.Hide();
                }
                if(m_oFolderListing != null)
                {
                    m_oFolderListing.Hide();
                }
            }

            // An invalid crumb is still returned to the caller but is not added to m_oCrumbs.
            if(bValid)
            {
                var oTextSize = TextRenderer.MeasureText(pPart, Font);
                oCrumb.TextSize = oTextSize;
                oCrumb.Size = new Size((int)oTextSize.Width, Height);
                var oTextBoundingBox = new Rectangle(new Point(pXLocation, Height / 2 - (int)oTextSize.Height/2),
                                                    new Size((int)oTextSize.Width, Height));
                oCrumb.TextBoundingBox = oTextBoundingBox;
                if (bHasFolders)
                {
                    // The arrow's y starts at half the height; UpdateButtonLocations moves it to 0
                    // for crumbs from the pivot on.
                    var oImageRect = new Rectangle(new Point(pXLocation + oTextBoundingBox.Width, oTextBoundingBox.Height / 2), new Size(EdgeBuffer, Height));
                    oCrumb.Arrow = oImageRect;
                }
                oCrumb.Parent = this;
                oCrumb.Index = pIndex;

                m_oCrumbs.Add(oCrumb);
            }
            return oCrumb;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            try
            {
                // The editor exists only after OnLoad, so it is resized only when present.
                if (m_oDirectoryText != null)
                {
                    m_oDirectoryText.Size = Size;
                }

                // A width change can move the pivot, so the whole layout is recomputed.
                Rebuild(true);
            }
            finally
            {
                base.OnResize(e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                var oGraphics = e.Graphics;

                if (m_bDrawChevron)
                {
                    // The chevron is painted before the crumbs.
                    DrawChevron(oGraphics);
                }

                if(m_oCrumbs != null)
                {
                    // Ensure drawing takes into account the pivot index
                    for (var i = m_oCrumbs.Count-1; i >= m_iPivotIndex; i--)
                    {
                        if (m_oCrumbs[i] != null)
                        {
                            // Painting runs from the last crumb down to the pivot, so crumbs
                            // before the pivot are never drawn.
                            m_oCrumbs[i].Paint(oGraphics);
                        }
                    }
                }
            }
            finally
            {
                base.OnPaint(e);
            }
        }

        private void DrawChevron(Graphics pGraphics)
        {
            //Draw a little space for the chevron where it'll draw
            var iChevronX = 15;
            // Centered vertically: with Height 25 the stroke's midline is y 12.
            var iChevronY = Height / 2;
            var oChevron = new GraphicsPath();
            // One '<' stroke: from (17, y-3) in to (13, y), on to (12, y), then back out to (17,
            // y+3).
            oChevron.AddLine(new Point(iChevronX + 2, iChevronY - 3), new Point(iChevronX - 3, iChevronY));
            oChevron.AddLine(new Point(iChevronX - 2, iChevronY), new Point(iChevronX + 2, iChevronY + 3));

            var oBlackPen = Pens.Black;
            pGraphics.DrawPath(oBlackPen, oChevron);

            var oGraphicsMatrix = new Matrix();
            // The same stroke is drawn again 5 pixels to the right, giving a double chevron.
            oGraphicsMatrix.Translate(5, 0);
            oChevron.Transform(oGraphicsMatrix);
            pGraphics.DrawPath(oBlackPen, oChevron);
            oGraphicsMatrix.Dispose();
            oChevron.Dispose();

            // The hit area is set only here, so the chevron becomes clickable once it has been
            // painted.
            m_oChevron = new Rectangle(new Point(0, 0), new Size(EdgeBuffer, Height));
            if (m_bHighlightChevron)
            {
                ExtendedGraphics.DrawHeader(pGraphics, m_oChevron);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseClick"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            try
            {
                // Clicks right of the last visible crumb open the path editor instead of testing
                // crumbs.
                if(e.Location.X > m_iTotalWidth)
                {
                    HandleTextBoxControl();
                }
                else
                {
                    // When no chevron is drawn this rectangle is empty, so the click falls through
                    // to the crumbs.
                    if (m_oChevron.Contains(e.Location))
                    {
                        HandleChevronClick();
                    }
                    else
                    {
                        var bStateChanged = false;
                        var oClickState = MouseClickState.None;
                        // Only visible crumbs, from the pivot on, are tested.
                        for (var i = m_iPivotIndex; i < m_oCrumbs.Count; i++)
                        {
                            var oCrumb = m_oCrumbs[i];
                            oClickState = oCrumb.ProcessOnMouseClick(e);
                            if (oClickState == MouseClickState.Arrow)
                            {
                                HandleArrowClick(oCrumb);
                                bStateChanged = true;
                            }
                            else if (oClickState == MouseClickState.Directory)
                            {
                                HandleDirectoryClick(oCrumb);
                                bStateChanged = true;
                            }

                            // Stop at the first hit. Directory clicks and non-browse arrow clicks
                            // set Path, which rebuilds m_oCrumbs, so the loop must not go on over
                            // the changed list.
                            if (bStateChanged)
                            {
                                Invalidate();
                                return;
                            }
                        }
                    }
                }
            }
            finally
            {
                base.OnMouseClick(e);
            }
        }

        private void HandleTextBoxControl()
        {
            m_oDirectoryText.Visible = true;
            m_oDirectoryText.Focus();
            m_oDirectoryText.BringToFront();
            // The editor is filled with the current path and fully selected, so typing replaces
            // it.
            m_oDirectoryText.Text = Path;
            m_oDirectoryText.SelectAll();
        }

        private void HandleChevronClick()
        {
            var oMenu = new ContextMenuStrip();
            // Hidden crumbs are listed nearest first: with pivot 3 the items are for crumbs 2, 1
            // and 0 in that order.
            for (var i = m_iPivotIndex - 1; i >= 0; i--)
            {
                var oCrumb = m_oCrumbs[i];
                if(oCrumb != null)
                {
                    var oMenuItem = new ToolStripMenuItem(oCrumb.Text);
                    // The root entry opens a submenu of drives; it gets no Tag, so clicking the
                    // entry itself selects nothing.
                    if (oCrumb.IsRoot)
                    {
                        var drives = DriveInfo.GetDrives();
                        foreach (var oDrive in drives)
                        {
                            var oItem = new ToolStripMenuItem(oDrive.Name);
                            // Choosing a drive sets Path directly through DriveItem_Click.
                            oItem.Click += DriveItem_Click;
                            oItem.DropDownItemClicked += ChevronMenu_ItemClicked;
                            oItem.DropDown.ItemClicked += ChevronMenu_ItemClicked;
                            oItem.Tag = oCrumb;
                            oMenuItem.DropDownItems.Add(oItem);
                        }
                    }
                    else
                    {
                        // The Tag lets ChevronMenu_ItemClicked find the crumb to return to.
                        oMenuItem.Tag = oCrumb;
                    }
                    oMenu.Items.Add(oMenuItem);
                }
            }

            // The previous menu is unhooked before disposal so it can no longer call back into
            // this control.
            if(m_oChevronMenu != null)
            {
                m_oChevronMenu.ItemClicked -= ChevronMenu_ItemClicked;
                m_oChevronMenu.Dispose();
                m_oChevronMenu = null;
            }

            m_oChevronMenu = oMenu;
            m_oChevronMenu.Show(this, new Point(0, Height));
            // The handler is attached after Show, so it is in place before the user can pick an
            // item.
            m_oChevronMenu.ItemClicked += ChevronMenu_ItemClicked;
        }

        private void ChevronMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Only clicks raised by a ContextMenuStrip are handled here; drive choices are acted
            // on by DriveItem_Click.
            var oMenu = sender as ContextMenuStrip;
            if (oMenu != null)
            {
                var oSelectedItem = e.ClickedItem;
                var oSelectedCrumb = oSelectedItem.Tag as Crumb;

                if (oSelectedCrumb != null)
                {
                    // true makes navigation go to the crumb's own path instead of appending the
                    // item text.
                    HandleContextMenuClicked(oSelectedItem, oSelectedCrumb, true);
                }
            }
        }

        private void DriveItem_Click(object sender, System.EventArgs e)
        {
            var oItem = sender as ToolStripDropDownItem;
            var oCrumb = oItem.Tag as Crumb;
            if(oCrumb != null && oCrumb.IsRoot)
            {
                // The drive name becomes the whole path; C:\ splits into the single part C:.
                Path = oItem.Text;
            }
        }

        private void HandleDirectoryClick(Crumb pCrumb)
        {
            RemoveButtonsToTheRight(pCrumb);
        }

        private void RemoveButtonsToTheRight(Crumb pCrumb)
        {
            if (m_oCrumbs != null)
            {
                var iSize = m_oCrumbs.Count;
                var iIndex = pCrumb.Index;
                // Without browsing, clicking crumb Index 1 of 4 gives 4 - 2 = 2 parts to drop
                // after it.
                var iIndexToRemove = iSize - (iIndex + 1);
                // Clicking the last crumb removes nothing, but the path is still reassigned below.
                if (iIndexToRemove > 0 && iIndexToRemove < m_oCrumbs.Count)
                {
                    m_oCrumbs.RemoveRange(iIndex + 1, iIndexToRemove);
                    if (BrowseDirectories)
                    {
                        // In browse mode the root sits at position 0: clicking it drops every path
                        // part, and for a path crumb one fewer part is dropped than crumbs because
                        // the root adds one list entry.
                        if (pCrumb.IsRoot)
                        {
                            m_oSplitPath.RemoveRange(iIndex, iIndexToRemove);
                        }
                        else
                        {
                            m_oSplitPath.RemoveRange(iIndex + 1, iIndexToRemove - 1);
                        }
                    }
                    else
                    {
                        m_oSplitPath.RemoveRange(iIndex + 1, iIndexToRemove);
                    }
                }

                // Parts are joined without a trailing separator: C: and Users give C:\Users.
                Path = string.Join("\\", m_oSplitPath.ToArray());
                // The Path setter has already rebuilt; this rebuilds a second time.
                Rebuild(true);
            }
        }

        private void HandleArrowClick(Crumb pCrumb)
        {
            if (pCrumb.ArrowState == ArrowState.Right)
            {
                // In browse mode the arrow opens a listing, and any other crumb's open arrow is
                // reset first.
                if (BrowseDirectories)
                {
                    ResetArrows();
                    DisplayFolderListing(pCrumb);
                }
                else
                {
                    var iIndex = pCrumb.Index;
                    // Past the last original part there is nothing to add.
                    if (iIndex + 1 >= m_oOriginalParts.Count)
                    {
                        return;
                    }
                    // The next path appends the following original part to this crumb's path.
                    var sNextPath = Utilities.BuildPath(pCrumb.Path, m_oOriginalParts[iIndex + 1]);
                    var xLoc = pCrumb.TextBoundingBox.Location.X +
                               (pCrumb.TextBoundingBox.Size.Width + pCrumb.Arrow.Size.Width);
                    AddCrumb(m_oOriginalParts[iIndex + 1], sNextPath, xLoc, iIndex + 1);
                    // Assigning Path rebuilds the list from the new path, so the crumb added above
                    // is replaced by that rebuild.
                    Path = sNextPath;
                    Rebuild(true);
                }
            }
            else if (pCrumb.ArrowState == ArrowState.Down)
            {
                // A down arrow goes back to right-facing; the listing's VisibleChanged handler
                // also resets arrows when it closes.
                pCrumb.ArrowState = ArrowState.Right;
            }
        }

        private void ResetArrows()
        {
            foreach (var oCrumb in m_oCrumbs)
            {
                if (oCrumb != null)
                {
                    oCrumb.ArrowState = ArrowState.Right;
                }
            }
            if (m_oFolderListing != null)
            {
                // Hiding the listing raises its VisibleChanged handler, which repaints.
                m_oFolderListing.Hide();
            }
        }

        private void DisplayFolderListing(Crumb pCrumb)
        {
            if (pCrumb != null)
            {
                // Marked down before the menu opens so the open state is painted while it shows.
                pCrumb.ArrowState = ArrowState.Down;
                var oMenu = new ContextMenuStrip();
                if (pCrumb.IsRoot)
                {
                    // The root lists drives; other crumbs list their subdirectories read from
                    // disk.
                    var drives = DriveInfo.GetDrives();
                    foreach (var oDrive in drives)
                    {
                        var oItem = new ToolStripMenuItem(oDrive.Name);
                        oMenu.Items.Add(oItem);
                    }
                }
                else
                {
                    var oDirInfo = new DirectoryInfo(pCrumb.Path);
                    var oSubDirs = oDirInfo.GetDirectories();
                    foreach (var oSubDir in oSubDirs)
                    {
                        // Items carry only the folder name; the full path is built on click from
                        // the crumb's path.
                        var oItem = new ToolStripMenuItem(oSubDir.Name);
                        oMenu.Items.Add(oItem);
                    }
                }

                // The previous listing is unhooked before disposal so its closing does not call
                // back into this control.
                if(m_oFolderListing != null)
                {
                    m_oFolderListing.ItemClicked -= m_oFolderListing_ItemClicked;
                    m_oFolderListing.VisibleChanged -= m_oFolderListing_VisibleChanged;
                    m_oFolderListing.Dispose();
                    m_oFolderListing = null;
                }
                
                m_oFolderListing = oMenu;
                m_oFolderListing.ItemClicked += m_oFolderListing_ItemClicked;
                m_oFolderListing.VisibleChanged += m_oFolderListing_VisibleChanged;
                // The listing opens just below the crumb's arrow rectangle.
                m_oFolderListing.Show(this, new Point(pCrumb.Arrow.X, pCrumb.Arrow.Y + pCrumb.Arrow.Height));
                // Menu items have no Tag; m_oFolderListing_ItemClicked reads the crumb from the
                // menu's Tag, set here before any click can occur.
                m_oFolderListing.Tag = pCrumb;
            }
        }

        private void m_oFolderListing_VisibleChanged(object sender, System.EventArgs e)
        {
            var oMenu = sender as ContextMenuStrip;
            if(oMenu != null)
            {
                // When the listing closes, arrows return to right-facing and the control repaints.
                if (!oMenu.Visible)
                {
                    ResetArrows();
                    Invalidate();
                }
            }
        }

        private void m_oFolderListing_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var oSelectedItem = e.ClickedItem;
            var oMenu = sender as ContextMenuStrip;
            if(oMenu != null)
            {
                var oSelectedCrumb = oMenu.Tag as Crumb;
                if(oSelectedCrumb != null)
                {
                    HandleContextMenuClicked(oSelectedItem, oSelectedCrumb, false);              
                }
            }
        }

        private void HandleContextMenuClicked(ToolStripItem selectedItem, Crumb selectedCrumb, bool isChevronMenu)
        {
            // The path is first trimmed to the selected crumb, so deeper parts go before the new
            // one is added.
            RemoveButtonsToTheRight(selectedCrumb);

            var iIndex = selectedCrumb.Index;
            var sNextPath = string.Empty;

            if (!isChevronMenu)
            {
                // A folder listing appends the chosen name to the crumb's path; a chevron choice
                // returns to the crumb itself.
                sNextPath = Utilities.BuildPath(selectedCrumb.Path, selectedItem.Text);
            }
            else
            {
                //Since breadcrumb does not have a child, we should use the path of the one selected.
                sNextPath = selectedCrumb.Path;
            }

            var oDir = new DirectoryInfo(sNextPath);
            // Readiness is checked on the root of the target, for example a drive with no media.
            var oDrive = new DriveInfo(oDir.Root.Name);
            // When the drive is not ready the earlier trim has already taken effect, so the path
            // stays at the selected crumb.
            if (!oDrive.IsReady)
            {
                ResetArrows();
                MessageBox.Show(string.Format(CoreLoc.Translated.ErrStrDriveNotReady, oDir.Root.Name),
                                string.Format(CoreLoc.Translated.ErrStrUnableAccessDrive, oDir.Root.Name));
            }
            else
            {
                var xLoc = selectedCrumb.TextBoundingBox.Location.X +
                           (selectedCrumb.TextBoundingBox.Size.Width + selectedCrumb.Arrow.Size.Width);
                // The added crumb is replaced when assigning Path rebuilds the list.
                AddCrumb(selectedItem.Text, sNextPath, xLoc, iIndex + 1);
                Path = sNextPath;
                Rebuild(true);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                // Each move inside the chevron repaints and skips the crumbs, so their highlights
                // keep their last state.
                if (m_oChevron.Contains(e.Location))
                {
                    m_bHighlightChevron = true;
                    Invalidate();
                    return;
                }
                
                // Leaving the chevron forces one repaint to clear its highlight.
                var bRepaint = m_bHighlightChevron;
                m_bHighlightChevron = false;
                for (var i = m_iPivotIndex; i < m_oCrumbs.Count; i++)
                {
                    // Repaint only when a crumb's highlight changes.
                    var bWasHighlighted = m_oCrumbs[i].Highlight;
                    if (m_oCrumbs[i].ProcessOnMouseMove(e) != bWasHighlighted)
                    {
                        bRepaint = true;
                    }
                }
                if (bRepaint)
                {
                    Invalidate();
                }
            }
            finally
            {
                base.OnMouseMove(e);
            }

        }

        /// <summary>
        /// Raises the <see cref="M:System.Windows.Forms.Control.OnMouseLeave(System.EventArgs)" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            try
            {
                // Every crumb, hidden or visible, loses its highlight when the pointer leaves.
                foreach (var oCrumb in m_oCrumbs)
                {
                    oCrumb.Highlight = false;
                }

                m_bHighlightChevron = false;
                Invalidate();
            }
            finally
            {
                base.OnMouseLeave(e);
            }
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            try
            {
                // The path editor closes when the control loses focus.
                m_oDirectoryText.Visible = false;
            }
            finally
            {
                base.OnLostFocus(e);
            }
        }

        protected override void OnLeave(System.EventArgs e)
        {
            try
            {
                // Leave fires when focus leaves the control and its children, so any open arrow
                // resets and the editor closes.
                ResetArrows();
                m_oDirectoryText.Visible = false;
            }
            finally
            {
                base.OnLeave(e);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BreadcrumbControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "BreadcrumbControl";
            this.Size = new System.Drawing.Size(957, 34);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
