/*
 * Adds a collapsible "structure" panel above the base bookmark list that shows the active bookmark
 * template as a tree, and lets the user turn a template item into real outline bookmarks.
 * Initialize moves the base tree view into a collapse panel, builds the template tree view and a
 * floating text box for editing dynamic names, and subscribes to template manager and document
 * context events. BuildToolStrip adds a Structures submenu that LoadTemplateDropDown fills.
 * Clicking an item's add button runs ApplyTemplateItem, which walks the template path from root to
 * leaf and finds or creates a matching outline item at each level inside one document transaction,
 * with FindInsertionNode choosing where new items go. The top edge of the bookmarks panel works as
 * a drag sizer whose share of the tab height is kept in _viewsPercent and written out with the
 * user settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Logger;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Events;
using DradeZa.Outlines;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Dialogs.Bookmarks.Base;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme.Template;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;
using Mirilix.Windows.WinExtentions;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;

using Resources = Mirilix.Windows.Properties.Resources;
using BBGlyph = Mirilix.Windows.UI.WinForms.Controls.BBGlyphButton.GlyphEnum;
using Mirilix.Core.Application.Scripting;

namespace Mirilix.Windows.Dock.eXtreme
{
    //======================================================================================
    //                              ----Extreme Version----                                 
    //======================================================================================
    public class DockTabBookmarksExtreme : DockTabBookmarks
    {
        /// <summary>
        /// Key under which each document context stores its dynamic text data; GetDynamicData reads
        /// it and creates it on first use.
        /// </summary>
        private const string DYNAMIC_TEXT_LOOKUP = "StructureDynamicLookup";

        /// <summary>
        /// XML element names that SaveUserSettings writes for the panel fraction and the collapsed
        /// state.
        /// </summary>
        private const string KEY_TEMPLATE_PERCENT = "TemplatePercent";
        private const string KEY_TEMPLATE_COLLAPSED = "TemplateCollapsed";

        private CollapsePanel _collapsePanelTemplates;
        private CollapsePanel _collapsePanelBookmarks;
        private BBTableLayout _templatesLayout;
        /// <summary>
        /// Tree view for the active template; each of its nodes holds one TLSubItemTemplate, which
        /// the mouse handlers read through GetSubItem(0).
        /// </summary>
        private TLView _tlViewTemplate;
        /// <summary>
        /// Overlay text box for editing a dynamic item's text; EditDyanmicTextBox shows it over the
        /// hovered row and EndDynamicTextBox hides and clears it.
        /// </summary>
        private BBTextBox _textBoxDynamic;
        /// <summary>
        /// Template sub-item under the mouse, or null; hover painting, clicks and the overlay text
        /// box all depend on it, and a document close or switch resets it.
        /// </summary>
        private TLSubItemTemplate _destMouseNode = null;

        /// <summary>
        /// Set by RebuildTemplate when the active template cannot be loaded; the template panel
        /// then hides the tree and paints an error message instead.
        /// </summary>
        private bool _templateError = false;
        /// <summary>
        /// Template panel height as a fraction of the tab height; at 0.25 a 400 pixel tab gives the
        /// panel 100 pixels in dtb_Resize.
        /// </summary>
        private float _viewsPercent = .25f;
        /// <summary>
        /// Last mouse position in tab coordinates, used by MoveOnSizer to turn each move into a
        /// height delta.
        /// </summary>
        private Point _sizerLastMousePosition = Point.Empty;
        /// <summary>
        /// True while a drag that began in the top four pixels of the bookmarks panel is in
        /// progress.
        /// </summary>
        private bool _onSizer = false;

        /// <summary>
        /// While true, template menu clicks are ignored, because the menu and tree are being
        /// rebuilt.
        /// </summary>
        private bool _loading = false;

        private NorraReltripMenuItem _tsmiStructure;
        /// <summary>
        /// Template shown in the structure panel; null when there is none or when the active
        /// template is hidden.
        /// </summary>
        private BookmarkTemplate _activeTemplate;
        /// <summary>
        /// Replaced with a new item each time BuildBookMarksDropDown runs.
        /// </summary>
        private NorraReltripMenuItem _hideStructure;

        //----------------------------------------------------------------------------------
        public override void Initialize(string pKey, string pText)
        {
            // The base setup runs first because the code below moves the base tree view and reads
            // the tool strip height.
            base.Initialize(pKey, pText);

            // Handlers are attached before Register is called, so they are already in place for
            // anything registration triggers.
            var templates = BookmarksManager.Module.TemplateManager;
            templates.OnActiveTemplateChange += TemplateManager_OnActiveTemplateChange;
            templates.OnTemplatesUpdate += TemplateManager_OnTemplatesUpdate;
            templates.Register();

            DockTabBookmarks dtb = this as DockTabBookmarks;
            // Each resize rescales the template panel from _viewsPercent in dtb_Resize.
            dtb.Resize += new EventHandler(this.dtb_Resize);

            // The bookmarks panel fills the space left under the template panel; its mouse
            // handlers make its top edge the drag sizer.
            _collapsePanelBookmarks = new CollapsePanel();
            _collapsePanelBookmarks.Text = dtb.Text;
            _collapsePanelBookmarks.Dock = DockStyle.Fill;
            _collapsePanelBookmarks.MouseDown += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseDown);
            _collapsePanelBookmarks.MouseUp += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseUp);
            _collapsePanelBookmarks.MouseMove += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseMove);
            _collapsePanelBookmarks.MouseLeave += new EventHandler(m_oCollapsePanelBookmarks_MouseLeave);
            _collapsePanelBookmarks.DisableCollapse = false;

            dtb.ToolStrip.Dock = DockStyle.Top;
            // The base tree view is taken out of the tab and hosted inside the bookmarks collapse
            // panel.
            dtb.Controls.Remove(dtb.TLView);
            _collapsePanelBookmarks.Controls.Add(dtb.TLView);

            // The template panel starts hidden and is shown only when a template is picked in
            // OnClick_TemplateSelected.
            _collapsePanelTemplates = new CollapsePanel();
            _collapsePanelTemplates.HeaderPaddingOffset = ToolStrip.Height;
            _collapsePanelTemplates.Text = CoreLoc.Translated.StrStructure;
            _collapsePanelTemplates.Dock = DockStyle.Top;
            _collapsePanelTemplates.Height = 300;
            _collapsePanelTemplates.Paint += new PaintEventHandler(m_oCollapsePanelTemplates_Paint);
            _collapsePanelTemplates.Resize += new EventHandler(m_oCollapsePanelTemplates_Resize);

            // Row 0 is auto-sized and row 1 takes the rest; ResizeDynamicTextBox adds the height
            // of row 0 when placing the overlay text box.
            _templatesLayout = new BBTableLayout();
            _templatesLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _templatesLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _templatesLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            _templatesLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _templatesLayout.Dock = DockStyle.Fill;

            _collapsePanelTemplates.Controls.Add(_templatesLayout);
            _collapsePanelTemplates.Hide();

            _hideStructure = new NorraReltripMenuItem(CoreLoc.Translated.StrHideStructure);
            // The handler reads the field when it runs, so it also updates the item that
            // BuildBookMarksDropDown puts in its place later.
            _collapsePanelTemplates.VisibleChanged += (sender, args) =>
            {
                _hideStructure.Enabled = _collapsePanelTemplates.Visible;
            };

            // A single headerless, unsorted column; PostPaint is switched on so
            // TLSubItemTemplate.PostPaint can draw the add button over each hovered row.
            _tlViewTemplate = new TLView();
            _tlViewTemplate.Dock = DockStyle.Fill;
            _tlViewTemplate.GroupStyle = TLView.GroupStyleEnum.Group;
            _tlViewTemplate.AllowTreeSelection = false;
            _tlViewTemplate.ShowHeader = false;
            _tlViewTemplate.AddColumn(new TLColumn("Template", 200, true, true));
            _tlViewTemplate.ActiveColumnIndex = 0;
            _tlViewTemplate.WordWrap = false;
            _tlViewTemplate.SortItems = false;
            _tlViewTemplate.PostPaint = true;
            // Wheel and key input that the template view does not consume is passed on to the
            // input manager.
            _tlViewTemplate.OnBeforeMouseWheel += TlViewTemplateOnBeforeMouseWheel;
            _tlViewTemplate.OnKeyDownExtra += TlViewTemplateOnKeyDownExtra;
            _tlViewTemplate.OnKeyUpExtra += TlViewTemplateOnKeyUpExtra;
            _tlViewTemplate.MouseMove += new MouseEventHandler(this.TlViewTemplateMouseMove);
            _tlViewTemplate.MouseDown += new MouseEventHandler(this.TlViewTemplateMouseDown);
            _tlViewTemplate.MouseUp += new MouseEventHandler(this.TlViewTemplateMouseUp);
            _tlViewTemplate.MouseLeave += new EventHandler(this.TlViewTemplateMouseLeave);             
            // Column resizes and scrolling move rows, so the overlay text box is realigned with
            // its row.
            _tlViewTemplate.OnColumnResize += ResizeDynamicTextBox;
            _tlViewTemplate.OnVorHScroll += ResizeDynamicTextBox;
            _templatesLayout.Controls.Add(_tlViewTemplate);
            _templatesLayout.SetRow(_tlViewTemplate, 1);
            _templatesLayout.SetColumn(_tlViewTemplate, 0);
            _templatesLayout.SetColumnSpan(_tlViewTemplate, 2);

            // Adding the Fill panel before the Top panel leaves the template panel last in the
            // collection, so WinForms docks it first and the bookmarks panel fills what remains.
            Panel panelMain = new Panel();
            panelMain.Controls.Add(_collapsePanelBookmarks);
            panelMain.Controls.Add(_collapsePanelTemplates);
            dtb.Controls.Add(panelMain);
            panelMain.Dock = DockStyle.Fill;

            _textBoxDynamic = new BBTextBox();
            _textBoxDynamic.Visible = false;
            _textBoxDynamic.KeyDown += MOTextBoxDynamicKeyDown;
            _textBoxDynamic.Leave += MOTextBoxDynamicLeave;
            _collapsePanelTemplates.Controls.Add(this._textBoxDynamic);
            // Child index 0 puts the text box at the front of the z-order, above the layout that
            // holds the tree.
            _collapsePanelTemplates.Controls.SetChildIndex(this._textBoxDynamic, 0);

            // live updates
            Redline.Core.OnBeforeDocumentContextClose += Core_OnBeforeDocumentContextClose;
            // Both events clear the hover state before the active document changes.
            Redline.Core.OnBeforeDocumentContextSwitch += Core_OnBeforeDocumentContextSwitch;     
            // If the application has not finished loading, the template menu is filled from the
            // load-complete event instead.
            if (Revu.Application.LoadComplete)
            {
                LoadTemplateDropDown(false);
            }
            else
            {
                Redline.Core.OnRedlineLoadComplete += () => LoadTemplateDropDown(false);
            }
        }

        public override NorraReltrip BuildToolStrip()
        {
            // The base strip must contain an item keyed "bookmarks" that is a drop-down button;
            // the Structures submenu is appended to it.
            NorraReltrip dtbStrip = base.BuildToolStrip();

            _tsmiStructure = new NorraReltripMenuItem(CoreLoc.Translated.StrStructures);
            LoadTemplateDropDown(false);
            NorraReltripDropDownButton dropDown = dtbStrip.Items["bookmarks"] as NorraReltripDropDownButton;
            Debug.Assert(dropDown != null);
            dropDown.DropDownItems.Add(_tsmiStructure);

            return dtbStrip;
        }

        /// <summary>
        /// Appends a separator, the Hide structure item and the Manage structures item; because
        /// LoadTemplateDropDown calls it after clearing and refilling the list, these three end the
        /// menu after every rebuild.
        /// </summary>
        private void BuildBookMarksDropDown()
        {
            _hideStructure = new NorraReltripMenuItem(CoreLoc.Translated.StrHideStructure);
            // The null check covers a rebuild that runs before Initialize has created the template
            // panel, and leaves the item disabled in that case.
            _hideStructure.Enabled = _collapsePanelTemplates != null && _collapsePanelTemplates.Visible;
            _hideStructure.Click += (a, b) =>
            {
                // Hiding the panel gives the bookmarks panel its header back at tool strip height;
                // OnClick_TemplateSelected sets it to zero when the panel is shown.
                _collapsePanelTemplates.Hide();
                _collapsePanelBookmarks.HeaderHeight = ToolStrip.Height;
            };

            NorraReltripMenuItem tsmiManageTemplates = new NorraReltripMenuItem()
            {
                ToolTipText = CoreLoc.Translated.StrManageStructures,
                Text = CoreLoc.Translated.StrManageStructures
            };
            tsmiManageTemplates.Click += OnManageBookmarkTemplates;

            _tsmiStructure.DropDown.Items.AddRange(new ToolStripItem[] 
			{
                new NorraReltripSeparator(),
				_hideStructure,
                tsmiManageTemplates,
			});
        }

        /// <summary>
        /// Rebuilds the Structures submenu from the template manager and, when asked, the template
        /// tree as well; template list updates call it with true.
        /// </summary>
        private void LoadTemplateDropDown(bool pForceRebuildTemplate)
        {
            try
            {
                _loading = true;
                var templates = BookmarksManager.Module.TemplateManager;
                templates.GuaranteeDefault(); //Just in case it failed to load default earlier

                _tsmiStructure.DropDown.Items.Clear();

                foreach (BookmarkTemplate bt in templates)
                {
                    // Hidden templates get no menu entry.
                    if (bt.Hidden) continue;

                    NorraReltripMenuItem tsmiTemplate = new NorraReltripMenuItem(bt.Title);
                    tsmiTemplate.ForeColor = BBTheme.Theme.UIForegroundColor;
                    tsmiTemplate.Tag = bt;
                    // The foreach variable is new on every pass, so each entry selects its own
                    // template.
                    tsmiTemplate.Click += (sender, e) => { OnClick_TemplateSelected(bt); };
                    _tsmiStructure.DropDown.Items.Add(tsmiTemplate);
                }

                BuildBookMarksDropDown();

                if (pForceRebuildTemplate)
                    RebuildTemplate();
            }
            finally
            {
                // Reset in finally so an exception during the rebuild does not leave template
                // clicks blocked.
                _loading = false;
            }
        }

        private bool TlViewTemplateOnBeforeMouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel position is converted from template view coordinates to this tab's client
            // coordinates; outside the tab the event goes to the input manager and false is
            // returned, inside true is returned.
            Point screen = _tlViewTemplate.PointToScreen(e.Location);
            Point client = PointToClient(screen);
            bool inBounds = ClientRectangle.Contains(client);
            if (!inBounds)
            {
                _inputManager.MouseWheel(_tlViewTemplate, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Routes a wheel event to the template view when the pointer lies within the template
        /// panel's bounds, otherwise to the bookmark view, with the position recomputed relative to
        /// the target view.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;

            Point screen = control.PointToScreen(e.Location);
            Point client = PointToClient(screen);
            bool bookmarks = true;
            if (_collapsePanelTemplates.Bounds.Contains(client))
            {
                bookmarks = false;

                Point newP = _tlViewTemplate.PointToClient(screen);
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, newP.X, newP.Y, e.Delta);
                _tlViewTemplate.DoMouseWheel(_tlViewTemplate, me);
            }
            if (bookmarks)
            {
                Point newP = TLView.PointToClient(screen);
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, newP.X, newP.Y, e.Delta);
                TLView.DoMouseWheel(TLView, me);
            }
        }

        private void TlViewTemplateOnKeyDownExtra(object sender, KeyEventArgs e)
        {
            _inputManager.KeyDown(e);
        }

        private void TlViewTemplateOnKeyUpExtra(object sender, KeyEventArgs e)
        {
            _inputManager.KeyUp(e);
        }

        /// <summary>
        /// A hidden template is treated as none, so RebuildTemplate leaves the tree empty; _loading
        /// blocks menu selection while the tree is rebuilt.
        /// </summary>
        private void TemplateManager_OnActiveTemplateChange(BookmarkTemplate pBookmarkTemplate)
        {
            try
            {
                _loading = true;
                if (pBookmarkTemplate != null && pBookmarkTemplate.Hidden)
                    _activeTemplate = null;
                else _activeTemplate = pBookmarkTemplate;

                this.RebuildTemplate();
            }
            finally
            {
                _loading = false;
            }
        }

        private void TemplateManager_OnTemplatesUpdate()
        {
            // A change to the template list rebuilds both the menu and the tree.
            LoadTemplateDropDown(true);
        }

        private void Core_OnBeforeDocumentContextClose(IDocumentContextCore pDocumentContext)
        {
            // The hovered item is cleared and the view repainted so no add button stays
            // highlighted after the document closes.
            if (_destMouseNode != null)
            {
                _destMouseNode.MouseLeave();
                _destMouseNode = null;
                _tlViewTemplate.Invalidate();
            }
        }

        private void Core_OnBeforeDocumentContextSwitch(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext)
        {
            // Same reset as on close, so hover state does not carry over to the newly active
            // document.
            if (_destMouseNode != null)
            {
                _destMouseNode.MouseLeave();
                _destMouseNode = null;
                _tlViewTemplate.Invalidate();
            }
        }

        private void m_oCollapsePanelTemplates_Paint(object sender, PaintEventArgs e)
        {
            // The error text is centred in the area below the header; for a 200 by 300 panel with
            // a 20 pixel header the centre is at (100, 160).
            if (this._templateError && !_collapsePanelTemplates.Collapsed)
            {
                int headerHeight = _collapsePanelTemplates.HeaderHeight;
                Point center = new Point(_collapsePanelTemplates.Width / 2, headerHeight + (_collapsePanelTemplates.Height - headerHeight) / 2);
                string err = CoreLoc.Translated.StrErrorLoadingStructure;
                Size tSize = TextRenderer.MeasureText(err, _collapsePanelTemplates.Font);
                Rectangle rect = new Rectangle(center.X - tSize.Width / 2, center.Y - tSize.Height / 2, tSize.Width, tSize.Height);
                TextRenderer.DrawText(e.Graphics, err, _collapsePanelTemplates.Font, rect, Color.Red);
            }
        }

        private void m_oCollapsePanelTemplates_Resize(object sender, EventArgs e)
        {
            // The message position depends on the panel size, so the panel is repainted on resize.
            if (this._templateError)
                this._collapsePanelTemplates.Invalidate();
        }

        //----------------------------------------------------------------------------------
        private void RebuildTemplate()
        {
            // The flag is cleared first so that only a failure in this rebuild turns the error
            // view on.
            _templateError = false;

            BookmarkTemplate loaded = _activeTemplate;
            if (loaded != null)
            {
                try
                {
                    // Load is attempted only if the template is not loaded yet; a false return and
                    // an exception both drop the template and mark the error.
                    if (!loaded.Loaded && !loaded.Load())
                    {
                        loaded = null;
                        _templateError = true;
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    loaded = null;
                    _templateError = true;
                }
            }

            // Existing nodes are removed before refilling, so a rebuild never shows nodes from the
            // previous template.
            _tlViewTemplate.ClearManualNodes(false);
            if (_templateError)
            {
                // Hiding the tree lets the paint handler's error message show through.
                _tlViewTemplate.Visible = false;
                this._collapsePanelTemplates.Invalidate();
            }
            else
            {
                _tlViewTemplate.Visible = true;
                if (loaded != null)
                {
                    // Each child of the template root becomes one top-level node, with its whole
                    // subtree under it.
                    foreach (BookmarkTemplateChild pChild in loaded.Root)
                    {
                        TLNode node = BuildTemplateNode(pChild);

                        _tlViewTemplate.AddManualNode(node);
                    }
                }
            }
            // The tree is shown fully collapsed after each rebuild.
            _tlViewTemplate.CollapseAll();
            _tlViewTemplate.Rebuild(true);
        }

        //----------------------------------------------------------------------------------
        private TLNode BuildTemplateNode(BookmarkTemplateChild pChild)
        {
            // Builds the view node recursively so the view hierarchy mirrors the template
            // hierarchy; each node gets exactly one TLSubItemTemplate sub-item.
            TLNode node = new TLNode(true, false);
            node.AddSubItem(new TLSubItemTemplate(pChild));

            foreach (BookmarkTemplateChild tc in pChild)
            {
                TLNode child = BuildTemplateNode(tc);
                node.AddChild(child);
            }
            return node;
        }

        //----------------------------------------------------------------------------------
        private BookmarkTemplateDynamicData GetDynamicData(IDocumentContextCore pDocumentContext)
        {
            // Created on first use and stored on the context, so every document keeps its own
            // dynamic texts.
            BookmarkTemplateDynamicData data = pDocumentContext.GetData(DYNAMIC_TEXT_LOOKUP) as BookmarkTemplateDynamicData;
            if (data != null) return data;

            data = new BookmarkTemplateDynamicData();
            pDocumentContext.SetData(DYNAMIC_TEXT_LOOKUP, data);
            return data;
        }

        //----------------------------------------------------------------------------------
        private void ApplyTemplateItem(BookmarkTemplateChild pItem)
        {
            // Without an active document context nothing happens.
            DocumentContext ac = Redline.Core.ActiveDocumentContext;
            if (ac == null) return;

            BookmarkTemplateDynamicData lookup = GetDynamicData(ac);

            Document doc = ac.Document;
            DocSecurityFlags flags = doc.DocSecurityFlags;

            // Both permissions are required; TlViewTemplateMouseMove makes the same checks, so
            // without them no button is hovered or clicked.
            if (!flags.CanAssembleDocument) return;
            if (!flags.CanSaveRemote) return;

            // Walks up Parent until it is no longer a template child and pushes each level, so
            // popping yields root first; for Title, Part, Section the stack pops Title, then Part,
            // then Section.
            BookmarkTemplateChild child = pItem;
            Stack<BookmarkTemplateChild> stack = new Stack<BookmarkTemplateChild>();
            while (child != null)
            {
                stack.Push(child);
                child = child.Parent as BookmarkTemplateChild;
            }

            try
            {
                // All outline changes happen in one transaction, which the finally block closes
                // even on an exception.
                doc.TransactionStart(CoreLoc.Translated.StrAddBookmark, DocTransRebuildEnum.Full, null);

                //make sure we have something
                if (doc.DocCatalog.Outline == null)
                {
                    doc.DocCatalog.CreateOutline();
                }

                TLNode curParent = null;
                TLNode foundNode;

                while (stack.Count > 0)
                {
                    child = stack.Pop();
                    AAction act = null;
                    BBColor? color = null;
                    // Only the clicked item, the last one popped, gets an action for the current
                    // view and the leaf colour; black leaves the colour null, and ancestors
                    // created on the way get neither.
                    if (stack.Count == 0)
                    {
                        act = ac.GenerateActionForCurrentView();

                        BBColor bbColor = child.BookmarkTemplate.LeafColor.ToBBColor();
                        if (bbColor.ToArgb() != BBColor.Black.ToArgb())
                            color = bbColor;
                    }
                    // only use the root bookmark if we explicitly match. ex: Title -> Part -> Section.
                    if (curParent == null)
                    {
                        bool match;
                        // Top-level items are searched among the children of the bookmark view's
                        // first node.
                        foundNode = FindInsertionNode(lookup, this.TLView.Nodes[0].Children, child, out match);
                        if (match)
                        {
                            if (act != null)
                            {
                                ((OutlineItem)foundNode.Tag).Action = act;
                                ((OutlineItem)foundNode.Tag).Color = color;
                            }

                        }
                        else
                        {
                            if (foundNode != null)
                            {
                                // The new item is added as a sibling of the found node, and its
                                // view node is inserted at the found node's index, that is ahead
                                // of it.
                                OutlineItem newSibling = ((OutlineItem)foundNode.Tag).AddSibling(lookup.GetText(child), act, true);
                                newSibling.Color = color;
                                int siblingIndex = foundNode.ChildIndex;

                                foundNode = CreateNode(newSibling);
                                this.TLView.Nodes[0].InsertChild(siblingIndex, foundNode);
                            }
                            else
                            {
                                // With no position found the item is appended as the last
                                // top-level outline child.
                                OutlineItem newChild = doc.DocCatalog.Outline.AddChild(lookup.GetText(child), act);
                                newChild.Color = color;

                                foundNode = CreateNode(newChild);
                                this.TLView.Nodes[0].AddChild(foundNode);
                            }
                            ac.SetData(BOOKMARKS, null);
                        }
                    }
                    else
                    {
                        //lookup to see if node already exists.
                        bool match;
                        // Below the top level the search runs only among the children of the node
                        // chosen for the previous level.
                        foundNode = FindInsertionNode(lookup, curParent.Children, child, out match);
                        if (match)
                        {
                            if (act != null)
                            {
                                // An exact match at the leaf level gets the new action and colour
                                // instead of a duplicate item.
                                OutlineItem olExisting = foundNode.Tag as OutlineItem;
                                Debug.Assert(olExisting != null);

                                olExisting.Action = act;
                                // An existing leaf takes the template color too, which may be
                                // null.
                                olExisting.Color = color;
                            }
                        }
                        else if (foundNode != null)
                        {
                            OutlineItem newSibling = ((OutlineItem)foundNode.Tag).AddSibling(lookup.GetText(child), act, true);
                            newSibling.Color = color;

                            int siblingIndex = foundNode.ChildIndex;

                            foundNode = CreateNode(newSibling);
                            curParent.InsertChild(siblingIndex, foundNode);
                        }
                        else
                        {
                            // The parent's outline item is cast to Outline to add the new child
                            // under it.
                            OutlineItem newChild = ((Outline)(curParent.Tag as OutlineItem)).AddChild(lookup.GetText(child), act);
                            newChild.Color = color;

                            foundNode = CreateNode(newChild);
                            curParent.AddChild(foundNode);
                        }
                    }
                    // The found or created node becomes the parent for the next level; after the
                    // loop it is the leaf's node.
                    curParent = foundNode;
                }

                if (curParent != null)
                {
                    // Every ancestor of the leaf is expanded so the new or updated bookmark can be
                    // seen.
                    TLNode foundNodeExpand = curParent;
                    while (foundNodeExpand != null)
                    {
                        foundNodeExpand.SetCollapse(false);
                        foundNodeExpand = foundNodeExpand.Parent;
                    }
                }

                this.TLView.RebuildLocations(true);

                //make sure we are visible so user knows which bookmark was added
                this.TLView.ScrollToNode(curParent, true);

            }
            finally
            {
                doc.TransactionEnd();
            }
            // Runs after the transaction has ended, followed by a redraw of the document display
            // and this tab.
            this.ClearInactiveDocumentData(doc);

            Redline.Core.RefreshDisplay();
            this.RefreshDisplay();
        }

        //----------------------------------------------------------------------------------
        private TLNode FindInsertionNode(BookmarkTemplateDynamicData pData, IReadOnlyList<TLNode> pNodes, BookmarkTemplateChild pItem, out bool pIsMatch)
        {
            // Returns an existing node whose title equals the item's text, with pIsMatch true;
            // otherwise the node the new item should be inserted ahead of, or null to append at
            // the end.
            pIsMatch = false;
            var templateParent = pItem.Parent;

            // An exact title match wins before any position search.
            foreach (TLNode node in pNodes)
            {
                if (((OutlineItem)node.Tag).Title == pData.GetText(pItem))
                {
                    pIsMatch = true;
                    return node;
                }
            }

            int startFrom = 0; //start all our searching from here since anything before is guaranteed not to match based off our logic.
            bool found = false;

            //Lets try finding something in the sequential "group"
            string startFormat, endFormat;
            int startNum;
            // If the item's text decomposes into format, end and number, every node with the same
            // format and end and a smaller number moves startFrom past it; with numbers 1, 2 and 5
            // at indexes 0 to 2 and 3 for the new item, startFrom becomes 2 and the node numbered
            // 5 is returned.
            if (NumberingUtil.TryDecompose(pData.GetText(pItem), out startFormat, out endFormat, out startNum))
            {
                for (int i = startFrom; i < pNodes.Count; i++)
                {
                    string candidateFormat, candidateEnd;
                    int candidateNum;
                    if (!NumberingUtil.TryDecompose(((OutlineItem)pNodes[i].Tag).Title, out candidateFormat, out candidateEnd, out candidateNum)
                        || candidateFormat != startFormat || candidateEnd != endFormat)
                        continue;

                    if (candidateNum >= startNum)
                        continue;

                    // When every matching candidate is smaller, startFrom ends at the node count,
                    // found is true and null is returned, so the item goes at the end.
                    startFrom = i + 1;
                    found = true;
                }
            }

            //Lets try to find our prev sibling
            if (!found)
            {
                // Each earlier template sibling that appears in the list from startFrom on moves
                // startFrom past it; for template A, B, C, inserting C into nodes A, X, B gives
                // startFrom 1, then 3, which equals the count, so C is appended.
                int itemIndex = templateParent.IndexOf(pItem);
                for (int i = 0; i < itemIndex; i++)
                {
                    BookmarkTemplateChild prevChild = templateParent[i];
                    for (int v = startFrom; v < pNodes.Count; v++)
                    {
                        if (((OutlineItem)pNodes[v].Tag).Title == pData.GetText(prevChild))
                        {
                            found = true;
                            startFrom = v + 1;
                            break;
                        }
                    }
                }

                //default to next sibling
                if (!found)
                {
                    // Reached only when no earlier sibling was found, so the item itself and its
                    // earlier siblings cannot match; the first later sibling present is returned
                    // at its own index and the new item goes ahead of it.
                    foreach (BookmarkTemplateChild nextChild in templateParent)
                    {
                        for (int v = startFrom; v < pNodes.Count; v++)
                        {
                            if (((OutlineItem)pNodes[v].Tag).Title == pData.GetText(nextChild))
                            {
                                found = true;
                                startFrom = v;
                                break;
                            }
                        }
                        if (found) break;
                    }
                }
            }

            // found with startFrom at or past the count means after the last node, which the
            // caller handles by appending.
            if (found && startFrom < pNodes.Count)
                return pNodes[startFrom];
            return null;
        }

        //----------------------------------------------------------------------------------
        private void OnClick_TemplateSelected(BookmarkTemplate bt)
        {
            // Clicks raised while menus or the tree are being rebuilt are ignored.
            if (_loading) return;

            _activeTemplate = bt;
            // The choice goes to the template manager as well, then the structure panel is shown
            // and the bookmarks header removed, since the template panel header sits above it.
            BookmarksManager.Module.TemplateManager.ActiveTemplate = bt;
            this._tsmiStructure.DropDown.Close();
            _collapsePanelTemplates.Show();
            _collapsePanelBookmarks.HeaderHeight = 0;
        }

        //----------------------------------------------------------------------------------
        private void OnManageBookmarkTemplates(object sender, EventArgs e)
        {
            BookmarksManager.Module.TemplateManager.ManageTemplates();
        }

        private void TlViewTemplateMouseMove(object sender, MouseEventArgs e)
        {
            // Without an active document or without both permissions no hover state is set, so no
            // add button can be hovered or clicked.
            Document doc = Redline.Core.ActiveDocument;
            if (doc == null) return;

            DocSecurityFlags flags = doc.DocSecurityFlags;
            if (!flags.CanAssembleDocument) return;
            if (!flags.CanSaveRemote) return;

            // While the text box is open, only the edited item's button state is tracked, so the
            // hover item cannot switch to another row.
            if (_destMouseNode != null && _textBoxDynamic.Visible)
            {
                if (_destMouseNode.MouseMove(e.Location))
                    _tlViewTemplate.Invalidate();
                return;
            }

            bool invalidate = false;

            TLView.MouseNodePositionEnum subpos;
            // A hit on a different row moves the hover state: the old item gets MouseLeave and the
            // new one MouseEnter, and the view is repainted.
            TLNode destMouseTLNode = _tlViewTemplate.FindNodeFromPoint(e.Location, out subpos);
            if (subpos != TLView.MouseNodePositionEnum.NotFound)
            {
                TLSubItemTemplate newMouseNode = destMouseTLNode.GetSubItem(0) as TLSubItemTemplate;
                if (_destMouseNode != newMouseNode)
                {
                    invalidate = true;

                    if (_destMouseNode != null)
                        _destMouseNode.MouseLeave();

                    _destMouseNode = newMouseNode;

                    if (_destMouseNode != null)
                        _destMouseNode.MouseEnter();
                }
                if (_destMouseNode != null)
                if (_destMouseNode.MouseMove(e.Location))
                    invalidate = true;
            }
            else
            {
                if (_destMouseNode != null)
                {
                    invalidate = true;
                    _destMouseNode.MouseLeave();
                    _destMouseNode = null;
                }
            }

            if (invalidate)
                _tlViewTemplate.Invalidate();
        }

        private void TlViewTemplateMouseLeave(object sender, EventArgs e)
        {
            // While editing, leaving the view keeps the hover item and only updates its button
            // state from the current cursor position.
            if (_destMouseNode != null && _textBoxDynamic.Visible)
            {
                if (_destMouseNode.MouseMove(_tlViewTemplate.PointToClient(Cursor.Position)))
                    _tlViewTemplate.Invalidate();
                return;
            }

            if (_destMouseNode == null) return;
            _destMouseNode.MouseLeave();
            _destMouseNode = null;
            _tlViewTemplate.Invalidate();
        }

        private void TlViewTemplateMouseDown(object sender, MouseEventArgs e)
        {
            // A left press on the text part of a row starts editing, which EditDyanmicTextBox
            // allows only for dynamic items.
            if (e.Button == MouseButtons.Left && _destMouseNode != null)
            {
                if (!_destMouseNode.OverButton)
                {
                    EditDyanmicTextBox(_destMouseNode.Item);
                }
            }
        }

        private void TlViewTemplateMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only a left release over the add button acts: with the text box open it commits
                // the edit, which also applies the item, otherwise it applies the item straight
                // away.
                if (_destMouseNode == null) return;
                if (!_destMouseNode.OverButton) return;

                if (_textBoxDynamic.Visible)
                {
                    EndDynamicTextBox(true);
                    return;
                }
                
                ApplyTemplateItem(_destMouseNode.Item);
            }
        }

        private void EditDyanmicTextBox(BookmarkTemplateChild pItem)
        {
            // Non-dynamic items cannot be edited.
            if (pItem.Mode != BookmarkTemplateChild.BookmarkTemplateTextMode.Dynamic) return;

            DocumentContext ac = Redline.Core.ActiveDocumentContext;
            if (ac == null) return;
            BookmarkTemplateDynamicData lookup = GetDynamicData(ac);

            // Prefilled with the value NumberingUtil.Increment derives from the document's stored
            // dynamic text and the item's name; the item is kept in Tag for EndDynamicTextBox.
            _textBoxDynamic.Text = NumberingUtil.Increment(lookup.GetDynamic(pItem), pItem.Name);
            _textBoxDynamic.Tag = pItem;

            ResizeDynamicTextBox();

            _textBoxDynamic.Visible = true;
            _textBoxDynamic.SelectAll();
            _textBoxDynamic.Focus();
        }

        private void EndDynamicTextBox(bool pCommit)
        {
            // Text and item are read before the box is reset, because the reset clears both.
            string text = _textBoxDynamic.Text;
            BookmarkTemplateChild child = _textBoxDynamic.Tag as BookmarkTemplateChild;
            _textBoxDynamic.Visible = false;
            _textBoxDynamic.Text = String.Empty;
            _textBoxDynamic.Tag = null;

            // A commit stores the text as the item's dynamic value for the active document and
            // then applies the item; a cancel stores nothing.
            if (pCommit)
            {
                DocumentContext dc = Redline.Core.ActiveDocumentContext;
                if (dc != null)
                {
                    BookmarkTemplateDynamicData lookup = GetDynamicData(dc);
                    lookup.SetDynamic(child, text);
                }

                ApplyTemplateItem(child);
            }

            // Either way the hover state ends, so the next mouse move starts fresh.
            if (_destMouseNode == null) return;
            _destMouseNode.MouseLeave();
            _tlViewTemplate.Invalidate();
            _destMouseNode = null;
        }

        private void ResizeDynamicTextBox()
        {
            if (_destMouseNode == null) return;

            // The box covers the row's text area without the button square; the Y offset converts
            // from tree view coordinates to template panel coordinates by adding the layout top,
            // the height of row 0 and the top margin.
            Rectangle subRect = _destMouseNode.GetTextRectangle(_destMouseNode.Rectangle);
            _textBoxDynamic.Location = new Point(subRect.X, subRect.Y + _templatesLayout.Top + _templatesLayout.GetRowHeights()[0] + _templatesLayout.Margin.Top);
            _textBoxDynamic.Width = subRect.Width;
            _textBoxDynamic.Height = subRect.Height;
        }

        private void MOTextBoxDynamicKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits and suppresses the key so it is not passed on; Escape cancels.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                EndDynamicTextBox(true);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                EndDynamicTextBox(false);
            }

        }

        private void MOTextBoxDynamicLeave(object sender, EventArgs e)
        {
            // Losing focus cancels the edit unless the pointer is over the add button, so a click
            // on the button, which moves focus, can still commit in TlViewTemplateMouseUp.
            if (_destMouseNode != null && _destMouseNode.OverButton) return;
            EndDynamicTextBox(false);
        }

        //======================================================================================
        //                                  ----Events----
        //======================================================================================
        private void dtb_Resize(object sender, EventArgs e)
        {
            // A zero height is skipped so the panel is not sized to zero; otherwise a 600 pixel
            // tab at 0.25 gives 150 pixels.
            if (_collapsePanelTemplates != null && this.Height > 0)
                this._collapsePanelTemplates.SetHeight((int)(_viewsPercent * this.Height));
        }

        private void m_oCollapsePanelBookmarks_MouseDown(object sender, MouseEventArgs e)
        {
            // A drag starts only when the press is within the top four pixels of the bookmarks
            // panel.
            _onSizer = e.Y < 4;
        }

        private void m_oCollapsePanelBookmarks_MouseUp(object sender, MouseEventArgs e)
        {
            _onSizer = false;
        }

        private void m_oCollapsePanelBookmarks_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.X >= this.Width)
                return;
            // The position is converted to tab coordinates by adding the panel's top, so deltas
            // stay correct while the panel itself moves.
            Point eCoord = new Point(e.Location.X, _collapsePanelBookmarks.Top + e.Y);

            if (_onSizer)
            {
                int maxHeight = Height - _collapsePanelTemplates.HeaderHeight - _collapsePanelBookmarks.HeaderHeight;
                // When MoveOnSizer refuses the move, the last position is not updated, so the next
                // delta is measured from the old point.
                if (!MoveOnSizer(maxHeight, _sizerLastMousePosition, eCoord))
                    return;
            }
            else if (e.Location.Y < 4)
                this.Cursor = CursorManager.ResizeHorizontalSplitter;
            else
                this.Cursor = Cursors.Default;

            _sizerLastMousePosition = eCoord;
        }

        /// <summary>
        /// Moves the split by the vertical delta between two tab positions and returns false when
        /// the move was refused or collapsed the panel.
        /// </summary>
        private bool MoveOnSizer(int pMaxHeight, Point pOldPoint, Point pNewPoint)
        {
            if (pNewPoint.Y >= pMaxHeight)
                return false;

            // The delta is positive when dragging down, which grows the template panel and shrinks
            // the bookmarks panel by the same amount.
            int newTop = pNewPoint.Y - pOldPoint.Y;

            try
            {
                this.SuspendLayout();
                // Dragging the panel below its header height collapses it and resets the fraction
                // to 0.25; for example height 100, header 20 and delta −90 gives 10, which
                // collapses it.
                if (_collapsePanelTemplates.Height + newTop < _collapsePanelTemplates.HeaderHeight)
                {
                    _collapsePanelTemplates.Collapsed = true;
                    _viewsPercent = .25f;
                    _collapsePanelTemplates.SetHeight((int)(_viewsPercent * this.Height));
                    return false;
                }

                // Expanding from collapsed starts from the header height before the delta is
                // added.
                if (_collapsePanelTemplates.Collapsed)
                {
                    _collapsePanelTemplates.Collapsed = false;
                    _collapsePanelTemplates.SetHeight(_collapsePanelTemplates.HeaderHeight);
                }

                _collapsePanelTemplates.SetHeight(_collapsePanelTemplates.Height + newTop);
                _collapsePanelBookmarks.SetHeight(_collapsePanelBookmarks.Height - newTop);
                // The fraction is recomputed so later tab resizes keep the new split; a 150 pixel
                // panel in a 600 pixel tab gives 0.25.
                _viewsPercent = (float)_collapsePanelTemplates.Height / (float)this.Height;
                _collapsePanelBookmarks.Invalidate();
            }
            finally
            {
                // Layout resumes in finally, which also covers the early return after collapsing.
                this.ResumeLayout();
            }

            return true;
        }

        private void m_oCollapsePanelBookmarks_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            _onSizer = false;
        }

        //----------------------------------------------------------------------------------
        public override void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            // This tab's fraction and collapsed state are written ahead of the base settings.
            pXmlTextWriter.WriteElementString(KEY_TEMPLATE_PERCENT, _viewsPercent.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_TEMPLATE_COLLAPSED, _collapsePanelTemplates.Collapsed.ToString());
            base.SaveUserSettings(pXmlTextWriter);
        }

        //================================
        private class TLSubItemTemplate : TLSubItemTextbox
        {
            /// <summary>
            /// One add image shared by all items.
            /// </summary>
            private static readonly Image IMAGE = BBTheme.Theme.Images.Add;
            /// <summary>
            /// One italic font shared by all items, created the first time a dynamic item asks for
            /// its font.
            /// </summary>
            private static Font DYNAMIC_FONT;

            private bool m_bMouseOver = false;
            private Point m_oMousePoint = Point.Empty;

            /// <summary>
            /// The visible text is the template item's name.
            /// </summary>
            public TLSubItemTemplate(BookmarkTemplateChild pItem)
                : base(pItem.Name, false)
            {
                Item = pItem;
                this.m_bMouseOver = false;
                this.m_oMousePoint = Point.Empty;
                this.OverButton = false;
            }

            public BookmarkTemplateChild Item { get; }

            public void MouseEnter()
            {
                m_bMouseOver = true;
            }

            public void MouseLeave()
            {
                m_bMouseOver = false;
                OverButton = false;
            }

            /// <summary>
            /// Records the pointer and returns true only when the over-button state changes,
            /// telling the caller to repaint.
            /// </summary>
            public bool MouseMove(Point pPoint)
            {
                m_oMousePoint = pPoint;
                bool contains = GetImageRectangle(this.Rectangle).Contains(m_oMousePoint);

                if (contains == OverButton) return false;
                OverButton = contains;
                return true;
            }

            public bool OverButton { get; private set; }

            protected override Font Font
            {
                get
                {
                    if (Item.Mode != BookmarkTemplateChild.BookmarkTemplateTextMode.Dynamic)
                        return base.Font;
                    return DYNAMIC_FONT ?? (DYNAMIC_FONT = new Font(base.Font, FontStyle.Italic));
                }
            }

            /// <summary>
            /// Places a square as wide as the row's height at its right end and centres the image
            /// in it; a row at x 0, width 200, height 24 with a 16 by 16 image gives an image at
            /// (180, 4).
            /// </summary>
            private Rectangle GetImageRectangle(Rectangle pRect)
            {
                Size s = FormsUtil.ImageScalingSizeSmall;
                return new Rectangle(pRect.X + pRect.Width - pRect.Height + (pRect.Height - s.Height) / 2, pRect.Y + (pRect.Height - s.Height) / 2, s.Width, s.Height);
            }

            /// <summary>
            /// The text area is the row without that right-hand square.
            /// </summary>
            public Rectangle GetTextRectangle(Rectangle pRect)
            {
                return new Rectangle(pRect.X, pRect.Y, pRect.Width - pRect.Height, pRect.Height);
            }

            public override void PostPaint(Graphics g)
            {
                // The button is drawn only while the row is hovered; over the button its
                // background is first filled with the theme's focus colour blended by the hover
                // opacity.
                if (!m_bMouseOver) return;

                Rectangle r = this.Rectangle;
                Rectangle iconRectangle = GetImageRectangle(r);

                if (this.OverButton)
                {
                    Color c = ExtendedGraphics.CalculateColorBlend(m_oParent.BackColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity);

                    using (Brush tb = new SolidBrush(c))
                    {
                        g.FillRectangle(tb, iconRectangle);
                    }
                }

                g.DrawImage(IMAGE, iconRectangle);
            }

            protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pWordWrap,
                bool pAllowMultiline, bool pPopup)
            {
                // Text is narrowed only while hovering, so it does not run under the button.
                if (m_bMouseOver)
                    pRectangle = GetTextRectangle(pRectangle);
                base.DoPaint(g, pRectangle, pForeColor, pActive, pWordWrap, pAllowMultiline, pPopup);
            }

            public override ATLSubItem Clone()
            {
                // The clone keeps the view, location, width, read-only flag and column but has no
                // parent.
                return new TLSubItemTemplate(Item)
                {
                    m_oTLView = this.m_oTLView,
                    m_oParent = null,
                    m_oLocation = this.m_oLocation,
                    m_iWidth = this.m_iWidth,
                    m_bReadOnly = this.m_bReadOnly,
                    m_oColumn = this.m_oColumn
                };
            }
        }
    }
}
