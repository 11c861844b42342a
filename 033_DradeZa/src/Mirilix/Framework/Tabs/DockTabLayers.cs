using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using DradeZa.PDFTypes;
using System.ComponentModel;

namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// Summary description for DockTabLayers.
    /// </summary>
    public class DockTabLayers : DockTab
    {
        bool m_bNoEvents = false;
        private bool m_bAmRebuilding = false;
            
        #region Child Controls
        private ToolStripComboBox m_oToolStripComboConfigurations;
        private NorraReltripDropDownButton m_oDropDownButtonOptions;
        private ToolStripMenuItem m_oToolStripMenuExpandAll;
        private ToolStripMenuItem m_oToolStripMenuCollapseAll;
        private ToolStripMenuItem m_oToolStripMenuShowOnlyPrintLayers;
        private ToolStripMenuItem m_oToolStripMenuShowOnlyExportLayers;
        private ToolStripMenuItem m_oToolStripMenuShowAllLayers;
        private ToolStripMenuItem m_oToolStripMenuShowOnlyLayersonpage;
        private ToolStripMenuItem m_oToolStripMenuSortAlphabetically;
        protected ToolStripMenuItem m_oToolStripMenuItemShowLayer;

        private struct LayerSaveState
        {
            public PDFXRefPtr PDFXRefPtr;
            public bool On;
            public bool Locked;
        }

        List<LayerSaveState> m_oLayerSaveStates = null;
        string m_oActiveConfigurationName = null;

        private bool m_bMouseDown;
        private Point m_oMouseDownPoint;
        private bool m_bAllowEdits;
        private IContainer components;
        private TLView m_oTreeListView;
        private TextBox textBoxPhantom;
        public void AllowEdits()
        {
            m_bAllowEdits = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get the TreeView.
        /// </summary>
        /// <value>The TreeView.</value>
        public TLView TLView { get { return m_oTreeListView; } }

        /// <summary>
        /// Get the default dock side of this form.
        /// </summary>
        /// <value>The default dock side of this form.</value>
        public override DockSideEnu DefaultDockSide { get { return DockSideEnu.Left; } }

        #endregion

        #region Construction

        /// <summary>
        /// Constructs a new DockTabLayers.
        /// </summary>
        public DockTabLayers()
        {
            m_bAllowEdits = false;
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();

            m_bMouseDown = false;
            m_oMouseDownPoint = Point.Empty;
            textBoxPhantom.Visible = false;
            m_oTreeListView.GroupStyle = TLView.GroupStyleEnum.Divider1D;
            m_oTreeListView.AllowTreeSelection = false;
            m_oTreeListView.SortItems = PreferenceKeg.LayersSortAlphabetically;
            m_oTreeListView.ShowHeader = false;
            m_oTreeListView.AddColumn(new TLColumn(Resources.StrLayer, 200, true, false));
            m_oTreeListView.ActiveColumnIndex = 0;
            m_oTreeListView.UpdateUITheme();
            m_bNoEvents = false;
            m_bAmRebuilding = false;


            // Wheel and key events are hooked on the tree because it gets the input before this
            // tab does.
            m_oTreeListView.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(OnTreeBeforeMouseWheel);
            m_oTreeListView.OnKeyDownExtra += new KeyEventHandler(OnPreKeyDown);
            m_oTreeListView.OnKeyUpExtra += new KeyEventHandler(OnPreKeyUp);
            
            // Core may be null, for example in the designer; in that case no document events are
            // hooked.
            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate += new Handler(ColorSchemeChanged);
                Redline.Core.Documents.OnOptionalContentChanged += new HandlerDocument(OptionalContentChanged);
                Redline.Core.Documents.OnOptionalContentAdded += new HandlerDocument(OnOptionalContentAdded);
                Redline.Core.Documents.OnDocSave += new HandlerDocument(BeforeSave);
                Redline.Core.Documents.OnDocSaved += new HandlerDocument(AfterSave);
                Redline.Core.Documents.OnDocClosed += new HandlerDocumentBool(ClosedDocument);
                Redline.Core.Documents.OnPageLoaded += new HandlerPage(LoadedPage);
                Redline.Core.Documents.OnAnnotationAdd += new HandlerAnnotation(RefreshLayerState);
                Redline.Core.Documents.OnAnnotationDelete += new HandlerAnnotation(OnAnnotationDelete);
                Redline.Core.BatchAnnotationManager.OnEndBatch += new BatchAnnotationManager.AnnotationListHandler(OnEndBatch);
                Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(OnDocumentContextSwitch);
                Redline.Core.OnDocumentContextClosed += new HandlerDocumentContext(OnDocumentContextClosed);
                Redline.Core.OnDocumentContextPageSwitch += new HandlerDocumentContext(OnDocumentContextPageSwitch);
                Redline.Core.OnAnnotationsRebuild += new HandlerDocumentString(OnAnnotationsRebuild);
            }
            m_oTreeListView.OnSubItemCheckBoxCheckChanged += new TLView.TLSubItemCheckBoxHandler(tlView_OnSubItemCheckBoxCheckChanged);
            m_oTreeListView.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(tlView_OnSubItemMouseDown);
            // On column resize or up arrow hit (ghosting issue)
            m_oTreeListView.OnColumnResize += new TLView.TLHandler(m_oTreeListView_OnColumnResize);
            // Scrolling moves the layer rows too, so the rename box is moved along with them.
            m_oTreeListView.OnVorHScroll += new TLView.TLHandler(m_oTreeListView_OnColumnResize);
            m_oTreeListView.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(m_oTreeListView_OnSelectedNodesChanged);
            m_oTreeListView.MouseDown += OnMouseDown;
            m_oTreeListView.MouseUp += OnMouseUp;


        }
        #endregion

        #region BuildToolStrip/ BuildContextMenu

        /// <summary>
        /// Build and get the custom areas tool strip.
        /// </summary>
        /// <returns>The custom strip.</returns>
        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            // Make the combo box to enable switching of configurations.
            m_oToolStripComboConfigurations = new ToolStripComboBox();
            m_oToolStripComboConfigurations.DropDownStyle = ComboBoxStyle.DropDownList;
            m_oToolStripComboConfigurations.SelectedIndexChanged += new EventHandler(SelectedConfigurationChanged);
            // The combo font is made smaller, at 0.8 times the default size.
            m_oToolStripComboConfigurations.Font = new Font(m_oToolStripComboConfigurations.Font.FontFamily, m_oToolStripComboConfigurations.Font.Size * 0.8f);

            // And the toolstrip buttons.
            m_oToolStripMenuExpandAll = new ToolStripMenuItem(Resources.StrExpandAll, Resources.expand, new EventHandler(MenuExpandAll));
            m_oToolStripMenuCollapseAll = new ToolStripMenuItem(Resources.StrCollapseAll, Resources.collapse, new EventHandler(MenuCollapseAll));
            m_oToolStripMenuShowOnlyPrintLayers = new ToolStripMenuItem(Resources.StrShowPrintLayers, null, new EventHandler(MenuShowPrintLayers));
            m_oToolStripMenuShowOnlyExportLayers = new ToolStripMenuItem(Resources.StrShowExportLayers, null, new EventHandler(MenuShowExportLayers));
            m_oToolStripMenuShowAllLayers = new ToolStripMenuItem(Resources.StrShowAllLayers, null, new EventHandler(MenuShowAllLayers));
            m_oToolStripMenuShowOnlyLayersonpage = new ToolStripMenuItem(Resources.StrShowLayersOnPageOnly, null, new EventHandler(MenuShowOnlyLayersOnPage));
            m_oToolStripMenuSortAlphabetically = new ToolStripMenuItem(Resources.StrSortLayersAlphabetically, null, new EventHandler(MenuSortLayersAlphabetically));

            m_oDropDownButtonOptions = new NorraReltripDropDownButton(Resources.StrOptions, Resources.properties);
            m_oDropDownButtonOptions.DisplayStyle = ToolStripItemDisplayStyle.Image;
            
            m_oDropDownButtonOptions.DropDownItems.AddRange(new ToolStripItem[]
			                                                {
			                                                    m_oToolStripMenuExpandAll,
			                                                    m_oToolStripMenuCollapseAll,
			                                                    new ToolStripSeparator(),
			                                                    new ToolStripMenuItem(Resources.StrResetLayers, null, new EventHandler(MenuResetLayers)),
			                                                    m_oToolStripMenuShowOnlyPrintLayers,
			                                                    m_oToolStripMenuShowOnlyExportLayers,
			                                                    m_oToolStripMenuShowAllLayers,
			                                                    new ToolStripSeparator(),
			                                                    m_oToolStripMenuShowOnlyLayersonpage,
			                                                    m_oToolStripMenuSortAlphabetically
			                                                });
            ColorUtil.UpdateDropDownButton(m_oDropDownButtonOptions);
            ColorUtil.MirilixToolStrip oStrip = new ColorUtil.MirilixToolStrip();
            oStrip.Renderer = ColorUtil.BB_RENDERER;
            oStrip.GripStyle = ToolStripGripStyle.Hidden;
            oStrip.Items.AddRange(new ToolStripItem[] {
							m_oToolStripComboConfigurations,
							new ToolStripSeparator(),
							m_oDropDownButtonOptions,
						});
            Controls.Add(oStrip);
            return oStrip;
        }

        /// <summary>
        /// Initialize the tab and rebuild it for the active document.
        /// </summary>
        /// <param name="pKey">The key of this tab.</param>
        /// <param name="pText">The text of this tab.</param>
        /// <param name="pExtender">The tab extender.</param>
        public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
        {
            base.Initialize(pKey, pText, pExtender);
            DocumentContext oContext = Redline.Core.ActiveDocumentContext;
            if (oContext != null)
            {
                Rebuild(oContext);
            }
        }

        /// <summary>
        /// Build and return the custom context menu.
        /// </summary>
        /// <returns>The context menu.</returns>
        public override ContextMenuStrip BuildContextMenu()
        {
            m_oToolStripMenuItemShowLayer = new ToolStripMenuItem(Resources.StrShowLayer, null, new EventHandler(OnShowLayer));
            ContextMenuStrip oStrip = new ContextMenuStrip();
            oStrip.Items.AddRange(new ToolStripItem[] {
                            m_oToolStripMenuItemShowLayer,
                            new ToolStripMenuItem(Resources.StrIsolate, null, new EventHandler(OnIsolateLayers)),
                            new ToolStripMenuItem(Resources.StrShowAll, null, new EventHandler(OnShowAllLayers))
                        });
            oStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            oStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            return oStrip;
        }

        #region Show / Isolate
        void OnShowAllLayers(object sender, EventArgs e)
        {
            List<TLNode> nodes = m_oTreeListView.SelectedNodes;
            if (nodes.Count > 0)
            {
                // Only the first selected node is used to reach the OCProperties; its Tag is taken
                // to be an OCOrder, and the code fails if it is not.
                OCProperties props = (nodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
                List<OCGroup> groups = new List<OCGroup>();
                foreach (OCGroup group in props.GetOCGroups())
                {
                    if (group != null)
                    {
                        groups.Add(group);
                    }
                }
                props.SetOCGroupState(groups, true);
            }
            Redline.Core.DoViewRefresh();
        }
        void OnIsolateLayers(object sender, EventArgs e)
        {
            List<TLNode> nodes = m_oTreeListView.SelectedNodes;
            if (nodes.Count > 0)
            {
                OCProperties props = (nodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
                List<OCGroup> groupsToShow = new List<OCGroup>();
                List<OCGroup> groupsToHide = new List<OCGroup>();
                foreach (TLNode node in nodes)
                {
                    OCOrder order = node.Tag as OCOrder;
                    if (order != null)
                    {
                        // Order groups are collected from every selected node, including groups
                        // under selected group rows.
                        groupsToShow.AddRange(order.GetOCGroups());
                    }
                }

                // Hide the layers not selected
                foreach (OCGroup groupAll in props.GetOCGroups())
                {
                    if ((groupAll != null) && !groupsToShow.Contains(groupAll))
                    {
                        groupsToHide.Add(groupAll);
                    }
                }
                // Do it
                props.SetOCGroupState(groupsToHide, false);
                props.SetOCGroupState(groupsToShow, true);
            }
            Redline.Core.DoViewRefresh();
        }
        void OnShowLayer(object sender, EventArgs e)
        {
            // The item's checked state reflects the current selection, so clicking it toggles:
            // checked hides the layers and unchecked shows them.
            bool bShow = !(sender as ToolStripMenuItem).Checked;
            List<TLNode> nodes = m_oTreeListView.SelectedNodes;
            if (nodes.Count > 0)
            {
                OCProperties props = (nodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
                List<OCGroup> groups = new List<OCGroup>();
                foreach (TLNode node in nodes)
                {
                    OCOrder order = node.Tag as OCOrder;
                    if (order != null)
                    {
                        groups.AddRange(order.GetOCGroups());
                    }
                }
                // Do it
                props.SetOCGroupState(groups, bShow);
            }
            Redline.Core.DoViewRefresh();
        }
        protected void RefreshDisplayContextMenu()
        { 
            // Get the active document context.
            Document activeDoc = Redline.Core.ActiveDocument;
            if (activeDoc == null)
                return;

            List<TLNode> nodes = m_oTreeListView.SelectedNodes;
            if (nodes.Count > 0)
            {
                bool bChecked = false;
                bool bFoundChecked = false;
                bool bHasLock = false;
                CheckState oShowState = CheckState.Unchecked;
                foreach (TLNode oMarkupNode in nodes)
                {
                        TLSubItemLayer l = oMarkupNode.GetSubItem(0) as TLSubItemLayer;
                        if (l != null)
                        {
                            // When the selection already has mixed visibility, further rows only
                            // add to the lock check.
                            if (oShowState != CheckState.Indeterminate)
                            {

                                bool oNewChecked = l.Checked;
                                if (!bFoundChecked)
                                {
                                    bChecked = oNewChecked;
                                    bFoundChecked = true;
                                }
                                else if (oNewChecked != bChecked)
                                {
                                    oShowState = CheckState.Indeterminate;
                                }
                            }
                            if (l.Locked)
                                bHasLock = true;
                        }
                    }
                if (oShowState != CheckState.Indeterminate)
                    oShowState = bChecked?CheckState.Checked:CheckState.Unchecked;
                // A single locked layer in the selection disables "show layer" for the whole
                // selection.
                m_oToolStripMenuItemShowLayer.Enabled = !bHasLock;
                m_oToolStripMenuItemShowLayer.CheckState = oShowState;
            }
        }
        #endregion
        #endregion
        public OCConfiguration CurrentConfig { get { return m_oToolStripComboConfigurations.SelectedItem as OCConfiguration; } }
        private void ColorSchemeChanged()
        {
            // Update the tree colors.
            m_oTreeListView.UpdateUITheme();

            // Update the overflow drop down.
            m_oToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

            ColorUtil.UpdateDropDownButton(m_oDropDownButtonOptions);

            // Set the context menu colors.
            if (m_oContextMenu != null)
                m_oContextMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            ColorUtil.UpdateDropDownButton(m_oDropDownButtonOptions);
        }
        #region Events
        /// <summary>
        /// Event handler for the mouse wheel where we look at the mouse. If we are on this control, we scroll this control. Otherwise, we pass it to the DockTabPanel.
        /// This is to handle the scenario where the mouse is over some controls that are above this control like the ToolStrip.
        /// 
        /// Note: DockTabPanel will call OnMouseWheel(). Do not attempt to handle the MouseWheel like other controls in this project.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private bool OnTreeBeforeMouseWheel(object sender, MouseEventArgs e)
        {
            // Get the position of the mouse.
            Point oMousePos = m_oTreeListView.PointToScreen(e.Location);

            // Convert the mouse pos to be within the bounds of this control.
            oMousePos = PointToClient(oMousePos);

            // Check to see if we are within the bounds of this control.
            if (ClientRectangle.Contains(oMousePos))
            {
                // We are, scroll ourselves.
                return true;
            }
            else
            {
                // We are not, pass this event on to be handled by someone else where the mouse really is.
                Redline.Core.InputManager.MouseWheel(m_oTreeListView, e);
                return false;
            }
        }
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control oSender = sender as Control;
            if (oSender != null)
            {
                Point oMouse = oSender.PointToScreen(e.Location);
                // The wheel may come from another control, so the point is mapped into the tree's
                // client space before it is passed on.
                Point oLocal = m_oTreeListView.PointToClient(oMouse);
                // This is a pass through.
                e = new MouseEventArgs(e.Button, e.Clicks, oLocal.X, oLocal.Y, e.Delta);
            }
            m_oTreeListView.DoMouseWheel(m_oTreeListView, e);
        }
        
        /// <summary>
        /// Where intercept low level keydown event to remap Forms.
        /// We do it here so that
        /// 1. keydown (and up, keypress) work like every other tab
        /// 2. we need raw access to keydown event to comply with panel and tab controled keyboard events (currently)
        ///        If we want to it could be done in TLView, but for now our thinkng is this is a bb specific design 
        ///        that *SHOULD* be platform independent
        ///        
        /// This event always get's sent all tab events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreKeyDown(object sender, KeyEventArgs e)
        {
            // As of SP3 we dont need to block anything at all moving forward. THis code block is historical in nature
            // (the comment was here to describe why we were calling OnKeyDown because we assumed that CallOnKeyDownBase was doing something past
            // just calling base.OnKeyDown()
            if (Extender == null)
            {
                base.OnKeyDown(sender, e);
            }
        }

        /// <summary>
        /// Where intercept low level keyup event to remap Forms.
        /// We do it here so that
        /// 1. keyup (and down, keypress) work like every other tab
        /// 2. we need raw access to keyup event to comply with panel and tab controled keyboard events (currently).
        /// 
        /// This event always get's sent all tab events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreKeyUp(object sender, KeyEventArgs e)
        {
            // As of SP3 we dont need to block anything at all moving forward. THis code block is historical in nature
            // (the comment was here to describe why we were calling OnKeyUp because we assumed that CallOnKeyUpBase was doing something past
            // just calling base.OnKeyUp()
            if (Extender == null)
            {
                base.OnKeyUp(sender, e);
            }
        }
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            // This is disabled, TLView handles the key presses
        }
        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
            // This is disabled, TLView handles the key presses
        }
        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // This code is disabled for now, it's already caused too much problems with stuff like the renaming text box
        }

        private void OnAnnotationDelete(Annotation pAnnotation)
        {
            
            // Delete. Rebuild.
            if (Redline.Core.BatchAnnotationManager.AnyQueing)
                return;

            // Deletions on other pages cannot change the layers used on the visible page.
            if (pAnnotation != null && pAnnotation.Page == Redline.Core.ActivePage)
            {
                RefreshLayerState();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// There is an annotation sent for refreshing
        /// </summary>
        /// <param name="pAnnotation"></param>
        private void RefreshLayerState(Annotation pAnnotation)
        {
            // Add. Rebuild.
            if (Redline.Core.BatchAnnotationManager.AnyQueing)
                return;

            if (pAnnotation != null && pAnnotation.Page == Redline.Core.ActivePage)
            {
                RefreshLayerState();
                RefreshDisplay();
            }
        }

        private void OnEndBatch(List<BatchAnnotationManager.AnnEventItem> pAnnItems, string pStrTitle, bool pUndo, bool pRedo, bool pDeleted)
        {
            // Nothing to do on end batch for an undo
            if (pUndo) 
                return;


            Page oPage = Redline.Core.ActivePage;
            if (oPage == null)
                return;

            // Know what we need to do there's at least one annotation added or removed to this page
            bool bRebuild = false;
            foreach (BatchAnnotationManager.AnnEventItem oItem in pAnnItems)
            {
                BatchAnnotationManager.AnnEventEnum type = oItem.ItemType;
                if (type == BatchAnnotationManager.AnnEventEnum.Add || type == BatchAnnotationManager.AnnEventEnum.Delete)
                {
                    if (oItem.Annotation.Page == oPage)
                    {
                        bRebuild = true;
                    }
                }
                // One add or delete on the active page is enough to refresh, so the rest of the
                // items are not checked.
                if (bRebuild)
                    break;
            }

            // rebuild
            if (bRebuild)
            {
                RefreshLayerState();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Event handler for when a page has been loaded into a DocumentContext.
        /// </summary>
        /// <param name="pPage">The page that was loaded.</param>
        private void LoadedPage(Page pPage)
        {
            // Grab the document context.
            DocumentContext context = Redline.Core.ActiveDocumentContext;

            if (context == null)
                return;

            // Check to see if this page is active for the active document context.
            if (context.IsPageActive(pPage))
            {
                RefreshLayerState();
            }
        }

        /// <summary>
        /// Event handler for when the annotations of a document have been rebuilt.
        /// </summary>
        /// <param name="pDocument">The document whose annotations were rebuilt.</param>
        /// <param name="pText">The text sent with this event.</param>
        private void OnAnnotationsRebuild(Document pDocument, string pText)
        {
            if (pDocument != null && Redline.Core.ActiveDocument == pDocument)
            {
                RefreshLayerState();
                RefreshDisplay();
            }
        }
        #region Events to refresh layers
        void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            if (pDocumentContext != null)
            {
                if (Redline.Core.ActiveDocumentContext == pDocumentContext)
                {
                    RefreshLayerState();
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Handler for document context closed
        /// </summary>
        /// <param name="pDocument">document that is closing</param>
        void OnDocumentContextClosed(DocumentContext pDocument)
        {
            // Saved layer states belong to the document being closed and must not be applied to
            // another one after a save.
            m_oLayerSaveStates = null;
            m_oActiveConfigurationName = null;
            RefreshDisplay();
        }

        /// <summary>
        /// Handler for document context switch
        /// </summary>
        /// <param name="pDocument">page document that is open on documentcontext</param>
        void OnDocumentContextSwitch(DocumentContext pDocument)
        {
            m_oLayerSaveStates = null;
            m_oActiveConfigurationName = null;
            if (pDocument != null)
            {
                Rebuild(pDocument);
            }
            else
            {
                Rebuild(null);
            }
        }

        /// <summary>
        /// Event handler for when a document is closed.
        /// </summary>
        /// <param name="pDocument">The document that was closed.</param>
        /// <param name="pSaving">Whether or not this document is being closed as part of a "save as" operation</param>
        private void ClosedDocument(Document pDocument, bool pSaving)
        {
            m_oLayerSaveStates = null;
            m_oActiveConfigurationName = null;

            // A close that is part of a save-as, or that leaves other documents open, keeps the
            // tree; the context-switch handler rebuilds it.
            if (!pSaving && Redline.Core.Documents.Count == 0)
            {
                Rebuild(null);
            }
        }

        /// <summary>
        /// Event handler for when the optional content of a document has changed.
        /// </summary>
        /// <param name="pDocument">The document whose optional content changed.</param>
        private void OptionalContentChanged(Document pDocument)
        {
            // Optional-content changes can be raised from worker threads, and the combo must be
            // changed on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new HandlerDocument(OptionalContentChanged), pDocument);
                return;
            }
            // This whole function caused problem when it was executed on Context Switch etc.
            // When we were changing networks, the User Lock events were firing in response to the context switch  and this whole function would rebuild teh combo box.
            // Setting m_bAmRebuilding = true allows the combo box to not be rebuilt to use whatever selection was last set (that preferred selection is maintained in m_oActiveConfigurationName).

            if (!m_bAmRebuilding)
            {
                for (int i = 0; i < m_oToolStripComboConfigurations.Items.Count; i++)
                {
                    // Items are compared by reference, so only the same configuration object that
                    // is active matches.
                    if (m_oToolStripComboConfigurations.Items[i] == pDocument.DocCatalog.OCProperties.ActiveConfiguration)
                    {
                        m_oToolStripComboConfigurations.SelectedIndex = i;
                        break;
                    }
                }
            }
            RefreshLayerState();
            RefreshDisplay();

        }


        /// <summary>
        /// Event handler for when optional content has been added to a document.
        /// </summary>
        /// <param name="pDocument">The document that got optional content.</param>
        private void OnOptionalContentAdded(Document pDocument)
        {

            Control oParentControl = Redline.Core.ParentControl;
            DocumentContext oContext = Redline.Core.FindDocumentContext(pDocument);
            // We're currently on this doc.
            if (oContext != null && oContext == Redline.Core.ActiveDocumentContext)
            {
                // Rebuild touches controls, so calls from other threads are marshalled through the
                // parent control and this one returns at once.
                if (oParentControl.InvokeRequired)
                {
                    oParentControl.Invoke(new HandlerDocumentContext(Rebuild), oContext);
                    return;
                }
                else
                {
                    Rebuild(oContext);
                }
            }
        }

        /// <summary>
        /// Event handler for when a document is about to be saved.
        /// </summary>
        /// <param name="pDocument">The document that is about to be saved.</param>
        private void BeforeSave(Document pDocument)
        {
            // We're currently on this doc.
            if (Redline.Core.ActiveDocument == pDocument)
            {
                try
                {
                    if (pDocument.DocCatalog.OCProperties != null)
                    {
                        OCProperties oOCProperties = pDocument.DocCatalog.OCProperties;

                        // The active configuration name and each layer's on/locked state are
                        // stored before the save, because the save may reload the optional-content
                        // objects.
                        m_oActiveConfigurationName = oOCProperties.ActiveConfiguration.Name;

                        List<OCGroup> oGroups = oOCProperties.GetOCGroups();
                        if (oGroups != null && oGroups.Count > 0)
                        {
                            m_oLayerSaveStates = new List<LayerSaveState>();

                            foreach (OCGroup oOCGroup in oGroups)
                            {
                                if (oOCGroup != null && oOCGroup.GetPDFObject() != null)
                                {
                                    // Layers are keyed by object reference, not by OCGroup
                                    // instance, so they can be found again among the objects
                                    // present after saving.
                                    PDFXRefPtr oRef = oOCGroup.GetPDFObject().GetObjPtr();
                                    if (oRef != null)
                                    {
                                        LayerSaveState oLayerSaveState = new LayerSaveState();
                                        // The reference is cloned so the stored key keeps its
                                        // value even if the original reference object is later
                                        // changed.
                                        oLayerSaveState.PDFXRefPtr = oRef.Clone() as PDFXRefPtr;
                                        oLayerSaveState.On = oOCGroup.On;
                                        oLayerSaveState.Locked = oOCGroup.Locked;
                                        m_oLayerSaveStates.Add(oLayerSaveState);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
            }
        }

        /// <summary>
        /// Event handler for when a document has been saved.
        /// </summary>
        /// <param name="pDocument">The document that was saved.</param>
        private void AfterSave(Document pDocument)
        {
            // Check for valid document.
            if (pDocument == null)
                return;

            // We're currently on this doc.
            if (Redline.Core.ActiveDocument == pDocument)
            {
                try
                {
                    DocumentContext pCurContext = Redline.Core.FindDocumentContext(pDocument);
                    if (pCurContext == Redline.Core.ActiveDocumentContext && pDocument.DocCatalog.OCProperties != null)
                    {
                        OCProperties oOCProperties = pDocument.DocCatalog.OCProperties;

                        // The configuration is found again by name among the alternates. With no
                        // stored name the default is applied.
                        if (!string.IsNullOrEmpty(m_oActiveConfigurationName))
                        {
                            // Set the active configuration.
                            foreach (OCConfiguration oOCConfiguration in oOCProperties.AlternateConfigurations)
                            {
                                if (oOCConfiguration.Name == m_oActiveConfigurationName)
                                {
                                    // The configuration is applied first, then each layer's saved
                                    // state, so the states from before the save win over the
                                    // configuration's defaults.
                                    oOCProperties.ApplyConfiguration(oOCConfiguration);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            oOCProperties.ApplyConfiguration(oOCProperties.DefaultConfiguration);
                        }

                        if (m_oLayerSaveStates != null)
                        {
                            foreach (LayerSaveState oLayerSaveState in m_oLayerSaveStates)
                            {
                                OCGroup oOCGroup = oOCProperties.GetOCObj(oLayerSaveState.PDFXRefPtr) as OCGroup;
                                if (oOCGroup != null)
                                {
                                    // The lock is restored before the on/off state.
                                    oOCGroup.SetLocked(oLayerSaveState.Locked);
                                    oOCGroup.SetOn(oLayerSaveState.On);
                                }
                            }
                            // The states are cleared after use so a later save cannot apply stale
                            // values.
                            m_oLayerSaveStates = null;
                        }

                        if (IsHandleCreated)
                        {
                            // The rebuild is queued so it runs after the save handlers finish. It
                            // is skipped while the handle does not exist, since BeginInvoke needs
                            // one.
                            BeginInvoke(new HandlerDocumentContext(Rebuild), pCurContext);
                        }
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
            }
        }


        #endregion
        #endregion
        #region CheckboxEvents
        public void tlView_OnSubItemCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            if (m_bNoEvents)
                return;

            OCOrder oOCOrder = ((ATLSubItem)pCheckBox).Parent.Tag as OCOrder;
            if (oOCOrder != null)
            {
                OCGroup oOCGroup = oOCOrder.OCGroup;
                if (oOCGroup != null)
                {
                    // The event fires only for a real change; a checkbox that already matches the
                    // group state is left as is.
                    if (pCheckBox.Checked != oOCGroup.On)
                    {
                        // While a print, export or show-all override is active, the group state
                        // must not be changed, so the click is cancelled and the checkbox reverts.
                        if (oOCGroup.HasOverride)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            oOCGroup.OCProperties.SetOCGroupState(oOCGroup, pCheckBox.Checked);
                            Redline.Core.DoViewRefresh();
                        }
                    }
                }
            }
        }
        #endregion
        #region TreeListView Events

        /// <summary>
        /// Event handler for when one of the sub items in our tree are clicked down on.
        /// </summary>
        /// <param name="pSubItem">The sub item that was clicked down on.</param>
        /// <param name="e">The mouse down arguments.</param>
        private void tlView_OnSubItemMouseDown(ATLSubItem pSubItem, MouseEventArgs e)
        {
            // Get the current document.
            Document oDoc = null;

            TLNode oParent = pSubItem.Parent;
            OCOrder oOCOrder = oParent.Tag as OCOrder;

            oDoc = oOCOrder.OCConfiguration.OCProperties.Document;
            

            // Validate.
            if (oDoc == null)
                return;

            // Right click.
            if (e.Button == MouseButtons.Right)
            {
                // Get the selected markups.
                List<TLNode> oSelected = m_oTreeListView.SelectedNodes;

                // See if any were selected.
                if (oSelected.Count > 0)
                {
                    // Validate the layers display menu.
                    RefreshDisplayContextMenu();
                    if (m_oExtender != null)
                        m_oExtender.RefreshDisplayContextMenu();

                    // Show the menu.
                    if (m_oContextMenu != null)
                        m_oContextMenu.Show(this, e.X, e.Y + m_oToolStrip.Height);
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (e.Clicks == 2 && pSubItem is ITLSubItemLayer)
                {
                    if (pSubItem is TLSubItemLayer)
                    {
                        TLSubItemLayer pLayerSubItem = pSubItem as TLSubItemLayer;
                        if (!pLayerSubItem.CheckRectangle.Contains(e.Location))
                        {
                            EditTextBox(pSubItem as TLSubItemLayer, e.Location);
                        }
                    }
                    else
                    {
                        EditTextBox(pSubItem as ITLSubItemLayer, e.Location);
                    }
                }
            }

        }
        #endregion

        void m_oTreeListView_OnColumnResize()
        {
            if (textBoxPhantom.Visible)
            {
                UpdatePhantomBox();
            }
        }

        private void m_oTreeListView_OnSelectedNodesChanged(List<TLNode> pSelectedNodes, TLView.ChangeMethodEnum pChangeMethod)
        {
            RefreshDisplay();
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Only single clicks record a press point, so a double-click does not reset the drag
            // start.
            if (e.Clicks == 1)
            {
                m_bMouseDown = true;
                m_oMouseDownPoint = e.Location;
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            m_bMouseDown = false;
        }

        #region General Public Interface
        /// <summary>
        /// RefreshDisplay the combo boxes.
        /// </summary>
        public void RefreshDisplay()
        {
            Document oDoc = Redline.Core.ActiveDocument;
            OCProperties oOCProperties = (oDoc != null && oDoc.DocCatalog != null) ? oDoc.DocCatalog.OCProperties : null;

            if (oOCProperties != null)
            {
                // The picker is enabled only while no view override is in force.
                m_oToolStripComboConfigurations.Enabled = (oOCProperties.Override == OCOverrideEnum.None);
                m_oToolStripMenuShowOnlyPrintLayers.Checked = (oOCProperties.Override == OCOverrideEnum.Print);
                m_oToolStripMenuShowOnlyExportLayers.Checked = (oOCProperties.Override == OCOverrideEnum.Export);
                m_oToolStripMenuShowAllLayers.Checked = (oOCProperties.Override == OCOverrideEnum.All);
                m_oToolStripMenuShowOnlyLayersonpage.Checked = PreferenceKeg.LayersOnPageOnly;
                m_oToolStripMenuSortAlphabetically.Checked = PreferenceKeg.LayersSortAlphabetically;
                m_oDropDownButtonOptions.Enabled = true;
            }
            else
            {
                m_oToolStripComboConfigurations.Enabled = false;
                m_oDropDownButtonOptions.Enabled = false;
            }

            // Check for a tab extender.
            if (Extender != null)
                Extender.RefreshDisplay();
        }

        /// <summary>
        /// Rebuild all the compenents on this tab from scratch.
        /// </summary>
        /// <param name="pDocumentContext">The reference document's DocumentContext.</param>
        public void Rebuild(DocumentContext pDocumentContext)
        {
            try
            {
                // While this flag is set, filling the combo does not apply a configuration through
                // SelectedConfigurationChanged, and OptionalContentChanged leaves the selection
                // alone.
                m_bAmRebuilding = true;

                // Rebuild with combo and we have a layer page countrol
                RebuildTLView(pDocumentContext, m_oTreeListView, m_oToolStripComboConfigurations.ComboBox, false, false, -1);

                if (pDocumentContext != null)
                    RefreshLayerState();
            }
            finally
            {
                // This is cleared in finally so a failed rebuild cannot leave configuration
                // switching blocked for good.
                m_bAmRebuilding = false;
                RefreshDisplay();
            }
        } // Rebuild

       

        /// <summary>
        /// Rebuild the TLView based on the optional content show and the existing layers
        /// </summary>
        /// <param name="pDocumentContext"></param>
        /// <param name="pTLView"></param>
        /// <param name="pComboBoxConfigs"></param>
        /// <param name="pReadOnly"></param>
        /// <param name="pHasCheckMark"></param>
        /// <param name="pRowHeight"></param>
        /// <returns></returns>
        public static LayerSelectionType RebuildTLView(DocumentContext pDocumentContext, TLView pTLView, ComboBox pComboBoxConfigs, bool pReadOnly, bool pHasCheckMark, int pRowHeight)
        {
            // The result matters only for callers that pass pHasCheckMark. It stays NotNone unless
            // the document has no optional content, which gives None.
            LayerSelectionType oRet = LayerSelectionType.NotNone;
            pTLView.ClearManualNodes(false);
            pComboBoxConfigs.Items.Clear();

            // If Doc Context is null treat as no document is open
            if (pDocumentContext != null) // It should never be null.
            {
                Document oDoc = pDocumentContext.Document;
                if (oDoc != null)
                {
                    DocCatalog oDocCatalog = oDoc.DocCatalog;
                    if (oDocCatalog != null)
                    {
                        OCProperties oOCProperties = oDocCatalog.OCProperties;
                        if (oOCProperties != null)
                        {
                            // The default configuration is always item 0, ahead of the alternates.
                            // DeleteConfiguration depends on that to fall back to it.
                            pComboBoxConfigs.Items.Add(oOCProperties.DefaultConfiguration);
                            if (oOCProperties.AlternateConfigurations != null)
                            {
                                foreach (OCConfiguration oOCConfig in oOCProperties.AlternateConfigurations)
                                {
                                    pComboBoxConfigs.Items.Add(oOCConfig);
                                }
                            }

                            OCConfiguration oSelectedConfiguration = oOCProperties.ActiveConfiguration;

                            // Entities that call this won't have a selection - doesn't matter
                            pComboBoxConfigs.SelectedItem = oSelectedConfiguration;

                            HashSet<OCGroup> oSelectedGroups = new HashSet<OCGroup>();

                            // Do we have selection or No selection
                            bool bOneLayerForSelection = true;
                            bool bNoneOffForSelection = false;
                            bool bNoneSelected = true;
                            // init to null - we don't want any checkbox checked or rendered regardless.
                            if (pHasCheckMark)
                            {
                                foreach (Annotation oAnn in pDocumentContext.ActiveAnnotations)
                                {
                                    // get the layer - handle both nulls and memberships

                                    IOCGroup oGroup = oAnn.GetOptionalContentGroup();
                                    if (oGroup is OCGroup)
                                    {
                                        // The first annotation only seeds the set. Each later one
                                        // clears bOneLayerForSelection as soon as it adds a group
                                        // not seen yet or the group counts differ.
                                        if (bNoneSelected)
                                        {
                                            oSelectedGroups.Add(oGroup as OCGroup);
                                        }
                                        else if (oSelectedGroups.Contains(oGroup as OCGroup))
                                        {
                                            // Example: annotations on A, A stay a single layer; A
                                            // then B gives a set {A,B} and the flag becomes false.
                                            bOneLayerForSelection &= (oSelectedGroups.Count == 1);
                                        }
                                        else
                                        {
                                            oSelectedGroups.Add(oGroup as OCGroup);
                                            bOneLayerForSelection = false;
                                        }
                                    }
                                    else if (oGroup is OCMembership)
                                    {
                                        if (bNoneSelected)
                                        {
                                            foreach (OCGroup oMemberGroup in (oGroup as OCMembership).GetMembers())
                                            {
                                                if (!oSelectedGroups.Contains(oMemberGroup))
                                                    oSelectedGroups.Add(oMemberGroup);
                                            }
                                        }
                                        else
                                        {
                                            // Check Identical first otherwise set members to indeterminate
                                            bOneLayerForSelection &= (oSelectedGroups.Count == (oGroup as OCMembership).GetMembers().Count);

                                            foreach (OCGroup oMemberGroup in (oGroup as OCMembership).GetMembers())
                                            {
                                                if (!oSelectedGroups.Contains(oMemberGroup))
                                                {
                                                    oSelectedGroups.Add(oMemberGroup);
                                                    bOneLayerForSelection = false;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // oGroup really only CAN be null.
                                        if (oGroup == null)
                                        {
                                            // An annotation with no layer marks the selection as
                                            // partly unlayered. Among later annotations it keeps
                                            // "one layer" only if no layer was seen before.
                                            bNoneOffForSelection = true;
                                            if (!bNoneSelected)
                                                bOneLayerForSelection &= (oSelectedGroups.Count == 0);
                                        }
                                    }
                                    // This is set after every annotation, including ones whose
                                    // group has an unknown type, so the first-annotation seeding
                                    // happens only once.
                                    bNoneSelected = false;
                                }

                                // return the state

                                if (bOneLayerForSelection)
                                    oRet = bNoneOffForSelection ? LayerSelectionType.Some : LayerSelectionType.All;
                                else
                                    oRet = bNoneOffForSelection ? LayerSelectionType.Indescriminant : LayerSelectionType.All;
                            }


                            // Top-level orders of the active configuration become root nodes.
                            // Their children are added by ProcessOCOrder.
                            OCOrder oOrder = oSelectedConfiguration.Order;

                            if (oOrder != null)
                            {
                                List<OCOrder> lstOrders = oOrder.Children;
                                if (lstOrders != null)
                                {
                                    foreach (OCOrder oOrderTop in lstOrders)
                                    {
                                        TLNode oTLNode = ProcessOCOrder(oOrderTop, pReadOnly, pHasCheckMark, oSelectedGroups, bOneLayerForSelection, pRowHeight);
                                        pTLView.AddManualNode(oTLNode);
                                    }
                                }
                            }

                            // No need to make any nodes here, as the whole thing is hidden when there are none.
                        }
                        // If there is none treat as normal
                        else
                        {
                            oRet = LayerSelectionType.None;
                        }
                    }
                }
            }

            // This runs even when nothing was added, so the tree is cleared on the screen when no
            // document is open.
            pTLView.Rebuild(true);
            return oRet;
        }
        /// <summary>
        /// Recursively create nodes from the layers.
        /// </summary>
        /// <param name="pOrder"></param>
        /// <param name="pReadOnly"></param>
        /// <param name="pHasCheckMark"></param>
        /// <param name="pSelectedGroups"></param>
        /// <param name="pOneLayerForSelection"></param>
        /// <param name="pRowHeight"></param>
        /// <returns></returns>
        private static TLNode ProcessOCOrder(OCOrder pOrder
            , bool pReadOnly
            , bool pHasCheckMark
            , HashSet<OCGroup> pSelectedGroups
            , bool pOneLayerForSelection
            , int pRowHeight)
        {
            TLNode oRet = null;

            // Only Group and Normal orders are handled. Any other OrderType leaves oRet null, and
            // the Tag assignment below then throws.
            switch (pOrder.OrderType)
            {
                case OCOrder.OrderTypeEnum.Group:
                    oRet = new TLNode();
                    oRet.AddSubItem(new TLSubItemLayerGroup(pOrder));
                    break;


                case OCOrder.OrderTypeEnum.Normal:
                    {
                        oRet = new TLNode();
                        TLSubItemLayer oTLSubItemLayer = new TLSubItemLayer(pOrder, pHasCheckMark, pReadOnly, pRowHeight);
                        if (pHasCheckMark)
                        {
                            // A layer is checked when any selected annotation is on it.
                            // CheckMarkSimple tells the row whether the selection is on one layer
                            // only.
                            oTLSubItemLayer.CheckMark = pSelectedGroups.Contains(pOrder.OCGroup);
                            oTLSubItemLayer.CheckMarkSimple = pOneLayerForSelection;
                        }

                        oRet.AddSubItem(oTLSubItemLayer);
                    }
                    break;
            }

            // The OCOrder tag is how every handler finds the layer behind a row, so each node must
            // carry it.
            oRet.Tag = pOrder;

            List<OCOrder> oChildren = pOrder.Children;
            if (oChildren != null)
            {
                foreach (OCOrder oChild in oChildren)
                {
                    TLNode oRetChild = ProcessOCOrder(oChild, pReadOnly, pHasCheckMark, pSelectedGroups, pOneLayerForSelection, pRowHeight);
                    oRet.AddChild(oRetChild);
                }
            }
            return oRet;
        }
        /// <summary>
        /// Update the layer visibility in the tree based in page staet
        /// </summary>
        public void RefreshLayerState()
        {
            RefreshLayerState(Redline.Core.ActivePage);
        }

        /// <summary>
        /// Update the layer visibility in the tree based in page state
        /// </summary>
        private void RefreshLayerState(Page pPage)
        {
            // m_bNoEvents is set while states are pushed into the checkboxes, so a re-entrant
            // refresh returns at once, and so does the checkbox handler.
            if (m_bNoEvents)
                return;

            // Calls from other threads are queued to the UI thread before any control is touched.
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerPage(RefreshLayerState), pPage);
                return;
            }
            try
            {
                m_bNoEvents = true;
                // Do it
                if (pPage == null)
                    return;
                RefreshLayerState(m_oTreeListView, pPage);
            }
            finally
            {
                m_oTreeListView.Invalidate();
                // Checkbox changes made by the refresh happen while the flag is set, so they are
                // not written back to the document as user toggles.
                m_bNoEvents = false;
            }
        }

        /// <summary>
        /// Static because both the Thumbnails tab and this tab call it.
        /// </summary>
        /// <param name="pTLView"></param>
        /// <param name="pPage"></param>
        public static void RefreshLayerState(TLView pTLView, Page pPage)
        {
            // The visible-ID lookup runs on a pool thread; the tree itself is changed only back on
            // the UI thread through the parent control.
            ThreadPool.QueueUserWorkItem(RefreshLayerState_Thread, new object[] { pTLView, pPage });
        }
        /// <summary>
        /// This is a thread method to do the dirty work in a thread getting an OCID list from doc
        /// </summary>
        /// <param name="pArg"></param>
        public static void RefreshLayerState_Thread(object pArg)
        {
            try
            {
                if (pArg is object[])
                {
                    TLView pTLView = (pArg as object[])[0] as TLView;
                    Page pPage = (pArg as object[])[1] as Page;


                    HashSet<PDFXRefPtr> oSet = null;
                    if (pPage != null)
                    {
                        // This first lookup only feeds the marshalled call, and the UI-thread
                        // overload fetches the set again before using it.
                        oSet = pPage.GetVisibleOCIDsForPage();
                    }

                    // BeginInvoke queues the update without blocking the pool thread. Tree nodes
                    // must be touched only on the UI thread.
                    Redline.Core.ParentControl.BeginInvoke(new Action<TLView, Page, HashSet<PDFXRefPtr>>(RefreshLayerState_Thread), pTLView, pPage, oSet);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }


        private static void RefreshLayerState_Thread(TLView pTLView, Page pPage, HashSet<PDFXRefPtr> pSet)
        {
            try
            {

                if (pPage == null)
                {
                    foreach (TLNode oNode in pTLView.Nodes)
                    {
                        // Null page is defined to be completely white. There is no background to check OC Groups OnLayer state
                        RefreshLayerState_Thread(oNode, null);
                    }
                }
                else
                {
                    // The set is taken again here on the UI thread, and the pSet argument is not
                    // used.
                    HashSet<PDFXRefPtr> oSet = pPage.GetVisibleOCIDsForPage();

                    foreach (TLNode oNode in pTLView.Nodes)
                    {
                        RefreshLayerState_Thread(oNode, oSet);
                    }
                }

                // Hidden flags only change layout when rows can be filtered out, so locations are
                // rebuilt only under the on-page preference.
                if (PreferenceKeg.LayersOnPageOnly)
                    pTLView.RebuildLocations(false);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                pTLView.Invalidate();
            }
        }

        private static bool RefreshLayerState_Thread(TLNode pTLNode, HashSet<PDFXRefPtr> pSet)
        {
            // Nodes whose tag is not an OCOrder, and layers without an OCGroup, start as hidden,
            // so they show only through a visible child.
            bool bHiddenByLayer = true;
            OCOrder oOCOrder = pTLNode.Tag as OCOrder;
            if (oOCOrder != null)
            {
                switch (oOCOrder.OrderType)
                {
                    case OCOrder.OrderTypeEnum.Normal:
                        {
                            // ocGroup can only be null if it is not a Group - where we don't need it
                            OCGroup oOCGroup = oOCOrder.OCGroup;
                            if (oOCGroup != null)
                            {
                                // With no page set (pSet null) every layer counts as active;
                                // otherwise a layer is active only when its object reference is
                                // among the page's visible optional-content IDs.
                                bool bActive = (pSet == null || pSet.Contains(oOCGroup.GetPDFObject().GetObjPtr()));
                                TLSubItemLayer oTLSubItemLayer = pTLNode.GetSubItem(0) as TLSubItemLayer;
                                oTLSubItemLayer.Checked = oOCGroup.On;
                                oTLSubItemLayer.Active = bActive;
                                oTLSubItemLayer.Enabled = !oOCGroup.HasOverride;
                                // A layer row is hidden only when "layers on page only" is on and
                                // the layer is not on the page, so turning the preference off
                                // always shows every row.
                                bHiddenByLayer = PreferenceKeg.LayersOnPageOnly && !bActive;
                            }
                        }
                        break;

                    case OCOrder.OrderTypeEnum.Group:
                        {
                            List<OCGroup> lstOCGroup = new List<OCGroup>(oOCOrder.GetOCGroups());
                            // A group with no layers counts as active so it is never hidden for
                            // lack of members; otherwise one member on the page is enough. With a
                            // null set a non-empty group is never active.
                            bool bActive = lstOCGroup.Count == 0;
                            foreach (OCGroup oOCGOrder in lstOCGroup)
                            {
                                bActive |= (pSet != null && pSet.Contains(oOCGOrder.GetPDFObject().GetObjPtr()));
                            }
                            bHiddenByLayer = PreferenceKeg.LayersOnPageOnly && !bActive;
                        }
                        break;
                }
            }

            // A node stays hidden only if it and every child are hidden. A hidden group with one
            // visible child layer is shown again so the child can be reached.
            foreach (TLNode oNode in pTLNode.Children)
            {
                bHiddenByLayer &= RefreshLayerState_Thread(oNode, pSet);
            }
            pTLNode.Hidden = bHiddenByLayer;
            return bHiddenByLayer;
        }

        /// <summary>
        /// Event handler for when a layer configuration is selected.
        /// </summary>
        /// <param name="pSender">The sender of this event.</param>
        /// <param name="pArgs">The args of this event.</param>
        private void SelectedConfigurationChanged(object pSender, EventArgs pArgs)
        {
            if (m_bAmRebuilding)
                return;

            OCConfiguration oConfig = m_oToolStripComboConfigurations.SelectedItem as OCConfiguration;
            // The selected item is cast without a null check; with no selection this line throws.
            oConfig.OCProperties.ApplyConfiguration(oConfig);
            Redline.Core.DoViewRefresh();
            // Focus goes back to the tree so keyboard input after picking from the combo reaches
            // the layer list.
            m_oTreeListView.Focus();
        }

        /// <summary>
        /// Event handler for saving the current configuration.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        public void SaveConfiguration(object sender, EventArgs e)
        {
            OCConfiguration oConfig = CurrentConfig;
            if (oConfig != null)
            {
                Document oDoc = oConfig.OCProperties.Document;
                try
                {
                    // The save is done inside a transaction so it can be undone; TransactionEnd
                    // runs in finally even if saving throws.
                    oDoc.TransactionStart(Resources.StrSaveLayerConfiguration, DocTransRebuildEnum.doc);
                    oConfig.OCProperties.SaveConfiguration(oConfig);
                }
                finally
                {
                    oDoc.TransactionEnd();
                }
            }

            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Event handler for creating a new configuration.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        public void NewConfiguration(object sender, EventArgs e)
        {
            DialogInputBox oDialogInputBox = new DialogInputBox(Resources.StrNewConfiguration, "", Resources.StrName + Resources.StrColon);
            if ((oDialogInputBox.ShowDialog(this) == DialogResult.OK))
            {
                OCConfiguration oConfig = CurrentConfig;
                // CurrentConfig is used without a null check.
                Document oDoc = oConfig.OCProperties.Document;
                OCConfiguration oNewConfig = null;

                try
                {
                    oDoc.TransactionStart(Resources.StrNewLayerConfiguration, DocTransRebuildEnum.doc);
                    oNewConfig = oConfig.OCProperties.CreateConfiguration(oDialogInputBox.Value);
                }
                finally
                {
                    oDoc.TransactionEnd();
                }

                // The new configuration is put into the combo by hand, and selecting it applies it
                // through SelectedConfigurationChanged.
                m_oToolStripComboConfigurations.Items.Add(oNewConfig);
                m_oToolStripComboConfigurations.SelectedItem = oNewConfig;
            }

            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Event handler for deleting a configuration.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        public void DeleteConfiguration(object sender, EventArgs e)
        {
            OCConfiguration oConfig = CurrentConfig;
            OCConfiguration oDefaultConfig = oConfig.OCProperties.DefaultConfiguration;
            // The default configuration can never be deleted, and the combo falls back to it after
            // a delete.
            if (oConfig != oDefaultConfig)
            {
                Document oDoc = oConfig.OCProperties.Document;

                try
                {
                    oDoc.TransactionStart(Resources.StrDeleteLayerConfiguration, DocTransRebuildEnum.doc);
                    oConfig.OCProperties.DeleteConfiguration(oConfig);
                }
                finally
                {
                    oDoc.TransactionEnd();
                }

                m_oToolStripComboConfigurations.Items.Remove(oConfig);
                m_oToolStripComboConfigurations.SelectedItem = oDefaultConfig;
            }

            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Event handler for expanding all layers.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        private void MenuExpandAll(object sender, EventArgs e)
        {
            m_oTreeListView.UnCollapseAll();
        }

        /// <summary>
        /// Event handler for collapsing all layers.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        private void MenuCollapseAll(object sender, EventArgs e)
        {
            m_oTreeListView.CollapseAll();
        }

        /// <summary>
        /// Event handler for reseting the layer display states
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuResetLayers(object sender, EventArgs e)
        {
            Document oDoc = Redline.Core.ActiveDocument;
            if (oDoc != null)
            {
                OCProperties oOCProperties = oDoc.DocCatalog.OCProperties;

                if (oOCProperties != null)
                {
                    // Reset clears any print, export or show-all override first, then applies the
                    // configuration selected in the combo again.
                    oOCProperties.Override = OCOverrideEnum.None;
                    OCConfiguration oConfig = m_oToolStripComboConfigurations.SelectedItem as OCConfiguration;
                    if (oConfig != null)
                    {
                        oOCProperties.ApplyConfiguration(oConfig);
                    }
                    Redline.Core.DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// Event handler for showing only print layers.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        private void MenuShowPrintLayers(object sender, EventArgs e)
        {
            Document oDoc = Redline.Core.ActiveDocument;
            if (oDoc != null)
            {
                OCProperties oOCProperties = oDoc.DocCatalog.OCProperties;
                if (oOCProperties != null)
                {
                    // Each override item works as a toggle: choosing the active one goes back to
                    // None, and choosing another one replaces it.
                    if (oOCProperties.Override == OCOverrideEnum.Print)
                        oOCProperties.Override = OCOverrideEnum.None;
                    else
                        oOCProperties.Override = OCOverrideEnum.Print;

                    Redline.Core.DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// Event handler for showing only export layers.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        private void MenuShowExportLayers(object sender, EventArgs e)
        {
            Document oDoc = Redline.Core.ActiveDocument;
            if (oDoc != null)
            {
                OCProperties oOCProperties = oDoc.DocCatalog.OCProperties;
                if (oOCProperties != null)
                {
                    if (oOCProperties.Override == OCOverrideEnum.Export)
                        oOCProperties.Override = OCOverrideEnum.None;
                    else
                        oOCProperties.Override = OCOverrideEnum.Export;

                    Redline.Core.DoViewRefresh();
                }
            }

        }

        /// <summary>
        /// Event handler for showing all layers.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        private void MenuShowAllLayers(object sender, EventArgs e)
        {
            Document oDoc = Redline.Core.ActiveDocument;
            if (oDoc != null)
            {
                OCProperties oOCProperties = oDoc.DocCatalog.OCProperties;
                if (oOCProperties != null)
                {
                    if (oOCProperties.Override == OCOverrideEnum.All)
                        oOCProperties.Override = OCOverrideEnum.None;
                    else
                        oOCProperties.Override = OCOverrideEnum.All;

                    Redline.Core.DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// Show only layers that are present on the curren page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuShowOnlyLayersOnPage(object sender, EventArgs e)
        {
            PreferenceKeg.LayersOnPageOnly = !PreferenceKeg.LayersOnPageOnly;
            // Turning the filter off needs a full rebuild so rows hidden earlier come back;
            // turning it on only needs the hidden flags refreshed.
            if (!PreferenceKeg.LayersOnPageOnly)
            {
                Rebuild(Redline.Core.ActiveDocumentContext);
            }
            else
            {
                RefreshLayerState();
            }
            RefreshDisplay();
        }
        /// <summary>
        /// Event handler for sort layers alphabetically action.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The args of this event.</param>
        private void MenuSortLayersAlphabetically(object sender, EventArgs e)
        {
            RefreshLayerState();
            //Toggle SortItems flag
            PreferenceKeg.LayersSortAlphabetically = !PreferenceKeg.LayersSortAlphabetically;
            m_oTreeListView.SortItems = PreferenceKeg.LayersSortAlphabetically;
            //Rebuild the TreeView with new sort flag value
            Rebuild(Redline.Core.ActiveDocumentContext);
            RefreshDisplay();

        }
        #endregion

        private void OnPhantomKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter is suppressed so the textbox does not beep. In multiline mode it only
                // suppresses and does not commit.
                e.SuppressKeyPress = true;
                if (!textBoxPhantom.Multiline)
                {
                    EditSave(false);
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape calls EditSave(false) too, so a changed name is still kept rather than
                // discarded.
                EditSave(false);
            }
        }

        private void OnPhantomLostFocus(object sender, EventArgs e)
        {
            EditSave(false);
        }
        private void DisplayRenamePhantom(Point pLocation)
        {
            textBoxPhantom.SelectionStart = 0;
            textBoxPhantom.SelectionLength = textBoxPhantom.Text.Length;
            textBoxPhantom.Focus();
        }

        #region Editing

        /// <summary>
        /// EditTextBox - Event in TLView. User clicked on a text box
        /// </summary>
        /// <param name="pLayer"></param>
        /// <param name="pLocation"></param>
        public bool EditTextBox(ITLSubItemLayer pLayer, Point pLocation)
        {
            // Determine available actions in here - TLView is generic as to what can be edited
            Document pDoc = Redline.Core.ActiveDocument;
            if (pDoc == null)
                return false;

            DocSecurityFlags oFlags = pDoc.DocSecurityFlags;

            // Renaming needs AllowEdits to have been called and the document to permit editing,
            // and it is refused for locked layers.
            if (!m_bAllowEdits || !oFlags.CanEdit)
                return false;

            OCOrder oOCOrder = pLayer.OCOrder;
            if (oOCOrder == null)
                return false;

            OCProperties oOCProperties = oOCOrder.OCConfiguration.OCProperties;

            if (pLayer.Locked)
                return false;

            // The layer is kept in the Tag so resizes and scrolls can move the box and EditSave
            // knows what to rename.
            textBoxPhantom.Tag = pLayer;
            UpdatePhantomBox();
            textBoxPhantom.Text = oOCOrder.Title;
            textBoxPhantom.Visible = true;
            DisplayRenamePhantom(pLayer.Location);
            return true;
        }

        private void UpdatePhantomBox()
        {
            ITLSubItemLayer oPhantomLayer = textBoxPhantom.Tag as ITLSubItemLayer;
            if (oPhantomLayer != null)
            {
                Point p = oPhantomLayer.Location;
                // The box is pushed down by the toolstrip height because layer locations are
                // relative to the tree, which sits below the strip.
                textBoxPhantom.Bounds = new Rectangle(p.X + oPhantomLayer.TextOffset, p.Y + m_oToolStrip.Height, oPhantomLayer.Width - oPhantomLayer.TextOffset, oPhantomLayer.Height);
            }
        }

        /// <summary>
        /// EditSave funciton
        /// This is the method hiding and saving the edits when we click away (we don't actually want to cancel, although we do
        /// hide the textbox phantom when we do this)
        /// we expect EditSave and EditCancel to be the primary APIs
        /// </summary>
        /// <param name="pCancel"></param>
        private void EditSave(bool pCancel)
        {
               // Let's do it
            if (textBoxPhantom.Visible)
            {
                // We are browsing layers
                ITLSubItemLayer oLayer = textBoxPhantom.Tag as ITLSubItemLayer;
                if (oLayer != null && !pCancel)
                {

                    OCOrder oOCOrder = oLayer.OCOrder;
                    if (oOCOrder != null)
                    {
                        // Empty names and unchanged names are ignored, and no transaction is
                        // opened for them.
                        if (!string.IsNullOrEmpty(textBoxPhantom.Text) && textBoxPhantom.Text != oOCOrder.Title)
                        {
                            Document oDoc = oOCOrder.OCConfiguration.OCProperties.Document;
                            try
                            {

                                // Rename the layer or group
                                switch (oOCOrder.OrderType)
                                {
                                    case OCOrder.OrderTypeEnum.Normal:
                                        {
                                            OCGroup oOCGroup = oOCOrder.OCGroup;
                                            if (oOCGroup != null)
                                            {
                                                // A transaction is opened only inside the matching
                                                // branch, but TransactionEnd in finally runs for
                                                // every order type, including a Normal order with no
                                                // OCGroup.
                                                oDoc.TransactionStart(Resources.StrRenameLayer, DocTransRebuildEnum.doc);
                                                oOCGroup.Name = textBoxPhantom.Text;
                                                oOCGroup.Rebuild();
                                            }
                                        }
                                        break;
                                    case OCOrder.OrderTypeEnum.Group:
                                        oDoc.TransactionStart(Resources.StrRenameLayerGroup, DocTransRebuildEnum.doc);
                                        oOCOrder.SetTitle(textBoxPhantom.Text);
                                        // A group title belongs to the configuration's order, so
                                        // the configuration is saved; a layer name belongs to the
                                        // OCGroup, so that is rebuilt instead.
                                        oOCOrder.OCConfiguration.Save();
                                        break;
                                }
                            }
                            finally
                            {
                                oDoc.TransactionEnd();
                            }
                        
                            // Handles both Enter and Click-away relavant events
                            Redline.Core.RefreshDisplay();
                            // Comments refresh

                            DockTabMarkup oMarkups = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                            if (oMarkups != null)
                            {
                                oMarkups.TLView.Invalidate();
                            }

                        }
                    }
                
                }

            }

            // The box is always hidden and cleared, even when nothing was saved, so a new edit
            // starts from scratch.
            textBoxPhantom.Visible = false;
            textBoxPhantom.Tag = null;
            textBoxPhantom.Text = "";
        }  

        #endregion

        #region Shared Funcitons
        /// <summary>
        /// Build the contet menu for DropDownButton in the annotation tools
        /// </summary>
        /// <param name="pItemHeight"></param>
        /// <returns></returns>
        public LayersDropDown BuildContextMenuDropDown(int pItemHeight)
        {
            DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;

            // ActiveDocumentContext is read without a null check. The layer drop-down is offered
            // only when the document allows commenting.
            if (oDocumentContext.Document.DocSecurityFlags.CanComment)
            {
                LayersDropDown oResult = new LayersDropDown();
                oResult.Init(oDocumentContext, pItemHeight);
                oResult.OnCreateNewLayer += DropDown_OnCreateNewLayer;
                oResult.OnItemSelected += DropDown_OnItemSelected;
                return oResult;
            }
            return null;
        }
        /// <summary>
        /// Adds a new layer
        /// </summary>
        void DropDown_OnCreateNewLayer()
        {
            Document oDoc = Redline.Core.ActiveDocument;
            if (oDoc != null && oDoc.DocCatalog != null)
            {
                // Create it
                try
                {
                    // The outer transaction wraps both the creation of the layer and the moving of
                    // markups, so they are undone together; CreateNewLayer opens its own
                    // transaction inside it.
                    oDoc.TransactionStart(Resources.StrNewLayer, DocTransRebuildEnum.doc);
                    // Let's prompt for the name and see if there is an OCGroup of the right name that we can use. this is just a convenience
                    OCGroup oGroup;
                    CreateNewLayer(true, out oGroup);
                    if (oGroup != null)
                    {
                        // Apply it
                        DropDown_OnItemSelected(oGroup);
                    }
                    oDoc.TransactionEnd();
                
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    // On failure the transaction is cancelled so that changes made only in part
                    // are rolled back.
                    oDoc.TransactionCancel(true);
                }
            }

            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// As long as the document has been checked that it is OK to show the context menu
        /// it is OK to create a new layer
        /// </summary>
        public void CreateNewLayer(bool pLookupExisting, out OCGroup pOCGroup)   
        {
            pOCGroup = null;
            DialogInputBox diaInput = new DialogInputBox(Resources.StrAddLayer, Resources.StrEnterLayerName, Resources.StrLayer + Resources.StrColon);

            bool bRetry = false;
            // The dialog is shown again after a blank name. Cancel leaves pOCGroup null and stops
            // the loop.
            do
            {
                bRetry = false;
                if (diaInput.ShowDialog(this) == DialogResult.OK)
                {
                    if (string.IsNullOrEmpty(diaInput.Value))
                    {
                        Redline.Core.DoErrorMessage(Resources.ErrStrLayerNameCannotBeBlank);
                        bRetry = true;

                    }
                    else
                    {
                        Document oDoc = Redline.Core.ActiveDocument;
                        if (oDoc != null && oDoc.DocCatalog != null)
                        {
                            // Create it
                            try
                            {
                                oDoc.TransactionStart(Resources.StrNewLayer, DocTransRebuildEnum.doc);
                                // Check for created flag
                                oDoc.DocCatalog.CreateOCProperties();
                                // lookup

                                pOCGroup = oDoc.DocCatalog.OCProperties.CreateOCGroup(diaInput.Value, true, true, false, pLookupExisting);
                                oDoc.TransactionEnd();
                            }
                            catch (Exception e)
                            {
                                PDFUtil.Report.Err(e);
                                oDoc.TransactionCancel(true);
                            }
                        }
                        RefreshDisplay();
                    }
                }
            }
            while(bRetry);
        }

        /// <summary>
        /// Event handler for moving selected markups to a new layer.
        /// </summary>
        void DropDown_OnItemSelected(OCGroup pOCGroup)
        {
            DocumentContext dc = Redline.Core.ActiveDocumentContext;
            
            if (dc!= null)
            {
                List<Annotation> oAnnotationList = dc.ActiveAnnotations;
                if (oAnnotationList != null && oAnnotationList.Count > 0)
                {
                    bool bCommit = true;
                    try
                    {
                        // All markups are moved in one batch, which gives a single undo step and
                        // one layer refresh from OnEndBatch.
                        Redline.Core.BatchAnnotationManager.Begin(dc.Document, Resources.StrSetMarkupLayer, dc.GetPagePosition());

                        foreach (Annotation oMarkup in oAnnotationList)
                        {
                            oMarkup.SetOptionalContentGroup(pOCGroup);
                        }

                    }

                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                        bCommit = false;
                    }
                    finally
                    {
                        // The batch is ended only if every markup was moved; otherwise it is
                        // cancelled so no change remains in part.
                        if (bCommit)
                            Redline.Core.BatchAnnotationManager.End(dc.Document);
                        else
                            Redline.Core.BatchAnnotationManager.Cancel(dc.Document);
                    }

                }
                Redline.Core.DoViewRefresh(dc.Document);
            }
        }

        /// <summary>
        /// Searches the treeview for a node containing the specified ocorder
        /// </summary>
        /// <param name="pOrder">The ocorder that we want to locate.</param>
        /// <param name="pParentNode">The node to start excluding.</param>
        /// <returns>The tlnode with the ocorder we want.</returns>
        public TLNode FindNode(OCOrder pOrder, TLNode pParentNode)
        {
            if (pOrder == null)
                return null;

            List<TLNode> oChildNodes = null;

            if (pParentNode != null)
            {
                oChildNodes = pParentNode.Children;
            }
            else
            {
                oChildNodes = m_oTreeListView.Nodes;
            }

            foreach (TLNode oChildNode in oChildNodes)
            {
                if (oChildNode.Tag is OCOrder)
                {
                    OCOrder oOrder = oChildNode.Tag as OCOrder;
                    if (oOrder != null)
                    {
                        // A match is by identity first, then by title for groups, or by the same
                        // PDF object for layers, so equal orders from a rebuilt configuration are
                        // found too.
                        if (oOrder == pOrder)
                            return oChildNode;

                        // Use the order title or prop title check
                        switch (oOrder.OrderType)
                        {
                            case OCOrder.OrderTypeEnum.Group:
                                {
                                    if (oOrder.Title == pOrder.Title)
                                        return oChildNode;
                                }
                                break;
                            case OCOrder.OrderTypeEnum.Normal:
                                {
                                    if (oOrder.OCGroup != null && pOrder.OCGroup != null && 
                                        (object)oOrder.OCGroup.GetPDFObject() == (object)pOrder.OCGroup.GetPDFObject())
                                        return oChildNode;
                                }
                                break;
                        }
                    }
                }
                // The search is depth-first, and the first match found in tree order is returned.
                if (oChildNode.Children != null)
                {
                    TLNode oTLNode = FindNode(pOrder, oChildNode);
                    if (oTLNode != null)
                        return oTLNode;
                }
            }

            return null;
        }

        public TLNode SelectedNode { get { return m_oTreeListView.SelectedNode; } }

        public bool IsMouseDown { get { return m_bMouseDown; } }

        public void ClearMouseDown()
        {
            m_bMouseDown = false;
        }
        public Point MouseDownPoint { get { return m_oMouseDownPoint; } }
       
        #endregion

        #region Code generated by Visual Studio Forms Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DockTabLayers));
            this.m_oTreeListView = new TLView();
            this.textBoxPhantom = new TextBox();
            this.SuspendLayout();
            // 
            // m_oTreeListView
            // 
            this.m_oTreeListView.AllowDrop = true;
            this.m_oTreeListView.BackColor = System.Drawing.SystemColors.Window;
            this.m_oTreeListView.ChildrenSortComparison = null;
            resources.ApplyResources(this.m_oTreeListView, "tlView");
            this.m_oTreeListView.Name = "tlView";
            this.m_oTreeListView.ShowNodesWithNoChildren = false;
            this.m_oTreeListView.SortChildren = false;
            this.m_oTreeListView.SortItems = false;
            // 
            // textBoxPhantom
            // 
            resources.ApplyResources(this.textBoxPhantom, "textBoxPhantom");
            this.textBoxPhantom.Name = "textBoxPhantom";
            this.textBoxPhantom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPhantomKeyDown);
            this.textBoxPhantom.Leave += new System.EventHandler(this.OnPhantomLostFocus);
            // 
            // DockTabLayers
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxPhantom);
            this.Controls.Add(this.m_oTreeListView);
            this.Name = "DockTabLayers";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
