/*
 * Adds a template-driven bookmark builder above the bookmark tree of the bookmarks dock tab.
 * Initialize moves the existing bookmark toolstrip and tree into a lower collapse panel and adds
 * an upper panel with a template combo box, a manage button and a one-column tree built from the
 * active template's children. Clicking a hovered template row's add button runs ApplyTemplateItem.
 * It walks the item's ancestor chain and finds or creates a matching outline item at each level,
 * and the leaf points at the current view. Dynamic items are first edited in an overlaid text box
 * whose values are kept per document context. A draggable top edge on the bookmark panel sets the
 * fraction of the tab given to templates, which is saved to and loaded from the UI xml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using Mirilix.Core.Application;
using Mirilix.Framework;
using Mirilix.Framework.Tabs;
using Mirilix.Windows.Bookmarks.Template;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme;
using DradeZa;
using DradeZa.Security;
using DradeZa.Util;
using DradeZa.Outlines;
using Mirilix.Windows.Bookmarks.Properties;
using DradeZa.Actions;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.Bookmarks
{
    using static Mirilix.Framework.Redline;
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;

    /// <summary>
    /// Extends DockTabBookmarksEx with the template panel, its hover and edit state, and the
    /// splitter between the two panels; every control is created in Initialize, so no other member
    /// may run before Initialize.
    /// </summary>
    public class DockTabBookmarksEx2 : DockTabBookmarksEx
    {
        /// <summary>
        /// A lookup string used to save dynamic text numbers per document
        /// </summary>
        private const String DYNAMIC_TEXT_LOOKUP = "StructureDynamicLookup";

        /// <summary>
        /// The xml key used to save the percentage of the template view to the UI xml.
        /// </summary>
        private const String KEY_TEMPLATE_PERCENT = "TemplatePercent";

        /// <summary>
        /// The xml key used to save the collapse state of the template panel to the UI xml.
        /// </summary>
        private const String KEY_TEMPLATE_COLLAPSED = "TemplateCollapsed";

        #region Fields

        /// <summary>
        /// Upper panel holding the template toolstrip, template tree and dynamic text box; docked
        /// Top so its height is the part the sizer moves.
        /// </summary>
        private CollapsePanel m_oCollapsePanelTemplates;
        /// <summary>
        /// Lower panel, docked Fill, that takes over the dock tab's original bookmark toolstrip and
        /// tree; its top 4 pixels act as the sizer grip.
        /// </summary>
        private CollapsePanel m_oCollapsePanelBookmarks;
        private TLView m_oTLViewTemplate;
        /// <summary>
        /// The template sub item under the mouse; it stays the target while the dynamic text box is
        /// open, so a later button click applies to the row being edited.
        /// </summary>
        private TLSubItemTemplate m_oDestMouseNode = null;

        /// <summary>
        /// Flag true if the selected template failed to load.
        /// </summary>
        private bool m_bTemplateError = false;

        private NorraReltripWithSpring m_oToolStripTemplate;
        private ToolStripSpringComboBox m_oComboBoxTemplate;

        /// <summary>
        /// Fraction of the dock tab height given to the template panel; for a 400 pixel tab, 0.25
        /// gives a 100 pixel panel. The sizer updates it, dtb_Resize reapplies it and the settings
        /// methods persist it.
        /// </summary>
        private float m_fViewsPercent = 0.25F;

        /// <summary>
        /// Last mouse position over the bookmark panel in dock tab coordinates, from which each
        /// drag step's delta is measured.
        /// </summary>
        private Point m_oSizerLastMousePosition = Point.Empty;
        /// <summary>
        /// True only while a left drag that began inside the sizer grip is in progress.
        /// </summary>
        private bool m_bOnSizer = false;

        /// <summary>
        /// Inline editor for dynamic template text, overlaid on the hovered row; its Tag holds the
        /// BookmarkTemplateChild being edited.
        /// </summary>
        private TextBox m_oTextBoxDyanmic;

        /// <summary>
        /// Flag true if activating a template, causing silenced controls.
        /// </summary>
        private bool m_bLoading = false;

        #endregion

        #region Constructor

        protected internal DockTabBookmarksEx2()
            : base()
        {
            
        }

        #endregion

        #region Intialize

        /// <summary>
        /// Builds both panels, wires the template manager, core and control events, and fills the
        /// template combo box once the core reports its load complete.
        /// </summary>
        public override void Initialize()
        {
            BookmarkTemplateManager pTemplateManager = BookmarksManager.Module.TemplateManager;
            pTemplateManager.OnActiveTemplateChange += new BookmarkTemplateManager.HandlerBookmarkTemplate(TemplateManager_OnActiveTemplateChange);
            pTemplateManager.OnTemplatesUpdate += new PDF.Handler(TemplateManager_OnTemplatesUpdate);
            // Handlers are attached before Register so that any change or update event raised
            // during registration is already routed to this tab.
            pTemplateManager.Register();
            // Initialize DockTabBookmarks
            DockTabBookmarks pDockTabBookmarks = this.DockTabBookmarks;

            // Keeps the template panel at m_fViewsPercent of the tab height whenever the tab
            // resizes.
            pDockTabBookmarks.Resize += new EventHandler(dtb_Resize);


            // Determine the Bookmark collapsepanels setup
            m_oCollapsePanelBookmarks = new CollapsePanel();
            // The four mouse handlers implement the splitter on this panel's top edge.
            m_oCollapsePanelBookmarks.HeaderPaddingOffset = 0;
            m_oCollapsePanelBookmarks.Text = pDockTabBookmarks.Text;
            m_oCollapsePanelBookmarks.Dock = DockStyle.Fill;
            m_oCollapsePanelBookmarks.MouseDown += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseDown);
            m_oCollapsePanelBookmarks.MouseUp += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseUp);
            m_oCollapsePanelBookmarks.MouseMove += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseMove);
            m_oCollapsePanelBookmarks.MouseLeave += new EventHandler(m_oCollapsePanelBookmarks_MouseLeave);
            // Remove these two controls from the dock tab, those will hold the bookmark view
            pDockTabBookmarks.Controls.Remove(pDockTabBookmarks.ToolStrip);
            pDockTabBookmarks.Controls.Remove(pDockTabBookmarks.TLView);
            // Add these controls the the collape panel controls.
            m_oCollapsePanelBookmarks.Controls.Add(pDockTabBookmarks.TLView);
            // In WinForms docking, the control added last is laid out first, so the toolstrip,
            // added after the Fill-docked tree, takes the top strip and the tree fills the rest.
            m_oCollapsePanelBookmarks.Controls.Add(pDockTabBookmarks.ToolStrip);

            // Determine the template collapsepanels setup
            m_oCollapsePanelTemplates = new CollapsePanel();
            m_oCollapsePanelTemplates.HeaderPaddingOffset = 0;
            m_oCollapsePanelTemplates.Text = Properties.Resources.StrStructure;
            m_oCollapsePanelTemplates.Dock = DockStyle.Top;
            // Only a starting height; the first tab resize replaces it with m_fViewsPercent of the
            // tab height.
            m_oCollapsePanelTemplates.Height = 300;
            // The panel paints the load-error message itself while the tree is hidden, and
            // repaints on resize so the message stays centered.
            m_oCollapsePanelTemplates.Paint += new PaintEventHandler(m_oCollapsePanelTemplates_Paint);
            m_oCollapsePanelTemplates.Resize += new EventHandler(m_oCollapsePanelTemplates_Resize);

            // Create the template treelistview
            m_oTLViewTemplate = new TLView();

            m_oTLViewTemplate.Dock = DockStyle.Fill;
            // Manual grouping lets RebuildTemplate add the template nodes directly with
            // AddManualNode.
            m_oTLViewTemplate.GroupStyle = TLView.GroupStyleEnum.Manual;
            m_oTLViewTemplate.AllowTreeSelection = false;
            m_oTLViewTemplate.ShowHeader = false;
            // Add on column
            m_oTLViewTemplate.AddColumn(new TLColumn("Template", 200, true, true));
            m_oTLViewTemplate.ActiveColumnIndex = 0; // only one column
            m_oTLViewTemplate.WordWrap = false;
            m_oTLViewTemplate.SortItems = false;
            m_oTLViewTemplate.PostPaint = true;
            // Default
            m_oTLViewTemplate.UpdateUITheme();
            // Key and wheel input that the template tree does not consume is passed on to the core
            // input manager.
            m_oTLViewTemplate.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(m_oTLViewTemplate_OnBeforeMouseWheel);
            m_oTLViewTemplate.OnKeyDownExtra += new KeyEventHandler(m_oTLViewTemplate_OnKeyDownExtra);
            m_oTLViewTemplate.OnKeyUpExtra += new KeyEventHandler(m_oTLViewTemplate_OnKeyUpExtra);
            m_oTLViewTemplate.MouseMove += new MouseEventHandler(m_oTLViewTemplate_MouseMove);
            m_oTLViewTemplate.MouseDown += new MouseEventHandler(m_oTLViewTemplate_MouseDown);
            m_oTLViewTemplate.MouseUp += new MouseEventHandler(m_oTLViewTemplate_MouseUp);
            m_oTLViewTemplate.MouseLeave += new EventHandler(m_oTLViewTemplate_MouseLeave);
            // The dynamic text box sits at fixed panel coordinates, so it must be moved whenever
            // columns resize or the view scrolls.
            m_oTLViewTemplate.OnColumnResize += new TLView.TLHandler(ResizeDynamicTextBox);
            m_oTLViewTemplate.OnVorHScroll += new TLView.TLHandler(ResizeDynamicTextBox);
            // Create the template toolstrip
            m_oToolStripTemplate = new NorraReltripWithSpring();
            m_oToolStripTemplate.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            m_oToolStripTemplate.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            m_oToolStripTemplate.BackColor = Color.Transparent;
            m_oToolStripTemplate.GripStyle = ToolStripGripStyle.Hidden;
            m_oToolStripTemplate.Dock = DockStyle.Top;

            // Template dropdown
            m_oComboBoxTemplate = new ToolStripSpringComboBox();
            m_oComboBoxTemplate.AutoSize = false;
            m_oComboBoxTemplate.Width = 150;
            m_oComboBoxTemplate.SelectedIndexChanged += new EventHandler(OnComboBoxTemplateSelectedIndexChanged);
            m_oComboBoxTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
            // Shrinks the combo box font to 80 percent of its default size, for example 10 points
            // to 8.
            m_oComboBoxTemplate.Font = new Font(m_oComboBoxTemplate.Font.FontFamily, m_oComboBoxTemplate.Font.Size * .8f);

            // Management button
            ToolStripButton pTemplateManage = new ToolStripButton(Mirilix.Windows.Bookmarks.Properties.Resources.properties);
            pTemplateManage.ToolTipText = Properties.Resources.StrManageStructures;
            pTemplateManage.Click += new EventHandler(OnManageBookmarkTemplates);
            m_oToolStripTemplate.Items.Add(m_oComboBoxTemplate);
            m_oToolStripTemplate.Items.Add(pTemplateManage);

            m_oCollapsePanelTemplates.Controls.Add(m_oTLViewTemplate);
            m_oCollapsePanelTemplates.Controls.Add(m_oToolStripTemplate);


            // Load
            // Templates first, so the bookmarks dock fills the area
            pDockTabBookmarks.Controls.Add(m_oCollapsePanelBookmarks);
            // The Top-docked template panel is added after the Fill-docked bookmark panel so it is
            // laid out first and the bookmark panel fills the remaining area.
            pDockTabBookmarks.Controls.Add(m_oCollapsePanelTemplates);

            // add in the phantom to the bookmarks panel so it can draw properly
            // it's Dock = Fill, so the order is important to get it above all controls
            pDockTabBookmarks.Controls.Remove(m_oTextBoxPhantom);
            m_oCollapsePanelBookmarks.Controls.Add(m_oTextBoxPhantom);
            // Child index 0 places the Fill-docked phantom at the front of the z-order, so it
            // draws over the tree and toolstrip and docks after them.
            m_oCollapsePanelBookmarks.Controls.SetChildIndex(m_oTextBoxPhantom, 0);

            // Add dynamic text box to template panel, it will create a window handle and needs to start invisible
            m_oTextBoxDyanmic = new TextBox();
            m_oTextBoxDyanmic.Visible = false;
            m_oTextBoxDyanmic.KeyDown += new KeyEventHandler(m_oTextBoxDyanmic_KeyDown);
            m_oTextBoxDyanmic.Leave += new EventHandler(m_oTextBoxDyanmic_Leave);
            
            m_oCollapsePanelTemplates.Controls.Add(m_oTextBoxDyanmic);
            // Index 0 keeps the editor above the template tree, so it shows over the row it edits.
            m_oCollapsePanelTemplates.Controls.SetChildIndex(m_oTextBoxDyanmic, 0);

            // Both document handlers drop the hover target, because the template view is cleared
            // before it would get a final mouse leave.
            Core.OnBeforeDocumentContextClose += new Mirilix.Framework.View.HandlerDocumentContext(Core_OnBeforeDocumentContextClose);
            Core.OnBeforeDocumentContextSwitch += new Mirilix.Framework.View.HandlerDocumentContext2(Core_OnBeforeDocumentContextSwitch);
            Core.OnColorUpdate += new PDF.Handler(Core_OnColorUpdate);

            

            // The template list depends on the core having finished loading; if it has not,
            // filling the combo box waits for the load complete event.
            if (Core.IsRedlineLoadComplete)
                this.LoadTemplateDropDown(false);
            else
                Core.OnRedlineLoadComplete += new DradeZa.Handler(() => this.LoadTemplateDropDown(false));
            
        }

        /// <summary>
        /// Catch mouse wheel on the template tlview so it doesn't fall into bookmarks.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns>True if the event should be allowed.  False if canceled.</returns>
        private Boolean m_oTLViewTemplate_OnBeforeMouseWheel(Object sender, MouseEventArgs e)
        {
            // The wheel event is converted to dock tab coordinates; inside the tab it proceeds in
            // the template tree, and outside it goes to the core input manager and is cancelled
            // here.
            DockTabBookmarks pTab = this.DockTabBookmarks;
            Point pPoint = m_oTLViewTemplate.PointToScreen(e.Location);
            pPoint = pTab.PointToClient(pPoint);
            if (pTab.ClientRectangle.Contains(pPoint))
                return true;
            Core.InputManager.MouseWheel(m_oTLViewTemplate, e);
            return false;
        }

        #region Wheel
        /// <summary>
        /// Always true, so the dock tab's wheel events are routed through OnMouseWheel below.
        /// </summary>
        public override bool InterceptMouseWheel
        {
            get { return true; }
        }

        /// <summary>
        /// Sends a wheel event to whichever tree lies under the pointer. The point goes from the
        /// sender's coordinates to screen coordinates, and then to dock tab coordinates for the hit
        /// test against the template panel bounds. The target tree receives a copy of the event
        /// expressed in its own client coordinates. A sender that is not a Control is ignored.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control pWherever = sender as Control;
            if (pWherever != null)
            {
                DockTabBookmarks pTab = this.DockTabBookmarks;
                Point pPoint = pWherever.PointToScreen(e.Location);
                Point pPoint2 = pTab.PointToClient(pPoint);
                // The idea is to figure out the for the event in the correct treelistview, and dispatch it.
                // The TLView is the mouse point, it remains the same.
                // Template, and the mouse point must transform
                if (m_oCollapsePanelTemplates.Bounds.Contains(pPoint2))
                {
                    // The original screen point is converted again, because the template tree's
                    // origin differs from the sender's.
                    Point p = m_oTLViewTemplate.PointToClient(pPoint);

                    e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
                    m_oTLViewTemplate.DoMouseWheel(m_oTLViewTemplate, e);
                }
                else
                {
                    Point p = pTab.TLView.PointToClient(pPoint);

                    e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
                    pTab.TLView.DoMouseWheel(pTab.TLView, e);
                }
            }
        }
        

        #endregion

        private void m_oTLViewTemplate_OnKeyDownExtra(object sender, KeyEventArgs e)
        {
            Core.InputManager.KeyDown(e);
        }

        private void m_oTLViewTemplate_OnKeyUpExtra(object sender, KeyEventArgs e)
        {
            Core.InputManager.KeyUp(e);
        }

        #endregion

        #region Events

        private void TemplateManager_OnActiveTemplateChange(BookmarkTemplate pBookmarkTemplate)
        {
            try
            {
                // m_bLoading suppresses OnComboBoxTemplateSelectedIndexChanged, so setting
                // SelectedItem here does not write back into the manager that raised this event.
                m_bLoading = true;
                // Hidden templates are never in the combo box, so a hidden active template shows
                // as no selection; RebuildTemplate then leaves the tree empty.
                if (pBookmarkTemplate != null && pBookmarkTemplate.Hidden)
                    m_oComboBoxTemplate.SelectedItem = null;
                else
                    m_oComboBoxTemplate.SelectedItem = pBookmarkTemplate;
                this.RebuildTemplate();
            }
            finally
            { m_bLoading = false; }
        }

        private void TemplateManager_OnTemplatesUpdate()
        {
            // Passes true so the tree rebuilds even when the active template is the same object,
            // since its content may have changed.
            this.LoadTemplateDropDown(true);
        }

        /// <summary>
        /// Intercept this event to clear the mouse node, because 
        /// the tlview is cleared before last mouse leave event.
        /// </summary>
        /// <param name="pDocumentContext"></param>
        void Core_OnBeforeDocumentContextClose(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            // Only a hovered row has state to reset; the view is repainted so its add button
            // disappears.
            if (m_oDestMouseNode != null)
            {
                m_oDestMouseNode.MouseLeave();
                m_oDestMouseNode = null;
                m_oTLViewTemplate.Invalidate();
            }
        }

        /// <summary>
        /// Intercept this event to clear the mouse node, because 
        /// the tlview is cleared before last mouse leave event.
        /// </summary>
        /// <param name="pOldDocumentContext"></param>
        /// <param name="pNewDocumentContext"></param>
        void Core_OnBeforeDocumentContextSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pOldDocumentContext, Mirilix.Core.Framework.DocumentView.IDocumentContextCore pNewDocumentContext)
        {
            if (m_oDestMouseNode != null)
            {
                m_oDestMouseNode.MouseLeave();
                m_oDestMouseNode = null;
                m_oTLViewTemplate.Invalidate();
            }
        }

        private void Core_OnColorUpdate()
        {
            // Reapplies the UI theme to the template tree when the core reports a color change.
            m_oTLViewTemplate.UpdateUITheme();
        }

        /// <summary>
        /// Loads the ComboBox with templates.  Sets the default template as the selected item.
        /// </summary>
        /// <param name="pForceRebuildTemplate"></param>
        private void LoadTemplateDropDown(Boolean pForceRebuildTemplate)
        {
            try
            {
                // The previous selection is captured before the combo box is cleared, so the
                // rebuild is skipped when the active template is unchanged.
                m_bLoading = true;
                BookmarkTemplate pSelectedTemplate = m_oComboBoxTemplate.SelectedItem as BookmarkTemplate;
                BookmarkTemplateManager pManager = BookmarksManager.Module.TemplateManager;
                // Called before the list is read, so a default template exists.
                pManager.GuaranteeDefault();

                m_oComboBoxTemplate.Items.Clear();
                foreach (BookmarkTemplate pItem in pManager)
                    if (!pItem.Hidden)
                        m_oComboBoxTemplate.Items.Add(pItem);
                BookmarkTemplate pActiveTemplate = pManager.ActiveTemplate;
                if (pActiveTemplate != null && pActiveTemplate.Hidden)
                    pActiveTemplate = null;
                // A null or hidden active template leaves the combo box with no selection.
                m_oComboBoxTemplate.SelectedItem = pActiveTemplate;

                if (pForceRebuildTemplate || pSelectedTemplate != pActiveTemplate)
                    this.RebuildTemplate();
            }
            finally
            { m_bLoading = false; }
        }

        /// <summary>
        /// Use a coll panel paint event to draw the error message text.  This was done
        /// to draw over the treelistview in the collpanel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_oCollapsePanelTemplates_Paint(object sender, PaintEventArgs e)
        {
            if (m_bTemplateError && !m_oCollapsePanelTemplates.Collapsed)
            {
                // The message is centered in the area below the header and toolstrip. For a 200 by
                // 300 panel with a 20 pixel header and a 25 pixel toolstrip, iTop is 45 and the
                // center is (100, 45 + 255 / 2) = (100, 172).
                Int32 iTop = m_oCollapsePanelTemplates.HeaderHeight + m_oToolStripTemplate.Height;
                Point pCenter = new Point(m_oCollapsePanelTemplates.Width / 2, iTop + (m_oCollapsePanelTemplates.Height - iTop) / 2);
                String strText = Properties.Resources.StrErrorLoadingStructure;
                Size cSize = TextRenderer.MeasureText(strText, m_oCollapsePanelTemplates.Font);

                Rectangle rText = new Rectangle(pCenter.X - cSize.Width / 2, pCenter.Y - cSize.Height / 2, cSize.Width, cSize.Height);
                TextRenderer.DrawText(e.Graphics, strText, m_oCollapsePanelTemplates.Font, rText, Color.Red);
            }
        }

        private void m_oCollapsePanelTemplates_Resize(object sender, EventArgs e)
        {
            // The error text position depends on the panel size, so it is repainted after each
            // resize while the error shows.
            if (m_bTemplateError)
                m_oCollapsePanelTemplates.Invalidate();
        }

        /// <summary>
        /// Refills the template tree from the combo box selection. An unloaded template is loaded
        /// on demand, and a false result or an exception marks the error state. In the error state
        /// the tree is hidden, so the panel's own paint shows the message. With no selection the
        /// tree is shown empty. The result is always fully collapsed and rebuilt.
        /// </summary>
        private void RebuildTemplate()
        {
            m_bTemplateError = false;
            BookmarkTemplate pTemplate = m_oComboBoxTemplate.SelectedItem as BookmarkTemplate;
            if (pTemplate != null)
            {
                try
                {
                    if (!pTemplate.Loaded && !pTemplate.Load())
                    {
                        pTemplate = null;
                        m_bTemplateError = true;
                    }
                }
                catch (Exception pException)
                {
                    PDFUtil.Report.Err(pException);
                    pTemplate = null;
                    m_bTemplateError = true;
                }
            }
            // Cleared in every case so nodes from a previous template never remain.
            m_oTLViewTemplate.ClearManualNodes(false);
            if (m_bTemplateError)
            {
                m_oTLViewTemplate.Visible = false;
                m_oCollapsePanelTemplates.Invalidate();
            }
            else
            {
                m_oTLViewTemplate.Visible = true;
                if (pTemplate != null)
                {
                    BookmarkTemplateRoot pRoot = pTemplate.Root;
                    foreach (BookmarkTemplateChild pChild in pRoot)
                    {
                        TLNode pNode = BuildTemplateNode(pChild);
                        m_oTLViewTemplate.AddManualNode(pNode);
                    }
                }
            }
            m_oTLViewTemplate.CollapseAll();
            m_oTLViewTemplate.Rebuild(true);
        }

        /// <summary>
        /// Recursively mirrors a template child and all its descendants as tree nodes; each node
        /// carries a single TLSubItemTemplate that links back to its template child.
        /// </summary>
        private TLNode BuildTemplateNode(BookmarkTemplateChild pChild)
        {
            TLNode pNode = new TLNode();
            pNode.AddSubItem(new TLSubItemTemplate(pChild));
            foreach (BookmarkTemplateChild pChildChild in pChild)
            {
                TLNode pNodeChild = BuildTemplateNode(pChildChild);
                pNode.AddChild(pNodeChild);
            }
            return pNode;
        }

        /// <summary>
        /// Returns the dynamic text values stored on a document context, creating and storing an
        /// empty set the first time, so edited values are kept separately for each open document.
        /// </summary>
        private BookmarkTemplateDynamicData GetDynamicData(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            BookmarkTemplateDynamicData pData = pDocumentContext.GetData(DYNAMIC_TEXT_LOOKUP) as BookmarkTemplateDynamicData;
            if (pData == null)
            {
                pData = new BookmarkTemplateDynamicData();
                pDocumentContext.SetData(DYNAMIC_TEXT_LOOKUP, pData);
            }
            return pData;
        }

        /// <summary>
        /// Adds the bookmark path for a template item to the active document. The item and its
        /// ancestors, up to the first Parent that is not a BookmarkTemplateChild, are pushed on a
        /// stack, so popping goes from the top level down. At each level FindInsertionNode either
        /// finds an outline item with the same text, which is reused, or a node to insert before;
        /// when it finds neither, a new item is appended. Only the leaf gets an action for the
        /// current view and the leaf color. All changes happen in one document transaction.
        /// </summary>
        private void ApplyTemplateItem(BookmarkTemplateChild pItem)
        {
            Mirilix.Framework.View.DocumentContext pDocumentContext = Core.ActiveDocumentContext;
            if (pDocumentContext == null)
                return;
            BookmarkTemplateDynamicData pData = GetDynamicData(pDocumentContext);
            Document pDocument = pDocumentContext.Document;
            DocSecurityFlags pFlags = pDocument.DocSecurityFlags;
            // Without both assemble and remote-save permission the document is left unchanged.
            if (!pFlags.CanAssembleDocument || !pFlags.CanSaveRemote)
                return;
            BookmarkTemplateChild pChild = pItem;
            Stack<BookmarkTemplateChild> pStack = new Stack<BookmarkTemplateChild>();
            for (; pChild != null; pChild = pChild.Parent as BookmarkTemplateChild)
                pStack.Push(pChild);

            DockTabBookmarks pDockTab = this.DockTabBookmarks;
            // Add a transaction
            try
            {
                pDocument.TransactionStart(Properties.Resources.StrAddBookmark, DocTransRebuildEnum.Bookmarks, null);
                // The outline root must exist before top-level items are added to it below.
                if (pDocument.DocCatalog.Outline == null)
                    pDocument.DocCatalog.CreateOutline();

                TLNode pTLParentNode = null;
                while (pStack.Count > 0)
                {
                    pChild = pStack.Pop();
                    AAction pAction = null;
                    BBColor? pColor = null;
                    // An empty stack means this is the clicked leaf. Only the leaf gets a
                    // destination, and its color is kept only when it is not black, so a black
                    // leaf color leaves the item's color unset.
                    if (pStack.Count == 0)
                    {
                        Page pPage = pDocumentContext.ActivePage;
                        pAction = pDocumentContext.GenerateActionForCurrentView();
                        BBColor pColor1 = pChild.BookmarkTemplate.LeafColor.ToBBColor();
                        if (pColor1.ToArgb() != BBColor.Black.ToArgb())
                            pColor = pColor1;
                    }
                    TLNode pTLNode = null;
                    if (pTLParentNode == null)
                    {
                        Boolean bIsMatch;
                        pTLNode = FindInsertionNode(pData, pDockTab.TLView.Nodes, pChild, out bIsMatch);
                        if (bIsMatch)
                        {
                            // A reused ancestor is left unchanged; a reused leaf has its action
                            // and color replaced, so applying the same item again retargets the
                            // existing bookmark.
                            if (pAction != null)
                            {
                                OutlineItem pOutlineItem = pTLNode.Tag as OutlineItem;
                                pOutlineItem.Action = pAction;
                                pOutlineItem.Color = pColor;
                            }
                        }
                        else
                        {
                            if (pTLNode != null)
                            {
                                // The new outline item is made a sibling of the returned node, and
                                // the tree node is inserted at that node's index, so it appears
                                // just before it.
                                OutlineItem pOutlineItem = (pTLNode.Tag as OutlineItem).AddSibling(pData.GetText(pChild), pAction, true);
                                pOutlineItem.Color = pColor;
                                Int32 iChildIndex = pTLNode.ChildIndex;
                                pTLNode = pDockTab.CreateNode(pOutlineItem);
                                pDockTab.TLView.InsertManualNode(iChildIndex, pTLNode);
                            }
                            else
                            {
                                OutlineItem pOutlineItem = pDocument.DocCatalog.Outline.AddChild(pData.GetText(pChild), pAction);
                                pOutlineItem.Color = pColor;
                                pTLNode = pDockTab.CreateNode(pOutlineItem);
                                pDockTab.TLView.AddManualNode(pTLNode);
                            }
                            // Whenever a new top-level outline item is created, the context's
                            // "Bookmarks" data entry is reset.
                            pDocumentContext.SetData("Bookmarks", null);
                        }
                    }
                    else
                    {
                        Boolean bIsMatch;
                        pTLNode = FindInsertionNode(pData, pTLParentNode.Children, pChild, out bIsMatch);
                        if (bIsMatch)
                        {
                            if (pAction != null)
                            {
                                var pOutlineItem = pTLNode.Tag as OutlineItem;
                                pOutlineItem.Action = pAction;
                                pOutlineItem.Color = pColor;
                            }
                        }
                        else if (pTLNode != null)
                        {
                            OutlineItem pOutlineItem = (pTLNode.Tag as OutlineItem).AddSibling(pData.GetText(pChild), pAction, true);
                            pOutlineItem.Color = pColor;
                            Int32 iChildIndex = pTLNode.ChildIndex;
                            pTLNode = pDockTab.CreateNode(pOutlineItem);
                            pTLParentNode.InsertChild(iChildIndex, pTLNode);
                        }
                        else
                        {
                            OutlineItem pOutlineItem = (pTLParentNode.Tag as OutlineItem).AddChild(pData.GetText(pChild), pAction);
                            pOutlineItem.Color = pColor;
                            pTLNode = pDockTab.CreateNode(pOutlineItem);
                            pTLParentNode.AddChild(pTLNode);
                        }
                    }
                    // The node found or created at this level becomes the parent searched at the
                    // next level.
                    pTLParentNode = pTLNode;
                }
                if (pTLParentNode != null)
                {
                    // Expands every node from the leaf up to the root, so the final bookmark is
                    // visible once locations are rebuilt.
                    for (TLNode pCurrent = pTLParentNode; pCurrent != null; pCurrent = pCurrent.Parent)
                        pCurrent.SetCollapse(false);
                }
                pDockTab.TLView.RebuildLocations(true);

                pDockTab.TLView.ForceNodeVisible(pTLParentNode, true);
            }
            finally
            {
                // End the transact
                pDocument.TransactionEnd();
            }
            // These calls run after TransactionEnd, which the finally block always runs.
            pDockTab.ClearInactiveDocumentTab(pDocument);
            Core.RefreshDisplay();
            this.RefreshDisplay();
        }

        /// <summary>
        /// Returns the node to reuse or to insert before, with pIsMatch true only for a title equal
        /// to the item's text. Null means the new item is appended at the end. Priority goes exact
        /// title, then numbering, then the template's sibling order.
        /// </summary>
        private TLNode FindInsertionNode(BookmarkTemplateDynamicData pData, List<TLNode> pNodes, BookmarkTemplateChild pItem, out Boolean pIsMatch)
        {
            pIsMatch = false;
            ABookmarkTemplateNode pTemplateParent = pItem.Parent;
            // First perform the 'add exact match' case, those take precedence
            foreach (TLNode pNode in pNodes)
            {
                OutlineItem pOutLineItem = pNode.Tag as OutlineItem;
                if (pOutLineItem.Title == pData.GetText(pItem))
                {
                    pIsMatch = true;
                    return pNode;
                }
            }
            // Second perform the 'numbering' case, these take precedence, insert with '2' not '3'
            Int32 iIndexStart = 0;
            Boolean bNumberingMatch = false;
            String strPrefix, strSuffix;
            Int32 iNumber;
            // When the item text and titles decompose into the same prefix and suffix, the
            // insertion point goes after the last such title with a smaller number. With numbers
            // 1, 2, 5 at indexes 0 to 2 and an item numbered 3, iIndexStart ends at 2, so the item
            // goes before 5. With an item numbered 6 it ends at 3, which equals Count, so the
            // result is null and the item is appended.
            if (NumberingUtil.TryDecompose(pData.GetText(pItem), out strPrefix, out strSuffix, out iNumber))
            {
                for (int iIndex = iIndexStart; iIndex < pNodes.Count; iIndex++)
                {
                    OutlineItem pOutLineItem = pNodes[iIndex].Tag as OutlineItem;
                    String strSamePrefix, strSameSuffix;
                    Int32 iSameNumber; ;
                    if (NumberingUtil.TryDecompose(pOutLineItem.Title, out strSamePrefix, out strSameSuffix, out iSameNumber))
                    {
                        if (strSamePrefix == strPrefix && strSameSuffix == strSuffix)
                        {
                            if (iNumber > iSameNumber)
                            {
                                iIndexStart = iIndex + 1;
                                bNumberingMatch = true;
                            }
                        }
                    }
                }
            }
            // Sibling rules apply only when no numbered title has a smaller number.
            if (!bNumberingMatch)
            {
                // Third sibling rules 
                // Build Before phase
                Int32 iMatchIndex = pTemplateParent.IndexOf(pItem);
                // Each template sibling before the item is searched from the current start, and
                // each hit moves the start past it. The start ends just after the latest preceding
                // sibling found, and the item goes in directly after it.
                for (int iPreviousIndex = 0; iPreviousIndex < iMatchIndex; iPreviousIndex++)
                {
                    BookmarkTemplateChild pPrevious = pTemplateParent[iPreviousIndex];
                    for (int iIndex = iIndexStart; iIndex < pNodes.Count; iIndex++)
                    {
                        OutlineItem pOutLineItem = pNodes[iIndex].Tag as OutlineItem;
                        if (pOutLineItem.Title == pData.GetText(pPrevious))
                        {
                            bNumberingMatch = true;
                            iIndexStart = iIndex + 1;
                            break;
                        }
                    }
                }
                // When no earlier sibling exists in the outline, the first node matching any
                // sibling, in template order, becomes the node to insert before. Earlier siblings
                // and the item itself are already known not to match, so only later siblings can
                // hit.
                if (!bNumberingMatch)
                {
                    // Build After phase
                    for (int iIndexBio = 0; iIndexBio < pTemplateParent.Count; iIndexBio++)
                    {
                        BookmarkTemplateChild pChild = pTemplateParent[iIndexBio];

                        for (int iIndex = iIndexStart; iIndex < pNodes.Count; iIndex++)
                        {
                            OutlineItem pOutLineItem = pNodes[iIndex].Tag as OutlineItem;
                            if (pOutLineItem.Title == pData.GetText(pChild))
                            {
                                bNumberingMatch = true;
                                iIndexStart = iIndex;
                                break;
                            }
                        }
                        if (bNumberingMatch)
                            break;
                    }
                }
            }
            // A start past the last node, after a hit on the final node, yields null so the caller
            // appends.
            if (bNumberingMatch && iIndexStart < pNodes.Count)
                return pNodes[iIndexStart];
            return null;
        }

        private void OnComboBoxTemplateSelectedIndexChanged(object sender, EventArgs e)
        {
            // Programmatic selection changes made while loading are ignored; only a user choice
            // reaches the manager.
            if (m_bLoading)
                return;
            // Set the manager active template
            BookmarkTemplate pTemplate = m_oComboBoxTemplate.SelectedItem as BookmarkTemplate;
            // No rebuild is done here; the view is rebuilt only by the handlers of the manager's
            // events.
            BookmarkTemplateManager pManager = BookmarksManager.Module.TemplateManager;
            // Making sure the manager's event gets fired
            pManager.ActiveTemplate = pTemplate;
        }

        private void OnManageBookmarkTemplates(object sender, EventArgs e)
        {
            BookmarksManager.Module.TemplateManager.ManageTemplates();
        }

        #endregion

        #region Template TLView Event

        private void m_oTLViewTemplate_MouseMove(object sender, MouseEventArgs e)
        {
            // Hover tracking needs an active document with assemble and remote-save permission.
            // Without it no row becomes the target, so clicks on the template tree do nothing.
            Document pDocument = Core.ActiveDocument;
            if (pDocument == null)
                return;
            DocSecurityFlags pFlags = pDocument.DocSecurityFlags;
            if (!pFlags.CanAssembleDocument || !pFlags.CanSaveRemote)
                return;

            // While the dynamic editor is open the target row is fixed; only its button hover
            // state is updated.
            if (m_oDestMouseNode != null && m_oTextBoxDyanmic.Visible)
            {
                if (m_oDestMouseNode.MouseMove(e.Location))
                    m_oTLViewTemplate.Invalidate();
                return;
            }
            Boolean bInvalidate = false;
            TLView.MouseNodePositionEnum res;
            TLNode pNode = m_oTLViewTemplate.FindNodeFromPoint(e.Location, out res);
            // Moving to a different row calls MouseLeave on the old one and MouseEnter on the new
            // one. The view is repainted only when the row or the button hover state changes.
            if (res != TLView.MouseNodePositionEnum.DeadZone)
            {
                ATLSubItem pSubItem = pNode.GetSubItem(0);
                TLSubItemTemplate pNext = pSubItem as TLSubItemTemplate;
                if (m_oDestMouseNode != pNext)
                {
                    bInvalidate = true;
                    if (m_oDestMouseNode != null)
                        m_oDestMouseNode.MouseLeave();
                    m_oDestMouseNode = pNext;
                    if (m_oDestMouseNode != null)
                        m_oDestMouseNode.MouseEnter();
                }
                if (m_oDestMouseNode != null && m_oDestMouseNode.MouseMove(e.Location))
                    bInvalidate = true;
            }
            else
            {
                if (m_oDestMouseNode != null)
                {
                    bInvalidate = true;
                    m_oDestMouseNode.MouseLeave();
                    m_oDestMouseNode = null;
                }
            }

            if (bInvalidate)
                m_oTLViewTemplate.Invalidate();
        }

        private void m_oTLViewTemplate_MouseLeave(object sender, EventArgs e)
        {
            // While editing, the target is kept even when the pointer leaves the tree. Its button
            // state is recomputed from the cursor position, so a click on the button still commits
            // the edit.
            if (m_oDestMouseNode != null && m_oTextBoxDyanmic.Visible)
            {
                if (m_oDestMouseNode.MouseMove(m_oTLViewTemplate.PointToClient(Cursor.Position)))
                    m_oTLViewTemplate.Invalidate();
            }
            else if (m_oDestMouseNode != null)
            {
                m_oDestMouseNode.MouseLeave();
                m_oDestMouseNode = null;
                m_oTLViewTemplate.Invalidate();
            }
        }

        private void m_oTLViewTemplate_MouseDown(object sender, MouseEventArgs e)
        {
            // A left press on the row text, not the button, opens the editor; EditDyanmicTextBox
            // does nothing for non-dynamic items.
            if (e.Button == MouseButtons.Left && m_oDestMouseNode != null && !m_oDestMouseNode.OverButton)
                EditDyanmicTextBox(m_oDestMouseNode.Item);
        }

        private void m_oTLViewTemplate_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing on the button commits an open edit, which applies the item with the new
            // text, or otherwise applies the item at once.
            if (e.Button == MouseButtons.Left && m_oDestMouseNode != null && m_oDestMouseNode.OverButton)
            {
                if (m_oTextBoxDyanmic.Visible)
                    EndDynamicTextBox(true);
                else
                    ApplyTemplateItem(m_oDestMouseNode.Item);
            }
        }

        #endregion

        #region Dyanamic Support

        /// <summary>
        /// Ensures the text box is visible and setup to edit the dynamic data of the given parameter.
        /// </summary>
        /// <param name="pItem"></param>
        /// <returns></returns>
        private Boolean EditDyanmicTextBox(BookmarkTemplateChild pItem)
        {
            // Only dynamic items are edited; the result tells whether the editor opened. The
            // proposed text comes from NumberingUtil.Increment, given the value last stored for
            // this item in the active document and the item's name.
            if (pItem.Mode != BookmarkTemplateChild.BookmarkTemplateTextMode.Dynamic)
                return false;
            Mirilix.Framework.View.DocumentContext pDocumentContext = Core.ActiveDocumentContext;
            if (pDocumentContext == null)
                return false;
            BookmarkTemplateDynamicData pData = GetDynamicData(pDocumentContext);
            m_oTextBoxDyanmic.Text = NumberingUtil.Increment(pData.GetDynamic(pItem), pItem.Name);
            m_oTextBoxDyanmic.Tag = pItem;
            ResizeDynamicTextBox();
            m_oTextBoxDyanmic.Visible = true;
            m_oTextBoxDyanmic.SelectAll();
            m_oTextBoxDyanmic.Focus();
            return true;
        }

        /// <summary>
        /// Ends the edit mode of the text box related to dynamic text.  If pCommit is true,
        /// then the contents of the text box will replace the dynamic value, then the text
        /// will be applied as a bookmark.  If pCommit if false, then the text box will clean up
        /// and assume nothing has changed.
        /// 
        /// !IMPORTANT! The text box's event may cause tooling to reset and thus EndDynamicTextBox
        /// to trigger.  In essence, this call may be reentrant.
        /// </summary>
        /// <param name="pCommit"></param>
        private void EndDynamicTextBox(Boolean pCommit)
        {
            // Text and item are read, and the box is hidden and reset, before anything else. A
            // reentrant call then finds the editor already closed and cleared.
            String strText = m_oTextBoxDyanmic.Text;
            BookmarkTemplateChild pItem = m_oTextBoxDyanmic.Tag as BookmarkTemplateChild;
            m_oTextBoxDyanmic.Visible = false;
            m_oTextBoxDyanmic.Text = String.Empty;
            m_oTextBoxDyanmic.Tag = null;
            if (pCommit)
            {
                Mirilix.Framework.View.DocumentContext pDocumentContext = Core.ActiveDocumentContext;
                if (pDocumentContext != null)
                {
                    BookmarkTemplateDynamicData pData = GetDynamicData(pDocumentContext);
                    // The committed text is stored in the active document's dynamic data before
                    // ApplyTemplateItem, which reads that data when it builds the titles.
                    pData.SetDynamic(pItem, strText);
                }
                this.ApplyTemplateItem(pItem);
            }

            // The hover target is dropped after every edit, so the next mouse move finds the row
            // afresh.
            if (m_oDestMouseNode != null)
            {
                m_oDestMouseNode.MouseLeave();
                m_oTLViewTemplate.Invalidate();
                m_oDestMouseNode = null;
            }
        }

        /// <summary>
        /// Places the editor over the target row's text area, which excludes the button square. The
        /// row rectangle is in tree coordinates, and the Y offset by the toolstrip's Bottom maps it
        /// to the panel that owns the text box.
        /// </summary>
        private void ResizeDynamicTextBox()
        {
            if (m_oDestMouseNode == null)
                return;
            Rectangle pTextRect = m_oDestMouseNode.GetTextRectangle(m_oDestMouseNode.Rectangle);
            Point pLocation = m_oDestMouseNode.Location;
            m_oTextBoxDyanmic.Location = new Point(pTextRect.X, pTextRect.Y + m_oToolStripTemplate.Bottom);
            m_oTextBoxDyanmic.Width = pTextRect.Width;
            m_oTextBoxDyanmic.Height = pTextRect.Height;
        }

        private void m_oTextBoxDyanmic_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return is consumed, so the text box does not process the key itself, and then
                // the edit commits.
                e.SuppressKeyPress = true;
                e.Handled = true;
                EndDynamicTextBox(true);
            }
            else if (e.KeyCode == Keys.Escape)
                EndDynamicTextBox(false);

        }

        private void m_oTextBoxDyanmic_Leave(object sender, EventArgs e)
        {
            // Focus leaves the box when the add button is pressed; in that case the edit stays
            // open so that MouseUp can commit it.
            if (m_oDestMouseNode != null && m_oDestMouseNode.OverButton)
                return;
            EndDynamicTextBox(false);
        }

        #endregion

        #region Template Sizer


        private void dtb_Resize(object sender, EventArgs e)
        {
            DockTabBookmarks pTab = this.DockTabBookmarks;
            // Skipped while the tab has zero height, which would set the panel height to 0.
            if (m_oCollapsePanelTemplates != null && pTab.Height > 0)
                m_oCollapsePanelTemplates.SetHeight((Int32)(m_fViewsPercent * pTab.Height));
        }

        private void m_oCollapsePanelBookmarks_MouseDown(object sender, MouseEventArgs e)
        {
            // Dragging starts only when the press is within the bookmark panel's top 4 pixels.
            m_bOnSizer = e.Y < 4;
        }

        private void m_oCollapsePanelBookmarks_MouseUp(object sender, MouseEventArgs e)
        {
            m_bOnSizer = false;
        }

        private void m_oCollapsePanelBookmarks_MouseMove(object sender, MouseEventArgs e)
        {
            DockTabBookmarks pDockTabBookmarks = this.DockTabBookmarks;
            if (e.X < pDockTabBookmarks.Width)
            {
                // The position is converted to dock tab coordinates, because the bookmark panel
                // itself moves as the sizer drags.
                Point pMouse = new Point(e.Location.X, m_oCollapsePanelBookmarks.Top + e.Y);
                if (m_bOnSizer)
                {
                    Int32 iMaxHeight = pDockTabBookmarks.Height - m_oCollapsePanelTemplates.HeaderHeight - m_oCollapsePanelBookmarks.HeaderHeight;
                    // When MoveOnSizer returns false, the last position is not updated, so the
                    // next move measures from the same point.
                    if (!MoveOnSizer(iMaxHeight, m_oSizerLastMousePosition, pMouse))
                        return;
                }
                else
                {
                    if (e.Location.Y < 4)
                        pDockTabBookmarks.Cursor = Cursors.HSplit;
                    else
                        pDockTabBookmarks.Cursor = Cursors.Default;
                }
                m_oSizerLastMousePosition = pMouse;
            }
        }

        /// <summary>
        /// Moves the panel boundary by the vertical mouse delta and returns true when the move was
        /// applied. A point at or below pMaxHeight is rejected. Shrinking the template panel below
        /// its header height collapses it and resets it to 25 percent of the tab. Dragging a
        /// collapsed panel expands it from its header height. For a 400 pixel tab, a 100 pixel
        /// panel and a delta of +20, the panel becomes 120 pixels, the bookmark panel shrinks by 20
        /// and m_fViewsPercent becomes 0.3.
        /// </summary>
        internal Boolean MoveOnSizer(Int32 pMaxHeight, Point pOldPoint, Point pNewPoint)
        {
            DockTabBookmarks pControl = this.DockTabBookmarks;
            if (pNewPoint.Y < pMaxHeight)
            {
                Int32 iDelta = pNewPoint.Y - pOldPoint.Y;
                try
                {
                    pControl.SuspendLayout();
                    Int32 iNewTemplateHeight = m_oCollapsePanelTemplates.Height + iDelta;
                    if (iNewTemplateHeight < m_oCollapsePanelTemplates.HeaderHeight)
                    {
                        m_oCollapsePanelTemplates.Collapsed = true;
                        m_fViewsPercent = .25f;
                        m_oCollapsePanelTemplates.SetHeight((Int32)(m_fViewsPercent * pControl.Height));
                        return false;
                    }
                    else
                    {
                        if (m_oCollapsePanelTemplates.Collapsed)
                        {
                            m_oCollapsePanelTemplates.Collapsed = false;
                            m_oCollapsePanelTemplates.SetHeight(m_oCollapsePanelTemplates.HeaderHeight);
                        }
                    }
                    m_oCollapsePanelTemplates.SetHeight(m_oCollapsePanelTemplates.Height + iDelta);
                    m_oCollapsePanelBookmarks.SetHeight(m_oCollapsePanelBookmarks.Height - iDelta);
                    m_fViewsPercent = (Single)m_oCollapsePanelTemplates.Height / (Single)pControl.Height;

                    m_oCollapsePanelBookmarks.Invalidate();
                    return true;
                }
                finally
                { pControl.ResumeLayout(); }
            }
            else
                return false;
        }

        private void m_oCollapsePanelBookmarks_MouseLeave(object sender, EventArgs e)
        {
            this.DockTabBookmarks.Cursor = Cursors.Default;
            m_bOnSizer = false;
        }

        #endregion

        #region Load and Save

        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            // A missing or empty percent element leaves the current fraction, 0.25 by default.
            // Parsing uses PDFUtil.NFI, the same format SaveUserSettings writes.
            XmlNode pXmlNodeTemplatePercent = pXmlNode.SelectSingleNode(KEY_TEMPLATE_PERCENT);
            if (pXmlNodeTemplatePercent != null && !String.IsNullOrEmpty(pXmlNodeTemplatePercent.FirstChild.Value))
                float.TryParse(pXmlNodeTemplatePercent.FirstChild.Value, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out m_fViewsPercent);

            // A missing or empty collapsed element loads the template panel collapsed.
            Boolean bIsCollapsed = true;
            pXmlNodeTemplatePercent = pXmlNode.SelectSingleNode(KEY_TEMPLATE_COLLAPSED);
            if (pXmlNodeTemplatePercent != null && !String.IsNullOrEmpty(pXmlNodeTemplatePercent.FirstChild.Value))
                Boolean.TryParse(pXmlNodeTemplatePercent.FirstChild.Value, out bIsCollapsed);
            m_oCollapsePanelTemplates.Collapsed = bIsCollapsed;

            base.LoadUserSettings(pXmlNode);
        }

        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // The percent is written with PDFUtil.NFI so LoadUserSettings parses it back
            // regardless of the user's culture.
            pXmlTextWriter.WriteElementString(KEY_TEMPLATE_PERCENT, m_fViewsPercent.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_TEMPLATE_COLLAPSED, m_oCollapsePanelTemplates.Collapsed.ToString());
            base.SaveUserSettings(pXmlTextWriter);
        }

        #endregion

        /// <summary>
        /// Tree sub item for one template child, tracking hover and whether the pointer is over the
        /// add button drawn in a row-height square at the right end. While hovered, the text is
        /// clipped to the area left of that square. Dynamic items are drawn in italics with a font
        /// shared by all instances, created from the first base font it sees.
        /// </summary>
        private class TLSubItemTemplate : TLSubItemTextbox
        {
            private static Font DYNAMIC_FONT = null;

            private static Image IMAGE = Properties.Resources.plus_16x16;

            private Boolean m_bMouseOver = false;
            private Point m_oMousePoint = Point.Empty;
            private Boolean m_bOverButton = false;

            private BookmarkTemplateChild m_oItem;
            public TLSubItemTemplate(BookmarkTemplateChild pItem)
                : base(pItem.Name, false)
            {
                m_oItem = pItem;
                m_bMouseOver = false;
                m_oMousePoint = Point.Empty;
                m_bOverButton = false;
            }

            public BookmarkTemplateChild Item
            {
                get { return m_oItem; }
            }

            public void MouseEnter()
            {
                m_bMouseOver = true;
            }

            public void MouseLeave()
            {
                m_bMouseOver = false;
                m_bOverButton = false;
            }

            /// <summary>
            /// Returns true only when the button hover state changes, so callers repaint on
            /// transitions and not on every move.
            /// </summary>
            public Boolean MouseMove(Point pPoint)
            {
                m_oMousePoint = pPoint;
                Boolean bOverButton = false;
                if (GetImageRectangle(Rectangle).Contains(m_oMousePoint))
                    bOverButton = true;
                if (bOverButton != m_bOverButton)
                {
                    m_bOverButton = bOverButton;
                    return true;
                }
                return false;
            }

            public Boolean OverButton
            {
                get { return m_bOverButton; }
            }


            protected override System.Drawing.Font Font
            {
                get
                {
                    if (m_oItem.Mode == BookmarkTemplateChild.BookmarkTemplateTextMode.Dynamic)
                    {
                        if (DYNAMIC_FONT == null)
                        {
                            DYNAMIC_FONT = new Font(base.Font, FontStyle.Italic);
                        }
                        return DYNAMIC_FONT;
                    }
                    return base.Font;
                }
            }

            internal Rectangle GetImageRectangle(Rectangle pRect)
            {
                Size imageSize = FormsUtil.ImageScalingSizeSmall;
                // The button is a square of row height at the right end, with the image centered
                // in it. For a row at (0, 0) sized 200 by 20 and a 16 by 16 image, the image
                // rectangle is (182, 2, 16, 16) and the text rectangle is (0, 0, 180, 20).
                return new Rectangle(pRect.X + pRect.Width - pRect.Height + (pRect.Height - imageSize.Height) / 2, pRect.Y + (pRect.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
            }

            internal Rectangle GetTextRectangle(Rectangle pRect)
            {
                return new Rectangle(pRect.X, pRect.Y, pRect.Width - pRect.Height, pRect.Height);
            }


            /// <summary>
            /// The button is drawn only on the hovered row, with a selection border while the
            /// pointer is over it.
            /// </summary>
            public override void PostPaint(Graphics g)
            {
                if (m_bMouseOver)
                {
                    Rectangle pRect = base.Rectangle;
                    Rectangle pImageRect = GetImageRectangle(pRect);
                    if (m_bOverButton)
                        g.DrawRectangle(ColorUtil.BB_COLOR_TABLE.PenSelectionAlternate, pImageRect);
                    g.DrawImage(IMAGE, pImageRect);
                }
            }

            protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, Boolean pActive, Boolean pWordWrap, Boolean pAllowMultiline, Boolean pPopup)
            {
                if (m_bMouseOver)
                    pRectangle = GetTextRectangle(pRectangle);
                base.DoPaint(g, pRectangle, pForeColor, pActive, pWordWrap, pAllowMultiline, pPopup);
            }


            public override ATLSubItem Clone()
            {
                TLSubItemTemplate clone = new TLSubItemTemplate(m_oItem);
                // The clone keeps the view, location, width, read-only flag and column, but has no
                // parent and starts with no hover state.
                clone.m_oTLView = m_oTLView;
                clone.m_oParent = null;
                clone.m_oLocation = m_oLocation;
                clone.m_iWidth = m_iWidth;
                clone.m_bReadOnly = m_bReadOnly;
                clone.m_oColumn = m_oColumn;
                return clone;
            }
        }
    }
}
