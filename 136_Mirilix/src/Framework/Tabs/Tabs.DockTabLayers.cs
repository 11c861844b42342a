/*
 * Shows the active document's layer tree in a dockable panel and keeps it in step with document,
 * page and markup events. Users can switch configurations, toggle, isolate, rename and override
 * layers from the panel. Rebuild refills the tree and the configuration combo from the active
 * configuration's order. RefreshLayerState then reads the active page's group IDs on a thread-pool
 * thread and applies checked, active, enabled and hidden flags back on the main thread.
 * RefreshDisplay only syncs toolbar enablement and menu checks with the current override and
 * preferences. The isRebuilding and isRefreshingState flags keep the combo and checkbox handlers
 * from writing the code's own control updates back into the document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Tabs
{
	public class DockTabLayers : DockTab
	{
		/// <summary>
		/// Snapshot of one group's ID and its on and locked flags. It is captured in
		/// Documents_OnDocSave and reapplied by ID in Documents_OnDocSaved.
		/// </summary>
		private struct LayerSaveState
		{
			public int ID;

			public bool On;

			public bool Locked;
		}

		/// <summary>
		/// Set only for the synchronous part of RefreshLayerStateForPage. While set, it blocks
		/// re-entry and makes the checkbox handler ignore changes. The later ApplyLayerState
		/// assigns Checked from the group's own On state, which the handler's Checked != On test
		/// also filters out.
		/// </summary>
		private bool isRefreshingState;

		/// <summary>
		/// Set for the whole of Rebuild. Refilling the combo then neither applies configurations in
		/// comboBoxConfigs_SelectedIndexChanged nor reselects one in
		/// Documents_OnOptionalContentChanged.
		/// </summary>
		private bool isRebuilding;

		private ToolStripComboBox comboBoxConfigs;

		private NorraReltripDropDownButton dropDownOptions;

		private ToolStripMenuItem menuItemExpandAll;

		private ToolStripMenuItem menuItemCollapseAll;

		private ToolStripMenuItem menuItemShowPrintLayers;

		private ToolStripMenuItem menuItemShowExportLayers;

		private ToolStripMenuItem menuItemShowAllLayers;

		private ToolStripMenuItem menuItemLayersOnPageOnly;

		private ToolStripMenuItem menuItemSortAlphabetically;

		protected ToolStripMenuItem m_oToolStripMenuItemShowLayer;

		/// <summary>
		/// Filled by a save of the active document and consumed and nulled by the matching
		/// OnDocSaved. It is also cleared on document close and on context switch or close.
		/// </summary>
		private List<LayerSaveState> savedLayerStates;

		/// <summary>
		/// Name of the active configuration at save time. Null or empty makes OnDocSaved apply the
		/// default configuration.
		/// </summary>
		private string savedConfigurationName;

		/// <summary>
		/// Set only by a single-click mouse down in the tree and cleared on mouse up or by
		/// ClearMouseDown.
		/// </summary>
		private bool mouseDown;

		private Point mouseDownPoint;

		/// <summary>
		/// EditTextBox refuses to rename until AllowEdits sets this. The constructor starts it
		/// false.
		/// </summary>
		private bool allowEdits;

		private IContainer components;

		private TLView tlView;

		/// <summary>
		/// Hidden text box laid over a layer row for in-place renaming. Its Tag holds the row being
		/// edited, and it is null when no edit is open.
		/// </summary>
		private TextBox textBoxPhantom;

		public TLView TLView => tlView;

		public override DockSideEnu DefaultDockSide => DockSideEnu.Left;

		/// <summary>
		/// Null when nothing is selected or the selected item is not an OCConfiguration.
		/// </summary>
		public OCConfiguration CurrentConfig => comboBoxConfigs.SelectedItem as OCConfiguration;

		public TLNode SelectedNode => tlView.SelectedNode;

		public bool IsMouseDown => mouseDown;

		public Point MouseDownPoint => mouseDownPoint;

		/// <summary>
		/// Sets the tree up as one headerless column with manual grouping and no tree selection.
		/// Core and document events are subscribed only when Redline.Core exists, while the tree's
		/// own events are always wired.
		/// </summary>
		public DockTabLayers()
		{
			allowEdits = false;
			InitializeComponent();
			mouseDown = false;
			mouseDownPoint = Point.Empty;
			textBoxPhantom.Visible = false;
			tlView.GroupStyle = TLView.GroupStyleEnum.Manual;
			tlView.AllowTreeSelection = false;
			// Sorting starts from the saved preference. SortAlphabetically_Click flips the
			// preference and this property together.
			tlView.SortItems = APreferences.Keg.LayersSortAlphabetically;
			tlView.ShowHeader = false;
			tlView.AddColumn(new TLColumn(Resources.StrLayer, 200, true, false));
			tlView.ActiveColumnIndex = 0;
			tlView.UpdateUITheme();
			isRefreshingState = false;
			isRebuilding = false;
			tlView.OnBeforeMouseWheel += tlView_OnBeforeMouseWheel;
			tlView.OnKeyDownExtra += tlView_OnKeyDownExtra;
			tlView.OnKeyUpExtra += tlView_OnKeyUpExtra;
			if (Redline.Core != null)
			{
				Redline.Core.OnColorUpdate += Core_OnColorUpdate;
				Redline.Core.Documents.OnOptionalContentChanged += Documents_OnOptionalContentChanged;
				Redline.Core.Documents.OnOptionalContentAdded += Documents_OnOptionalContentAdded;
				Redline.Core.Documents.OnDocSave += Documents_OnDocSave;
				Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
				Redline.Core.Documents.OnDocClosed += Documents_OnDocClosed;
				Redline.Core.Documents.OnPageLoaded += Documents_OnPageLoaded;
				Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
				Redline.Core.Documents.OnAnnotationDelete += Documents_OnAnnotationDelete;
				Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
				Redline.Core.OnDocumentContextSwitch += Core_OnDocumentContextSwitch;
				Redline.Core.OnDocumentContextClosed += Core_OnDocumentContextClosed;
				Redline.Core.OnDocumentContextPageSwitch += Core_OnDocumentContextPageSwitch;
				Redline.Core.OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
			}
			tlView.OnSubItemCheckBoxCheckChanged += tlView_OnSubItemCheckBoxCheckChanged;
			tlView.OnSubItemMouseDown += tlView_OnSubItemMouseDown;
			tlView.OnColumnResize += tlView_OnColumnResizeOrScroll;
			tlView.OnVorHScroll += tlView_OnColumnResizeOrScroll;
			tlView.OnSelectedNodesChanged += tlView_OnSelectedNodesChanged;
			tlView.MouseDown += tlView_MouseDown;
			tlView.MouseUp += tlView_MouseUp;
		}

		public void AllowEdits()
		{
			allowEdits = true;
		}

		/// <summary>
		/// Creates the configuration picker and the options drop-down. These fields stay null until
		/// this runs, and RefreshDisplay, Rebuild and the combo handlers all use them.
		/// </summary>
		public override ColorUtil.MirilixToolStrip BuildToolStrip()
		{
			comboBoxConfigs = new ToolStripComboBox();
			comboBoxConfigs.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxConfigs.SelectedIndexChanged += comboBoxConfigs_SelectedIndexChanged;
			// Shrinks the combo font to 80% of its default size, so a 10 pt font becomes 8 pt.
			comboBoxConfigs.Font = new Font(comboBoxConfigs.Font.FontFamily, comboBoxConfigs.Font.Size * 0.8f);
			menuItemExpandAll = new ToolStripMenuItem(Resources.StrExpandAll, Resources.expand, ExpandAll_Click);
			menuItemCollapseAll = new ToolStripMenuItem(Resources.StrCollapseAll, Resources.collapse, CollapseAll_Click);
			menuItemShowPrintLayers = new ToolStripMenuItem(Resources.StrShowPrintLayers, null, ShowPrintLayers_Click);
			menuItemShowExportLayers = new ToolStripMenuItem(Resources.StrShowExportLayers, null, ShowExportLayers_Click);
			menuItemShowAllLayers = new ToolStripMenuItem(Resources.StrShowAllLayers, null, ShowAllLayers_Click);
			menuItemLayersOnPageOnly = new ToolStripMenuItem(Resources.StrShowLayersOnPageOnly, null, LayersOnPageOnly_Click);
			menuItemSortAlphabetically = new ToolStripMenuItem(Resources.StrSortLayersAlphabetically, null, SortAlphabetically_Click);
			dropDownOptions = new NorraReltripDropDownButton(Resources.StrOptions, Resources.properties);
			dropDownOptions.DisplayStyle = ToolStripItemDisplayStyle.Image;
			dropDownOptions.DropDownItems.AddRange(new ToolStripItem[10]
			{
				menuItemExpandAll,
				menuItemCollapseAll,
				new ToolStripSeparator(),
				new ToolStripMenuItem(Resources.StrResetLayers, null, ResetLayers_Click),
				menuItemShowPrintLayers,
				menuItemShowExportLayers,
				menuItemShowAllLayers,
				new ToolStripSeparator(),
				menuItemLayersOnPageOnly,
				menuItemSortAlphabetically
			});
			ColorUtil.UpdateDropDownButton(dropDownOptions);
			ColorUtil.MirilixToolStrip mirilixToolStrip = new ColorUtil.MirilixToolStrip();
			mirilixToolStrip.Renderer = ColorUtil.BB_RENDERER;
			mirilixToolStrip.GripStyle = ToolStripGripStyle.Hidden;
			mirilixToolStrip.Items.AddRange(new ToolStripItem[3]
			{
				comboBoxConfigs,
				new ToolStripSeparator(),
				dropDownOptions
			});
			Controls.Add(mirilixToolStrip);
			return mirilixToolStrip;
		}

		/// <summary>
		/// Fills the panel at once if a document is already active, so a tab created after a
		/// document opened still shows its layers.
		/// </summary>
		public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
		{
			base.Initialize(pKey, pText, pExtender);
			DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				Rebuild(activeDocumentContext);
			}
		}

		/// <summary>
		/// The show-layer item is kept in a field so RefreshDisplayContextMenu can set its
		/// tri-state check and enabled state before each display.
		/// </summary>
		public override ContextMenuStrip BuildContextMenu()
		{
			m_oToolStripMenuItemShowLayer = new ToolStripMenuItem(Resources.StrShowLayer, null, ShowLayer_Click);
			ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
			contextMenuStrip.Items.AddRange(new ToolStripItem[3]
			{
				m_oToolStripMenuItemShowLayer,
				new ToolStripMenuItem(Resources.StrIsolate, null, Isolate_Click),
				new ToolStripMenuItem(Resources.StrShowAll, null, ShowAll_Click)
			});
			contextMenuStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			contextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			return contextMenuStrip;
		}

		/// <summary>
		/// The menu item mirrors the selection's state. A checked item hides every selected row's
		/// groups, and an unchecked or indeterminate one shows them. The properties object comes
		/// from the first selected node, and groups from all selected OCOrder nodes are set in one
		/// call.
		/// </summary>
		private void ShowLayer_Click(object sender, EventArgs e)
		{
			bool show = (sender as ToolStripMenuItem).CheckState != CheckState.Checked;
			List<TLNode> selectedNodes = tlView.SelectedNodes;
			if (selectedNodes.Count > 0)
			{
				OCProperties oCProperties = (selectedNodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
				List<OCGroup> list = new List<OCGroup>();
				foreach (TLNode item in selectedNodes)
				{
					if (item.Tag is OCOrder oCOrder)
					{
						list.AddRange(oCOrder.GetOCGroups());
					}
				}
				oCProperties.SetOCGroupState(list, show);
			}
			Redline.Core.DoViewRefresh();
		}

		/// <summary>
		/// Uses two calls: every non-null group outside the selection is turned off first, then the
		/// selected groups are turned on. The two lists never overlap because list2 excludes
		/// anything in list.
		/// </summary>
		private void Isolate_Click(object sender, EventArgs e)
		{
			List<TLNode> selectedNodes = tlView.SelectedNodes;
			if (selectedNodes.Count > 0)
			{
				OCProperties oCProperties = (selectedNodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
				List<OCGroup> list = new List<OCGroup>();
				List<OCGroup> list2 = new List<OCGroup>();
				foreach (TLNode item in selectedNodes)
				{
					if (item.Tag is OCOrder oCOrder)
					{
						list.AddRange(oCOrder.GetOCGroups());
					}
				}
				foreach (OCGroup oCGroup in oCProperties.GetOCGroups())
				{
					if (oCGroup != null && !list.Contains(oCGroup))
					{
						list2.Add(oCGroup);
					}
				}
				oCProperties.SetOCGroupState(list2, pOn: false);
				oCProperties.SetOCGroupState(list, pOn: true);
			}
			Redline.Core.DoViewRefresh();
		}

		/// <summary>
		/// The selection is used only to reach the properties object. Every non-null group in it is
		/// then turned on, selected or not.
		/// </summary>
		private void ShowAll_Click(object sender, EventArgs e)
		{
			List<TLNode> selectedNodes = tlView.SelectedNodes;
			if (selectedNodes.Count > 0)
			{
				OCProperties oCProperties = (selectedNodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
				List<OCGroup> list = new List<OCGroup>();
				foreach (OCGroup oCGroup in oCProperties.GetOCGroups())
				{
					if (oCGroup != null)
					{
						list.Add(oCGroup);
					}
				}
				oCProperties.SetOCGroupState(list, pOn: true);
			}
			Redline.Core.DoViewRefresh();
		}

		/// <summary>
		/// Works out the show-layer item's tri-state from the selected layer rows. Example: rows
		/// checked, unchecked, checked give Indeterminate at the second row, after which later rows
		/// are only scanned for locks. Rows without a TLSubItemLayer are skipped. If none qualify,
		/// firstChecked stays false and the state is Unchecked. Any locked row disables the item.
		/// </summary>
		protected void RefreshDisplayContextMenu()
		{
			Document activeDocument = Redline.Core.ActiveDocument;
			if (activeDocument == null)
			{
				return;
			}
			List<TLNode> selectedNodes = tlView.SelectedNodes;
			if (selectedNodes.Count <= 0)
			{
				return;
			}
			bool firstChecked = false;
			bool hasFirst = false;
			bool anyLocked = false;
			CheckState checkState = CheckState.Unchecked;
			foreach (TLNode item in selectedNodes)
			{
				if (!(item.GetSubItem(0) is TLSubItemLayer tLSubItemLayer))
				{
					continue;
				}
				if (checkState != CheckState.Indeterminate)
				{
					bool isChecked = tLSubItemLayer.Checked;
					if (!hasFirst)
					{
						firstChecked = isChecked;
						hasFirst = true;
					}
					else if (isChecked != firstChecked)
					{
						checkState = CheckState.Indeterminate;
					}
				}
				if (tLSubItemLayer.Locked)
				{
					anyLocked = true;
				}
			}
			// Only a uniform selection reaches here, so the first row's value stands for all of
			// them.
			if (checkState != CheckState.Indeterminate)
			{
				checkState = ((!firstChecked) ? CheckState.Unchecked : CheckState.Checked);
			}
			m_oToolStripMenuItemShowLayer.Enabled = !anyLocked;
			m_oToolStripMenuItemShowLayer.CheckState = checkState;
		}

		/// <summary>
		/// Reapplies theme colours to the tree, the overflow drop-down, the options button and the
		/// context menu after a colour change.
		/// </summary>
		private void Core_OnColorUpdate()
		{
			tlView.UpdateUITheme();
			m_oToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			ColorUtil.UpdateDropDownButton(dropDownOptions);
			if (m_oContextMenu != null)
			{
				m_oContextMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			}
			ColorUtil.UpdateDropDownButton(dropDownOptions);
		}

		/// <summary>
		/// Maps the wheel point from tree coordinates to this tab's client area. It returns true
		/// when the pointer lies inside the tab. Otherwise it passes the event to InputManager and
		/// returns false.
		/// </summary>
		private bool tlView_OnBeforeMouseWheel(object sender, MouseEventArgs e)
		{
			Point pt = tlView.PointToScreen(e.Location);
			pt = PointToClient(pt);
			if (ClientRectangle.Contains(pt))
			{
				return true;
			}
			Redline.Core.InputManager.MouseWheel(tlView, e);
			return false;
		}

		/// <summary>
		/// MouseEventArgs locations are relative to the control that raised them. The point
		/// therefore goes through screen coordinates into tree coordinates before the tree scrolls.
		/// </summary>
		public override void OnMouseWheel(object sender, MouseEventArgs e)
		{
			if (sender is Control control)
			{
				Point pt = control.PointToScreen(e.Location);
				Point point = tlView.PointToClient(pt);
				e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
			}
			tlView.DoMouseWheel(tlView, e);
		}

		/// <summary>
		/// Keys typed in the tree reach the base handler only when no extender is attached. Calling
		/// base bypasses the empty override below.
		/// </summary>
		private void tlView_OnKeyDownExtra(object sender, KeyEventArgs e)
		{
			if (Extender == null)
			{
				base.OnKeyDown(sender, e);
			}
		}

		private void tlView_OnKeyUpExtra(object sender, KeyEventArgs e)
		{
			if (Extender == null)
			{
				base.OnKeyUp(sender, e);
			}
		}

		/// <summary>
		/// Empty overrides stop the base key handling for events raised on the tab itself. Keys
		/// arrive only through the tree's extra handlers.
		/// </summary>
		protected override void OnKeyDown(object sender, KeyEventArgs e)
		{
		}

		protected override void OnKeyUp(object sender, KeyEventArgs e)
		{
		}

		protected override void OnKeyPress(object sender, KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Skipped while a batch is queueing, because BatchAnnotationManager_OnEndBatch refreshes
		/// once when the batch ends. Annotations on other pages do not change the active page's
		/// layer set.
		/// </summary>
		private void Documents_OnAnnotationAdd(DradeZa.Annotations.Annotation pAnnotation)
		{
			if (!Redline.Core.BatchAnnotationManager.AnyQueing && pAnnotation != null && pAnnotation.Page == Redline.Core.ActivePage)
			{
				RefreshLayerState();
				RefreshDisplay();
			}
		}

		private void Documents_OnAnnotationDelete(DradeZa.Annotations.Annotation pAnnotation)
		{
			if (!Redline.Core.BatchAnnotationManager.AnyQueing && pAnnotation != null && pAnnotation.Page == Redline.Core.ActivePage)
			{
				RefreshLayerState();
				RefreshDisplay();
			}
		}

		/// <summary>
		/// Refreshes once if any Add or Delete item in a finished batch is on the active page.
		/// Cancelled batches and a missing active page are ignored.
		/// </summary>
		private void BatchAnnotationManager_OnEndBatch(List<BatchAnnotationManager.AnnEventItem> pItems, string pTitle, bool pCancelled, bool pOption1, bool pOption2)
		{
			if (pCancelled)
			{
				return;
			}
			Page activePage = Redline.Core.ActivePage;
			if (activePage == null)
			{
				return;
			}
			bool found = false;
			foreach (BatchAnnotationManager.AnnEventItem item in pItems)
			{
				BatchAnnotationManager.AnnEventEnum itemType = item.ItemType;
				if ((itemType == BatchAnnotationManager.AnnEventEnum.Add || itemType == BatchAnnotationManager.AnnEventEnum.Delete) && item.Annotation.Page == activePage)
				{
					found = true;
				}
				// Stops at the first match, since one is enough to need a refresh.
				if (found)
				{
					break;
				}
			}
			if (found)
			{
				RefreshLayerState();
				RefreshDisplay();
			}
		}

		/// <summary>
		/// A page load changes only which groups count as active, so the toolbar is not refreshed
		/// here.
		/// </summary>
		private void Documents_OnPageLoaded(Page pPage)
		{
			DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext != null && activeDocumentContext.IsPageActive(pPage))
			{
				RefreshLayerState();
			}
		}

		private void Core_OnAnnotationsRebuild(Document pDocument, string pText)
		{
			if (pDocument != null && Redline.Core.ActiveDocument == pDocument)
			{
				RefreshLayerState();
				RefreshDisplay();
			}
		}

		private void Core_OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			if (pDocumentContext != null && Redline.Core.ActiveDocumentContext == pDocumentContext)
			{
				RefreshLayerState();
				RefreshDisplay();
			}
		}

		/// <summary>
		/// Drops any save snapshot. The tree is cleared only when pValue is false and no documents
		/// remain.
		/// </summary>
		private void Documents_OnDocClosed(Document pDocument, bool pValue)
		{
			savedLayerStates = null;
			savedConfigurationName = null;
			if (!pValue && Redline.Core.Documents.Count == 0)
			{
				Rebuild(null);
			}
		}

		/// <summary>
		/// Marshals synchronously to the UI thread, then selects the combo entry that is the same
		/// object as the active configuration. Changing SelectedIndex raises
		/// comboBoxConfigs_SelectedIndexChanged, which applies that configuration. Outside a
		/// rebuild that handler does not skip.
		/// </summary>
		private void Documents_OnOptionalContentChanged(Document pDocument, OCChangedModeEnum pMode)
		{
			if (InvokeRequired)
			{
				Invoke(new HandlerDocumentOCGChangeMode(Documents_OnOptionalContentChanged), pDocument, pMode);
				return;
			}
			if (!isRebuilding)
			{
				for (int i = 0; i < comboBoxConfigs.Items.Count; i++)
				{
					if (comboBoxConfigs.Items[i] == pDocument.DocCatalog.OCProperties.ActiveConfiguration)
					{
						comboBoxConfigs.SelectedIndex = i;
						break;
					}
				}
			}
			RefreshLayerState();
			RefreshDisplay();
		}

		/// <summary>
		/// Rebuilds only when the document belongs to the active context, on the main thread
		/// through the core's invoker.
		/// </summary>
		private void Documents_OnOptionalContentAdded(Document pDocument)
		{
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			DocumentContext documentContext = Redline.Core.FindDocumentContext(pDocument);
			if (documentContext != null && documentContext == Redline.Core.ActiveDocumentContext)
			{
				if (invoker.InvokeRequired)
				{
					invoker.Invoke(new HandlerDocumentContext(Rebuild), documentContext);
				}
				else
				{
					Rebuild(documentContext);
				}
			}
		}

		/// <summary>
		/// Before the active document is saved, records the active configuration name and the on
		/// and locked state of each group with an ID. Null groups and groups without an ID are
		/// skipped. Errors are reported rather than rethrown.
		/// </summary>
		private void Documents_OnDocSave(Document pDocument)
		{
			if (Redline.Core.ActiveDocument != pDocument)
			{
				return;
			}
			try
			{
				if (pDocument.DocCatalog.OCProperties != null)
				{
					OCProperties oCProperties = pDocument.DocCatalog.OCProperties;
					savedConfigurationName = oCProperties.ActiveConfiguration.Name;
					List<OCGroup> oCGroups = oCProperties.GetOCGroups();
					if (oCGroups != null && oCGroups.Count > 0)
					{
						savedLayerStates = new List<LayerSaveState>();
						foreach (OCGroup item in oCGroups)
						{
							if (item == null)
							{
								continue;
							}
							int? id = item.ID;
							if (id.HasValue)
							{
								savedLayerStates.Add(new LayerSaveState
								{
									ID = id.Value,
									On = item.On,
									Locked = item.Locked
								});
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

		/// <summary>
		/// After the save, restores the configuration and group states taken in
		/// Documents_OnDocSave, but only for the active document and context. The rebuild is queued
		/// with BeginInvoke and only once a window handle exists.
		/// </summary>
		private void Documents_OnDocSaved(Document pDocument)
		{
			if (pDocument == null || Redline.Core.ActiveDocument != pDocument)
			{
				return;
			}
			try
			{
				DocumentContext documentContext = Redline.Core.FindDocumentContext(pDocument);
				if (documentContext != Redline.Core.ActiveDocumentContext || pDocument.DocCatalog.OCProperties == null)
				{
					return;
				}
				OCProperties oCProperties = pDocument.DocCatalog.OCProperties;
				// The saved name is matched only against alternate configurations. If no alternate
				// has that name, nothing is applied and the current configuration stays.
				if (!string.IsNullOrEmpty(savedConfigurationName))
				{
					foreach (OCConfiguration alternateConfiguration in oCProperties.AlternateConfigurations)
					{
						if (alternateConfiguration.Name == savedConfigurationName)
						{
							oCProperties.ApplyConfiguration(alternateConfiguration);
							break;
						}
					}
				}
				else
				{
					oCProperties.ApplyConfiguration(oCProperties.DefaultConfiguration);
				}
				if (savedLayerStates != null)
				{
					// Groups are looked up by their saved ID. IDs that no longer resolve to an
					// OCGroup are skipped, and the lock is set before the on state for each.
					foreach (LayerSaveState item in savedLayerStates)
					{
						if (oCProperties.LookupOCGroup(item.ID) is OCGroup oCGroup)
						{
							oCGroup.SetLockedState(item.Locked);
							oCGroup.SetOnState(item.On);
						}
					}
					savedLayerStates = null;
				}
				if (IsHandleCreated)
				{
					BeginInvoke(new HandlerDocumentContext(Rebuild), documentContext);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Drops the save snapshot so it cannot be applied to a different context.
		/// </summary>
		private void Core_OnDocumentContextClosed(DocumentContext pDocumentContext)
		{
			savedLayerStates = null;
			savedConfigurationName = null;
			RefreshDisplay();
		}

		/// <summary>
		/// Clears the snapshot and rebuilds for the new context. A null context empties the tree
		/// and combo.
		/// </summary>
		private void Core_OnDocumentContextSwitch(DocumentContext pDocumentContext)
		{
			savedLayerStates = null;
			savedConfigurationName = null;
			if (pDocumentContext != null)
			{
				Rebuild(pDocumentContext);
			}
			else
			{
				Rebuild(null);
			}
		}

		/// <summary>
		/// Acts only outside a refresh and only when the box disagrees with the group's On state. A
		/// group with an override rejects the click by setting Cancel, so its box keeps the forced
		/// value.
		/// </summary>
		public void tlView_OnSubItemCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
		{
			if (!isRefreshingState && pCheckBox.Parent.Tag is OCOrder oCOrder && oCOrder.OCGroup is OCGroup oCGroup && pCheckBox.Checked != oCGroup.On)
			{
				if (oCGroup.HasOverride)
				{
					e.Cancel = true;
					return;
				}
				oCGroup.OCProperties.SetOCGroupState(oCGroup, pCheckBox.Checked);
				Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// A right-click opens the context menu after refreshing its state here and in the
		/// extender. Its Y is offset by the toolbar height, as in PositionTextBox. A left
		/// double-click starts a rename.
		/// </summary>
		private void tlView_OnSubItemMouseDown(ATLSubItem pSubItem, MouseEventArgs e)
		{
			Document document = null;
			OCOrder oCOrder = pSubItem.Parent.Tag as OCOrder;
			document = oCOrder.OCConfiguration.OCProperties.Document;
			if (document == null)
			{
				return;
			}
			if (e.Button == MouseButtons.Right)
			{
				List<TLNode> selectedNodes = tlView.SelectedNodes;
				if (selectedNodes.Count <= 0)
				{
					return;
				}
				RefreshDisplayContextMenu();
				if (m_oExtender != null)
				{
					m_oExtender.RefreshDisplayContextMenu();
				}
				if (m_oContextMenu != null)
				{
					m_oContextMenu.Show(this, e.X, e.Y + m_oToolStrip.Height);
				}
			}
			else if (e.Button == MouseButtons.Left && e.Clicks == 2 && pSubItem is ITLSubItemLayer)
			{
				// On a TLSubItemLayer, a double-click inside the checkbox rectangle is left to the
				// checkbox rather than starting a rename.
				if (pSubItem is TLSubItemLayer tLSubItemLayer)
				{
					if (!tLSubItemLayer.CheckRectangle.Contains(e.Location))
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

		/// <summary>
		/// Keeps an open rename box aligned with its row when the column resizes or the tree
		/// scrolls.
		/// </summary>
		private void tlView_OnColumnResizeOrScroll()
		{
			if (textBoxPhantom.Visible)
			{
				PositionTextBox();
			}
		}

		private void tlView_OnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
		{
			RefreshDisplay();
		}

		/// <summary>
		/// Only single clicks record the press, so double-clicks do not start a drag-like state.
		/// </summary>
		private void tlView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Clicks == 1)
			{
				mouseDown = true;
				mouseDownPoint = e.Location;
			}
		}

		private void tlView_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
		}

		/// <summary>
		/// Syncs controls with the active document's layer properties. The override menu items are
		/// checked from the single Override value, so at most one is checked. Without layer
		/// properties, both the combo and the options button are disabled.
		/// </summary>
		public void RefreshDisplay()
		{
			Document activeDocument = Redline.Core.ActiveDocument;
			OCProperties oCProperties = ((activeDocument != null && activeDocument.DocCatalog != null) ? activeDocument.DocCatalog.OCProperties : null);
			if (oCProperties != null)
			{
				// The picker is enabled only while no view override is in force.
				comboBoxConfigs.Enabled = oCProperties.Override == OCOverrideEnum.None;
				menuItemShowPrintLayers.Checked = oCProperties.Override == OCOverrideEnum.Print;
				menuItemShowExportLayers.Checked = oCProperties.Override == OCOverrideEnum.Export;
				menuItemShowAllLayers.Checked = oCProperties.Override == OCOverrideEnum.All;
				menuItemLayersOnPageOnly.Checked = APreferences.Keg.LayersOnPageOnly;
				menuItemSortAlphabetically.Checked = APreferences.Keg.LayersSortAlphabetically;
				dropDownOptions.Enabled = true;
			}
			else
			{
				comboBoxConfigs.Enabled = false;
				dropDownOptions.Enabled = false;
			}
			if (Extender != null)
			{
				Extender.RefreshDisplay();
			}
		}

		/// <summary>
		/// The flag keeps the combo refill from applying configurations. The finally block resets
		/// it and refreshes the toolbar even if the rebuild throws. Layer state is fetched only
		/// when a context exists.
		/// </summary>
		public void Rebuild(DocumentContext pDocumentContext)
		{
			try
			{
				isRebuilding = true;
				RebuildTLView(pDocumentContext, tlView, comboBoxConfigs.ComboBox, pReadOnly: false, pHasCheckMark: false, -1);
				if (pDocumentContext != null)
				{
					RefreshLayerState();
				}
			}
			finally
			{
				isRebuilding = false;
				RefreshDisplay();
			}
		}

		/// <summary>
		/// Static so it can fill any tree and combo. When pHasCheckMark is set, it also summarises
		/// the layers of the selected annotations. Without layer properties it returns None, and in
		/// every other case, including a null context, it returns NotNone unless the annotation
		/// scan decides otherwise.
		/// </summary>
		public static LayerSelectionType RebuildTLView(DocumentContext pDocumentContext, TLView pTLView, ComboBox pComboBoxConfigs, bool pReadOnly, bool pHasCheckMark, int pRowHeight = -1)
		{
			pTLView.ClearManualNodes(pInvalidate: false);
			pComboBoxConfigs.Items.Clear();
			LayerSelectionType result = LayerSelectionType.NotNone;
			if (pDocumentContext != null && pDocumentContext.Document != null && pDocumentContext.Document.DocCatalog != null)
			{
				OCProperties oCProperties = pDocumentContext.Document.DocCatalog.OCProperties;
				if (oCProperties != null)
				{
					// The default configuration always comes first, followed by the alternates in
					// their stored order.
					pComboBoxConfigs.Items.Add(oCProperties.DefaultConfiguration);
					if (oCProperties.AlternateConfigurations != null)
					{
						foreach (OCConfiguration alternateConfiguration in oCProperties.AlternateConfigurations)
						{
							pComboBoxConfigs.Items.Add(alternateConfiguration);
						}
					}
					OCConfiguration oCConfiguration = oCProperties.ActiveConfiguration;
					pComboBoxConfigs.SelectedItem = oCConfiguration;
					// hashSet collects the union of groups on the selected annotations.
					// checkmarkSimple stays true only while every annotation maps to the same
					// group set. Example: two annotations on G1 stay simple, G1 and G2 become not
					// simple, and G1 plus an unlayered one become not simple with hasNoLayer.
					HashSet<OCGroup> hashSet = new HashSet<OCGroup>();
					bool checkmarkSimple = true;
					bool hasNoLayer = false;
					bool isFirst = true;
					if (pHasCheckMark)
					{
						foreach (DradeZa.Annotations.Annotation activeAnnotation in pDocumentContext.ActiveAnnotations)
						{
							IOCGroup iOCGroup = activeAnnotation.GetOptionalContentGroup();
							if (iOCGroup is OCGroup oCGroup)
							{
								if (isFirst)
								{
									hashSet.Add(oCGroup);
								}
								else if (hashSet.Contains(oCGroup))
								{
									// A repeat single group stays simple only if the set so far
									// holds just that group.
									checkmarkSimple &= hashSet.Count == 1;
								}
								else
								{
									hashSet.Add(oCGroup);
									checkmarkSimple = false;
								}
							}
							else if (iOCGroup is OCMembership oCMembership)
							{
								if (isFirst)
								{
									foreach (OCGroup memberGroup in oCMembership.OCGroups)
									{
										if (!hashSet.Contains(memberGroup))
										{
											hashSet.Add(memberGroup);
										}
									}
								}
								else
								{
									// A membership after the first stays simple only if its size
									// equals the set's size and it adds no new group.
									checkmarkSimple &= hashSet.Count == oCMembership.OCGroups.Count;
									foreach (OCGroup memberGroup2 in oCMembership.OCGroups)
									{
										if (!hashSet.Contains(memberGroup2))
										{
											hashSet.Add(memberGroup2);
											checkmarkSimple = false;
										}
									}
								}
							}
							else if (iOCGroup == null)
							{
								hasNoLayer = true;
								if (!isFirst)
								{
									// An unlayered annotation after others stays simple only if no
									// group has been collected.
									checkmarkSimple &= hashSet.Count == 0;
								}
							}
							isFirst = false;
						}
						// A mix that includes unlayered markups gives Both. All unlayered
						// gives None. Any other case gives NotNone.
						result = ((!checkmarkSimple) ? (hasNoLayer ? LayerSelectionType.Both : LayerSelectionType.NotNone) : (hasNoLayer ? LayerSelectionType.None : LayerSelectionType.NotNone));
					}
					// Each child of the active configuration's order becomes a root node, and
					// BuildNode recurses into its descendants.
					OCOrder order = oCConfiguration.Order;
					if (order != null)
					{
						List<OCOrder> children = order.Children;
						if (children != null)
						{
							foreach (OCOrder child in children)
							{
								TLNode child2 = BuildNode(child, pReadOnly, pHasCheckMark, hashSet, checkmarkSimple, pRowHeight);
								pTLView.AddManualNode(child2);
							}
						}
					}
				}
				else
				{
					result = LayerSelectionType.None;
				}
			}
			pTLView.Rebuild(true);
			return result;
		}

		/// <summary>
		/// Group orders become TLSubItemLayerGroup rows and Normal orders become TLSubItemLayer
		/// rows. With check marks on, a row is marked when its group is in the selected
		/// annotations' set, and the shared simple flag is copied to every row. Each node's Tag
		/// holds its OCOrder, which the handlers and FindNode rely on.
		/// </summary>
		private static TLNode BuildNode(OCOrder pOrder, bool pReadOnly, bool pHasCheckMark, HashSet<OCGroup> pCheckedGroups, bool pCheckMarkSimple, int pRowHeight)
		{
			TLNode tLNode = null;
			TLSubItemLayer tLSubItemLayer;
			switch (pOrder.OrderType)
			{
			case OCOrder.OrderTypeEnum.Group:
				tLNode = new TLNode();
				tLNode.AddSubItem(new TLSubItemLayerGroup(pOrder));
				break;
			case OCOrder.OrderTypeEnum.Normal:
				tLNode = new TLNode();
				tLSubItemLayer = new TLSubItemLayer(pOrder, pHasCheckMark, pReadOnly, pRowHeight);
				if (pHasCheckMark)
				{
					tLSubItemLayer.CheckMark = pCheckedGroups.Contains(pOrder.OCGroup);
					tLSubItemLayer.CheckMarkSimple = pCheckMarkSimple;
				}
				tLNode.AddSubItem(tLSubItemLayer);
				break;
			}
			tLNode.Tag = pOrder;
			List<OCOrder> children = pOrder.Children;
			if (children != null)
			{
				foreach (OCOrder item in children)
				{
					TLNode child = BuildNode(item, pReadOnly, pHasCheckMark, pCheckedGroups, pCheckMarkSimple, pRowHeight);
					tLNode.AddChild(child);
				}
			}
			return tLNode;
		}

		public void RefreshLayerState()
		{
			RefreshLayerStateForPage(Redline.Core.ActivePage);
		}

		/// <summary>
		/// Returns at once during a refresh in progress and re-posts itself asynchronously when
		/// called off the UI thread. The actual flag update happens later in ApplyLayerState, and
		/// Invalidate here only repaints the current state.
		/// </summary>
		private void RefreshLayerStateForPage(Page pPage)
		{
			if (isRefreshingState)
			{
				return;
			}
			if (InvokeRequired)
			{
				BeginInvoke(new HandlerPage(RefreshLayerStateForPage), pPage);
				return;
			}
			try
			{
				isRefreshingState = true;
				if (pPage != null)
				{
					RefreshLayerState(tlView, pPage);
				}
			}
			finally
			{
				tlView.Invalidate();
				isRefreshingState = false;
			}
		}

		/// <summary>
		/// Moves the page's group-ID scan to a thread-pool thread so the UI thread does not wait
		/// for it.
		/// </summary>
		public static void RefreshLayerState(TLView pTLView, Page pPage)
		{
			ThreadPool.QueueUserWorkItem(RefreshLayerState_Thread, new object[2]
			{
				pTLView,
				pPage
			});
		}

		/// <summary>
		/// Reads the page's group IDs, then posts ApplyLayerState to the main thread. Exceptions
		/// are caught and reported because an unhandled exception on a thread-pool thread ends the
		/// process.
		/// </summary>
		public static void RefreshLayerState_Thread(object pArg)
		{
			try
			{
				if (pArg is object[] objects)
				{
					TLView arg = objects[0] as TLView;
					Page arg2 = objects[1] as Page;
					HashSet<int?> arg3 = null;
					if (arg2 != null)
					{
						arg3 = arg2.GetOCGroupIDs();
					}
					Redline.Core.GetInvoker().BeginInvoke(new Action<TLView, Page, HashSet<int?>>(ApplyLayerState), arg, arg2, arg3);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// With IDs, each group's row is marked active when the page uses it. With no page, every
		/// row counts as active. A page with null IDs leaves the rows unchanged. In on-page-only
		/// mode the tree re-lays out rows after their hidden flags change.
		/// </summary>
		private static void ApplyLayerState(TLView pTLView, Page pPage, HashSet<int?> pOCGroupIDs)
		{
			try
			{
				if (pOCGroupIDs != null)
				{
					foreach (TLNode node in pTLView.Nodes)
					{
						ApplyNodeState(node, pOCGroupIDs);
					}
				}
				else if (pPage == null)
				{
					foreach (TLNode node2 in pTLView.Nodes)
					{
						ApplyNodeState(node2, null);
					}
				}
				if (APreferences.Keg.LayersOnPageOnly)
				{
					pTLView.RebuildLocations(false);
				}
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

		/// <summary>
		/// Returns whether the node ended up hidden. A node stays hidden only if it and all its
		/// children are hidden, so one visible descendant keeps its ancestors visible. Nodes
		/// without an OCOrder tag, and Normal orders without a group, start hidden and show only
		/// through a visible child.
		/// </summary>
		private static bool ApplyNodeState(TLNode pNode, HashSet<int?> pOCGroupIDs)
		{
			bool hidden = true;
			if (pNode.Tag is OCOrder oCOrder)
			{
				switch (oCOrder.OrderType)
				{
				case OCOrder.OrderTypeEnum.Normal:
				{
					OCGroup oCGroup = oCOrder.OCGroup;
					if (oCGroup != null)
					{
						// A null ID set means every group counts as on the page.
						bool active = pOCGroupIDs == null || pOCGroupIDs.Contains(oCGroup.ID);
						TLSubItemLayer tLSubItemLayer = pNode.GetSubItem(0) as TLSubItemLayer;
						tLSubItemLayer.Checked = oCGroup.On;
						tLSubItemLayer.Active = active;
						// Overridden groups are shown disabled, matching the check handler's
						// refusal to change them.
						tLSubItemLayer.Enabled = !oCGroup.HasOverride;
						hidden = APreferences.Keg.LayersOnPageOnly && !active;
					}
					break;
				}
				case OCOrder.OrderTypeEnum.Group:
				{
					List<OCGroup> groups = new List<OCGroup>(oCOrder.GetOCGroups());
					// A group order with no groups counts as on the page, so an empty folder is
					// never hidden by the on-page-only filter.
					bool anyOnPage = groups.Count == 0;
					foreach (OCGroup item in groups)
					{
						anyOnPage |= pOCGroupIDs != null && pOCGroupIDs.Contains(item.ID);
					}
					hidden = APreferences.Keg.LayersOnPageOnly && !anyOnPage;
					break;
				}
				}
			}
			foreach (TLNode child in pNode.Children)
			{
				hidden &= ApplyNodeState(child, pOCGroupIDs);
			}
			pNode.Hidden = hidden;
			return hidden;
		}

		/// <summary>
		/// A user pick applies that configuration, redraws the view and returns focus to the tree.
		/// Picks during a rebuild are ignored.
		/// </summary>
		private void comboBoxConfigs_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!isRebuilding)
			{
				OCConfiguration oCConfiguration = comboBoxConfigs.SelectedItem as OCConfiguration;
				oCConfiguration.OCProperties.ApplyConfiguration(oCConfiguration);
				Redline.Core.DoViewRefresh();
				tlView.Focus();
			}
		}

		/// <summary>
		/// Saves the selected configuration inside one document transaction. TransactionEnd runs in
		/// finally even if saving throws.
		/// </summary>
		public void SaveConfiguration(object sender, EventArgs e)
		{
			OCConfiguration currentConfig = CurrentConfig;
			if (currentConfig != null)
			{
				Document document = currentConfig.OCProperties.Document;
				try
				{
					document.TransactionStart(Resources.StrSaveLayerConfiguration, DocTransRebuildEnum.doc, null);
					currentConfig.OCProperties.SaveConfiguration(currentConfig);
				}
				finally
				{
					document.TransactionEnd();
				}
			}
			Redline.Core.RefreshDisplay();
		}

		/// <summary>
		/// Creates a configuration named from the dialog in one transaction, then adds and selects
		/// it. Selecting it raises the combo handler, which applies it. The dialog is disposed
		/// whether or not OK was pressed.
		/// </summary>
		public void NewConfiguration(object sender, EventArgs e)
		{
			DialogInputBox dialogInputBox = new DialogInputBox(Resources.StrNewConfiguration, "", Resources.StrName + Resources.StrColon);
			if (dialogInputBox.ShowDialog(this) == DialogResult.OK)
			{
				OCConfiguration currentConfig = CurrentConfig;
				Document document = currentConfig.OCProperties.Document;
				OCConfiguration oCConfiguration = null;
				try
				{
					document.TransactionStart(Resources.StrNewLayerConfiguration, DocTransRebuildEnum.doc, null);
					oCConfiguration = currentConfig.OCProperties.CreateConfiguration(dialogInputBox.Value);
				}
				finally
				{
					document.TransactionEnd();
				}
				comboBoxConfigs.Items.Add(oCConfiguration);
				comboBoxConfigs.SelectedItem = oCConfiguration;
			}
			dialogInputBox.Dispose();
			Redline.Core.RefreshDisplay();
		}

		/// <summary>
		/// The default configuration cannot be deleted. After removal the default is selected, and
		/// the combo handler applies it.
		/// </summary>
		public void DeleteConfiguration(object sender, EventArgs e)
		{
			OCConfiguration currentConfig = CurrentConfig;
			OCConfiguration defaultConfiguration = currentConfig.OCProperties.DefaultConfiguration;
			if (currentConfig != defaultConfiguration)
			{
				Document document = currentConfig.OCProperties.Document;
				try
				{
					document.TransactionStart(Resources.StrDeleteLayerConfiguration, DocTransRebuildEnum.doc, null);
					currentConfig.OCProperties.DeleteConfiguration(currentConfig);
				}
				finally
				{
					document.TransactionEnd();
				}
				comboBoxConfigs.Items.Remove(currentConfig);
				comboBoxConfigs.SelectedItem = defaultConfiguration;
			}
			Redline.Core.RefreshDisplay();
		}

		private void ExpandAll_Click(object sender, EventArgs e)
		{
			tlView.UnCollapseAll();
		}

		private void CollapseAll_Click(object sender, EventArgs e)
		{
			tlView.CollapseAll();
		}

		/// <summary>
		/// Clears any view override, then reapplies the selected configuration so the layers return
		/// to its stored states.
		/// </summary>
		private void ResetLayers_Click(object sender, EventArgs e)
		{
			Document activeDocument = Redline.Core.ActiveDocument;
			if (activeDocument == null)
			{
				return;
			}
			OCProperties oCProperties = activeDocument.DocCatalog.OCProperties;
			if (oCProperties != null)
			{
				oCProperties.Override = OCOverrideEnum.None;
				if (comboBoxConfigs.SelectedItem is OCConfiguration configuration)
				{
					oCProperties.ApplyConfiguration(configuration);
				}
				Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// Toggles the print override. Choosing it while another override is active replaces that
		/// one, since Override holds a single value.
		/// </summary>
		private void ShowPrintLayers_Click(object sender, EventArgs e)
		{
			Document activeDocument = Redline.Core.ActiveDocument;
			if (activeDocument == null)
			{
				return;
			}
			OCProperties oCProperties = activeDocument.DocCatalog.OCProperties;
			if (oCProperties != null)
			{
				if (oCProperties.Override == OCOverrideEnum.Print)
				{
					oCProperties.Override = OCOverrideEnum.None;
				}
				else
				{
					oCProperties.Override = OCOverrideEnum.Print;
				}
				Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// Toggles the export override, which replaces any other active override.
		/// </summary>
		private void ShowExportLayers_Click(object sender, EventArgs e)
		{
			Document activeDocument = Redline.Core.ActiveDocument;
			if (activeDocument == null)
			{
				return;
			}
			OCProperties oCProperties = activeDocument.DocCatalog.OCProperties;
			if (oCProperties != null)
			{
				if (oCProperties.Override == OCOverrideEnum.Export)
				{
					oCProperties.Override = OCOverrideEnum.None;
				}
				else
				{
					oCProperties.Override = OCOverrideEnum.Export;
				}
				Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// Toggles the show-all override, which replaces any other active override.
		/// </summary>
		private void ShowAllLayers_Click(object sender, EventArgs e)
		{
			Document activeDocument = Redline.Core.ActiveDocument;
			if (activeDocument == null)
			{
				return;
			}
			OCProperties oCProperties = activeDocument.DocCatalog.OCProperties;
			if (oCProperties != null)
			{
				if (oCProperties.Override == OCOverrideEnum.All)
				{
					oCProperties.Override = OCOverrideEnum.None;
				}
				else
				{
					oCProperties.Override = OCOverrideEnum.All;
				}
				Redline.Core.DoViewRefresh();
			}
		}

		/// <summary>
		/// Turning the filter off rebuilds the tree so rows it hid come back as fresh nodes.
		/// Turning it on only recomputes hidden flags.
		/// </summary>
		private void LayersOnPageOnly_Click(object sender, EventArgs e)
		{
			APreferences.Keg.LayersOnPageOnly = !APreferences.Keg.LayersOnPageOnly;
			if (!APreferences.Keg.LayersOnPageOnly)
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
		/// Flips the sort preference and applies it to the tree before rebuilding, since the
		/// rebuild adds nodes under the new setting.
		/// </summary>
		private void SortAlphabetically_Click(object sender, EventArgs e)
		{
			RefreshLayerState();
			APreferences.Keg.LayersSortAlphabetically = !APreferences.Keg.LayersSortAlphabetically;
			tlView.SortItems = APreferences.Keg.LayersSortAlphabetically;
			Rebuild(Redline.Core.ActiveDocumentContext);
			RefreshDisplay();
		}

		/// <summary>
		/// SuppressKeyPress stops Return from reaching the box as a key press. Return commits a
		/// single-line edit, and Escape discards it.
		/// </summary>
		private void textBoxPhantom_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				e.SuppressKeyPress = true;
				if (!textBoxPhantom.Multiline)
				{
					EndEditTextBox(pShouldCancel: false);
					e.Handled = true;
				}
			}
			else if (e.KeyCode == Keys.Escape)
			{
				EndEditTextBox(pShouldCancel: true);
			}
		}

		/// <summary>
		/// Losing focus commits the edit. EndEditTextBox ignores the call if the box is already
		/// hidden.
		/// </summary>
		private void textBoxPhantom_Leave(object sender, EventArgs e)
		{
			EndEditTextBox(pShouldCancel: false);
		}

		/// <summary>
		/// Selects all of the current text so typing replaces the old name.
		/// </summary>
		private void FocusTextBox(Point pLocation)
		{
			textBoxPhantom.SelectionStart = 0;
			textBoxPhantom.SelectionLength = textBoxPhantom.Text.Length;
			textBoxPhantom.Focus();
		}

		/// <summary>
		/// Opens the rename box over the row. It needs an active document, AllowEdits, the
		/// document's edit permission, an order and an unlocked row. It returns true only when the
		/// box is shown.
		/// </summary>
		public bool EditTextBox(ITLSubItemLayer pLayer, Point pLocation)
		{
			Document activeDocument = Redline.Core.ActiveDocument;
			if (activeDocument == null)
			{
				return false;
			}
			DocSecurityFlags docSecurityFlags = activeDocument.DocSecurityFlags;
			if (!allowEdits || !docSecurityFlags.CanEdit)
			{
				return false;
			}
			OCOrder oCOrder = pLayer.OCOrder;
			if (oCOrder == null)
			{
				return false;
			}
			OCProperties oCProperties = oCOrder.OCConfiguration.OCProperties;
			if (!pLayer.Locked)
			{
				textBoxPhantom.Tag = pLayer;
				PositionTextBox();
				textBoxPhantom.Text = oCOrder.Title;
				textBoxPhantom.Visible = true;
				FocusTextBox(pLayer.Location);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Places the box over the row's text, past its offset, and below the toolbar. Example: a
		/// row at (10, 40) with a TextOffset of 20, a width of 200 and a toolbar height of 25 gives
		/// a box at (30, 65) that is 180 wide.
		/// </summary>
		private void PositionTextBox()
		{
			if (textBoxPhantom.Tag is ITLSubItemLayer iTLSubItemLayer)
			{
				Point location = iTLSubItemLayer.Location;
				textBoxPhantom.Location = new Point(location.X + iTLSubItemLayer.TextOffset, location.Y + m_oToolStrip.Height);
				textBoxPhantom.Width = iTLSubItemLayer.Width - iTLSubItemLayer.TextOffset;
				textBoxPhantom.Height = iTLSubItemLayer.Height;
			}
		}

		/// <summary>
		/// Commits only non-empty text that differs from the current title. Normal orders rename
		/// their group, and group orders change their own title and rebuild the configuration. The
		/// Markups tab's tree is repainted afterwards. The box is always hidden, untagged and
		/// emptied at the end.
		/// </summary>
		private void EndEditTextBox(bool pShouldCancel)
		{
			if (!textBoxPhantom.Visible)
			{
				return;
			}
			if (textBoxPhantom.Tag is ITLSubItemLayer iTLSubItemLayer && !pShouldCancel)
			{
				OCOrder oCOrder = iTLSubItemLayer.OCOrder;
				if (oCOrder != null && !string.IsNullOrEmpty(textBoxPhantom.Text) && textBoxPhantom.Text != oCOrder.Title)
				{
					Document document = oCOrder.OCConfiguration.OCProperties.Document;
					try
					{
						switch (oCOrder.OrderType)
						{
						case OCOrder.OrderTypeEnum.Normal:
						{
							OCGroup oCGroup = oCOrder.OCGroup;
							if (oCGroup != null)
							{
								document.TransactionStart(Resources.StrRenameLayer, DocTransRebuildEnum.doc, null);
								oCGroup.Name = textBoxPhantom.Text;
								oCGroup.Rebuild();
							}
							break;
						}
						case OCOrder.OrderTypeEnum.Group:
							document.TransactionStart(Resources.StrRenameLayerGroup, DocTransRebuildEnum.doc, null);
							oCOrder.SetTitle(textBoxPhantom.Text);
							oCOrder.OCConfiguration.Rebuild();
							break;
						}
					}
					finally
					{
						document.TransactionEnd();
					}
					Redline.Core.RefreshDisplay();
					if (Redline.Core.DockTabs["Markups"] is DockTabMarkup dockTabMarkup)
					{
						dockTabMarkup.TLView.Invalidate();
					}
				}
			}
			textBoxPhantom.Visible = false;
			textBoxPhantom.Tag = null;
			textBoxPhantom.Text = "";
		}

		/// <summary>
		/// Returns null when the active document does not allow comments. Otherwise it wires
		/// new-layer creation and layer picks to the selected annotations.
		/// </summary>
		public LayersDropDown BuildContextMenuDropDown(int pItemHeight)
		{
			DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext.Document.DocSecurityFlags.CanComment)
			{
				LayersDropDown layersDropDown = new LayersDropDown();
				layersDropDown.Init(activeDocumentContext, pItemHeight);
				layersDropDown.OnCreateNewLayer += LayersDropDown_OnCreateNewLayer;
				layersDropDown.OnItemSelected += SetSelectedAnnotationsLayer;
				return layersDropDown;
			}
			return null;
		}

		/// <summary>
		/// Creates a layer, or reuses an existing one, and assigns it to the selected annotations
		/// inside one transaction. On an exception the transaction is cancelled.
		/// </summary>
		private void LayersDropDown_OnCreateNewLayer()
		{
			Document activeDocument = Redline.Core.ActiveDocument;
			if (activeDocument != null && activeDocument.DocCatalog != null)
			{
				try
				{
					activeDocument.TransactionStart(Resources.StrNewLayer, DocTransRebuildEnum.doc, null);
					CreateNewLayer(pLookupExisting: true, out var pOCGroup);
					if (pOCGroup != null)
					{
						SetSelectedAnnotationsLayer(pOCGroup);
					}
					activeDocument.TransactionEnd();
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
					activeDocument.TransactionCancel(true);
				}
			}
			Redline.Core.RefreshDisplay();
		}

		/// <summary>
		/// Shows the name dialog again after a blank name. Cancel leaves pOCGroup null.
		/// CreateOCProperties runs before CreateOCGroup so a document without layer properties gets
		/// them first.
		/// </summary>
		public void CreateNewLayer(bool pLookupExisting, out OCGroup pOCGroup)
		{
			pOCGroup = null;
			DialogInputBox dialogInputBox = new DialogInputBox(Resources.StrAddLayer, Resources.StrEnterLayerName, Resources.StrLayer + Resources.StrColon);
			DialogResult dialogResult;
			bool retry;
			do
			{
				retry = false;
				dialogResult = dialogInputBox.ShowDialog(this);
				if (dialogResult != DialogResult.OK)
				{
					// In a do-while, continue jumps to the retry test. With retry false,
					// cancelling ends the loop.
					continue;
				}
				if (string.IsNullOrEmpty(dialogInputBox.Value))
				{
					Redline.Core.DoErrorMessage(Resources.ErrStrLayerNameCannotBeBlank);
					retry = true;
					continue;
				}
				Document activeDocument = Redline.Core.ActiveDocument;
				if (activeDocument != null && activeDocument.DocCatalog != null)
				{
					try
					{
						activeDocument.TransactionStart(Resources.StrNewLayer, DocTransRebuildEnum.doc, null);
						activeDocument.DocCatalog.CreateOCProperties();
						pOCGroup = activeDocument.DocCatalog.OCProperties.CreateOCGroup(dialogInputBox.Value, true, true, false, pLookupExisting);
						activeDocument.TransactionEnd();
					}
					catch (Exception e)
					{
						PDFUtil.Report.Err(e);
						activeDocument.TransactionCancel(true);
					}
				}
				RefreshDisplay();
			}
			while (retry);
		}

		/// <summary>
		/// Moves every selected annotation to the group in one annotation batch. End runs on
		/// success and Cancel after an exception. Ending the batch raises OnEndBatch, which
		/// refreshes this panel when the active page is affected.
		/// </summary>
		private void SetSelectedAnnotationsLayer(OCGroup pOCGroup)
		{
			DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				List<DradeZa.Annotations.Annotation> activeAnnotations = activeDocumentContext.ActiveAnnotations;
				if (activeAnnotations != null && activeAnnotations.Count > 0)
				{
					bool pDoChanges = true;
					try
					{
						Redline.Core.BatchAnnotationManager.Begin(activeDocumentContext.Document, Resources.StrSetMarkupLayer, activeDocumentContext.GetPagePosition());
						foreach (DradeZa.Annotations.Annotation item in activeAnnotations)
						{
							item.SetOptionalContentGroup(pOCGroup);
						}
					}
					catch (Exception e)
					{
						PDFUtil.Report.Err(e);
						pDoChanges = false;
					}
					finally
					{
						if (pDoChanges)
						{
							Redline.Core.BatchAnnotationManager.End(activeDocumentContext.Document);
						}
						else
						{
							Redline.Core.BatchAnnotationManager.Cancel(activeDocumentContext.Document);
						}
					}
				}
				Redline.Core.DoViewRefresh(activeDocumentContext.Document);
			}
		}

		/// <summary>
		/// Depth-first search that matches the same order object, a group order with an equal
		/// title, or a Normal order with an equal group ID. Example: IDs 5 and 5 match, null and
		/// null match, but null and 0 do not, because their HasValue differs.
		/// </summary>
		public TLNode FindNode(OCOrder pOrder, TLNode pParentNode)
		{
			if (pOrder == null)
			{
				return null;
			}
			List<TLNode> list = null;
			list = ((pParentNode != null) ? pParentNode.Children : tlView.Nodes);
			foreach (TLNode item in list)
			{
				if (item.Tag is OCOrder oCOrder)
				{
					if (oCOrder == pOrder)
					{
						return item;
					}
					switch (oCOrder.OrderType)
					{
					case OCOrder.OrderTypeEnum.Group:
						if (oCOrder.Title == pOrder.Title)
						{
							return item;
						}
						break;
					case OCOrder.OrderTypeEnum.Normal:
						if (oCOrder.OCGroup != null && pOrder.OCGroup != null)
						{
							int? iD = oCOrder.OCGroup.ID;
							int? iD2 = pOrder.OCGroup.ID;
							if (iD.GetValueOrDefault() == iD2.GetValueOrDefault() && iD.HasValue == iD2.HasValue)
							{
								return item;
							}
						}
						break;
					}
				}
				if (item.Children == null)
				{
					continue;
				}
				TLNode tLNode = FindNode(pOrder, item);
				if (tLNode != null)
				{
					return tLNode;
				}
			}
			return null;
		}

		public void ClearMouseDown()
		{
			mouseDown = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The text box is added before the tree, so it sits in front of it in the z-order and can
		/// cover a row while editing.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DockTabLayers));
			tlView = new TLView();
			textBoxPhantom = new TextBox();
			SuspendLayout();
			tlView.AllowDrop = true;
			tlView.BackColor = System.Drawing.SystemColors.Window;
			tlView.ChildrenSortComparison = null;
			componentResourceManager.ApplyResources(tlView, "tlView");
			tlView.Name = "tlView";
			tlView.ShowNodesWithNoChildren = false;
			tlView.SortChildren = false;
			tlView.SortItems = false;
			componentResourceManager.ApplyResources(textBoxPhantom, "textBoxPhantom");
			textBoxPhantom.Name = "textBoxPhantom";
			textBoxPhantom.KeyDown += textBoxPhantom_KeyDown;
			textBoxPhantom.Leave += textBoxPhantom_Leave;
			componentResourceManager.ApplyResources(this, "$this");
			Controls.Add(textBoxPhantom);
			Controls.Add(tlView);
			Name = "DockTabLayers";
			ResumeLayout(performLayout: false);
			PerformLayout();
		}
	}
}
