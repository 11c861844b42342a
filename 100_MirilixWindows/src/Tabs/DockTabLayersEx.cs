/*
 * Extends the layers dock tab with its toolbar, context menu, keyboard shortcuts and drag-and-drop
 * reordering of layer orders in the tree view. Commands read the tree's selected nodes, whose Tag
 * holds an OCOrder, and change the active configuration inside a document transaction. They then
 * move the matching tree nodes by hand, so the tree mirrors the configuration without a full
 * rebuild. Enabled states are recomputed by RefreshDisplay on selection changes and document
 * switches, and by RefreshDisplayContextMenu for the menu. Dragging is a small state machine over
 * m_IsDraggingLayers and m_LayerDragTarget, driven by mouse-move, drag-over and drag-drop, with
 * two timers for auto-expand and auto-scroll, while exporting layers to a new PDF runs through a
 * modal progress dialog whose callbacks share the m_Export fields.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.Tabs.Layers;
using Mirilix.Windows.Properties;
using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Layers;
using DradeZa;
using DradeZa.Util;
using DradeZa.Security;
using DradeZa.OptionalContent;
using static DradeZa.Documents;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;
    using DialogProgress = Mirilix.Framework.Dialogs.DialogProgress;
    using ITLSubItemLayer = Mirilix.Framework.Tabs.Layers.ITLSubItemLayer;
    using LayerDragTargetEnum = Mirilix.Framework.Tabs.Layers.LayerDragTargetEnum;

    /// <summary>
    /// A <see cref="ADockTabExtender"/> for the <see cref="DockTabLayers"/> tab. Contains
    /// all the events and buttons/commands on the tab.
    /// </summary>
    public class DockTabLayersEx : ADockTabExtender
    {
        /// <summary>
        /// Unique progress identifier
        /// </summary>
        private static readonly int PROGRESS_LAYERS_EXPORT = UniqueID.Get();

        /// <summary>
        /// Horizontal offset past the start of a layer's rectangle beyond which a drop goes into the layer.
        /// </summary>
        private const Int32 BUTTON_WIDTH = 60;

        /// <summary>
        /// Distance from the top or bottom of the layers tree within which dragging auto-scrolls.
        /// </summary>
        private const Int32 SCROLL_THRESHOLD = 25;

        #region Member Variables

        /// <summary>
        /// Split button whose face saves the layer configuration and whose drop-down holds save,
        /// new and delete configuration items; RefreshDisplay disables the delete item while the
        /// active configuration is the default one.
        /// </summary>
        private NorraReltripSplitButton m_btnLayersSave;
        private ToolStripMenuItem m_ddiLayersSaveSave;
        private ToolStripMenuItem m_ddiLayersSaveNew;
        private ToolStripMenuItem m_ddiLayersSaveDelete;

        /// <summary>
        /// Add and add-from-page split buttons: a plain click adds after the selection, and their
        /// drop-downs offer before, after and child in that fixed order.
        /// </summary>
        private NorraReltripSplitButton m_btnLayersAdd;
        private NorraReltripSplitButton m_btnLayersAddFromPage;
        /// <summary>
        /// Shares OnLayerDelete with the context menu item and the Delete key.
        /// </summary>
        private ToolStripButton m_btnLayersDelete;

        /// <summary>
        /// Context menu items, created in BuildContextMenu and enabled in
        /// RefreshDisplayContextMenu; they stay null until the menu is built, which is why
        /// RefreshDisplay null-checks the ones it touches.
        /// </summary>
        private ToolStripMenuItem m_ddiLayersProperties;
        private ToolStripMenuItem m_ddiLayersSetActive;
        private ToolStripMenuItem m_ddiLayersAddFromPage;
        private ToolStripMenuItem m_ddiLayersAdd;
        private ToolStripMenuItem m_ddiLayersAddNewGroup;
        private ToolStripMenuItem m_ddiLayersRename;
        private ToolStripMenuItem m_ddiLayersDelete;
        private ToolStripMenuItem m_ddiLayersExport;
        private ToolStripMenuItem m_ddiLayersImport;
        private ToolStripMenuItem m_ddiLayersFlatten;
        private ToolStripMenuItem m_ddiLayersUnflatten;

        // Export layer from page
        private DialogProgress m_ProgressExport;
        /// <summary>
        /// Export state shared between OnExportLayerToPage and the progress dialog callbacks, which
        /// receive only the dialog and so read the layers, page and path from these fields.
        /// </summary>
        private HashSet<OCGroup> m_ExportLayers;
        private Page m_ExportPage;
        private String m_ExportPath;
        /// <summary>
        /// Set by the extraction in the process callback and cleared on cancel; after a successful
        /// extraction it is overwritten with whether opening the exported file succeeded.
        /// </summary>
        private Boolean m_ExportSucess;

        /// <summary>
        /// A flag indicating if the mouse is being held and dragging layers.
        /// </summary>
        private Boolean m_IsDraggingLayers;

        /// <summary>
        /// The currently selected drag target.
        /// </summary>
        private TLNode m_LayerDragTarget;

        /// <summary>
        /// A timer that expands collapsed nodes when they're dragged over.
        /// </summary>
        private System.Windows.Forms.Timer m_ExpandTimer;

        /// <summary>
        /// A never ending timer used to auto-scroll the layers when dragging layers near the
        /// top or bottom of the layers tree.
        /// </summary>
        private System.Windows.Forms.Timer m_ScrollTimer;

        /// <summary>
        /// A signed number representing the current distance to scroll.
        /// </summary>
        private Int32 m_ScrollDistance;

        #endregion

        /// <summary>
        /// Constructs the tab.
        /// </summary>
        internal DockTabLayersEx()
        {
            // Both drag fields start idle; a drag begins only in the mouse-move handler once the
            // pointer has moved far enough from the press point.
            m_IsDraggingLayers = false;
            m_LayerDragTarget = null;

            // Behaves as a one-shot: the tick handler disables it, so a hovered collapsed node is
            // expanded once after two seconds of hovering.
            m_ExpandTimer = new System.Windows.Forms.Timer();
            m_ExpandTimer.Interval = 2000;
            m_ExpandTimer.Tick += OnExpandTimerTick;
            m_ExpandTimer.Enabled = false;

            // Repeats every 50 ms while enabled; each tick scrolls by m_ScrollDistance, which
            // drag-over sets from how close the pointer is to an edge.
            m_ScrollTimer = new System.Windows.Forms.Timer();
            m_ScrollTimer.Interval = 50;
            m_ScrollTimer.Tick += OnScrollTimerTick;
            m_ScrollTimer.Enabled = false;
            // Zero means no movement until drag-over computes a distance near an edge.
            m_ScrollDistance = 0;
        }

        /// <summary>
        /// Gets the underlying <see cref="DockTabLayers"/> tab.
        /// </summary>
        public DockTabLayers DockTabLayers
        {
            // Returns null if the base tab is not a DockTabLayers; the handlers here dereference
            // it without a check, so they rely on DoCreate having produced the tab.
            get { return m_oDockTab as DockTabLayers; }
        }

        /// <summary>
        /// Called when the tab is created.
        /// </summary>
        /// <returns>The new <see cref="DockTab"/>.</returns>
        protected override DockTab DoCreate()
        {
            // The drag and mouse handlers are hooked on the new tree at creation, while selection,
            // document and key handlers are hooked later in BuildToolStrip.
            DockTabLayers dockTabLayers = new DockTabLayers();
            dockTabLayers.AllowEdits();

            // Extra events we need
            dockTabLayers.TLView.DragLeave += OnDockTabLayersTLView_DragLeave;
            dockTabLayers.TLView.DragDrop += OnDockTabLayersTLView_DragDrop;
            dockTabLayers.TLView.MouseDown += OnDockTabLayersTLView_MouseDown;
            dockTabLayers.TLView.MouseMove += OnDockTabLayersTLView_MouseMove;
            dockTabLayers.TLView.DragEnter += OnDockTabLayersTLView_DragEnter;
            dockTabLayers.TLView.DragOver  += OnDockTabLayersTLView_DragOver;

            return dockTabLayers;
        }

        /// <summary>
        /// Selection changes re-evaluate the toolbar, since delete, rename and properties depend on
        /// having a selection.
        /// </summary>
        void OnDockTabLayersTLView_OnSelectedNodesChanged(List<TLNode> nodes, TLView.ChangeMethodEnum changeMethod)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Shared by the document-switch and document-closed events; the context argument is
        /// ignored because RefreshDisplay reads the active document itself.
        /// </summary>
        void OnCore_OnDocumentHelper(DocumentContext documentContext)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Called to build the toolstrip for the tab
        /// </summary>
        /// <returns>A new <see cref="ColorUtil.MirilixToolStrip"/>.</returns>
        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            // DockTabLayers must already exist when the toolstrip is built, since its tree is used
            // straight away for the event hooks.
            DockTabLayers.TLView.OnSelectedNodesChanged += OnDockTabLayersTLView_OnSelectedNodesChanged;

            Redline.Core.OnDocumentContextSwitch += OnCore_OnDocumentHelper;
            Redline.Core.OnDocumentContextClosed += OnCore_OnDocumentHelper;

            // The button face and the save drop-down item call the same SaveConfiguration handler,
            // so both do the same thing.
            this.m_btnLayersSave = new NorraReltripSplitButton(null, Resources.layers_save);
            this.m_btnLayersSave.ButtonClick += DockTabLayers.SaveConfiguration;
            this.m_btnLayersSave.ToolTipText = Resources.StrSaveConfiguration;
            this.m_ddiLayersSaveSave = new ToolStripMenuItem(Resources.StrSaveConfiguration, Resources.layers_save, new EventHandler(DockTabLayers.SaveConfiguration));
            this.m_ddiLayersSaveNew = new ToolStripMenuItem(Resources.StrNewConfiguration, Resources.layers_add_configuration, new EventHandler(DockTabLayers.NewConfiguration));
            this.m_ddiLayersSaveDelete = new ToolStripMenuItem(Resources.StrDeleteConfiguration, Resources.layers_delete_configuration, new EventHandler(DockTabLayers.DeleteConfiguration));
            this.m_btnLayersSave.DropDown.Items.AddRange(new ToolStripItem[] { this.m_ddiLayersSaveSave, 
                                                                               this.m_ddiLayersSaveNew,
                                                                               this.m_ddiLayersSaveDelete});

            // The three drop-down items are built in the order before, after, child; the drop-down
            // opening handlers address the child item by index 2 and rely on this order.
            this.m_btnLayersAdd = new NorraReltripSplitButton(null, Resources.layers_create);
            this.m_btnLayersAdd.ButtonClick += OnAddAfter;
            this.m_btnLayersAdd.DropDown.Items.AddRange(new ToolStripItem[] { 
                                                        new ToolStripMenuItem(Resources.StrAddBefore, null, OnAddBefore),
                                                        new ToolStripMenuItem(Resources.StrAddAfter, null, OnAddAfter),
                                                        new ToolStripMenuItem(Resources.StrAddChild, null, OnAddChild)});
            this.m_btnLayersAdd.ToolTipText = Resources.StrAddNewLayer;

            this.m_btnLayersAddFromPage = new NorraReltripSplitButton(null, Resources.layers_add);
            this.m_btnLayersAddFromPage.ButtonClick += OnAddFromPageAfter;
            this.m_btnLayersAddFromPage.DropDown.Items.AddRange(new ToolStripItem[] { 
                                                        new ToolStripMenuItem(Resources.StrAddBefore, null, OnAddFromPageBefore),
                                                        new ToolStripMenuItem(Resources.StrAddAfter, null, OnAddFromPageAfter),
                                                        new ToolStripMenuItem(Resources.StrAddChild, null, OnAddFromPageChild)});
            this.m_btnLayersAddFromPage.ToolTipText = Resources.StrAddLayerFromPage;

            // The opening handlers gate only the child item, since a child needs a selected parent
            // node.
            this.m_btnLayersAdd.DropDownOpening += OnDropDownOpening;
            this.m_btnLayersAddFromPage.DropDownOpening += OnLayersAddFromPage_DropDownOpening;

            this.m_btnLayersDelete = new ToolStripButton(null, Resources.layers_delete, OnLayerDelete);
            this.m_btnLayersDelete.ToolTipText = Resources.StrDeleteLayer;

            // The base toolstrip comes first, then the tab's own items are inserted ahead of its
            // existing ones.
            ColorUtil.MirilixToolStrip norraReltrip = base.BuildToolStrip();

            // SuspendLayout and ResumeLayout bracket the inserts so the strip lays out once
            // instead of after each insert.
            norraReltrip.SuspendLayout();
            // After inserting four items at indexes 0 to 3, index 4 holds what was the base
            // toolstrip's first item, so the save button at index 5 lands just after it; the base
            // strip must supply at least one item for index 5 to be valid.
            norraReltrip.Items.Insert(0, m_btnLayersAdd);
            norraReltrip.Items.Insert(1, m_btnLayersAddFromPage);
            norraReltrip.Items.Insert(2, m_btnLayersDelete);
            norraReltrip.Items.Insert(3, new ToolStripSeparator());
            norraReltrip.Items.Insert(5, m_btnLayersSave);
            norraReltrip.ResumeLayout();

            // Extra events we need
            DockTabLayers.TLView.OnKeyDownExtra += OnDockTabLayersTLView_KeyDownExtra;
            DockTabLayers.TLView.OnKeyUpExtra += OnDockTabLayersTLView_KeyUpExtra;

            // Split buttons are recoloured here after creation and again in OnColorUpdate when the
            // theme changes.
            ColorUtil.UpdateSplitButton(this.m_btnLayersSave);
            ColorUtil.UpdateSplitButton(this.m_btnLayersAdd);
            ColorUtil.UpdateSplitButton(this.m_btnLayersAddFromPage);

            // Sets the initial enabled states; RefreshDisplay touches the save and add buttons
            // without null checks, so it must run only after they are created above.
            RefreshDisplay();

            return norraReltrip;
        }

        /// <summary>
        /// Index 2 is the child item in the add-from-page drop-down; adding a child is allowed only
        /// when at least one node is selected.
        /// </summary>
        void OnLayersAddFromPage_DropDownOpening(object sender, EventArgs e)
        {
            List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
            Boolean bHasSelectedNodes = tlNodes != null && tlNodes.Count > 0;
            this.m_btnLayersAddFromPage.DropDownItems[2].Enabled = bHasSelectedNodes;
        }

        /// <summary>
        /// Same rule as the add-from-page drop-down, applied to the add-new-layer drop-down.
        /// </summary>
        void OnDropDownOpening(object sender, EventArgs e)
        {
            List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
            Boolean bHasSelectedNodes = tlNodes != null && tlNodes.Count > 0;
            this.m_btnLayersAdd.DropDownItems[2].Enabled = bHasSelectedNodes;
        }

        /// <summary>
        /// Called when the user changes the theme.
        /// </summary>
        public override void OnColorUpdate()
        {
            // The base items are themed first, then the three split buttons are updated as in
            // BuildToolStrip.
            base.OnColorUpdate();
            ColorUtil.UpdateSplitButton(this.m_btnLayersSave);
            ColorUtil.UpdateSplitButton(this.m_btnLayersAdd);
            ColorUtil.UpdateSplitButton(this.m_btnLayersAddFromPage);
        }

        /// <summary>
        /// Called when the user releses a key on the layers tree.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/>.</param>
        void OnDockTabLayersTLView_KeyUpExtra(object sender, KeyEventArgs e)
        {
            // Delete and F2 are handled on key down in this tab; their key-up is swallowed so
            // that, like their key-down, it never reaches the input manager. All other keys are
            // forwarded.
            Keys keys = e.KeyData;
            if (keys == Keys.Delete || keys == Keys.F2)
            {
                e.SuppressKeyPress = true;
                return;
            }
            
            Redline.Core.InputManager.KeyUp(e);
        }

        /// <summary>
        /// Called when the user presses a key on the layers tree.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/>.</param>
        void OnDockTabLayersTLView_KeyDownExtra(object sender, KeyEventArgs e)
        {
            // Delete and F2 act on the tree only with an editable document and a selection; every
            // other key goes to the global input manager. With no active document, Delete and F2
            // are dropped without being forwarded.
            switch (e.KeyData)
            {
                case Keys.Delete:
                    Document doc = Redline.Core.ActiveDocument;
                    if (doc == null)
                        return;
                    List<TLNode> nodes = DockTabLayers.TLView.SelectedNodes;
                    bool bHasSelectedNodes = nodes != null && nodes.Count > 0;
                    // Both operands are plain booleans, so the non-short-circuit & gives the same
                    // result as &&.
                    if ((doc.DocSecurityFlags.CanEdit) & bHasSelectedNodes)
                        OnLayerDelete(null, e);
                    break;
                case Keys.F2:
                    Document doc2 = Redline.Core.ActiveDocument;
                    if (doc2 == null)
                        return;
                    List<TLNode> nodes2 = DockTabLayers.TLView.SelectedNodes;
                    bool bHasSelectedNodes2 = nodes2 != null && nodes2.Count > 0;
                    if ((doc2.DocSecurityFlags.CanEdit) & bHasSelectedNodes2)
                        OnLayerEdit(null, e);
                    break;
                default:
                    Redline.Core.InputManager.KeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Builds the context menu for layers
        /// </summary>
        /// <returns>The new context menu.</returns>
        public override ContextMenuStrip BuildContextMenu()
        {
            // These two items are created before the base menu because they are referenced by
            // field when appended below; the other fields are assigned inline inside the array
            // initializer.
            m_ddiLayersProperties = new ToolStripMenuItem(Resources.StrLayerProperties + "...", null, OnLayerProperties);
            m_ddiLayersSetActive = new ToolStripMenuItem(Resources.StrMarkupLayer, null, new EventHandler(OnSetActive));

            ContextMenuStrip contextMenuStrip = base.BuildContextMenu();
            // Items are appended after whatever the base menu already holds;
            // RefreshDisplayContextMenu sets their enabled states.
            contextMenuStrip.Items.AddRange(new ToolStripItem[]{
                    new ToolStripSeparator(),
                    m_ddiLayersSetActive,
                    m_ddiLayersAddFromPage = new ToolStripMenuItem(Resources.StrAddLayerFromPage,null, new ToolStripItem[]
                    { 
                        new ToolStripMenuItem(Resources.StrAddBefore,null, new EventHandler(OnAddFromPageBefore)),
                        new ToolStripMenuItem(Resources.StrAddAfter,null, new EventHandler(OnAddFromPageAfter)),
                        new ToolStripMenuItem(Resources.StrAddChild,null, new EventHandler(OnAddFromPageChild)),
                    }),
                    m_ddiLayersAdd = new ToolStripMenuItem(Resources.StrAddNewLayer,null, new ToolStripItem[]
                    { 
                        new ToolStripMenuItem(Resources.StrAddBefore,null, new EventHandler(OnAddBefore)),
                        new ToolStripMenuItem(Resources.StrAddAfter,null, new EventHandler(OnAddAfter)),
                        new ToolStripMenuItem(Resources.StrAddChild,null, new EventHandler(OnAddChild)),
                    }),
                    m_ddiLayersAddNewGroup = new ToolStripMenuItem(Resources.StrNewLayerGroup, null, new EventHandler(OnLayerAddNewGroup)),
                    m_ddiLayersRename = new ToolStripMenuItem(Resources.StrRename, null, new EventHandler(OnLayerEdit)),
                    m_ddiLayersDelete = new ToolStripMenuItem(Resources.StrDelete, null, new EventHandler(OnLayerDelete)),
                    new ToolStripSeparator(),
                    m_ddiLayersExport = new ToolStripMenuItem(Resources.StrExportLayerToPage, null, new EventHandler(OnExportLayerToPage)),
                    m_ddiLayersImport = new ToolStripMenuItem(Resources.StrImportLayerFromPage, null, new EventHandler(OnLayersImportFromPage)),
                    new ToolStripSeparator(),
                    m_ddiLayersFlatten = new ToolStripMenuItem(Resources.StrFlattenMarkups + "...",null, new EventHandler(OnLayersFlatten)),
                    m_ddiLayersUnflatten = new ToolStripMenuItem(Resources.StrUnflattenMarkups + "...",null, new EventHandler(OnLayersUnflatten)),

                    new ToolStripSeparator(),
                    m_ddiLayersProperties
                });

            return contextMenuStrip;
        }

        /// <summary>
        /// Called when the context menu for a layer is shown;
        /// Used to show and hide menu items as needed.
        /// </summary>
        public override void RefreshDisplayContextMenu()
        {
            // With no active document the items keep whatever enabled state they last had.
            Document doc = Redline.Core.ActiveDocument;
            if (doc == null) return;

            List<TLNode> nodes = DockTabLayers.TLView.SelectedNodes;

            bool bHasSelectedNodes = nodes != null && nodes.Count > 0;
            // Only the first selected node decides bIsOCOrder: it must be an OCOrder that owns its
            // own OCGroup, which set-active, flatten and unflatten require.
            bool bIsOCOrder = bHasSelectedNodes && nodes[0].Tag is OCOrder && (nodes[0].Tag as OCOrder).OCGroup != null;
            Boolean bIsOCGroup = false;
            Boolean bIsInPages = false;

            DocSecurityFlags securityFlags = doc.DocSecurityFlags;

            // Checked marks the first selected layer when its group is already the document's
            // active group.
            m_ddiLayersSetActive.Checked = (bIsOCOrder && ((nodes[0].Tag as OCOrder).OCGroup == doc.ActiveOCGroup));
            m_ddiLayersSetActive.Enabled = securityFlags.CanEdit ? bIsOCOrder : false;
            m_ddiLayersAddFromPage.Enabled = securityFlags.CanEdit;
            m_ddiLayersAdd.Enabled = securityFlags.CanEdit;
            m_ddiLayersAddNewGroup.Enabled = securityFlags.CanEdit;
            m_ddiLayersDelete.Enabled = securityFlags.CanEdit && bHasSelectedNodes;
            m_ddiLayersRename.Enabled = securityFlags.CanEdit && bHasSelectedNodes;
            // Flatten and unflatten need the first selection to be an order with its own group;
            // bHasSelectedNodes is already implied by bIsOCOrder.
            m_ddiLayersFlatten.Enabled = securityFlags.CanEdit && bHasSelectedNodes && bIsOCOrder;
            m_ddiLayersUnflatten.Enabled = securityFlags.CanEdit && bHasSelectedNodes && bIsOCOrder;
            m_ddiLayersImport.Enabled = securityFlags.CanEdit && bHasSelectedNodes;
            if (bHasSelectedNodes)
            {
                // Export is offered only when at least one selected order yields a group present
                // on the active page, since the export extracts just that page.
                HashSet<OCGroup> srcLayers = Redline.Core.ActivePage.GetOCGroups();
                foreach (TLNode n in nodes)
                {
                    OCOrder o = n.Tag as OCOrder;
                    if (o != null)
                    {
                        // Set when any selected order, not only the first, has its own group; it
                        // gates the Properties item below.
                        if (o.OCGroup != null)
                            bIsOCGroup = true;
                        // GetOCGroups is consulted for every selected order, so an order without
                        // its own group can still enable export through the groups it returns.
                        foreach (OCGroup og in o.GetOCGroups())
                        {
                            if (og != null && srcLayers.Contains(og))
                                bIsInPages = true;
                        }
                    }
                }
                // Export needs copy permission rather than edit permission, unlike the other
                // items.
                m_ddiLayersExport.Enabled = securityFlags.CanCopy & bIsInPages;
            }
            else
            {
                m_ddiLayersExport.Enabled = false;
            }
            // Properties needs edit permission, a selection, and at least one selected order with
            // its own group anywhere in the selection.
            m_ddiLayersProperties.Enabled = securityFlags.CanEdit & bHasSelectedNodes & bIsOCGroup;
        }

        /// <summary>
        /// Called to refresh the display of buttons on the tab toolbar
        /// </summary>
        public override void RefreshDisplay()
        {
            // Layer properties come from the document catalog; with no document or catalog,
            // ocProperties is null and the else branch disables everything that needs them.
            Document doc = Redline.Core.ActiveDocument;
            OCProperties ocProperties = ((doc != null) && (doc.DocCatalog != null)) ? doc.DocCatalog.OCProperties : null;
            if (ocProperties != null)
            {
                List<TLNode> nodes = DockTabLayers.TLView.SelectedNodes;

                bool bHasSelectedNodes = nodes != null && nodes.Count > 0;
                DocSecurityFlags securityFlags = doc.DocSecurityFlags;
                // Saving, creating and deleting configurations all follow edit permission.
                this.m_btnLayersSave.Enabled = securityFlags.CanEdit;
                this.m_ddiLayersSaveNew.Enabled = securityFlags.CanEdit;
                this.m_ddiLayersSaveSave.Enabled = securityFlags.CanEdit;
                // ReferenceEquals compares identity, so deleting is blocked exactly when the
                // active configuration object is the default one.
                this.m_ddiLayersSaveDelete.Enabled = !ReferenceEquals(ocProperties.ActiveConfiguration, ocProperties.DefaultConfiguration) && securityFlags.CanEdit;

                this.m_btnLayersAdd.Enabled = securityFlags.CanEdit;
                this.m_btnLayersAddFromPage.Enabled = securityFlags.CanEdit;
                // Rename and properties exist only after BuildContextMenu has run, hence the null
                // checks.
                this.m_btnLayersDelete.Enabled = securityFlags.CanEdit & bHasSelectedNodes;
                if(m_ddiLayersRename != null)
                    m_ddiLayersRename.Enabled = securityFlags.CanEdit & bHasSelectedNodes;
                if(m_ddiLayersProperties != null)
                    m_ddiLayersProperties.Enabled = securityFlags.CanEdit & bHasSelectedNodes;

            }
            else
            {
                // Without layer properties there is no configuration to save and no layer to
                // delete, but adding stays enabled when a document is open and editable.
                this.m_btnLayersSave.Enabled = false;
                this.m_ddiLayersSaveNew.Enabled = false;
                this.m_ddiLayersSaveSave.Enabled = false;
                this.m_ddiLayersSaveDelete.Enabled = false;

                this.m_btnLayersAdd.Enabled = (doc != null) && doc.DocSecurityFlags.CanEdit;
                this.m_btnLayersAddFromPage.Enabled = (doc != null) && doc.DocSecurityFlags.CanEdit;
                this.m_btnLayersDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Called when Rename is clicked; starts editing the layer's name.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnLayerEdit(object sender, EventArgs e)
        {
            // Only the first selected node is renamed; the inline editor opens on its first
            // subitem, cast to ITLSubItemLayer.
            List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
            if (tlNodes.Count > 0)
            {
                ITLSubItemLayer subItemLayerNameId = tlNodes[0].GetSubItem(0) as ITLSubItemLayer;
                DockTabLayers.EditTextBox(subItemLayerNameId, Point.Empty);
            }
        }

        /// <summary>
        /// Private worker method used to move the given layers before or after
        /// the given node.
        /// </summary>
        /// <param name="layersToAdd"></param>
        /// <param name="tlAfter"></param>
        /// <param name="bBefore"></param>
        void AddLayers(List<OCGroup> layersToAdd, TLNode tlAfter, Boolean bBefore)
        {
            // Places already-created layers next to tlAfter, before it when bBefore is true and
            // after it otherwise, in both the active configuration and the tree.
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext == null)
                return;
            DockTabLayers dockTabLayers = this.DockTabLayers;
            // Without layers or a target node nothing is moved, but the core display is still
            // refreshed at the end.
            if (layersToAdd != null && layersToAdd.Count > 0 && tlAfter != null)
            {
                OCConfiguration ocConfiguration = documentContext.Document.DocCatalog.OCProperties.ActiveConfiguration;
                // FindOrders maps the added groups to their orders in the active configuration.
                List<OCOrder> newOrders = ocConfiguration.FindOrders(layersToAdd);
                ITLSubItemLayer sil = tlAfter.GetSubItem(0) as ITLSubItemLayer;
                // The target node is looked up again from its order, so tlOrderAfter is the node
                // the tab itself holds for that order, and orderAfter comes from that node.
                TLNode tlOrderAfter = DockTabLayers.FindNode(sil.OCOrder, null);
                sil = tlOrderAfter.GetSubItem(0) as ITLSubItemLayer;
                OCOrder orderAfter = sil.OCOrder;
                List<TLNode> nodesToSelect = new List<TLNode>();
                // One transaction wraps all the moves, and the finally block ends it even if a
                // move throws.
                documentContext.Document.TransactionStart(Resources.StrAddLayer, DocTransRebuildEnum.All, null);
                try
                {
                    foreach (OCOrder no in newOrders)
                    {
                        // Each order's existing tree node is found and moved rather than
                        // rebuilding the tree.
                        TLNode tlNewOrder = DockTabLayers.FindNode(no, null);
                        if (orderAfter != null)
                        {
                            // Checked only when the target has a parent; for a root-level target
                            // the order is always placed.
                            if (tlOrderAfter.Parent != null)
                            {
                                List<TLNode> siblings = tlOrderAfter.Parent.Children;
                                int posAfter = siblings.IndexOf(tlOrderAfter);
                                // The same "already next" check as a drop. Such an order is
                                // skipped, and the later orders in the list are still placed.
                                if (posAfter < siblings.Count - 1 && tlNewOrder == siblings[posAfter + 1])
                                    continue;
                            }
                            // The configuration is updated first, then the tree node is detached
                            // from the root list or from its parent, whichever currently holds it.
                            orderAfter.OCConfiguration.AddSibling(orderAfter, no, bBefore, true);
                            if (tlNewOrder.Parent == null)
                                dockTabLayers.TLView.RemoveManualNode(tlNewOrder, false);
                            else
                                tlNewOrder.Parent.RemoveChild(tlNewOrder);
                            // ChildIndex is read after the removal, so when the moved node sat
                            // earlier under the same parent the index already accounts for its
                            // absence. Before inserts at the target's index, pushing the target
                            // down; after inserts at index + 1. Each order lands right next to the
                            // target, so placing A then B after target T gives T, B, A in the
                            // tree.
                            if (tlOrderAfter.Parent == null)
                                dockTabLayers.TLView.InsertManualNode((bBefore ? 0 : 1) + tlOrderAfter.ChildIndex, tlNewOrder);
                            else
                                tlOrderAfter.Parent.InsertChild((bBefore ? 0 : 1) + tlOrderAfter.ChildIndex, tlNewOrder);
                        }
                    }
                }
                finally
                {
                    documentContext.Document.TransactionEnd();
                }
                // After the transaction the toolbar states, node layout and selection are
                // refreshed.
                RefreshDisplay();
                dockTabLayers.TLView.RebuildLocations(true);
                dockTabLayers.TLView.UpdateSelectedNodes(nodesToSelect, true);
            }
            // Runs even when nothing was placed, as long as there is an active document context.
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Called when "Add Before" is clicked.
        /// Defers to <see cref="AddLayers"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/></param>
        void OnAddFromPageBefore(object sender, EventArgs e)
        {
            // Asks the application to add layers from the page, then places them before the
            // selected node, or before the first root node when nothing is selected.
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                TLNode tlAfter = DockTabLayers.TLView.SelectedNode;
                // Only the "before" variants fall back to the first root node; the after and child
                // variants leave tlAfter null, which makes AddLayers skip placement.
                if (tlAfter == null && DockTabLayers.TLView.Nodes.Count > 0) tlAfter = DockTabLayers.TLView.Nodes[0];
                List<OCGroup> layersToAdd;
                // layersToAdd receives the groups returned by the add step; a null or empty list
                // leads to no placement.
                Revu.Application.DocumentAddLayer(documentContext.Document, documentContext.ActivePage, documentContext.GetSelectedPages(true), out layersToAdd);
                AddLayers(layersToAdd, tlAfter, true);
            }
        }

        /// <summary>
        /// Called when "Add After" is clicked.
        /// Defers to <see cref="AddLayers"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/></param>
        void OnAddFromPageAfter(object sender, EventArgs e)
        {
            // Same flow as the before variant but placing after the selected node; with no
            // selection AddLayers places nothing.
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                TLNode tlAfter = DockTabLayers.TLView.SelectedNode;
                List<OCGroup> layersToAdd;
                Revu.Application.DocumentAddLayer(documentContext.Document, documentContext.ActivePage, documentContext.GetSelectedPages(true), out layersToAdd);
                AddLayers(layersToAdd, tlAfter, false);
            }
        }

        /// <summary>
        /// Called when "Add Child" is clicked.
        /// Defers to <see cref="AddLayers"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/></param>
        void OnAddFromPageChild(object sender, EventArgs e)
        {
            // Places the added layers as children of the selected node through the two-argument
            // AddLayers overload.
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                DockTabLayers dockTabLayers = this.DockTabLayers;
                TLNode tlAfter = DockTabLayers.TLView.SelectedNode;
                List<OCGroup> layersToAdd;
                Revu.Application.DocumentAddLayer(documentContext.Document, documentContext.ActivePage, documentContext.GetSelectedPages(true), out layersToAdd);
                this.AddLayers(layersToAdd, tlAfter);
            }
        }

        /// <summary>
        /// Makes each order a child of tlAfter's order, placed ahead of the existing children, and
        /// expands the target node so the result is visible; the lookup, transaction and refresh
        /// steps match the before/after overload.
        /// </summary>
        private void AddLayers(List<OCGroup> layersToAdd, TLNode tlAfter)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                DockTabLayers dockTabLayers = this.DockTabLayers;
                if (layersToAdd != null && layersToAdd.Count > 0 && tlAfter != null)
                {
                    OCConfiguration ocConfiguration = documentContext.Document.DocCatalog.OCProperties.ActiveConfiguration;
                    List<OCOrder> newOrders = ocConfiguration.FindOrders(layersToAdd);
                    ITLSubItemLayer sil = tlAfter.GetSubItem(0) as ITLSubItemLayer;
                    TLNode tlOrderAfter = DockTabLayers.FindNode(sil.OCOrder, null);
                    sil = tlOrderAfter.GetSubItem(0) as ITLSubItemLayer;
                    OCOrder orderAfter = sil.OCOrder;
                    List<TLNode> nodesToSelect = new List<TLNode>();
                    documentContext.Document.TransactionStart(Resources.StrAddLayer, DocTransRebuildEnum.All, null);
                    try
                    {
                        foreach (OCOrder no in newOrders)
                        {
                            TLNode tlNewOrder = DockTabLayers.FindNode(no, null);
                            if (orderAfter != null)
                            {
                                // Orders already directly under the target are left where they
                                // are.
                                bool alreadyAChild = false;
                                foreach (TLNode child in tlOrderAfter.Children)
                                {
                                    // The assignment inside the condition records the match and
                                    // stops scanning at the first hit.
                                    if (alreadyAChild = tlNewOrder == child)
                                        break;
                                }
                                if (!alreadyAChild)
                                {
                                    // The node is detached from the root list or its current
                                    // parent before being reattached under the target.
                                    if (tlNewOrder.Parent == null)
                                        dockTabLayers.TLView.RemoveManualNode(tlNewOrder, false);
                                    else
                                        tlNewOrder.Parent.RemoveChild(tlNewOrder);
                                    // With no first child the order becomes the only child;
                                    // otherwise it is inserted before the current first child, and
                                    // the tree node goes to index 0 to match. Placing A then B
                                    // leaves B first and A second.
                                    OCOrder orderChild = orderAfter.First;
                                    if (orderChild == null)
                                    {
                                        orderAfter.OCConfiguration.AddChild(orderAfter, no, true);
                                        tlOrderAfter.AddChild(tlNewOrder);
                                    }
                                    else
                                    {
                                        orderChild.OCConfiguration.AddSibling(orderChild, no, true, true);
                                        tlOrderAfter.InsertChild(0, tlNewOrder);
                                    }
                                    // Expands the target so the new child is shown.
                                    tlOrderAfter.SetCollapse(false);
                                }
                            }
                        }
                    }
                    finally
                    {
                        documentContext.Document.TransactionEnd();
                    }
                    RefreshDisplay();
                    dockTabLayers.TLView.RebuildLocations(true);
                    dockTabLayers.TLView.UpdateSelectedNodes(nodesToSelect, true);
                }
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Called when "Add Before" is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnAddBefore(object sender, EventArgs e)
        {
            // Creates a new layer and places it before the selection, falling back to the first
            // root node like the from-page variant.
            DockTabLayers dockTabLayers = this.DockTabLayers;
            OCGroup ocgNew = null;
            TLNode tlAfter = DockTabLayers.TLView.SelectedNode;
            if (tlAfter == null && DockTabLayers.TLView.Nodes.Count > 0)
                tlAfter = DockTabLayers.TLView.Nodes[0];
            // ocgNew stays null when no layer was created, and then nothing is placed.
            dockTabLayers.CreateNewLayer(false, out ocgNew);
            if (ocgNew != null)
            {
                List<OCGroup> allLayers = new List<OCGroup>() { ocgNew };
                AddLayers(allLayers, tlAfter, true);
            }
        }

        /// <summary>
        /// Called when the button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnAddAfter(object sender, EventArgs e)
        {
            DockTabLayers dockTabLayers = this.DockTabLayers;
            OCGroup ocgNew = null;
            TLNode tlAfter = DockTabLayers.TLView.SelectedNode;
            // With no selection tlAfter is null, so AddLayers leaves the new layer where it was
            // created.
            dockTabLayers.CreateNewLayer(false, out ocgNew);
            if (ocgNew != null)
            {
                List<OCGroup> allLayers = new List<OCGroup>() { ocgNew };
                AddLayers(allLayers, tlAfter, false);
            }
        }

        /// <summary>
        /// Called when "Add Child" is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnAddChild(object sender, EventArgs e)
        {
            // Creates a new layer and nests it as the first child of the selected node.
            DockTabLayers dockTabLayers = this.DockTabLayers;
            OCGroup ocgNew = null;
            TLNode tlAfter = DockTabLayers.TLView.SelectedNode;
            dockTabLayers.CreateNewLayer(false, out ocgNew);
            if (ocgNew != null)
            {
                List<OCGroup> allLayers = new List<OCGroup>() { ocgNew };
                AddLayers(allLayers, tlAfter);
            }
        }

        /// <summary>
        /// Called when "Add New Group" is clicked.
        /// Adds a new group after the selected layer.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnLayerAddNewGroup(object sender, EventArgs e)
        {
            // Inserts a new group order directly after the first selected order, under the same
            // parent, then opens its name for inline editing.
            List<TLNode> nodes = DockTabLayers.TLView.SelectedNodes;
            if (nodes.Count > 0)
            {
                // Find where the order should be - after the first selected item.
                OCOrder ocOrder = nodes[0].Tag as OCOrder;
                // A first node whose Tag is not an OCOrder makes the command do nothing.
                if (ocOrder != null)
                {
                    Document document = ocOrder.OCConfiguration.OCProperties.Document;
                    bool bCancel = false;
                    try
                    {
                        document.TransactionStart(Resources.StrNewLayerGroup, DocTransRebuildEnum.All, null);
                        // Set only after TransactionStart returns, so an exception from starting
                        // the transaction is reported without cancelling a transaction that never
                        // opened.
                        bCancel = true;
                        // The order is created with the selected order's parent and a name made
                        // unique within the configuration.
                        OCOrder n = new OCOrder(ocOrder.OCConfiguration, ocOrder.Parent, GetUniqueName(ocOrder.OCConfiguration, Resources.StrNewLayerGroup));
                        // Passed false as in the "after" path of AddLayers, so the group lands
                        // after the selected order.
                        ocOrder.OCConfiguration.AddSibling(ocOrder, n, false, true);

                        // Unlike AddLayers, the whole tab is rebuilt, so the new node must be
                        // found afterwards from its order.
                        DockTabLayers.Rebuild(Redline.Core.ActiveDocumentContext);

                        // Update the new nodes
                        TLNode newNode = DockTabLayers.FindNode(n, null);
                        if (newNode != null)
                        {
                            ITLSubItemLayer ni = newNode.GetSubItem(0) as ITLSubItemLayer;
                            if (ni != null)
                            {
                                // Inline editing starts while the transaction is still open,
                                // before TransactionEnd.
                                DockTabLayers.EditTextBox(ni, System.Drawing.Point.Empty);
                            }
                        }

                        document.TransactionEnd();
                        // Cleared once the transaction has ended so the catch block does not
                        // cancel a completed transaction.
                        bCancel = false;
                    }
                    catch (Exception ex)
                    {
                        // Errors are reported rather than rethrown, and a transaction still open
                        // is cancelled.
                        PDFUtil.Report.Err(ex);
                        if (bCancel)
                            document.TransactionCancel(true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the given name, with a number appended if an order of that name already exists.
        /// </summary>
        /// <param name="ocConfiguration">The configuration to search.</param>
        /// <param name="name">The requested name.</param>
        /// <returns>A name not yet used by an order.</returns>
        private string GetUniqueName(OCConfiguration ocConfiguration, string name)
        {
            // Appends the smallest count from 1 upward that gives an unused name. Example: with
            // "Group" and "Group1" taken and "Group2" free, the loop ends with count 2 and returns
            // "Group2". An unused name comes back unchanged, and a null configuration returns the
            // name as given.
            if (ocConfiguration != null)
            {
                int count = 0;
                OCOrder order = ocConfiguration.FindOrder(name);
                while (order != null)
                {
                    count++;
                    order = ocConfiguration.FindOrder(name + count.ToString());
                }
                if (count > 0)
                    name += count.ToString();
            }
            return name;
        }

        /// <summary>
        /// Called when Delete is clicked.
        /// Defers the creation of the UI to a Modal Window with DialogDeleteLayer
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnLayerDelete(object sender, EventArgs e)
        {
            // Collects every order reachable from the selection and hands them to the delete
            // dialog; the document is refreshed only when the dialog closes with OK.
            List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
            if (tlNodes.Count > 0)
            {
                // Find the selected OCOrders in this selection
                HashSet<OCOrder> ordersToDelete = new HashSet<OCOrder>();
                foreach (TLNode n in tlNodes)
                {
                    OCOrder oc = n.Tag as OCOrder;
                    if(oc != null)
                        ordersToDelete.UnionWith(oc.GetOCOrders());
                }
                                
                if (ordersToDelete != null && ordersToDelete.Count > 0)
                {
                    using (DialogDeleteLayer dDL = new DialogDeleteLayer())
                    {
                        // The dialog is shown only if it accepts the orders; the using block
                        // disposes it either way.
                        if (dDL.SetParameters(ordersToDelete))
                        {
                            if (dDL.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                            {
                                Redline.Core.RefreshDocument();
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Called when flatten markups is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnLayersFlatten(object sender, EventArgs e)
        {
            // Collects the distinct group names of the selected orders and flattens markups on
            // those layers across the selected pages.
            List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
            if (tlNodes.Count > 0)
            {
                List<string> names = new List<string>();
                foreach (TLNode n in tlNodes)
                {
                    OCGroup group = (n.Tag as OCOrder).OCGroup;
                    // Deduplicates by name, so two groups sharing a name are passed once.
                    if (group != null && !names.Contains(group.Name))
                    {
                        names.Add(group.Name);
                    }
                }

                if (names.Count > 0)
                {
                    // Nothing is called when no selected order has a group.
                    Revu.Application.DocumentFlattenMarkups(Redline.Core.ActivePage, Redline.Core.ActiveDocumentContext.GetSelectedPages(true), names);
                }
            }
        }

        /// <summary>
        /// Disposes the export progress dialog, if any.
        /// </summary>
        protected void DialogProgressCleanUp()
        {
            // Disposes the dialog from a previous export and clears the field so a stale dialog is
            // not reused.
            if (m_ProgressExport != null)
                m_ProgressExport.Dispose();
            m_ProgressExport = null;
        }

        /// <summary>
        /// Called when unflatten markups is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnLayersUnflatten(object sender, EventArgs e)
        {
            // Only the first selected order is unflattened, by its group name, across the selected
            // pages.
            List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
            if (tlNodes.Count > 0)
            {
                OCGroup group = (tlNodes[0].Tag as OCOrder).OCGroup;
                if (group != null)
                {
                    Revu.Application.DocumentUnflattenMarkups(Redline.Core.ActivePage, Redline.Core.ActiveDocumentContext.GetSelectedPages(true), group.Name);
                }
            }

        }

        /// <summary>
        /// Called when a drag is dropped on the layers tree.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/>.</param>
        private void OnDockTabLayersTLView_DragDrop(object sender, DragEventArgs e)
        {
            // Completes a layer drag: applies the move chosen in drag-over to the configuration
            // and the tree in one transaction. The outer finally resets drag state on every exit,
            // including the early return.
            DockTabLayers dockTabLayers = this.DockTabLayers;
            try
            {
                Document doc = Redline.Core.ActiveDocument;
                // The dock parent gets the drop first; when it reports the drop as handled, layer
                // reordering is skipped.
                if (dockTabLayers.DockParent.DragDropData(sender, e, doc == null))
                    return;

                // A drop without a layer drag in progress or without a target recorded by
                // drag-over changes nothing.
                if (m_IsDraggingLayers && m_LayerDragTarget != null)
                {
                    // The dragged node is the tree's selection, which mouse-move set before
                    // starting the drag.
                    TLNode tlActive = dockTabLayers.SelectedNode;
                    TLNode tlTarget = m_LayerDragTarget;

                    ITLSubItemLayer siActive = tlActive.GetSubItem(0) as ITLSubItemLayer;
                    ITLSubItemLayer siTarget = tlTarget.GetSubItem(0) as ITLSubItemLayer;

                    OCOrder orders = siActive.OCOrder;
                    OCOrder ordert = siTarget.OCOrder;

                    // Remembered so the moved node can be reselected after the tree is laid out
                    // again.
                    TLNode tlSelected = tlActive;

                    // A target whose mark has been reset to None, as drag-leave does, is ignored.
                    if (siTarget.DragTarget != LayerDragTargetEnum.None)
                    {
                        try
                        {
                            doc.TransactionStart(Resources.StrReorderLayers, DocTransRebuildEnum.All, null);

                            switch (siTarget.DragTarget)
                            {
                                // Move it to the top
                                case LayerDragTargetEnum.Phantom:
                                    // Phantom is set only for a drop above the first node; the
                                    // order goes before the first root order and its node to root
                                    // index 0.
                                    ordert.OCConfiguration.AddSibling(ordert, orders, true, true);
                                    if (tlActive.Parent != null)
                                        tlActive.Parent.RemoveChild(tlActive);
                                    else
                                        dockTabLayers.TLView.RemoveManualNode(tlActive, false);
                                    dockTabLayers.TLView.InsertManualNode(0, tlActive);

                                    break;
                                // We are dragging into the selected node
                                case LayerDragTargetEnum.Child:
                                    // Skips a drop that would leave the node where it is, as the
                                    // first child of the target; a break out of the switch still
                                    // ends the transaction.
                                    if (!(tlTarget.Children.Count > 0 && tlActive == tlTarget.Children[0]))
                                    {

                                        if (tlActive.Parent == null)
                                            dockTabLayers.TLView.RemoveManualNode(tlActive, false);
                                        else
                                            tlActive.Parent.RemoveChild(tlActive);
                                        // Same placement as the child add: sole child when the
                                        // target has none, otherwise ahead of the current first
                                        // child, at tree index 0.
                                        OCOrder targetOrder = ordert.First;
                                        if (targetOrder == null)
                                        {
                                            ordert.OCConfiguration.AddChild(ordert, orders, true);
                                            tlTarget.AddChild(tlActive);
                                        }
                                        else
                                        {
                                            targetOrder.OCConfiguration.AddSibling(targetOrder, orders, true, true);
                                            tlTarget.InsertChild(0, tlActive);
                                        }
                                        // Expands the target so the dropped node stays visible.
                                        tlTarget.SetCollapse(false);
                                    }
                                    break;
                                // We are dragging next to the selected node
                                case LayerDragTargetEnum.Sibling:
                                    // A drop after the target when the dragged node is already its
                                    // next sibling is a no-op; the check runs only for targets
                                    // with a parent, so root-level drops are always applied.
                                    if (tlTarget.Parent != null)
                                    {
                                        List<TLNode> siblings = tlTarget.Parent.Children;
                                        int posTarget = siblings.IndexOf(tlTarget);
                                        if (posTarget < siblings.Count - 1 && tlActive == siblings[posTarget + 1])
                                            break;
                                    }

                                    // The order goes after the target; the tree node is detached
                                    // first so ChildIndex below reflects the list without it, then
                                    // inserted at target index + 1.
                                    ordert.OCConfiguration.AddSibling(ordert, orders, false, true);
                                    if (tlActive.Parent == null)
                                        dockTabLayers.TLView.RemoveManualNode(tlActive, false);
                                    else
                                        tlActive.Parent.RemoveChild(tlActive);
                                    if (tlTarget.Parent == null)
                                        dockTabLayers.TLView.InsertManualNode(tlTarget.ChildIndex + 1, tlActive);
                                    else
                                        tlTarget.Parent.InsertChild(tlTarget.ChildIndex + 1, tlActive);
                                    break;
                            }
                        }
                        finally
                        {
                            doc.TransactionEnd();
                        }

                        // Clears the target's highlight once the move is done.
                        siTarget.DragTarget = LayerDragTargetEnum.None;
                        Redline.Core.RefreshDisplay();
                        // The document view and the tab's buttons are refreshed, then node
                        // positions are recomputed before the moved node is reselected.
                        RefreshDisplay();
                        dockTabLayers.TLView.RebuildLocations(true);
                        dockTabLayers.TLView.SelectedNode = tlSelected;
                    }
                }
            }
            finally
            {
                // Runs on every exit, so the next drag starts clean: the dragging flag, scroll
                // timer, mouse-down tracking, target and post-paint are all reset.
                m_IsDraggingLayers = false;
                m_ScrollTimer.Enabled = false;
                dockTabLayers.ClearMouseDown();
                m_LayerDragTarget = null;

                dockTabLayers.TLView.PostPaint = false;
            }
        }

        /// <summary>
        /// Called when the mouse is dragged into the layers tree. This is used to determine if
        /// permitted to drag or not.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/>.</param>
        private void OnDockTabLayersTLView_DragEnter(object sender, DragEventArgs e)
        {
            // Lets the dock parent handle the drag data first; a layer drag in progress is then
            // accepted as a move.
            Document doc = Redline.Core.ActiveDocument;

            if (DockTabLayers.DockParent.DragEnterData(sender, e, doc == null))
                return;

            if (m_IsDraggingLayers)
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Called when a drag leaves the layers tree. Clears the drag drop target.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        private void OnDockTabLayersTLView_DragLeave(object sender, EventArgs e)
        {
            // Stops auto-scroll and removes the target highlight, repainting only when a mark was
            // showing; m_LayerDragTarget itself is kept.
            m_ScrollTimer.Enabled = false;
            if (m_LayerDragTarget != null)
            {
                ITLSubItemLayer siTarget = m_LayerDragTarget.GetSubItem(0) as ITLSubItemLayer;
                if (siTarget.DragTarget != LayerDragTargetEnum.None)
                {
                    siTarget.DragTarget = LayerDragTargetEnum.None;
                    DockTabLayers.TLView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Called when the mouse is being dragged over the layers tree. Used to determine
        /// valid drag targets. 
        /// No actual move is finalized here; the move is done in on drag drop.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/>.</param>
        private void OnDockTabLayersTLView_DragOver(object sender, DragEventArgs e)
        {
            // Drag-over only marks a target; the tree changes only on drop. Outside a layer drag
            // this does nothing.
            if (m_IsDraggingLayers)
            {
                DockTabLayers dockTabLayers = DockTabLayers;
                TLView.MouseNodePositionEnum position;
                // Drag event coordinates are in screen space, so they are converted to tree client
                // coordinates before hit testing.
                Point ptClient = DockTabLayers.TLView.PointToClient(new Point(e.X, e.Y));
                TLNode tlTarget = dockTabLayers.TLView.FindNodeFromPoint(ptClient, out position, true);
                // GetNextNode maps the hit: the upper part of a node targets the node above it, so
                // a drop there lands after that node.
                tlTarget = GetNextNode(tlTarget, position);

                ITLSubItemLayer siTarget = null;

                // Starts true and is never set false, so the tree is repainted on every drag-over
                // pass, including the early returns through the finally block.
                Boolean bNeedToInvalidate = true;

                try
                {
                    // Clear the previous drag target if we are moving to a new node
                    if (m_LayerDragTarget != null && m_LayerDragTarget != tlTarget)
                    {
                        // Stop the expand timer
                        m_ExpandTimer.Enabled = false;

                        // The previous target's mark is cleared and the expand timer stopped, so
                        // hovering a new node restarts the two-second wait.
                        siTarget = m_LayerDragTarget.GetSubItem(0) as ITLSubItemLayer;
                        if (siTarget.DragTarget != LayerDragTargetEnum.None)
                        {
                            siTarget.DragTarget = LayerDragTargetEnum.None;
                            bNeedToInvalidate = true;
                        }
                    }

                    // Sanity check that there is a target
                    Boolean bTopMost = false;
                    if(tlTarget == null )
                    {
                        // Can set a special drop target at the top of the tree
                        if(ptClient.Y < dockTabLayers.TLView.StandardTextHeight)
                        {
                            // Pointer within one text row of the top with no node under it: the
                            // first root node is targeted with the Phantom mark, meaning the very
                            // top.
                            bTopMost = true;;
                            tlTarget = dockTabLayers.TLView.Nodes[0];
                        }
                        else
                        {
                            // Anywhere else without a node is not a valid drop; returning here
                            // skips the scroll and expand checks below.
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                    }

                    siTarget = tlTarget.GetSubItem(0) as ITLSubItemLayer;

                    // Walks from the target up through its parents; if the dragged node is the
                    // target or any ancestor of it, the drop is refused, so a node cannot be moved
                    // into itself or its own subtree.
                    TLNode tlTargetOld = dockTabLayers.SelectedNode;
                    TLNode tlCurrent = tlTarget;
                    while(tlCurrent != null)
                    {
                        if(tlCurrent == tlTargetOld)
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                        tlCurrent = tlCurrent.Parent;
                    }

                    // Recorded only once the target has passed the checks, so drop and expand use
                    // a validated node.
                    m_LayerDragTarget = tlTarget;
                    LayerDragTargetEnum dragTarget = LayerDragTargetEnum.None;

                    // Below the last node always means sibling after the last root node, whatever
                    // the horizontal position.
                    if (bTopMost)
                        dragTarget = LayerDragTargetEnum.Phantom;
                    else if(position == TLView.MouseNodePositionEnum.BelowLast)
                        dragTarget = LayerDragTargetEnum.Sibling;
                    else
                    {
                        // Child when the pointer is more than BUTTON_WIDTH pixels right of the
                        // node rectangle's start, otherwise Sibling. Example: a rectangle X of 20
                        // gives Child for pointer X 81 and beyond, and Sibling up to 80.
                        dragTarget = siTarget.Rectangle.X + BUTTON_WIDTH < ptClient.X ?
                            LayerDragTargetEnum.Child : LayerDragTargetEnum.Sibling;
                    }

                    // The mark is written only when it changes.
                    if (siTarget.DragTarget != dragTarget)
                    {
                        siTarget.DragTarget = dragTarget;
                        bNeedToInvalidate = true;
                    }

                    // Accepting the move here is what lets the drop event fire on this node.
                    e.Effect = DragDropEffects.Move;
                }
                finally
                {
                    if (bNeedToInvalidate)
                        dockTabLayers.TLView.Invalidate();
                }

                // Check for scrolling
                if (ptClient.Y < SCROLL_THRESHOLD)
                {
                    m_ScrollTimer.Enabled = true;
                    // Scroll speed grows as the pointer nears the edge. Example near the top: Y of
                    // 5 and SmallChange of 10 give (20 / 25) * -10 = -8, times 3 = -24 per tick,
                    // scrolling up. The cast truncates before multiplying, so Y of 24 gives (1 /
                    // 25) * -10 = -0.4, truncated to 0, and no scrolling.
                    m_ScrollDistance = (Int32)(((SCROLL_THRESHOLD - ptClient.Y) / (float)SCROLL_THRESHOLD) * -dockTabLayers.TLView.VScrollBar.SmallChange) * 3;
                }
                else if ((dockTabLayers.TLView.Height - ptClient.Y) < SCROLL_THRESHOLD)
                {
                    m_ScrollTimer.Enabled = true;
                    // Mirror of the top case using the distance from the tree's bottom. Example:
                    // Height 300 and Y 290 leave 10, giving (15 / 25) * 10 = 6, times 3 = 18 per
                    // tick downward.
                    m_ScrollDistance = (Int32)(((SCROLL_THRESHOLD - (dockTabLayers.TLView.Height - ptClient.Y)) / (float)SCROLL_THRESHOLD) * dockTabLayers.TLView.VScrollBar.SmallChange) * 3;
                }
                else
                {
                    // Away from both edges the timer stops; m_ScrollDistance keeps its last value
                    // until the next edge hit sets it again.
                    m_ScrollTimer.Enabled = false;
                }
                // Start the expand timer if the drag target is not null and not already
                // in the process of expanding and expansion is required
                if (m_LayerDragTarget != null && m_LayerDragTarget.Collapsed && !m_ExpandTimer.Enabled)
                {
                    // Started only when not already running, so continued hovering over the same
                    // collapsed node does not reset the two-second wait.
                    m_ExpandTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Advances the scroll bar by m_ScrollDistance each tick. VScrollOffset holds the negative
        /// of the bar value, hence the sign flips on read and write.
        /// </summary>
        private void OnScrollTimerTick(object sender, EventArgs e)
        {
            DockTabLayers dockTabLayers = this.DockTabLayers;
            Int32 smallScroll = -dockTabLayers.TLView.VScrollOffset;
            smallScroll += m_ScrollDistance;
            ScrollBar vsb = dockTabLayers.TLView.VScrollBar;
            // Clamps to the range a scroll bar can reach, Minimum to Maximum - LargeChange, and
            // stops the timer at either end. Example: Minimum 0, Maximum 200, LargeChange 50,
            // current value 140 and distance 18 give 158, clamped to 150 with the timer stopped.
            if (smallScroll < vsb.Minimum)
            {
                smallScroll = vsb.Minimum;
                m_ScrollTimer.Enabled = false;
            }
            else if (smallScroll > vsb.Maximum - vsb.LargeChange)
            {
                smallScroll = vsb.Maximum - vsb.LargeChange;
                m_ScrollTimer.Enabled = false;
            }

            // With the bar hidden nothing scrolls, although the clamp above may already have
            // stopped the timer.
            if (vsb.Visible)
            {
                vsb.Value = smallScroll;
                dockTabLayers.TLView.VScrollOffset = -smallScroll;
            }
        }

        /// <summary>
        /// Turns a hit-test result into the node to drop against: BelowLast gives the last root
        /// node, or null for an empty tree; Top gives the node's previous node; Middle gives the
        /// node itself; any other position gives null.
        /// </summary>
        private TLNode GetNextNode(TLNode tlNode, TLView.MouseNodePositionEnum position)
        {
            DockTabLayers dockTab = this.DockTabLayers;
            if (position == TLView.MouseNodePositionEnum.BelowLast)
            {
                Int32 nodeCount = dockTab.TLView.Nodes.Count;
                if (nodeCount == 0)
                    return null;
                return dockTab.TLView.Nodes[nodeCount - 1];
            }

            if (tlNode == null) return null;

            switch (position)
            {
                case TLView.MouseNodePositionEnum.Top:
                    return tlNode.PrevNode;
                case TLView.MouseNodePositionEnum.Middle:
                    return tlNode;
                default:
                    return null;
            }
        }

        private void OnDockTabLayersTLView_MouseDown(object sender, MouseEventArgs e)
        {
            // A new single click cancels a stale drag flag; double clicks leave it as it is.
            if (e.Clicks == 1)
            {
                m_IsDraggingLayers = false;
            }
        }

        /// <summary>
        /// Turns a press-and-move into a layer drag once the pointer has moved more than 8 pixels
        /// on either axis from the press point.
        /// </summary>
        private void OnDockTabLayersTLView_MouseMove(object sender, MouseEventArgs e)
        {
            DockTabLayers dockTabLayers = this.DockTabLayers;
            if (dockTabLayers.IsMouseDown)
            {
                if (Math.Abs(e.X - dockTabLayers.MouseDownPoint.X) > 8
                    || Math.Abs(e.Y - dockTabLayers.MouseDownPoint.Y) > 8)
                {
                    if (!m_IsDraggingLayers)
                    {
                        Document doc = Redline.Core.ActiveDocument;
                        if (doc == null) return;

                        // Dragging requires the document's assemble permission rather than edit
                        // permission.
                        if (!doc.DocSecurityFlags.CanAssembleDocument)
                            return;

                        TLView.MouseNodePositionEnum position;
                        // The node is found at the original press point, not the current pointer,
                        // so the drag picks up what was pressed.
                        TLNode tlFrom = dockTabLayers.TLView.FindNodeFromPoint(dockTabLayers.MouseDownPoint, out position);
                        if (tlFrom != null)
                        {
                            // Selecting the pressed node matters: drag-over and drop treat the
                            // selected node as the one being dragged.
                            dockTabLayers.TLView.SelectedNode = tlFrom;
                            // No drag starts while the preferences sort layers alphabetically or
                            // show only layers on the page.
                            if (tlFrom != null && !m_IsDraggingLayers && !APreferences.Keg.LayersSortAlphabetically && !APreferences.Keg.LayersOnPageOnly)
                            {
                                m_LayerDragTarget = null;
                                m_IsDraggingLayers = true;
                                // PostPaint is turned on for the drag and turned off again in the
                                // drop handler's finally block.
                                dockTabLayers.TLView.PostPaint = true;
                                // DoDragDrop does not return until the drag ends, so the
                                // drag-over, leave and drop handlers run inside this call while
                                // m_IsDraggingLayers is true.
                                dockTabLayers.TLView.DoDragDrop(dockTabLayers.SelectedNode, DragDropEffects.Move);
                            }
                        }
                    }
                }
            }
        }

        private void OnExpandTimerTick(object sender, EventArgs e)
        {
            // Disabled first so each start yields a single expansion, and a node expanded in the
            // meantime is left alone.
            m_ExpandTimer.Enabled = false;
            if (m_LayerDragTarget != null && m_LayerDragTarget.Collapsed)
            {
                m_LayerDragTarget.Collapsed = false;
            }
        }

        /// <summary>
        /// Called when the export to page layer is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnExportLayerToPage(object sender, EventArgs e)
        {
            // Exports the selected layers that appear on the active page into a new PDF holding
            // just that page, then opens the result.
            Page srcPage = Redline.Core.ActivePage;
            if (srcPage == null)
                return;
            List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
            if (tlNodes == null || tlNodes.Count <= 0)
                return;
            HashSet<OCGroup> exportLayers = new HashSet<OCGroup>();
            // Only groups present on the active page are kept; the HashSet drops duplicates when
            // several selected orders return the same group.
            HashSet<OCGroup> srcLayers = srcPage.GetOCGroups();
            foreach (TLNode n in tlNodes)
            {
                OCOrder o = n.Tag as OCOrder;
                if (o != null)
                {
                    foreach (OCGroup og in o.GetOCGroups())
                    {
                        if (og != null && srcLayers.Contains(og))
                            exportLayers.Add(og);
                    }
                }
            }

            // Nothing happens when no selected layer is on the active page.
            if (exportLayers.Count <= 0)
                return;

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = Resources.StrExportLayerToPage;
            sfd.Filter = Resources.StrFilterPDF;
            sfd.DefaultExt = "pdf";
            // The dialog starts in the document's folder when its file name is a rooted path, and
            // on the desktop otherwise; the suggested name is the document's base name, an
            // underscore, the layer label and ".pdf".
            sfd.InitialDirectory = Path.IsPathRooted(srcPage.Document.FileName) ? Path.GetDirectoryName(srcPage.Document.FileName) : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            sfd.FileName = Path.GetFileNameWithoutExtension(srcPage.Document.FileName) + "_" + Resources.StrLayer + ".pdf";
            if (sfd.ShowDialog(Redline.Core.ParentWindow) != DialogResult.OK)
                return;

            // Disposes any earlier progress dialog before creating a new one.
            DialogProgressCleanUp();

            m_ExportPath = sfd.FileName;

            m_ProgressExport = new DialogProgress();
            m_ProgressExport.OnProgressProcess += DialogProgress_OnProgressProcess;
            m_ProgressExport.OnProgressCancel += DialogProgress_OnProgressCancel;
            m_ProgressExport.OnProgressClose += DialogProgress_OnProgressClose;
            // A document-wide event; Directory_OnProgressDoc filters it by this export's id, and
            // the close handler unhooks it.
            Redline.Core.Documents.OnProgressDoc += Directory_OnProgressDoc;
            m_ProgressExport.Message = Resources.StrExtractingPages;
            m_ExportSucess = false;
            // Stored before the dialog is shown because the process callback reads them.
            m_ExportLayers = exportLayers;
            m_ExportPage = srcPage;
            // The callbacks hooked above read the stored fields and set m_ExportSucess, which is
            // checked once this call returns.
            m_ProgressExport.ShowDialog(Redline.Core.ParentWindow);

            DialogProgressCleanUp();

            // On failure an error message is shown; on success the exported file is opened.
            if (!m_ExportSucess)
            {
                Redline.DoErrorMessageStatic(Resources.StrFailedToExtractLayerToPage, null, false);
            }
            else
            {
                DocumentOpenResultEnu newDocResult = default(DocumentOpenResultEnu);
                Redline.Core.Documents.Open(m_ExportPath, out newDocResult);
                // Overwrites the extraction result with the outcome of opening the file.
                m_ExportSucess = newDocResult == DocumentOpenResultEnu.Success;
            }
        }

        /// <summary>
        /// Unhooks every handler attached in OnExportLayerToPage, including the document-wide
        /// progress event, and drops the page and layer references; m_ExportPath stays set and is
        /// read afterwards to open the file.
        /// </summary>
        private void DialogProgress_OnProgressClose(DialogProgress dialog)
        {
            dialog.OnProgressProcess -= DialogProgress_OnProgressProcess;
            dialog.OnProgressCancel -= DialogProgress_OnProgressCancel;
            dialog.OnProgressClose -= DialogProgress_OnProgressClose;
            Redline.Core.Documents.OnProgressDoc -= Directory_OnProgressDoc;
            m_ExportPage = null;
            m_ExportLayers = null;
        }

        private void DialogProgress_OnProgressCancel(DialogProgress dialog)
        {
            // Closes the dialog as cancelled and marks the export failed, so the caller shows the
            // error message.
            if (dialog != null)
            dialog.DialogResult = DialogResult.Cancel;
            m_ExportSucess = false;
        }

        private void Directory_OnProgressDoc(Document document, Single progress, Int32 uniqueId)
        {
            // Only progress tagged with this export's id updates the bar; progress reports from
            // other work are ignored.
            if (uniqueId == PROGRESS_LAYERS_EXPORT)
            {
                m_ProgressExport.Progress = progress;
            }
        }

        /// <summary>
        /// Does the extraction: the active page's index as a one-item list, the collected groups
        /// and the chosen path are passed with the export id, which tags the progress reports.
        /// </summary>
        private void DialogProgress_OnProgressProcess(DialogProgress dialog)
        {
            List<Int32> pagesToExport = new List<int>();
            pagesToExport.Add(m_ExportPage.Index);
            m_ExportSucess = Revu.Application.ExtractPagesLayers(m_ExportPage.Document, pagesToExport, m_ExportLayers, m_ExportPath, PROGRESS_LAYERS_EXPORT);
        }

        /// <summary>
        /// Called when the import layer from page button is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnLayersImportFromPage(object sender, EventArgs e)
        {
            // Imports layers through the application, then places them after the selected node
            // with the same AddLayers used by the add commands; with no selection they are not
            // repositioned.
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext == null)
                return;
            DockTabLayers dockTabLayers = this.DockTabLayers;
            List<OCGroup> layersToAdd;
            Revu.Application.DocumentImportLayer(documentContext.Document, documentContext.ActivePage, documentContext.GetSelectedPages(true), out layersToAdd);
            AddLayers(layersToAdd, dockTabLayers.TLView.SelectedNode, false);
        }

        /// <summary>
        /// Called when the layer properties menu item is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnLayerProperties(object sender, EventArgs e)
        {
            // The dialog logic lives in ShowLayerProperties.
            ShowLayerProperties();
        }

        /// <summary>
        /// Called when the set active layer button is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty <see cref="EventArgs"/>.</param>
        void OnSetActive(Object sender, EventArgs e)
        {
            // Toggles the markup layer: a first selected order whose group differs from the active
            // one becomes active and a message is shown; every other case clears the active group.
            Document doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
                if (tlNodes != null && tlNodes.Count > 0 && tlNodes[0].Tag is OCOrder && (tlNodes[0].Tag as OCOrder).OCGroup != doc.ActiveOCGroup)
                {
                    OCOrder order = tlNodes[0].Tag as OCOrder;
                    doc.ActiveOCGroup = order.OCGroup;
                    // The last argument keys the message in the show-again manager, so the user
                    // can stop it from appearing again.
                    Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Msg,
                        String.Format(Resources.MsgStrAcrtiveMarkupLayer, (doc.ActiveOCGroup).ToString()), "ActiveMarkupLayer");
                }
                else
                {
                    // Reached when the already active layer, a non-order node or nothing is
                    // selected, so the command works as an on/off switch.
                    doc.ActiveOCGroup = null;
                }
                // Repaints the tree so it reflects the new active group.
                DockTabLayers.TLView.Invalidate();
            }
        }

        /// <summary>
        /// Shows the layer properties dialog for the selected layers.
        /// </summary>
        private void ShowLayerProperties()
        {
            // Opens the properties dialog for every selected order that has its own group; the
            // properties object comes from the first selected node, whose Tag must be an OCOrder.
            List<TLNode> tlNodes = DockTabLayers.TLView.SelectedNodes;
            if (tlNodes.Count > 0)
            {
                OCProperties ocProperties = (tlNodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
                List<OCGroup> ocgNames = new List<OCGroup>();
                foreach (TLNode n in tlNodes)
                {
                    OCOrder oco = n.Tag as OCOrder;
                    if (oco != null && oco.OCGroup != null)
                    {
                        ocgNames.Add(oco.OCGroup);
                    }
                }

                DialogLayerProperties DLP = new DialogLayerProperties(ocProperties, ocgNames);
                // ShowDialog returns a nullable bool here; only an explicit true leads to the
                // rebuild.
                if (DLP.ShowDialog(Redline.Core.ParentWindow) == true)
                {
                    // The document context is looked up from the properties' document rather than
                    // taken as the active one; the tab is then rebuilt and the view and layer
                    // state refreshed.
                    DocumentContext documentContext = Redline.Core.FindDocumentContext(ocProperties.Document);
                    if (documentContext != null)
                    {
                        DockTabLayers.Rebuild(documentContext);
                        Redline.Core.DoViewRefresh();
                        DockTabLayers.RefreshLayerState();
                    }
                }
            }
        }
    }
}
