/*
 * Shows the active document's layer tree in a docked tab and lets the user toggle layers, switch,
 * save, create and delete layer configurations, set a print, export or view override, and rename a
 * layer in place. Document and tab events from Redline drive two refresh paths:
 * updateViewConfigurationsForDocument rebuilds the configuration list and the tree from the active
 * configuration's order, while refreshVisibilityStates only rewrites the flags of the existing
 * nodes for one page. updateOptionMenu recomputes which toolbar and menu items are enabled after
 * most changes. Saving, creating and deleting configurations and renaming a layer are each wrapped
 * in a document transaction. In-place renaming uses a hidden text box laid over the layer row,
 * whose Tag holds the row being edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.Layers;
using Mirilix.Redline.Dock;
using Mirilix.Redline.DockTabs.Layers;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using DradeZa;
using DradeZa.Documents;
using DradeZa.OptionalContent;
using Mirilix.Utilities.GUI.Support.ColorUtil;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.DockTabs
{
	/// <summary>
	/// Each tree node's Tag holds the OCOrder it was built from, and handlers get back to the
	/// OCGroup and document through that Tag.
	/// </summary>
	public class DockTabLayers : DockTab
	{
		/// <summary>
		/// Guard flag. While it is true, tlView_OnSubItemCheckBoxCheckChanged returns at once and
		/// refreshVisibilityStates does nothing; refreshVisibilityStates sets it for the length of
		/// its own update so check changes it writes are not sent back to the document as user
		/// toggles.
		/// </summary>
		private bool m_bSuspendEvents;
		private System.ComponentModel.IContainer components;
		private Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStrip;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBoxConfiguration;
		private System.Windows.Forms.ToolStripButton toolStripButtonSaveConfiguration;
		private System.Windows.Forms.ToolStripButton toolStripButtonNewConfiguration;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private Mirilix.Utilities.GUI.TreeListView.TLView tlView;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonOptions;
		private System.Windows.Forms.ToolStripButton toolStripButtonDeleteConfiguration;
		private System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem collapseAllToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem showPrintLayersToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showExportLayersToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAllLayersToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem layerPropertiesToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem showToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		/// <summary>
		/// Hidden editor for renaming a layer in place; beginEditLayerName shows it over the row,
		/// and applyChangesToPhantomTextbox hides it and clears its Tag and text.
		/// </summary>
		private System.Windows.Forms.TextBox textBoxPhantom;
		private System.Windows.Forms.ToolStripMenuItem resetLayersToolStripMenuItem;

		/// <summary>
		/// Sets up a single headerless "Layer" column 200 wide with nested grouping, routes the
		/// tree's wheel and key events through this tab, and applies the current theme colours.
		/// </summary>
		public DockTabLayers()
		{
			this.InitializeComponent();
			this.m_oDockTabHeader.Image = Resources.Layers;
			this.textBoxPhantom.Visible = false;
			this.tlView.GroupStyle = TLView.GroupStyleEnum.Nested;
			this.tlView.AllowTreeSelection = false;
			this.tlView.ShowHeader = false;
			this.tlView.AddColumn(new TLColumn("Layer", 200, true, false));
			this.tlView.ActiveColumnIndex = 0;
			this.m_bSuspendEvents = false;
			this.tlView.OnBeforeMouseWheel += this.tlView_OnBeforeMouseWheel;
			this.tlView.OnKeyDownExtra += this.tlView_KeyDown;
			this.tlView.OnKeyUpExtra += this.tlView_KeyUp;
			this.toolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			this.toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			ColorUtil.UpdateDropDownButton(this.toolStripDropDownButtonOptions);
			this.contextMenuStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			this.contextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			this.tlView.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;
		}
		public override string Key
		{
			get { return "Layers"; }
		}
		/// <summary>
		/// The colour subscription is made here rather than in the constructor because the Redline
		/// instance is only known once it is passed in.
		/// </summary>
		public override void SetRedline(Redline pRedline)
		{
			base.SetRedline(pRedline);
            pRedline.OnColorUpdate += redline_OnColorUpdate;
		}

		/// <summary>
		/// Reapplies the theme colours set in the constructor and swaps four icons between their
		/// normal and alternate images; the save and delete button images are not swapped here.
		/// </summary>
		private void redline_OnColorUpdate()
		{
			this.tlView.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;
			this.toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			ColorUtil.UpdateDropDownButton(this.toolStripDropDownButtonOptions);
			this.contextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			bool alternateIcons = ColorUtil.USE_ALTERNATE_ICONS;
			toolStripButtonNewConfiguration.Image = (alternateIcons ? Resources.NewConfigurationAlt : Resources.NewConfiguration);
			toolStripDropDownButtonOptions.Image = (alternateIcons ? Resources.LayerOptionsAlt : Resources.LayerOptions);
			expandAllToolStripMenuItem.Image = (alternateIcons ? Resources.expandTreeAlt : Resources.expandTree);
			collapseAllToolStripMenuItem.Image = (alternateIcons ? Resources.collapseTreeAlt : Resources.collapseTree);
		}
		public override Keys KeyboardShortcut
		{
			get { return Keys.Alt | Keys.O; }
		}
		/// <summary>
		/// The wheel location is relative to tlView, so it is moved to screen and then to this
		/// tab's client coordinates. If the pointer lies outside the tab, the wheel is handed to
		/// the PDF canvas and false is returned; otherwise true is returned.
		/// </summary>
		private bool tlView_OnBeforeMouseWheel(object sender, MouseEventArgs e)
		{
			Point location = this.tlView.PointToScreen(e.Location);
			location = this.PointToClient(location);
			if (!this.ClientRectangle.Contains(location))
			{
				this.m_oRedline.getPDFCanvas().MouseWheel(this.tlView, e);
				return false;
			}
			return true;
		}
		/// <summary>
		/// A wheel event from another control has its location rebased from the sender's
		/// coordinates to tlView's, so the tree scrolls as if it had been the target; a sender that
		/// is not a Control passes its event through unchanged.
		/// </summary>
		protected internal override void OnMouseWheel(object sender, MouseEventArgs e)
		{
			Control p_oFrom = sender as Control;
			if (p_oFrom != null)
			{
				Point p_oPointOnScreen = p_oFrom.PointToScreen(e.Location);
				Point location = this.tlView.PointToClient(p_oPointOnScreen);
				e = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);
			}
			this.tlView.DoMouseWheel(this.tlView, e);
		}
		/// <summary>
		/// Key events raised by tlView go straight to the base DockTab handlers, which skips the
		/// empty overrides below; so only keys arriving through the tree get the base key handling.
		/// </summary>
		private void tlView_KeyDown(object sender, KeyEventArgs e)
		{
			base.OnKeyDown(sender, e);
		}
		private void tlView_KeyUp(object sender, KeyEventArgs e)
		{
			base.OnKeyUp(sender, e);
		}
		protected override void OnKeyDown(object sender, KeyEventArgs e)
		{
		}
		protected override void OnKeyUp(object sender, KeyEventArgs e)
		{
		}
		protected override void OnKeyPress(object sender, KeyPressEventArgs e)
		{
		}
		public override DockSideEnu DefaultDockSide
		{
			get { return DockSideEnu.Left; }
		}
		/// <summary>
		/// Uses m_oRedline, so it needs SetRedline to have run. The closing updateOptionMenu call
		/// sets the first enabled state before any document event arrives.
		/// </summary>
		protected override void Initialize()
		{
			this.m_oRedline.Documents.OnOptionalContentChanged += this.Documents_OnOptionalContentChanged;
			this.m_oRedline.Documents.OnOptionalContentAdded += this.Documents_OnOptionalContentAdded;
			this.m_oRedline.Documents.OnDocSaved += this.Documents_OnDocSaved;
			this.m_oRedline.Documents.OnPageLoaded += this.Documents_OnPageLoaded;
			this.m_oRedline.Documents.OnDocClosed += this.Documents_OnDocClosed;
			this.m_oRedline.OnDocumentTabSwitch += this.m_oRedline_OnDocumentTabSwitch;
			this.m_oRedline.OnDocumentTabClosed += this.m_oRedline_OnDocumentTabClosed;
			this.m_oRedline.OnDocumentTabPageSwitch += this.m_oRedline_OnDocumentTabPageSwitch;
			this.tlView.OnSubItemCheckBoxCheckChanged += this.tlView_OnSubItemCheckBoxCheckChanged;
			this.tlView.OnSubItemMouseDown += this.tlView_OnSubItemMouseDown;
			this.tlView.OnColumnResize += this.TlView_OnResize;
			this.tlView.OnVorHScroll += this.TlView_OnResize;
			this.tlView.OnSelectedNodesChanged += this.tlView_OnSelectedNodesChanged;
			this.updateOptionMenu();
		}
		/// <summary>
		/// A page switch only refreshes the flags of the existing nodes against the new active
		/// page; the tree is not rebuilt.
		/// </summary>
		private void m_oRedline_OnDocumentTabPageSwitch(Mirilix.Redline.View.DocumentTab.ADocumentTab p_oDocumentTab)
		{
			this.RefreshLayers();
		}
		/// <summary>
		/// Refreshes against the page just loaded rather than the active page, so the Active flags
		/// follow which groups that page uses.
		/// </summary>
		private void Documents_OnPageLoaded(Page p_oPage)
		{
			this.refreshVisibilityStates(p_oPage);
		}
		/// <summary>
		/// The tree and configuration list are cleared only once no documents remain open.
		/// </summary>
		private void Documents_OnDocClosed()
		{
			if (this.m_oRedline.Documents.Count == 0)
			{
				this.updateViewConfigurationsForDocument(null);
			}
		}
		private void Documents_OnOptionalContentChanged(Document p_oDoc)
		{
			this.RefreshLayers();
			this.updateOptionMenu();
		}
		/// <summary>
		/// This event may arrive off the UI thread; Invoke runs both updates on Redline's thread,
		/// synchronously and in the same order as the direct path below.
		/// </summary>
		private void Documents_OnOptionalContentAdded(Document p_oDoc)
		{
			if (this.m_oRedline.InvokeRequired)
			{
				this.m_oRedline.Invoke(new DocumentHandler(this.updateViewConfigurationsForDocument), new object[]
				{
					p_oDoc
				});
				this.m_oRedline.Invoke(new Redline.RedlineHandler(this.updateOptionMenu));
				return;
			}
			this.updateViewConfigurationsForDocument(p_oDoc);
			this.updateOptionMenu();
		}
		private void Documents_OnDocSaved(Document p_oDoc)
		{
			this.updateViewConfigurationsForDocument(p_oDoc);
			this.updateOptionMenu();
		}
		private void m_oRedline_OnDocumentTabClosed(Mirilix.Redline.View.DocumentTab.ADocumentTab p_oDocumentTab)
		{
			this.updateOptionMenu();
		}
		/// <summary>
		/// Any tab that is not a PDF tab gets an empty tree and an empty configuration list.
		/// </summary>
		private void m_oRedline_OnDocumentTabSwitch(Mirilix.Redline.View.DocumentTab.ADocumentTab p_oDocumentTab)
		{
			var pdfTab = p_oDocumentTab as PDFDocumentTab;
			if (pdfTab != null) {
				this.updateViewConfigurationsForDocument(pdfTab.Document);
			}
			else {
				this.updateViewConfigurationsForDocument(null);
			}
			this.updateOptionMenu();
		}
		/// <summary>
		/// When the group has an override in force, the toggle is refused through e.Cancel and
		/// nothing is written. Otherwise the new checked state goes into the document and the
		/// canvas is redrawn. Rows whose Tag has no OCGroup, such as group rows, are ignored.
		/// </summary>
		private void tlView_OnSubItemCheckBoxCheckChanged(TLSubItemCheckbox p_oSubItem, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
		{
			if (this.m_bSuspendEvents)
			{
				return;
			}
			OCOrder oCOrder = p_oSubItem.Parent.Tag as OCOrder;
			if (oCOrder != null)
			{
				OCGroup oCGroup = oCOrder.OCGroup;
				if (oCGroup != null)
				{
					if (oCGroup.HasOverride)
					{
						e.Cancel = true;
						return;
					}
					oCGroup.OCProperties.SetOCGroupState(oCGroup, p_oSubItem.Checked);
					this.m_oRedline.UpdateView();
				}
			}
		}
		/// <summary>
		/// Only rows that lead back to a document react. A right click with a selection opens the
		/// context menu; a double left click on a layer's text, outside its checkbox, starts a
		/// rename when the document allows editing.
		/// </summary>
		private void tlView_OnSubItemMouseDown(ATLSubItem p_oSubItem, MouseEventArgs e)
		{
			Document document = null;
			OCOrder oCOrder = p_oSubItem.Parent.Tag as OCOrder;
			if (oCOrder != null && oCOrder.OCGroup != null)
			{
				document = oCOrder.OCGroup.OCProperties.Document;
			}
			if (document == null)
			{
				return;
			}
			DocSecurityFlags docSecurityFlags = document.DocSecurityFlags;
			if (e.Button == MouseButtons.Right)
			{
				List<TLNode> selectedNodes = this.tlView.SelectedNodes;
				if (selectedNodes.Count > 0)
				{
					bool p_bChecked = false;
					bool flag = false;
					bool flag2 = false;
					CheckState checkState = CheckState.Unchecked;
					// Works out the tri-state for the Show item from the selected layer rows. For
					// example checked, unchecked, checked gives Indeterminate, after which states
					// are no longer compared but the locked test still runs. Selected rows without
					// a layer item, such as groups, are skipped.
					foreach (TLNode current in selectedNodes)
					{
						TLSubItemLayer tLSubItemLayer = current.GetSubItem(0) as TLSubItemLayer;
						if (tLSubItemLayer != null)
						{
							if (checkState != CheckState.Indeterminate)
							{
								bool active = tLSubItemLayer.Checked;
								if (!flag)
								{
									p_bChecked = active;
									flag = true;
								}
								else
								{
									if (active != p_bChecked)
									{
										checkState = CheckState.Indeterminate;
									}
								}
							}
							if (tLSubItemLayer.Locked)
							{
								flag2 = true;
							}
						}
					}
					// If no layer row was selected, p_bChecked stays false and the item shows
					// Unchecked.
					if (checkState != CheckState.Indeterminate)
					{
						checkState = (p_bChecked ? CheckState.Checked : CheckState.Unchecked);
					}
					this.propertiesToolStripMenuItem.Enabled = docSecurityFlags.CanEdit;
					// A single locked layer in the selection disables Show for the whole
					// selection.
					this.showToolStripMenuItem.Enabled = !flag2;
					this.showToolStripMenuItem.CheckState = checkState;
					// e is relative to tlView, so the toolstrip height is added to place the menu
					// in this tab's coordinates, the same offset updatePhantomTextboxLocation
					// uses.
					this.contextMenuStrip.Show(this, e.X, e.Y + this.toolStrip.Height);
					return;
				}
			}
			else
			{
				if (e.Button == MouseButtons.Left && e.Clicks == 2)
				{
					TLSubItemLayer tLSubItemLayer2 = p_oSubItem as TLSubItemLayer;
					if (tLSubItemLayer2 != null && docSecurityFlags.CanEdit && !tLSubItemLayer2.CheckRectangle.Contains(e.Location) &&
					    this.beginEditLayerName(tLSubItemLayer2))
					{
						// The caret is placed only after beginEditLayerName has loaded the text,
						// so the click position maps onto the real name.
						this.placePhantomTextboxCaret(e.Location);
					}
				}
			}
		}
		/// <summary>
		/// Wired to both column resize and scrolling, so an open rename box stays over its row.
		/// </summary>
		private void TlView_OnResize()
		{
			if (this.textBoxPhantom.Visible)
			{
				this.updatePhantomTextboxLocation();
			}
		}
		private void tlView_OnSelectedNodesChanged(List<TLNode> p_lNodes, TLView.ChangeMethodEnum p_eMethod)
		{
			this.updateOptionMenu();
		}
		/// <summary>
		/// With no active document or no OCProperties the whole tab is disabled. Otherwise new and
		/// save need edit rights, delete also needs a configuration other than the default, and the
		/// configuration list can be changed only while no override is set. Each override item is
		/// checked when its override is the one in force.
		/// </summary>
		internal void updateOptionMenu()
		{
			Document activeDocument = this.m_oRedline.ActiveDocument;
			OCProperties oCProperties = (activeDocument != null && activeDocument.DocCatalog != null) ? activeDocument.DocCatalog.OCProperties : null;
			if (oCProperties == null)
			{
				this.Enabled = false;
				return;
			}
			this.Enabled = true;
			this.toolStripButtonNewConfiguration.Enabled = activeDocument.DocSecurityFlags.CanEdit;
			this.toolStripButtonSaveConfiguration.Enabled = activeDocument.DocSecurityFlags.CanEdit;
			this.toolStripButtonDeleteConfiguration.Enabled = (oCProperties.ActiveConfiguration != oCProperties.DefaultConfiguration && activeDocument.DocSecurityFlags.CanEdit);
			this.toolStripComboBoxConfiguration.Enabled = (oCProperties.Override == OCOverrideEnum.none);
			this.showPrintLayersToolStripMenuItem.Checked = (oCProperties.Override == OCOverrideEnum.print);
			this.showExportLayersToolStripMenuItem.Checked = (oCProperties.Override == OCOverrideEnum.export);
			this.showAllLayersToolStripMenuItem.Checked = (oCProperties.Override == OCOverrideEnum.view);
			this.layerPropertiesToolStripMenuItem.Enabled = (this.tlView.SelectedNodes.Count > 0 && activeDocument.DocSecurityFlags.CanEdit);
		}
		/// <summary>
		/// Clears the tree and the list, then fills the list with the default configuration
		/// followed by any alternates and selects the active one. Setting SelectedItem raises
		/// SelectedIndexChanged when the index changes, which applies that configuration and
		/// redraws. The root order itself gets no node; each of its children becomes a top-level
		/// node. RebuildLocations runs even for a null document so the emptied tree is laid out
		/// again.
		/// </summary>
		internal void updateViewConfigurationsForDocument(Document p_oDoc)
		{
			this.tlView.ClearManualNodes(false);
			this.toolStripComboBoxConfiguration.Items.Clear();
			if (p_oDoc != null)
			{
				OCProperties oCProperties = p_oDoc.DocCatalog.OCProperties;
				if (oCProperties != null)
				{
					this.toolStripComboBoxConfiguration.Items.Add(oCProperties.DefaultConfiguration);
					if (oCProperties.AlternateConfigurations != null)
					{
						foreach (OCConfiguration current in oCProperties.AlternateConfigurations)
						{
							this.toolStripComboBoxConfiguration.Items.Add(current);
						}
					}
					OCConfiguration activeConfiguration = oCProperties.ActiveConfiguration;
					this.toolStripComboBoxConfiguration.SelectedItem = activeConfiguration;
					OCOrder rootOrder = activeConfiguration.Order;
					if (rootOrder != null)
					{
						List<OCOrder> children = rootOrder.Children;
						if (children != null)
						{
							foreach (OCOrder current2 in children)
							{
								TLNode node = this.createNode(current2);
								this.tlView.AddManualNode(node);
							}
						}
					}
				}
			}
			this.tlView.RebuildLocations(true);
		}
		/// <summary>
		/// Builds the subtree for one order recursively: a Group order becomes a TLTree with a text
		/// item, an OCGroup order a TLNode with a layer item whose check starts from OCGroup.On.
		/// For example a Group "Plans" holding two OCGroup orders gives one TLTree with two TLNode
		/// children.
		/// </summary>
		private TLNode createNode(OCOrder p_oOrder)
		{
			TLNode tLNode = null;
			switch (p_oOrder.OrderType)
			{
			case OCOrder.OrderTypeEnum.Group:
				tLNode = new TLTree();
				tLNode.AddSubItem(new TLSubItemTextbox(p_oOrder.Title, false));
				break;
			case OCOrder.OrderTypeEnum.OCGroup:
				tLNode = new TLNode();
				tLNode.AddSubItem(new TLSubItemLayer(p_oOrder.OCGroup.On, p_oOrder.Title));
				break;
			}
			tLNode.Tag = p_oOrder;
			List<OCOrder> children = p_oOrder.Children;
			if (children != null)
			{
				foreach (OCOrder current in children)
				{
					TLNode child = this.createNode(current);
					tLNode.AddChild(child);
				}
			}
			return tLNode;
		}
		private void RefreshLayers()
		{
			this.refreshVisibilityStates(this.m_oRedline.ActivePage);
		}
		/// <summary>
		/// The early return for a null page still runs the finally block, so the tree is repainted
		/// and the guard cleared. A call made while the guard is already set returns before the try
		/// and leaves the flag to its outer caller.
		/// </summary>
		private void refreshVisibilityStates(Page p_oPage)
		{
			if (this.m_bSuspendEvents)
			{
				return;
			}
			try
			{
				this.m_bSuspendEvents = true;
				if (p_oPage == null)
				{
					return;
				}
				List<OCGroup> activeOCGs = p_oPage.OCGroups;
				foreach (TLNode current in this.tlView.Nodes)
				{
					this.refreshNodeVisibility(current, activeOCGs);
				}
			}
			finally
			{
				this.tlView.Invalidate();
				this.m_bSuspendEvents = false;
			}
		}
		/// <summary>
		/// For each layer row, Checked follows the group's On state, Active is true only if the
		/// page's group list contains the group, and the row is disabled while an override is in
		/// force. Group rows are not changed but their children are still visited.
		/// </summary>
		private void refreshNodeVisibility(TLNode p_oParentNode, List<OCGroup> p_lActiveOCGs)
		{
			OCOrder oCOrder = p_oParentNode.Tag as OCOrder;
			if (oCOrder != null)
			{
				OCGroup oCGroup = oCOrder.OCGroup;
				if (oCGroup != null)
				{
					bool active = p_lActiveOCGs != null && p_lActiveOCGs.Contains(oCGroup);
					TLSubItemLayer tLSubItemLayer = p_oParentNode.GetSubItem(0) as TLSubItemLayer;
					tLSubItemLayer.Checked = oCGroup.On;
					tLSubItemLayer.Active = active;
					tLSubItemLayer.Locked = oCGroup.Locked;
					tLSubItemLayer.Enabled = !oCGroup.HasOverride;
				}
			}
			foreach (TLNode current in p_oParentNode.Children)
			{
				this.refreshNodeVisibility(current, p_lActiveOCGs);
			}
		}
		/// <summary>
		/// Applies the chosen configuration to the document, redraws and returns focus to the tree.
		/// </summary>
		private void toolStripComboBoxConfiguration_SelectedIndexChanged(object sender, EventArgs e)
		{
			OCConfiguration oCConfiguration = this.toolStripComboBoxConfiguration.SelectedItem as OCConfiguration;
			oCConfiguration.OCProperties.ApplyConfiguration(oCConfiguration);
			this.m_oRedline.UpdateView();
			this.tlView.Focus();
		}
		/// <summary>
		/// The transaction is ended in finally, so it is closed even when saving throws.
		/// </summary>
		private void toolStripButtonSaveConfiguration_Click(object sender, EventArgs e)
		{
			OCConfiguration oCConfiguration = this.toolStripComboBoxConfiguration.SelectedItem as OCConfiguration;
			Document document = oCConfiguration.OCProperties.Document;
			try
			{
				document.TransactionStart(Resources.ModifyLayerConfigurationTransaction, DocTransRebuildEnum.rebuild, null);
				oCConfiguration.OCProperties.SaveConfiguration(oCConfiguration);
			}
			finally
			{
				document.TransactionEnd();
			}
			this.m_oRedline.SetActiveTool();
		}
		/// <summary>
		/// The new configuration is created through the OCProperties of the currently selected one,
		/// inside a transaction. Selecting it in the list then applies it through
		/// SelectedIndexChanged. The dialog is disposed whether or not OK was pressed.
		/// </summary>
		private void toolStripButtonNewConfiguration_Click(object sender, EventArgs e)
		{
			DialogInputBox dialogInputBox = new DialogInputBox(this.m_oRedline, Resources.Configuration, "", string.Concat(Resources.NewConfigurationLabel, Resources.Colon));
			if (dialogInputBox.ShowDialog(this) == DialogResult.OK)
			{
				OCConfiguration oCConfiguration = this.toolStripComboBoxConfiguration.SelectedItem as OCConfiguration;
				Document document = oCConfiguration.OCProperties.Document;
				OCConfiguration oCConfiguration2 = null;
				try
				{
					document.TransactionStart(Resources.CreateLayerConfigurationTransaction, DocTransRebuildEnum.rebuild, null);
					oCConfiguration2 = oCConfiguration.OCProperties.CreateConfiguration(dialogInputBox.Value);
				}
				finally
				{
					document.TransactionEnd();
				}
				this.toolStripComboBoxConfiguration.Items.Add(oCConfiguration2);
				this.toolStripComboBoxConfiguration.SelectedItem = oCConfiguration2;
			}
			dialogInputBox.Dispose();
			this.m_oRedline.SetActiveTool();
		}
		/// <summary>
		/// The default configuration is never deleted. After a delete the default becomes the
		/// selection, which applies it through SelectedIndexChanged.
		/// </summary>
		private void toolStripButtonDeleteConfiguration_Click(object sender, EventArgs e)
		{
			OCConfiguration oCConfiguration = this.toolStripComboBoxConfiguration.SelectedItem as OCConfiguration;
			OCConfiguration defaultConfiguration = oCConfiguration.OCProperties.DefaultConfiguration;
			if (oCConfiguration != defaultConfiguration)
			{
				Document document = oCConfiguration.OCProperties.Document;
				try
				{
					document.TransactionStart(Resources.DeleteLayerConfigurationTransaction, DocTransRebuildEnum.rebuild, null);
					oCConfiguration.OCProperties.DeleteConfiguration(oCConfiguration);
				}
				finally
				{
					document.TransactionEnd();
				}
				this.toolStripComboBoxConfiguration.Items.Remove(oCConfiguration);
				this.toolStripComboBoxConfiguration.SelectedItem = defaultConfiguration;
			}
			this.m_oRedline.SetActiveTool();
		}
		private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.tlView.UnCollapseAll();
		}
		private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.tlView.CollapseAll();
		}
		/// <summary>
		/// Clears any override and reapplies the selected configuration, so the layer states saved
		/// in that configuration come back.
		/// </summary>
		private void resetLayersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Document activeDocument = this.m_oRedline.ActiveDocument;
			if (activeDocument != null)
			{
				OCProperties oCProperties = activeDocument.DocCatalog.OCProperties;
				if (oCProperties != null)
				{
					oCProperties.Override = OCOverrideEnum.none;
					OCConfiguration oCConfiguration = this.toolStripComboBoxConfiguration.SelectedItem as OCConfiguration;
					if (oCConfiguration != null)
					{
						oCProperties.ApplyConfiguration(oCConfiguration);
					}
					this.m_oRedline.UpdateView();
				}
			}
		}
		/// <summary>
		/// Choosing the override already in force turns it off; choosing it while another is set
		/// replaces that one, since only a single override value is held.
		/// </summary>
		private void showPrintLayersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Document activeDocument = this.m_oRedline.ActiveDocument;
			if (activeDocument != null)
			{
				OCProperties oCProperties = activeDocument.DocCatalog.OCProperties;
				if (oCProperties != null)
				{
					if (oCProperties.Override == OCOverrideEnum.print)
					{
						oCProperties.Override = OCOverrideEnum.none;
					}
					else
					{
						oCProperties.Override = OCOverrideEnum.print;
					}
					this.m_oRedline.UpdateView();
				}
			}
		}
		/// <summary>
		/// Same toggle as for print, for the export override.
		/// </summary>
		private void showExportLayersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Document activeDocument = this.m_oRedline.ActiveDocument;
			if (activeDocument != null)
			{
				OCProperties oCProperties = activeDocument.DocCatalog.OCProperties;
				if (oCProperties != null)
				{
					if (oCProperties.Override == OCOverrideEnum.export)
					{
						oCProperties.Override = OCOverrideEnum.none;
					}
					else
					{
						oCProperties.Override = OCOverrideEnum.export;
					}
					this.m_oRedline.UpdateView();
				}
			}
		}
		/// <summary>
		/// Same toggle as for print, for the view override.
		/// </summary>
		private void showAllLayersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Document activeDocument = this.m_oRedline.ActiveDocument;
			if (activeDocument != null)
			{
				OCProperties oCProperties = activeDocument.DocCatalog.OCProperties;
				if (oCProperties != null)
				{
					if (oCProperties.Override == OCOverrideEnum.view)
					{
						oCProperties.Override = OCOverrideEnum.none;
					}
					else
					{
						oCProperties.Override = OCOverrideEnum.view;
					}
					this.m_oRedline.UpdateView();
				}
			}
		}
		private void layerPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.showLayerProperties();
		}
		/// <summary>
		/// A Checked menu item hides every selected layer; Unchecked or Indeterminate shows them
		/// all, so a mixed selection becomes all visible. The OCProperties comes from the first
		/// selected node, and rows without an OCGroup are left out of the list.
		/// </summary>
		private void showToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bool p_bShow = this.showToolStripMenuItem.CheckState != CheckState.Checked;
			List<TLNode> selectedNodes = this.tlView.SelectedNodes;
			if (selectedNodes.Count > 0)
			{
				OCProperties oCProperties = (selectedNodes[0].Tag as OCOrder).OCGroup.OCProperties;
				List<OCGroup> list = new List<OCGroup>();
				foreach (TLNode current in selectedNodes)
				{
					OCOrder oCOrder = current.Tag as OCOrder;
					if (oCOrder != null && oCOrder.OCGroup != null)
					{
						list.Add(oCOrder.OCGroup);
					}
				}
				oCProperties.SetOCGroupState(list, p_bShow);
			}
			this.m_oRedline.UpdateView();
		}
		private void propertiesToolStripMenuItem_Click(object p_oSender, EventArgs p_oArgs)
		{
			this.showLayerProperties();
		}
		/// <summary>
		/// Collects the OCGroups of the selected rows and opens the properties dialog for them. On
		/// OK the tree is rebuilt first and RefreshLayers runs last, so the new nodes get their
		/// active, locked and enabled flags.
		/// </summary>
		private void showLayerProperties()
		{
			List<TLNode> selectedNodes = this.tlView.SelectedNodes;
			if (selectedNodes.Count > 0)
			{
				OCProperties oCProperties = (selectedNodes[0].Tag as OCOrder).OCGroup.OCProperties;
				List<OCGroup> list = new List<OCGroup>();
				foreach (TLNode current in selectedNodes)
				{
					OCOrder oCOrder = current.Tag as OCOrder;
					if (oCOrder != null && oCOrder.OCGroup != null)
					{
						list.Add(oCOrder.OCGroup);
					}
				}
				DialogLayerProperties dialogLayerProperties = new DialogLayerProperties(this.m_oRedline, oCProperties, list);
				if (dialogLayerProperties.ShowDialog(this.m_oRedline) == DialogResult.OK)
				{
					this.updateViewConfigurationsForDocument(oCProperties.Document);
					this.updateOptionMenu();
					this.m_oRedline.UpdateView();
					this.RefreshLayers();
				}
				dialogLayerProperties.Dispose();
			}
		}
		/// <summary>
		/// Escape cancels the edit, because applyChangesToPhantomTextbox is called with true
		/// there.
		/// </summary>
		private void textBoxPhantom_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter commits only in single-line mode and is marked handled; in multiline mode it
			// passes through to the text box.
			if (e.KeyCode == Keys.Return)
			{
				if (!this.textBoxPhantom.Multiline)
				{
					this.applyChangesToPhantomTextbox(false);
					e.Handled = true;
					return;
				}
			}
			else if (e.KeyCode == Keys.Escape)
			{
				this.applyChangesToPhantomTextbox(true);
			}
		}
		/// <summary>
		/// Moving focus away commits the edit, so clicking elsewhere keeps the typed name.
		/// </summary>
		private void textBoxPhantom_Leave(object sender, EventArgs e)
		{
			this.applyChangesToPhantomTextbox(false);
		}
		/// <summary>
		/// Maps the click from tlView to the text box and puts the caret at the nearest character.
		/// A hit on the last character moves the caret past it, so a click after the text lands at
		/// the end; for "Walls", index 4 becomes 5.
		/// </summary>
		private void placePhantomTextboxCaret(Point p_oPosIn)
		{
			Point location = this.tlView.PointToScreen(p_oPosIn);
			Point point = this.textBoxPhantom.PointToClient(location);
			int num = this.textBoxPhantom.GetCharIndexFromPosition(point);
			if (num == this.textBoxPhantom.Text.Length - 1)
			{
				num = this.textBoxPhantom.Text.Length;
			}
			this.textBoxPhantom.SelectionStart = num;
			this.textBoxPhantom.Focus();
		}
		/// <summary>
		/// Returns true only when an edit was started; locked layers and rows without an OCOrder
		/// are refused. The box is loaded with OCGroup.Name, not the row's displayed title.
		/// </summary>
		private bool beginEditLayerName(TLSubItemLayer p_oSubItem)
		{
			OCOrder oCOrder = (p_oSubItem.Parent as TLNode).Tag as OCOrder;
			if (oCOrder == null)
			{
				return false;
			}
			if (!p_oSubItem.Locked)
			{
				this.textBoxPhantom.Tag = p_oSubItem;
				this.updatePhantomTextboxLocation();
				this.textBoxPhantom.Text = oCOrder.OCGroup.Name;
				this.textBoxPhantom.Visible = true;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Skips TextOffset so the box covers only the text part of the row, not its checkbox area,
		/// and adds the toolstrip height to go from tlView to tab coordinates.
		/// </summary>
		private void updatePhantomTextboxLocation()
		{
			TLSubItemLayer tLSubItemLayer = this.textBoxPhantom.Tag as TLSubItemLayer;
			if (tLSubItemLayer != null)
			{
				Point location = tLSubItemLayer.Location;
				this.textBoxPhantom.Location = new Point(location.X + tLSubItemLayer.TextOffset, location.Y + this.toolStrip.Height);
				this.textBoxPhantom.Width = tLSubItemLayer.Width - tLSubItemLayer.TextOffset;
				this.textBoxPhantom.Height = tLSubItemLayer.Height;
			}
		}
		/// <summary>
		/// Writes the name only when the box is shown, the edit was not cancelled and the text
		/// differs from the group's name; an unchanged name starts no transaction. The box is
		/// always hidden and reset at the end, so a second call, such as Leave after Enter has
		/// committed, finds it hidden and only resets it.
		/// </summary>
		private void applyChangesToPhantomTextbox(bool p_bCancel)
		{
			if (this.textBoxPhantom.Visible)
			{
				TLSubItemLayer tLSubItemLayer = this.textBoxPhantom.Tag as TLSubItemLayer;
				if (tLSubItemLayer != null && !p_bCancel)
				{
					OCOrder oCOrder = (tLSubItemLayer.Parent as TLNode).Tag as OCOrder;
					if (oCOrder != null)
					{
						OCGroup oCGroup = oCOrder.OCGroup;
						if (oCGroup != null && this.textBoxPhantom.Text != oCGroup.Name)
						{
							Document document = oCGroup.OCProperties.Document;
							try
							{
								document.TransactionStart(Resources.ModifyLayerNameTransaction, DocTransRebuildEnum.rebuild, null);
								oCGroup.Name = this.textBoxPhantom.Text;
								oCGroup.Rebuild();
							}
							finally
							{
								document.TransactionEnd();
							}
							tLSubItemLayer.Text = this.textBoxPhantom.Text;
							this.m_oRedline.SetActiveTool();
						}
					}
				}
			}
			this.textBoxPhantom.Visible = false;
			this.textBoxPhantom.Tag = null;
			this.textBoxPhantom.Text = "";
		}
		/// <summary>
		/// Disposes the designer components container, which owns the context menu, before the base
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Designer layout. It wires the handlers for the configuration list, the toolbar buttons,
		/// the menu items and the rename box. The rename box is added to Controls first so it sits
		/// in front of tlView in the z-order.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabLayers));
            this.toolStrip = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripComboBoxConfiguration = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButtonSaveConfiguration = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNewConfiguration = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDeleteConfiguration = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButtonOptions = new System.Windows.Forms.ToolStripDropDownButton();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.resetLayersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showPrintLayersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showExportLayersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showAllLayersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.layerPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tlView = new Mirilix.Utilities.GUI.TreeListView.TLView();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBoxPhantom = new System.Windows.Forms.TextBox();
            this.toolStrip.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oDockTabHeader
            // 
            resources.ApplyResources(this.m_oDockTabHeader, "m_oDockTabHeader");
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBoxConfiguration,
            this.toolStripButtonSaveConfiguration,
            this.toolStripButtonNewConfiguration,
            this.toolStripButtonDeleteConfiguration,
            this.toolStripSeparator1,
            this.toolStripDropDownButtonOptions});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            // 
            // toolStripComboBoxConfiguration
            // 
            this.toolStripComboBoxConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxConfiguration.Name = "toolStripComboBoxConfiguration";
            resources.ApplyResources(this.toolStripComboBoxConfiguration, "toolStripComboBoxConfiguration");
            this.toolStripComboBoxConfiguration.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxConfiguration_SelectedIndexChanged);
            // 
            // toolStripButtonSaveConfiguration
            // 
            this.toolStripButtonSaveConfiguration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveConfiguration.Image = global::Mirilix.Redline.Properties.Resources.SaveConfiguration;
            resources.ApplyResources(this.toolStripButtonSaveConfiguration, "toolStripButtonSaveConfiguration");
            this.toolStripButtonSaveConfiguration.Name = "toolStripButtonSaveConfiguration";
            this.toolStripButtonSaveConfiguration.Click += new System.EventHandler(this.toolStripButtonSaveConfiguration_Click);
            // 
            // toolStripButtonNewConfiguration
            // 
            this.toolStripButtonNewConfiguration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNewConfiguration.Image = global::Mirilix.Redline.Properties.Resources.NewConfiguration;
            resources.ApplyResources(this.toolStripButtonNewConfiguration, "toolStripButtonNewConfiguration");
            this.toolStripButtonNewConfiguration.Name = "toolStripButtonNewConfiguration";
            this.toolStripButtonNewConfiguration.Click += new System.EventHandler(this.toolStripButtonNewConfiguration_Click);
            // 
            // toolStripButtonDeleteConfiguration
            // 
            this.toolStripButtonDeleteConfiguration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDeleteConfiguration.Image = global::Mirilix.Redline.Properties.Resources.DeleteConfiguration;
            resources.ApplyResources(this.toolStripButtonDeleteConfiguration, "toolStripButtonDeleteConfiguration");
            this.toolStripButtonDeleteConfiguration.Name = "toolStripButtonDeleteConfiguration";
            this.toolStripButtonDeleteConfiguration.Click += new System.EventHandler(this.toolStripButtonDeleteConfiguration_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripDropDownButtonOptions
            // 
            this.toolStripDropDownButtonOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.expandAllToolStripMenuItem,
            this.collapseAllToolStripMenuItem,
            this.toolStripMenuItem1,
            this.resetLayersToolStripMenuItem,
            this.showPrintLayersToolStripMenuItem,
            this.showExportLayersToolStripMenuItem,
            this.showAllLayersToolStripMenuItem,
            this.toolStripMenuItem2,
            this.layerPropertiesToolStripMenuItem});
            this.toolStripDropDownButtonOptions.Image = global::Mirilix.Redline.Properties.Resources.LayerOptions;
            resources.ApplyResources(this.toolStripDropDownButtonOptions, "toolStripDropDownButtonOptions");
            this.toolStripDropDownButtonOptions.Name = "toolStripDropDownButtonOptions";
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.expandTree;
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            resources.ApplyResources(this.expandAllToolStripMenuItem, "expandAllToolStripMenuItem");
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // collapseAllToolStripMenuItem
            // 
            this.collapseAllToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.collapseTree;
            this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
            resources.ApplyResources(this.collapseAllToolStripMenuItem, "collapseAllToolStripMenuItem");
            this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // resetLayersToolStripMenuItem
            // 
            this.resetLayersToolStripMenuItem.Name = "resetLayersToolStripMenuItem";
            resources.ApplyResources(this.resetLayersToolStripMenuItem, "resetLayersToolStripMenuItem");
            this.resetLayersToolStripMenuItem.Click += new System.EventHandler(this.resetLayersToolStripMenuItem_Click);
            // 
            // showPrintLayersToolStripMenuItem
            // 
            this.showPrintLayersToolStripMenuItem.Name = "showPrintLayersToolStripMenuItem";
            resources.ApplyResources(this.showPrintLayersToolStripMenuItem, "showPrintLayersToolStripMenuItem");
            this.showPrintLayersToolStripMenuItem.Click += new System.EventHandler(this.showPrintLayersToolStripMenuItem_Click);
            // 
            // showExportLayersToolStripMenuItem
            // 
            this.showExportLayersToolStripMenuItem.Name = "showExportLayersToolStripMenuItem";
            resources.ApplyResources(this.showExportLayersToolStripMenuItem, "showExportLayersToolStripMenuItem");
            this.showExportLayersToolStripMenuItem.Click += new System.EventHandler(this.showExportLayersToolStripMenuItem_Click);
            // 
            // showAllLayersToolStripMenuItem
            // 
            this.showAllLayersToolStripMenuItem.Name = "showAllLayersToolStripMenuItem";
            resources.ApplyResources(this.showAllLayersToolStripMenuItem, "showAllLayersToolStripMenuItem");
            this.showAllLayersToolStripMenuItem.Click += new System.EventHandler(this.showAllLayersToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // layerPropertiesToolStripMenuItem
            // 
            this.layerPropertiesToolStripMenuItem.Name = "layerPropertiesToolStripMenuItem";
            resources.ApplyResources(this.layerPropertiesToolStripMenuItem, "layerPropertiesToolStripMenuItem");
            this.layerPropertiesToolStripMenuItem.Click += new System.EventHandler(this.layerPropertiesToolStripMenuItem_Click);
            // 
            // tlView
            // 
            this.tlView.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.tlView, "tlView");
            this.tlView.Name = "tlView";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showToolStripMenuItem,
            this.toolStripMenuItem3,
            this.propertiesToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // showToolStripMenuItem
            // 
            this.showToolStripMenuItem.Name = "showToolStripMenuItem";
            resources.ApplyResources(this.showToolStripMenuItem, "showToolStripMenuItem");
            this.showToolStripMenuItem.Click += new System.EventHandler(this.showToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // textBoxPhantom
            // 
            resources.ApplyResources(this.textBoxPhantom, "textBoxPhantom");
            this.textBoxPhantom.Name = "textBoxPhantom";
            this.textBoxPhantom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPhantom_KeyDown);
            this.textBoxPhantom.Leave += new System.EventHandler(this.textBoxPhantom_Leave);
            // 
            // DockTabLayers
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxPhantom);
            this.Controls.Add(this.tlView);
            this.Controls.Add(this.toolStrip);
            this.Name = "DockTabLayers";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
