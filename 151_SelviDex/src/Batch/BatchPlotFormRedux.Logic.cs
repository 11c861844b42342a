// The third piece of BatchPlotFormRedux, beside BatchPlotFormRedux.cs (drag-and-drop and status handlers)
// and BatchPlotFormRedux.Designer.cs (the designer half): the constructor that Batch/BatchCommandManagerRedux.cs
// calls (new BatchPlotFormRedux(this), then IsAutocad, ProcessBatchWizard(true) and ShowDialog in its Show
// loop), the other IBatchPlotForm members, the controls the designer half fills, the handlers it wires and
// the state they share. Each does what its name and menu text say by handing the work to the manager (the
// command queue it runs after each pass of the window) and to the other batch forms (BatchWizard,
// LayoutsForm, BatchBookmarksForm, BatchStartupForm, BatchCompleteForm) and the list model (BatchData,
// BatchTLTree, BatchTLNode and the move helpers).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI;
using Mirilix.Plugin.Localization;
using Mirilix.Plugins.UI.WinForms.TreeListView;

namespace SelviDex.Batch;

public partial class BatchPlotFormRedux : Form, IBatchPlotForm
{
	#region Constants and state

	public const string SOLDAZA_EXTENSION = ".soldaza";
	private const string DEFAULT_DRAG_DROP_FILENAME = "Batch";
	// Height of the strip at the bottom edge (and, with one text row, at the top edge) of the list
	// where a drag scrolls it.
	private const int SCROLL_DMZ = 20;
	// The help pages the wizard and the layouts dialog show (the .2.cs copies of those forms name
	// them as constants).
	private const string BATCH_HOW_TO_USE_PAGE = "html/Batch/How-to-Use-Batch.htm";
	private const string BATCH_OPTIONS_PAGE = "html/Batch/Batch-Options.htm";

	private enum DragType { None, File, Nodes, Trees }

	private enum SubFormEnum { NONE, WIZARD_APD }

	private IContainer components = null;

	private IBatchCommandManager m_oBatchCommandManager;
	private BatchData m_oBatch;
	private BatchWizard m_oBatchWizardForm;
	private LayoutsForm m_oLayoutsForm;
	private BatchStartupForm m_oStartupForm;
	// The commands queued for the last run; ProcessListStatus reads their results.
	private List<BatchCommand> m_oCommands = new List<BatchCommand>();
	private bool m_bStarted;
	private bool m_bProcessStatus;
	private bool m_bModified;

	private SubFormEnum m_ShowSubForm = SubFormEnum.NONE;
	private Queue<DragDropParams> DragDropParamsQueue = new Queue<DragDropParams>();
	private bool m_bDragging;
	private DragType m_eDragType = DragType.None;
	private Point m_oMouseDownPoint = Point.Empty;
	private int m_iAutoScollBy;

	#endregion

	#region Designer fields (filled by InitializeComponent in BatchPlotFormRedux.Designer.cs)

	private MenuStrip m_oMenuStrip;
	private ToolStripMenuItem fileToolStripMenuItem;
	private ToolStripMenuItem menuItemNewList;
	private ToolStripMenuItem menuItemOpenList;
	private ToolStripMenuItem menuItemAppendNew;
	private ToolStripMenuItem menuItemAppendList;
	private ToolStripSeparator toolStripSeparator;
	private ToolStripMenuItem menuItemSaveList;
	private ToolStripMenuItem menuItemSaveListAs;
	private ToolStripSeparator toolStripSeparator1;
	private ToolStripMenuItem menuItemRecent;
	private ToolStripSeparator toolStripSeparator2;
	private ToolStripMenuItem exitToolStripMenuItem;
	private ToolStripMenuItem editToolStripMenuItem;
	private ToolStripMenuItem menuItemNewPDF;
	private ToolStripMenuItem menuItemAddDrawing;
	private ToolStripMenuItem menuItemRemove;
	private ToolStripSeparator toolStripSeparator3;
	private ToolStripMenuItem menuItemLayouts;
	private ToolStripMenuItem menuItemPageSetup;
	private ToolStripSeparator bookmarkMenuSerarator;
	private ToolStripMenuItem menuItemBookmarks;
	private ToolStripSeparator toolStripSeparator4;
	private ToolStripMenuItem menuItemPDFFileName;
	private ToolStripMenuItem inputFolderLocationToolStripMenuItem;
	private ToolStripMenuItem menuItemClearStatus;
	private ToolStripMenuItem remapOutputFolderToolStripMenuItem;
	private ToolStripSeparator toolStripSeparator12;
	private ToolStripMenuItem optionsToolStripMenuItem1;
	private ToolStripMenuItem toolsToolStripMenuItem;
	private ToolStripMenuItem menuItemBatchConvertToPDF;
	private ToolStripMenuItem menuItemSingleConvertToPDF;
	private ToolStripMenuItem helpToolStripMenuItem;
	private ToolStripMenuItem contentsToolStripMenuItem;
	private ToolStripSeparator toolStripSeparator5;
	private ToolStripMenuItem aboutToolStripMenuItem;
	private ToolStrip m_oToolStrip;
	private ToolStripButton toolBarButtonPrintPDFBatch;
	private ToolStripSeparator toolStripSeparator6;
	private ToolStripButton toolStripButton3;
	private ToolStripButton toolBarButtonSaveList;
	private ToolStripSeparator toolStripSeparator8;
	private ToolStripButton toolStripButton5;
	private ToolStripButton toolBarButtonAddDrawing;
	private ToolStripSeparator toolStripSeparator9;
	private ToolStripButton toolBarButtonLogging;
	private ToolStripSeparator toolStripSeparator10;
	private ToolStripButton toolBarButtonPlotFileName;
	private ToolStripButton toolBarButtonLayouts;
	private ToolStripButton toolBarButtonPageSetup;
	private ToolStripSeparator bookmarkTtoolStripSeparator;
	private ToolStripButton toolBarButtonBookmarks;
	private ToolStripSeparator toolStripSeparator7;
	private ToolStripButton m_oExpandNodes;
	private ToolStripButton m_oCollapse;
	private Timer m_oSubFormTimer;
	private OpenFileDialog m_oOpenFileDialogList;
	private TLView m_oTListView;
	private ToolStrip m_oToolStripOrganizer;
	private ToolStripButton toolBarButtonOrgSort;
	private ToolStripButton toolBarButtonOrgUp;
	private ToolStripButton toolBarButtonOrgDown;
	private ToolStripButton toolBarButtonOrgDelete;
	private SaveFileDialog m_oSaveFileDialogList;
	private StatusStrip m_oStatusStrip;
	private ToolStripStatusLabel toolStripStatusLabel1;
	private ToolStripStatusLabel toolStripStatusLabel2;
	private ToolStripStatusLabel toolStripStatusLabel3;
	private ContextMenuStrip m_oContextMenu;
	private ToolStripMenuItem menuItemPUOpenFile;
	private ToolStripMenuItem menuItemPUOpenDrawing;
	private ToolStripMenuItem menuItemPUAddDrawing;
	private ToolStripMenuItem menuItemPUSingleConvertToPDF;
	private ToolStripSeparator toolStripSeparator13;
	private ToolStripMenuItem menuItemPUMoveUp;
	private ToolStripMenuItem menuItemPUMoveDown;
	private ToolStripSeparator toolStripSeparator15;
	private ToolStripMenuItem menuItemPULayouts;
	private ToolStripMenuItem menuItemPUPageSetup;
	private ToolStripMenuItem menuItemPUSelectPageSetup;
	private ToolStripMenuItem defaultToolStripMenuItem;
	private ToolStripMenuItem customToolStripMenuItem;
	private ToolStripMenuItem globalToolStripMenuItem;
	private ToolStripSeparator toolStripSeparator16;
	private ToolStripMenuItem menuItemPUPlotFileName;
	private ToolStripMenuItem inputFolderLocationToolStripMenuItem1;
	private ToolStripMenuItem toolStripMenuItemClearStatus;
	private ToolStripMenuItem remapOutputFolderToolStripMenuItem1;
	private ToolStripMenuItem menuItemViewOnly;
	private OpenFileDialog m_oOpenFileDialog;
	private ContextMenuStrip m_oContextMenuSort;
	private ToolStripMenuItem byNameToolStripMenuItem;
	private ToolStripMenuItem byFullPathToolStripMenuItem;
	private ToolStripMenuItem byDateToolStripMenuItem;
	private BBFolderBrowserDialog m_oFolderBrowser;
	private Timer m_oAutoScrollTimer;
	private Timer m_oTLViewDragDropDaemon;
	private ToolTip m_oToolTipper;

	#endregion

	#region Constructor and IBatchPlotForm

	public BatchPlotFormRedux(IBatchCommandManager pBatchCmdMan)
	{
		m_oBatchCommandManager = pBatchCmdMan;
		m_oBatch = new BatchData();
		m_oBatchWizardForm = new BatchWizard(pBatchCmdMan, BATCH_HOW_TO_USE_PAGE);
		m_oLayoutsForm = new LayoutsForm(pBatchCmdMan, BATCH_OPTIONS_PAGE);
		m_oStartupForm = new BatchStartupForm();
		InitializeComponent();
		LocalizeTextContent();
	}

	public bool IsAutocad
	{
		get { return m_oBatchWizardForm.IsAutocad; }
		set { m_oBatchWizardForm.IsAutocad = value; }
	}

	/// <summary>
	/// The manager calls this before every pass of the window. On the first pass the start-up
	/// dialog (when the options ask for it) or the wizard fills the list; false keeps the window
	/// closed. Later passes (after a run) keep the list and show the window again. With pProcessQ
	/// the wizard's queue is moved into the list.
	/// </summary>
	public bool ProcessBatchWizard(bool pProcessQ)
	{
		try
		{
			// A later pass of the manager's loop (the window is hidden between passes): the list
			// stays as it is.
			if (m_bStarted && !Visible)
			{
				return true;
			}
			if (!m_bStarted)
			{
				m_bStarted = true;
				if (m_oBatchCommandManager.ShowStartupDialog)
				{
					return ShowStartup();
				}
			}
			if (m_oBatchWizardForm.ShowDialog(Visible ? this : null) != DialogResult.OK)
			{
				return false;
			}
			if (pProcessQ)
			{
				ProcessWizardQueue();
			}
			return true;
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.ProcessBatchWizard", null, ex);
		}
		return false;
	}

	/// <summary>
	/// Shows on the list what the last run did: each drawing's plot command and each output file's
	/// end-save command mark their row converted or in error. Then the batch complete dialog, if
	/// the options ask for it.
	/// </summary>
	public void ProcessListStatus()
	{
		try
		{
			if (m_oCommands.Count == 0)
			{
				return;
			}
			foreach (BatchCommand cmd in m_oCommands)
			{
				bool isPlot = cmd.Param is CADDrawingData;
				bool isEndSave = cmd.Command == BatchCommandEnum.BATCH_END_SAVE || cmd.Command == BatchCommandEnum.BATCH_END_SAVE_DISTILLERY;
				if (!isPlot && !isEndSave)
				{
					continue;
				}
				IBatchTLNode node = FindNode(cmd.ID, isPlot);
				if (node == null)
				{
					continue;
				}
				if (cmd.CommandState == BatchCommandState.CMD_FINISH)
				{
					node.Status = BatchIconStatus.Converted;
				}
				else if (cmd.CommandState == BatchCommandState.CMD_ERROR)
				{
					node.Status = BatchIconStatus.BatchError;
					if (node is BatchTLNode drawingNode)
					{
						drawingNode.ErrorMessage = cmd.ErrorMessage;
					}
					else if (node is BatchTLTree treeNode)
					{
						treeNode.ErrorMessage = cmd.ErrorMessage;
					}
				}
			}
			UpdateState(false);
			if (m_oBatchCommandManager.ShowBatchCompleteDialog)
			{
				using (BatchCompleteForm completeForm = new BatchCompleteForm())
				{
					completeForm.ClearItems();
					foreach (BatchCommand cmd in m_oCommands)
					{
						completeForm.AddItem(cmd);
					}
					completeForm.ShowDialogResults(this);
				}
			}
			m_oCommands.Clear();
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.ProcessListStatus", null, ex);
		}
	}

	/// <summary>
	/// pParms is the window's bounds as the window saves them on closing: "left|top|width|height".
	/// Anything else leaves the window where the designer put it.
	/// </summary>
	public void SetWinSize(string pParms)
	{
		if (string.IsNullOrEmpty(pParms))
		{
			return;
		}
		string[] parts = pParms.Split('|');
		int[] values = new int[4];
		if (parts.Length != 4)
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			if (!int.TryParse(parts[i], out values[i]))
			{
				return;
			}
		}
		if (values[2] <= 0 || values[3] <= 0)
		{
			return;
		}
		StartPosition = FormStartPosition.Manual;
		Bounds = new Rectangle(values[0], values[1], values[2], values[3]);
	}

	#endregion

	#region Window events

	private void BatchPlotFormRedux_Load(object sender, EventArgs e)
	{
		try
		{
			IBBRegistryKey hKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
			if (hKey != null)
			{
				SetWinSize(hKey.GetValue(BatchConst.KEY_WINSIZE, "") as string);
				hKey.Close();
			}
			bool showBookmarks = m_oBatchCommandManager.ShowGlobalBookmarksButton;
			menuItemBookmarks.Visible = showBookmarks;
			bookmarkMenuSerarator.Visible = showBookmarks;
			toolBarButtonBookmarks.Visible = showBookmarks;
			bookmarkTtoolStripSeparator.Visible = showBookmarks;
			menuItemViewOnly.Visible = m_oBatchCommandManager.PbPub.Plugin.SupportsViewOnly;
			m_oTListView.ContextMenuStrip = m_oContextMenu;
			UpdateState(false);
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.BatchPlotFormRedux_Load", null, ex);
		}
	}

	private void BatchPlotFormRedux_Activated(object sender, EventArgs e)
	{
		// After a run the window shows again; the results go on the list once.
		if (m_bProcessStatus)
		{
			m_bProcessStatus = false;
			ProcessListStatus();
		}
	}

	private void BatchPlotFormRedux_FormClosing(object sender, FormClosingEventArgs e)
	{
		try
		{
			// Closing to run the queued commands (Retry) keeps the list as it is.
			if (DialogResult != DialogResult.Retry && !AskSaveChanges())
			{
				e.Cancel = true;
				return;
			}
			if (WindowState == FormWindowState.Normal)
			{
				IBBRegistryKey hKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				if (hKey != null)
				{
					hKey.SetValue(BatchConst.KEY_WINSIZE, string.Join("|", Left, Top, Width, Height));
					hKey.Close();
				}
			}
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.BatchPlotFormRedux_FormClosing", null, ex);
		}
	}

	private void SubFormTimer_Tick(object sender, EventArgs e)
	{
		m_oSubFormTimer.Enabled = false;
		if (m_ShowSubForm == SubFormEnum.WIZARD_APD)
		{
			ProcessBatchWizard(true);
			m_ShowSubForm = SubFormEnum.NONE;
			UpdateState(true);
		}
	}

	#endregion

	#region List view

	private void TListView_Load(object sender, EventArgs e)
	{
		if (m_oTListView.TLColumns.Count > 0)
		{
			return;
		}
		m_oTListView.TLColumns.Add(new TLColumn(CoreLoc.Translated.ColumnHeaderFile, 200, true, true));
		m_oTListView.TLColumns.Add(new TLColumn(CoreLoc.Translated.ToolBarButton3, 250, true, true));
		m_oTListView.TLColumns.Add(new TLColumn(Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword(m_oBatchCommandManager.PbPub.Plugin.PageDescriptor), 120, true, true));
		m_oTListView.TLColumns.Add(new TLColumn(CoreLoc.Translated.MenuItemPageSetup, 150, true, true));
		RebuildTree();
		UpdateState(false);
	}

	private void TListView_OnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
	{
		UpdateState(false);
	}

	private void TListView_DoubleClick(object sender, EventArgs e)
	{
		// A drawing row opens the drawing, an output row opens the output file.
		if (m_oTListView.SelectedNode is BatchTLNode)
		{
			OpenSelectedDrawings();
		}
		else if (m_oTListView.SelectedNode is BatchTLTree)
		{
			OpenSelectedOutputs();
		}
	}

	private void m_oTListView_MouseDown(object sender, MouseEventArgs e)
	{
		m_oMouseDownPoint = e.Button == MouseButtons.Left ? e.Location : Point.Empty;
	}

	private void m_oTListView_MouseMove(object sender, MouseEventArgs e)
	{
		try
		{
			if (e.Button != MouseButtons.Left || m_oMouseDownPoint == Point.Empty || m_oTListView.SelectedNodes.Count == 0)
			{
				return;
			}
			Size dragSize = SystemInformation.DragSize;
			if (Math.Abs(e.X - m_oMouseDownPoint.X) < dragSize.Width && Math.Abs(e.Y - m_oMouseDownPoint.Y) < dragSize.Height)
			{
				return;
			}
			m_oMouseDownPoint = Point.Empty;
			// Output rows are dragged alone as output files; otherwise the selected drawings.
			List<TLTree> trees = new List<TLTree>();
			List<TLNode> nodes = new List<TLNode>();
			foreach (TLNode node in m_oTListView.SelectedNodes)
			{
				if (node is BatchTLTree tree)
				{
					trees.Add(tree);
				}
				else if (node is BatchTLNode)
				{
					nodes.Add(node);
				}
			}
			if (nodes.Count > 0)
			{
				m_oTListView.DoDragDrop(nodes, DragDropEffects.Move);
			}
			else if (trees.Count > 0)
			{
				m_oTListView.DoDragDrop(trees, DragDropEffects.Move);
			}
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.m_oTListView_MouseMove", null, ex);
		}
	}

	private void m_oTListView_MouseUp(object sender, MouseEventArgs e)
	{
		m_oMouseDownPoint = Point.Empty;
	}

	private void m_oTListView_DragEnter(object sender, DragEventArgs e)
	{
		m_bDragging = true;
		if (e.Data.GetDataPresent(DataFormats.FileDrop))
		{
			m_eDragType = DragType.File;
			e.Effect = DragDropEffects.Copy;
		}
		else if (e.Data.GetDataPresent(typeof(List<TLNode>)))
		{
			m_eDragType = DragType.Nodes;
			e.Effect = DragDropEffects.Move;
		}
		else if (e.Data.GetDataPresent(typeof(List<TLTree>)))
		{
			m_eDragType = DragType.Trees;
			e.Effect = DragDropEffects.Move;
		}
		else
		{
			m_bDragging = false;
			m_eDragType = DragType.None;
			e.Effect = DragDropEffects.None;
		}
	}

	private void m_oTListView_DragLeave(object sender, EventArgs e)
	{
		m_bDragging = false;
		m_oAutoScrollTimer.Enabled = false;
	}

	/// <summary>
	/// The drop is queued and handled by m_oTLViewDragDropDaemon_Tick once the drag has ended.
	/// </summary>
	private void m_oTListView_DragDrop(object sender, DragEventArgs e)
	{
		try
		{
			m_oAutoScrollTimer.Enabled = false;
			if (!m_bDragging)
			{
				return;
			}
			m_bDragging = false;
			DragDropParams dndParams = new DragDropParams();
			dndParams.point = new Point(e.X, e.Y);
			if (m_eDragType == DragType.File)
			{
				dndParams.FileList = e.Data.GetData(DataFormats.FileDrop) as string[];
			}
			else if (m_eDragType == DragType.Nodes)
			{
				dndParams.NodeList = e.Data.GetData(typeof(List<TLNode>)) as List<TLNode>;
			}
			else if (m_eDragType == DragType.Trees)
			{
				dndParams.TreeList = e.Data.GetData(typeof(List<TLTree>)) as List<TLTree>;
			}
			if (dndParams.FileList == null && dndParams.NodeList == null && dndParams.TreeList == null)
			{
				return;
			}
			DragDropParamsQueue.Enqueue(dndParams);
			m_oTLViewDragDropDaemon.Start();
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.m_oTListView_DragDrop", null, ex);
		}
	}

	private void m_oAutoScrollTimer_Tick(object sender, EventArgs e)
	{
		VScrollBar bar = m_oTListView.vScrollBar;
		if (!m_bDragging || !bar.Visible)
		{
			m_oAutoScrollTimer.Enabled = false;
			return;
		}
		int max = Math.Max(bar.Minimum, bar.Maximum - bar.LargeChange + 1);
		bar.Value = Math.Max(bar.Minimum, Math.Min(max, bar.Value + m_iAutoScollBy));
	}

	#endregion

	#region File menu

	private void menuItemNewList_Click(object sender, EventArgs e)
	{
		if (!AskSaveChanges())
		{
			return;
		}
		m_oBatch = new BatchData();
		UpdateState(true);
		m_bModified = false;
		UpdateState(false);
	}

	private void openToolStripMenuItem_Click(object sender, EventArgs e)
	{
		OpenList(false);
	}

	private void toolStripButton3_Click(object sender, EventArgs e)
	{
		OpenList(false);
	}

	private void menuItemAppendNew_Click(object sender, EventArgs e)
	{
		RunWizard();
	}

	private void menuItemAppendList_Click(object sender, EventArgs e)
	{
		OpenList(true);
	}

	private void menuItemSaveList_Click(object sender, EventArgs e)
	{
		SaveList(false);
	}

	private void toolBarButtonSaveList_Click(object sender, EventArgs e)
	{
		SaveList(false);
	}

	private void menuItemSaveListAs_Click(object sender, EventArgs e)
	{
		SaveList(true);
	}

	private void menuItemRecent_Click(object sender, EventArgs e)
	{
		if (AskSaveChanges())
		{
			ShowStartup();
		}
	}

	private void exitToolStripMenuItem_Click(object sender, EventArgs e)
	{
		Close();
	}

	#endregion

	#region Edit menu, organizer and context menu

	private void menuItemNewPDF_Click(object sender, EventArgs e)
	{
		RunWizard();
	}

	private void toolStripButton5_Click(object sender, EventArgs e)
	{
		RunWizard();
	}

	private void menuItemAddDrawing_Click(object sender, EventArgs e)
	{
		AddDrawings();
	}

	private void toolBarButtonAddDrawing_Click(object sender, EventArgs e)
	{
		AddDrawings();
	}

	private void menuItemPUAddDrawing_Click(object sender, EventArgs e)
	{
		AddDrawings();
	}

	private void menuItemRemove_Click(object sender, EventArgs e)
	{
		RemoveSelected();
	}

	private void toolBarButtonOrgDelete_Click(object sender, EventArgs e)
	{
		RemoveSelected();
	}

	private void toolBarButtonOrgUp_Click(object sender, EventArgs e)
	{
		MoveSelected(true);
	}

	private void menuItemPUMoveUp_Click(object sender, EventArgs e)
	{
		MoveSelected(true);
	}

	private void toolBarButtonOrgDown_Click(object sender, EventArgs e)
	{
		MoveSelected(false);
	}

	private void menuItemPUMoveDown_Click(object sender, EventArgs e)
	{
		MoveSelected(false);
	}

	private void toolBarButtonOrgSort_Click(object sender, EventArgs e)
	{
		Rectangle bounds = toolBarButtonOrgSort.Bounds;
		m_oContextMenuSort.Show(m_oToolStripOrganizer, new Point(bounds.Left, bounds.Bottom));
	}

	private void byNameToolStripMenuItem_Click(object sender, EventArgs e)
	{
		SortDrawings(SortOnEnum.name);
	}

	private void byFullPathToolStripMenuItem_Click(object sender, EventArgs e)
	{
		SortDrawings(SortOnEnum.path);
	}

	private void byDateToolStripMenuItem_Click(object sender, EventArgs e)
	{
		SortDrawings(SortOnEnum.date);
	}

	private void menuItemLayouts_Click(object sender, EventArgs e)
	{
		ShowLayouts();
	}

	private void toolBarButtonLayouts_Click(object sender, EventArgs e)
	{
		ShowLayouts();
	}

	private void menuItemPULayouts_Click(object sender, EventArgs e)
	{
		ShowLayouts();
	}

	private void menuItemPageSetup_Click(object sender, EventArgs e)
	{
		ShowPageSetup();
	}

	private void toolBarButtonPageSetup_Click(object sender, EventArgs e)
	{
		ShowPageSetup();
	}

	private void menuItemPUPageSetup_Click(object sender, EventArgs e)
	{
		ShowPageSetup();
	}

	private void menuItemBookmarks_Click(object sender, EventArgs e)
	{
		ShowBookmarks();
	}

	private void toolBarButtonBookmarks_Click(object sender, EventArgs e)
	{
		ShowBookmarks();
	}

	private void menuItemPlotFileName_Click(object sender, EventArgs e)
	{
		RenameOutput();
	}

	private void toolBarButtonPlotFileName_Click(object sender, EventArgs e)
	{
		RenameOutput();
	}

	private void menuItemPUPlotFileName_Click(object sender, EventArgs e)
	{
		RenameOutput();
	}

	private void inputFolderLocationToolStripMenuItem_Click(object sender, EventArgs e)
	{
		RemapInputFolder(pSelected: false);
	}

	private void inputFolderLocationToolStripMenuItem1_Click(object sender, EventArgs e)
	{
		RemapInputFolder(pSelected: true);
	}

	private void remapOutputFolderToolStripMenuItem_Click(object sender, EventArgs e)
	{
		RemapOutputFolder(pSelected: false);
	}

	private void remapOutputFolderToolStripMenuItem1_Click(object sender, EventArgs e)
	{
		RemapOutputFolder(pSelected: true);
	}

	private void optionsToolStripMenuItem1_Click(object sender, EventArgs e)
	{
		m_oBatchCommandManager.ShowOptions(Handle);
	}

	private void menuItemPUOpenFile_Click(object sender, EventArgs e)
	{
		OpenSelectedOutputs();
	}

	private void menuItemPUOpenDrawing_Click(object sender, EventArgs e)
	{
		OpenSelectedDrawings();
	}

	private void menuItemViewOnly_Click(object sender, EventArgs e)
	{
		// Toggles view-only on the selected drawings; a plot opens them read-only.
		bool viewOnly = !menuItemViewOnly.Checked;
		foreach (BatchTLNode node in SelectedDrawingNodes())
		{
			node.CADDrawing.ViewOnly = viewOnly;
		}
		UpdateState(true);
	}

	private void toolBarButtonLogging_Click(object sender, EventArgs e)
	{
		// There is no logging settings dialog: BatchData keeps its journal and error
		// BatchLog to itself (read and saved with the list), so the button has nothing to open.
	}

	#endregion

	#region Tools and Help menus

	private void menuItemBatchConvertToPDF_Click(object sender, EventArgs e)
	{
		ConvertToPDF(pSelected: false);
	}

	private void toolBarButtonPrintPDFBatch_Click(object sender, EventArgs e)
	{
		ConvertToPDF(pSelected: false);
	}

	private void menuItemSingleConvertToPDF_Click(object sender, EventArgs e)
	{
		ConvertToPDF(pSelected: true);
	}

	private void menuItemPUSingleConvertToPDF_Click(object sender, EventArgs e)
	{
		ConvertToPDF(pSelected: true);
	}

	private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
	{
		BatchCommandManagerRedux.ShowHelp(BATCH_HOW_TO_USE_PAGE);
	}

	private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
	{
		m_oBatchCommandManager.PbPub.ShowAbout(Handle);
	}

	#endregion

	#region Jobs

	/// <summary>
	/// Queues the output files (all, or those of the selected rows) with the manager: begin-save,
	/// one plot per drawing, end-save. The window then closes with Retry; the manager runs the
	/// queue and shows the window again, and Activated puts the results on the list.
	/// </summary>
	private void ConvertToPDF(bool pSelected)
	{
		try
		{
			List<PlotFileData> plotFiles = pSelected ? SelectedPlotFiles() : AllPlotFiles();
			if (plotFiles.Count == 0)
			{
				return;
			}
			m_oBatchCommandManager.SetStamps(m_oBatch.Stamps);
			m_oBatchCommandManager.SetBookmarks(m_oBatch.Bookmarks);
			m_oCommands.Clear();
			foreach (PlotFileData plotFile in plotFiles)
			{
				AddCommand(m_oBatchCommandManager.SaveAs_Begin(plotFile));
				for (int i = 0; i < plotFile.CADDrawingCount; i++)
				{
					AddCommand(m_oBatchCommandManager.PlotDoc(plotFile.GetCADDrawingByIndex(i)));
				}
				AddCommand(m_oBatchCommandManager.SaveAs_End());
			}
			m_bProcessStatus = true;
			DialogResult = DialogResult.Retry;
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.ConvertToPDF", null, ex);
		}
	}

	private void AddCommand(BatchCommand pCommand)
	{
		if (pCommand != null)
		{
			m_oCommands.Add(pCommand);
		}
	}

	/// <summary>
	/// The wizard's queue becomes output files and drawings: one output file per destination
	/// (an existing one is reused), one drawing per source file and layout.
	/// </summary>
	private void ProcessWizardQueue()
	{
		AConversionSettings globalConvSet = m_oBatchCommandManager.PbPub.Plugin.GlobalConversionSettings;
		Queue<WizardItem> items = m_oBatchWizardForm.WizardItems;
		while (items.Count > 0)
		{
			WizardItem item = items.Dequeue();
			PlotFileData plotFile = m_oBatch.AddPlotFile(item.DestFile, globalConvSet);
			if (plotFile == null)
			{
				continue;
			}
			CADDrawingData drawing = new CADDrawingData(item.SourceFile);
			drawing.Layout = item.Layout;
			drawing.PlotSetup = item.PageSetup;
			drawing.PageSetupFileName = item.PageSetupFile;
			drawing.PageSetupToDisplay = item.PageSetupToDisplay;
			drawing.PageSetupType = item.PageSetupType;
			drawing.ViewOnly = m_oBatchWizardForm.ViewOnly;
			plotFile.Add(drawing, -1);
		}
		UpdateState(true);
	}

	private void RunWizard()
	{
		if (ProcessBatchWizard(true))
		{
			UpdateState(true);
		}
	}

	/// <summary>
	/// The start-up dialog: New Batch (Yes) runs the wizard, Open Existing (No) browses for a
	/// list, OK opens the recent list chosen; Cancel ends. Its check box becomes the option.
	/// </summary>
	private bool ShowStartup()
	{
		DialogResult result = m_oStartupForm.ShowDialog(Visible ? this : null);
		m_oBatchCommandManager.ShowStartupDialog = m_oStartupForm.ShowOnStartup;
		switch (result)
		{
			case DialogResult.Yes:
				if (m_oBatchWizardForm.ShowDialog(Visible ? this : null) != DialogResult.OK)
				{
					return false;
				}
				ProcessWizardQueue();
				return true;
			case DialogResult.No:
				return OpenList(false);
			case DialogResult.OK:
				return ReadFile(m_oStartupForm.SelectedFileName, false);
		}
		return false;
	}

	private bool OpenList(bool pAppend)
	{
		if (!pAppend && !AskSaveChanges())
		{
			return false;
		}
		if (m_oOpenFileDialogList.ShowDialog(Visible ? this : null) != DialogResult.OK)
		{
			return false;
		}
		return ReadFile(m_oOpenFileDialogList.FileName, pAppend);
	}

	/// <summary>
	/// Reads a saved list (.soldaza) into the window, or appends it to the list shown.
	/// </summary>
	private bool ReadFile(string pFileName, bool pAppend)
	{
		try
		{
			if (string.IsNullOrEmpty(pFileName) || !File.Exists(pFileName))
			{
				return false;
			}
			AConversionSettings globalConvSet = m_oBatchCommandManager.PbPub.Plugin.GlobalConversionSettings;
			bool read = pAppend ? m_oBatch.Append(pFileName, globalConvSet) : m_oBatch.Read(pFileName, false, globalConvSet);
			if (read)
			{
				m_oStartupForm.UpdateRecent(pFileName);
			}
			UpdateState(true);
			m_bModified = pAppend;
			UpdateState(false);
			return read;
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.ReadFile", pFileName, ex);
		}
		return false;
	}

	private bool SaveList(bool pSaveAs)
	{
		try
		{
			bool saved;
			if (pSaveAs || string.IsNullOrEmpty(m_oBatch.FileName))
			{
				if (m_oSaveFileDialogList.ShowDialog(this) != DialogResult.OK)
				{
					return false;
				}
				saved = m_oBatch.SaveAs(m_oSaveFileDialogList.FileName);
			}
			else
			{
				saved = m_oBatch.Save();
			}
			if (saved)
			{
				m_oStartupForm.UpdateRecent(m_oBatch.FileName);
				m_bModified = false;
				UpdateState(false);
			}
			return saved;
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.SaveList", null, ex);
		}
		return false;
	}

	/// <summary>
	/// False when the user cancels; a changed list is saved first when the user says so.
	/// </summary>
	private bool AskSaveChanges()
	{
		if (!m_bModified || m_oBatch.GetPlotFileCount() == 0)
		{
			return true;
		}
		string name = string.IsNullOrEmpty(m_oBatch.FileName) ? CoreLoc.Translated.BatchMsgTheBatchFile : Path.GetFileName(m_oBatch.FileName);
		DialogResult result = MessageBox.Show(this, CoreLoc.Translated.BatchMsgSaveChangesTo + " " + name + "?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
		if (result == DialogResult.Cancel)
		{
			return false;
		}
		if (result == DialogResult.Yes)
		{
			return SaveList(false);
		}
		return true;
	}

	/// <summary>
	/// Adds drawing files to the output file of the selected row, with the default layout and page
	/// setup of the options. With no row selected the files go through the wizard.
	/// </summary>
	private void AddDrawings()
	{
		try
		{
			List<string> typeList = m_oBatchCommandManager.PbPub.Plugin.SupportedFileTypes;
			m_oOpenFileDialog.Filter = string.Join("|", typeList);
			if (m_oOpenFileDialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			List<PlotFileData> plotFiles = SelectedPlotFiles();
			if (plotFiles.Count == 0)
			{
				m_oBatchWizardForm.AddFiles(m_oOpenFileDialog.FileNames);
				RunWizard();
				return;
			}
			foreach (string fileName in m_oOpenFileDialog.FileNames)
			{
				CADDrawingData drawing = new CADDrawingData(fileName);
				drawing.Layout = m_oBatchCommandManager.GetDefaultLayout();
				drawing.PlotSetup = m_oBatchCommandManager.GetDefaultPageSetup();
				drawing.ViewOnly = m_oOpenFileDialog.ReadOnlyChecked;
				plotFiles[0].Add(drawing, -1);
			}
			UpdateState(true);
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.AddDrawings", null, ex);
		}
	}

	/// <summary>
	/// Removes the selected rows: an output row with its drawings, a drawing row alone (BatchData
	/// drops an output file left with no drawings).
	/// </summary>
	private void RemoveSelected()
	{
		List<uint> ids = new List<uint>();
		foreach (IBatchTLNode node in m_oTListView.SelectedNodes)
		{
			if (node is BatchTLNode && m_oTListView.SelectedNodes.Contains(node.ParentNode))
			{
				continue;
			}
			ids.Add(node.ID);
		}
		foreach (uint id in ids)
		{
			m_oBatch.Delete(id);
		}
		if (ids.Count > 0)
		{
			m_oTListView.SelectedNode = null;
			UpdateState(true);
		}
	}

	/// <summary>
	/// Moves the selected rows one place up or down through the move helpers, which pick the rows
	/// that can move and move each in the list and in the tree.
	/// </summary>
	private void MoveSelected(bool pUp)
	{
		List<TLNode> selected = new List<TLNode>(m_oTListView.SelectedNodes);
		if (selected.Count == 0)
		{
			return;
		}
		IBatchMultiSelectMove helper = pUp
			? new BatchMultiSelectMoveUpHelper(selected, m_oBatch)
			: new BatchMultiSelectMoveDownHelper(selected, m_oBatch);
		foreach (IBatchTLNode node in helper.NodesToMove)
		{
			IBatchSelectionOperation operation = pUp
				? new BatchMoveNodeUpOperation(m_oTListView, m_oBatch, node)
				: new BatchMoveNodeDownOperation(m_oTListView, m_oBatch, node);
			operation.Execute();
		}
		m_bModified = true;
		UpdateState(false);
	}

	/// <summary>
	/// Sorts the drawings of the selected output files (all, when none is selected). Choosing the
	/// same order again turns it around.
	/// </summary>
	private void SortDrawings(SortOnEnum pSortOn)
	{
		List<PlotFileData> plotFiles = SelectedPlotFiles();
		if (plotFiles.Count == 0)
		{
			plotFiles = AllPlotFiles();
		}
		foreach (PlotFileData plotFile in plotFiles)
		{
			BatchTLTree tree = plotFile.Tag as BatchTLTree;
			bool ascending = true;
			if (tree != null)
			{
				tree.SortDirection = tree.SortType == pSortOn ? !tree.SortDirection : true;
				tree.SortType = pSortOn;
				ascending = tree.SortDirection;
			}
			List<CADDrawingData> drawings = new List<CADDrawingData>();
			for (int i = 0; i < plotFile.CADDrawingCount; i++)
			{
				drawings.Add(plotFile.GetCADDrawingByIndex(i));
			}
			drawings.Sort((a, b) => (ascending ? 1 : -1) * CompareDrawings(a, b, pSortOn));
			plotFile.DeleteAll();
			foreach (CADDrawingData drawing in drawings)
			{
				plotFile.Add(drawing, -1);
			}
		}
		UpdateState(true);
	}

	private static int CompareDrawings(CADDrawingData a, CADDrawingData b, SortOnEnum pSortOn)
	{
		switch (pSortOn)
		{
			case SortOnEnum.name:
				return string.Compare(a.FileName, b.FileName, StringComparison.OrdinalIgnoreCase);
			case SortOnEnum.path:
				return string.Compare(a.FullPath, b.FullPath, StringComparison.OrdinalIgnoreCase);
			case SortOnEnum.date:
				return File.GetCreationTime(a.FullPath).CompareTo(File.GetCreationTime(b.FullPath));
			case SortOnEnum.layout:
				return string.Compare(a.Layout, b.Layout, StringComparison.OrdinalIgnoreCase);
		}
		return 0;
	}

	/// <summary>
	/// The layouts dialog for the selected drawings: the drawing takes the first layout chosen, and
	/// a copy of it is added after it for each further one (Plot All: every layout).
	/// </summary>
	private void ShowLayouts()
	{
		try
		{
			List<BatchTLNode> nodes = SelectedDrawingNodes();
			if (nodes.Count == 0)
			{
				return;
			}
			BatchMultiSelectLayoutHelper helper = new BatchMultiSelectLayoutHelper(new List<TLNode>(nodes));
			if (m_oLayoutsForm.ShowLayouts(this, helper.FileNames, helper.Layout) != DialogResult.OK)
			{
				return;
			}
			List<string> layouts = new List<string>();
			if (m_oLayoutsForm.SelectedPlotAll)
			{
				layouts.Add(BatchConst.LAYOUT_ALL);
			}
			else
			{
				foreach (object item in m_oLayoutsForm.CheckedItems)
				{
					layouts.Add(Mirilix.Plugin.Localization.Utilities.GetUnlocalizedKeyword(item.ToString()));
				}
			}
			if (layouts.Count == 0)
			{
				return;
			}
			foreach (BatchTLNode node in nodes)
			{
				CADDrawingData drawing = node.CADDrawing;
				int index = node.PlotFile.GetCADDrawingIndex(drawing.ID);
				drawing.Layout = layouts[0];
				for (int i = 1; i < layouts.Count; i++)
				{
					CADDrawingData copy = new CADDrawingData(drawing);
					copy.Layout = layouts[i];
					node.PlotFile.Add(copy, index + i);
				}
			}
			UpdateState(true);
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.ShowLayouts", null, ex);
		}
	}

	/// <summary>
	/// The page setup switch of the manager for the selected drawings; what it chose is kept on
	/// each drawing for its plot.
	/// </summary>
	private void ShowPageSetup()
	{
		try
		{
			APlugin plugin = m_oBatchCommandManager.PbPub.Plugin;
			List<PageSetupSwitchData> switchData = new List<PageSetupSwitchData>();
			foreach (BatchTLNode node in SelectedDrawingNodes())
			{
				CADDrawingData drawing = node.CADDrawing;
				ANativeDoc doc = plugin.GetDocByName(drawing.FullPath, true) ?? plugin.OpenDoc(drawing.FullPath, true);
				if (doc == null)
				{
					continue;
				}
				PageSetupSwitchData data = new PageSetupSwitchData();
				data.NativeDoc = doc;
				data.Drawing = drawing;
				data.SheetName = drawing.Layout;
				data.SetupType = drawing.PlotSetup;
				data.Node = node;
				switchData.Add(data);
			}
			if (switchData.Count == 0)
			{
				return;
			}
			if (m_oBatchCommandManager.PageSetupSwitch(switchData, true) != (int)DialogResult.OK)
			{
				return;
			}
			foreach (PageSetupSwitchData data in switchData)
			{
				data.Drawing.PlotSetup = data.SetupType;
				if (data.CustomSettings != null)
				{
					data.Drawing.PlotSettings = string.Join("|", data.CustomSettings) + "|";
				}
			}
			UpdateState(true);
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.ShowPageSetup", null, ex);
		}
	}

	private void ShowBookmarks()
	{
		using (BatchBookmarksForm bookmarksForm = new BatchBookmarksForm())
		{
			if (bookmarksForm.ProcessShow(this, m_oBatchCommandManager.PbPub.Plugin, m_oBatch))
			{
				m_bModified = true;
				UpdateState(false);
			}
		}
	}

	/// <summary>
	/// Renames the output file of the selected row; a name already in the list is refused.
	/// </summary>
	private void RenameOutput()
	{
		List<PlotFileData> plotFiles = SelectedPlotFiles();
		if (plotFiles.Count == 0)
		{
			return;
		}
		PlotFileData plotFile = plotFiles[0];
		using (SaveFileDialog dialog = new SaveFileDialog())
		{
			dialog.InitialDirectory = plotFile.FilePath;
			dialog.FileName = plotFile.FileName;
			dialog.DefaultExt = plotFile.FileExt;
			dialog.Filter = "*" + plotFile.FileExt + "|*" + plotFile.FileExt;
			dialog.OverwritePrompt = false;
			if (dialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			PlotFileData existing = m_oBatch.GetPlotFile(dialog.FileName);
			if (existing != null && existing != plotFile)
			{
				MessageBox.Show(this, CoreLoc.Translated.BatchErrMsgPlotFileAlreadyExistsInList, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			plotFile.SetFileName(dialog.FileName);
		}
		UpdateState(true);
	}

	/// <summary>
	/// Points the drawings (selected, or all) at another folder, keeping their file names.
	/// </summary>
	private void RemapInputFolder(bool pSelected)
	{
		List<CADDrawingData> drawings = new List<CADDrawingData>();
		if (pSelected)
		{
			foreach (BatchTLNode node in SelectedDrawingNodes())
			{
				drawings.Add(node.CADDrawing);
			}
		}
		else
		{
			foreach (PlotFileData plotFile in AllPlotFiles())
			{
				for (int i = 0; i < plotFile.CADDrawingCount; i++)
				{
					drawings.Add(plotFile.GetCADDrawingByIndex(i));
				}
			}
		}
		if (drawings.Count == 0)
		{
			return;
		}
		m_oFolderBrowser.Description = CoreLoc.Translated.BatchMsgPleaseSelectAFolder;
		m_oFolderBrowser.SelectedPath = drawings[0].FilePath;
		if (m_oFolderBrowser.ShowDialog(this) != DialogResult.OK)
		{
			return;
		}
		foreach (CADDrawingData drawing in drawings)
		{
			drawing.FilePath = m_oFolderBrowser.SelectedPath;
		}
		UpdateState(true);
	}

	/// <summary>
	/// Moves the output files (selected, or all) to another folder, keeping their file names.
	/// </summary>
	private void RemapOutputFolder(bool pSelected)
	{
		List<PlotFileData> plotFiles = pSelected ? SelectedPlotFiles() : AllPlotFiles();
		if (plotFiles.Count == 0)
		{
			return;
		}
		m_oFolderBrowser.Description = CoreLoc.Translated.BatchMsgPleaseSelectAFolder;
		m_oFolderBrowser.SelectedPath = plotFiles[0].FilePath;
		if (m_oFolderBrowser.ShowDialog(this) != DialogResult.OK)
		{
			return;
		}
		foreach (PlotFileData plotFile in plotFiles)
		{
			plotFile.SetFileName(Path.Combine(m_oFolderBrowser.SelectedPath, plotFile.FileName));
		}
		UpdateState(true);
	}

	private void OpenSelectedOutputs()
	{
		foreach (PlotFileData plotFile in SelectedPlotFiles())
		{
			if (File.Exists(plotFile.FullPath))
			{
				Process.Start(plotFile.FullPath);
			}
		}
	}

	/// <summary>
	/// Queues the selected drawings' opening with the manager (view-only as each drawing says) and
	/// closes the window with Retry so the manager opens them; the window shows again after.
	/// </summary>
	private void OpenSelectedDrawings()
	{
		List<BatchTLNode> nodes = SelectedDrawingNodes();
		if (nodes.Count == 0)
		{
			return;
		}
		foreach (BatchTLNode node in nodes)
		{
			m_oBatchCommandManager.OpenDoc(node.CADDrawing.FullPath, node.CADDrawing.ViewOnly);
		}
		DialogResult = DialogResult.Retry;
	}

	#endregion

	#region List state

	/// <summary>
	/// With pListChanged the tree is built again from the list (selection, collapsed rows and run
	/// results kept) and the list counts as changed. Then the status icons, the menu and button
	/// states and the status bar follow the list and the selection.
	/// </summary>
	private void UpdateState(bool pListChanged)
	{
		try
		{
			if (pListChanged)
			{
				m_bModified = true;
				RebuildTree();
			}
			foreach (TLNode tlNode in m_oTListView.Nodes)
			{
				ShowStatusImage(tlNode as IBatchTLNode);
				foreach (TLNode child in tlNode.Children)
				{
					ShowStatusImage(child as IBatchTLNode);
				}
			}

			bool hasList = m_oBatch.GetPlotFileCount() > 0;
			bool hasSelection = m_oTListView.SelectedNodes.Count > 0;
			bool hasDrawing = SelectedDrawingNodes().Count > 0;
			menuItemSaveList.Enabled = hasList;
			toolBarButtonSaveList.Enabled = hasList;
			menuItemSaveListAs.Enabled = hasList;
			menuItemBatchConvertToPDF.Enabled = hasList;
			toolBarButtonPrintPDFBatch.Enabled = hasList;
			menuItemClearStatus.Enabled = hasList;
			inputFolderLocationToolStripMenuItem.Enabled = hasList;
			remapOutputFolderToolStripMenuItem.Enabled = hasList;
			toolBarButtonOrgSort.Enabled = hasList;
			menuItemSingleConvertToPDF.Enabled = hasSelection;
			menuItemPUSingleConvertToPDF.Enabled = hasSelection;
			menuItemRemove.Enabled = hasSelection;
			toolBarButtonOrgDelete.Enabled = hasSelection;
			toolBarButtonOrgUp.Enabled = hasSelection;
			toolBarButtonOrgDown.Enabled = hasSelection;
			menuItemPUMoveUp.Enabled = hasSelection;
			menuItemPUMoveDown.Enabled = hasSelection;
			menuItemPDFFileName.Enabled = hasSelection;
			toolBarButtonPlotFileName.Enabled = hasSelection;
			menuItemPUPlotFileName.Enabled = hasSelection;
			menuItemPUOpenFile.Enabled = hasSelection;
			toolStripMenuItemClearStatus.Enabled = hasSelection;
			remapOutputFolderToolStripMenuItem1.Enabled = hasSelection;
			menuItemLayouts.Enabled = hasDrawing;
			toolBarButtonLayouts.Enabled = hasDrawing;
			menuItemPULayouts.Enabled = hasDrawing;
			menuItemPageSetup.Enabled = hasDrawing;
			toolBarButtonPageSetup.Enabled = hasDrawing;
			menuItemPUPageSetup.Enabled = hasDrawing;
			menuItemPUOpenDrawing.Enabled = hasDrawing;
			inputFolderLocationToolStripMenuItem1.Enabled = hasDrawing;
			menuItemViewOnly.Enabled = hasDrawing;
			menuItemViewOnly.Checked = hasDrawing && SelectedDrawingNodes().TrueForAll(n => n.CADDrawing.ViewOnly);

			string listName = string.IsNullOrEmpty(m_oBatch.FileName) ? CoreLoc.Translated.BatchMsgTheBatchFile : Path.GetFileName(m_oBatch.FileName);
			toolStripStatusLabel1.Text = m_bModified ? listName + " (" + CoreLoc.Translated.BatchMsgModified + ")" : listName;
			toolStripStatusLabel2.Text = m_oBatch.GetPlotFileCount().ToString();
			toolStripStatusLabel3.Text = m_oBatch.GetCADDrawingCount().ToString();
			m_oTListView.Invalidate();
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.UpdateState", null, ex);
		}
	}

	private void RebuildTree()
	{
		Dictionary<uint, BatchIconStatus> results = new Dictionary<uint, BatchIconStatus>();
		List<uint> selectedIds = new List<uint>();
		foreach (TLNode tlNode in m_oTListView.Nodes)
		{
			KeepResult(results, tlNode as IBatchTLNode);
			foreach (TLNode child in tlNode.Children)
			{
				KeepResult(results, child as IBatchTLNode);
			}
		}
		foreach (IBatchTLNode node in m_oTListView.SelectedNodes)
		{
			selectedIds.Add(node.ID);
		}

		m_oTListView.RebuildSuspended = true;
		m_oTListView.SelectedNode = null;
		foreach (TLNode tlNode in new List<TLNode>(m_oTListView.Nodes))
		{
			m_oTListView.RemoveManualNode(tlNode, false);
		}
		for (int i = 0; i < m_oBatch.GetPlotFileCount(); i++)
		{
			PlotFileData plotFile = m_oBatch.GetPlotFileByIndex(i);
			BatchTLTree oldTree = plotFile.Tag as BatchTLTree;
			BatchTLTree tree = new BatchTLTree(plotFile);
			for (int j = 0; j < plotFile.CADDrawingCount; j++)
			{
				tree.AddChild(new BatchTLNode(plotFile, plotFile.GetCADDrawingByIndex(j)));
			}
			if (oldTree != null && oldTree.Collapsed)
			{
				tree.SetCollapse(true);
			}
			plotFile.Tag = tree;
			m_oTListView.InsertManualNode(i, tree);
		}
		m_oTListView.RebuildSuspended = false;

		foreach (TLNode tlNode in m_oTListView.Nodes)
		{
			RestoreResult(results, selectedIds, tlNode);
			foreach (TLNode child in tlNode.Children)
			{
				RestoreResult(results, selectedIds, child);
			}
		}
		m_oTListView.RebuildLocations(true);
	}

	private static void KeepResult(Dictionary<uint, BatchIconStatus> pResults, IBatchTLNode pNode)
	{
		const BatchIconStatus RESULT = BatchIconStatus.Converted | BatchIconStatus.BatchError | BatchIconStatus.ClosedConverted;
		if (pNode != null && pNode.Status != BatchIconStatus.Invalid && (pNode.Status & RESULT) != 0)
		{
			pResults[pNode.ID] = pNode.Status;
		}
	}

	private void RestoreResult(Dictionary<uint, BatchIconStatus> pResults, List<uint> pSelectedIds, TLNode pNode)
	{
		IBatchTLNode node = pNode as IBatchTLNode;
		if (node == null)
		{
			return;
		}
		BatchIconStatus status;
		if (pResults.TryGetValue(node.ID, out status))
		{
			node.Status = status;
		}
		if (pSelectedIds.Contains(node.ID))
		{
			m_oTListView.UpdateSelectedNode(pNode, false);
		}
	}

	/// <summary>
	/// An output row draws its status itself; a drawing row with no run result works out its
	/// missing or opened icon again, otherwise it shows its result with the same icon set.
	/// </summary>
	private static void ShowStatusImage(IBatchTLNode pNode)
	{
		if (pNode is BatchTLTree tree)
		{
			tree.UpdateStatusImage();
		}
		else if (pNode is BatchTLNode node)
		{
			if (node.Status == BatchIconStatus.Normal || node.Status == BatchIconStatus.Opened || node.Status == BatchIconStatus.Missing)
			{
				node.CalcStateImage();
			}
			else
			{
				var iconIndex = BatchUtilities.Iconinator.GetIconIndex(false, node.CADDrawing.FileExt);
				Image icon = BatchUtilities.Iconinator.IconImageListSmall.Images[iconIndex.SmallIcon];
				node.Image = new BatchImages().GetIconImage(icon, node.Status);
			}
		}
	}

	private IBatchTLNode FindNode(uint pID, bool pDrawing)
	{
		foreach (TLNode tlNode in m_oTListView.Nodes)
		{
			if (!pDrawing && tlNode is BatchTLTree tree && tree.ID == pID)
			{
				return tree;
			}
			if (pDrawing)
			{
				foreach (TLNode child in tlNode.Children)
				{
					if (child is BatchTLNode node && node.ID == pID)
					{
						return node;
					}
				}
			}
		}
		return null;
	}

	private List<BatchTLNode> SelectedDrawingNodes()
	{
		List<BatchTLNode> nodes = new List<BatchTLNode>();
		foreach (TLNode tlNode in m_oTListView.SelectedNodes)
		{
			if (tlNode is BatchTLNode node)
			{
				nodes.Add(node);
			}
			else if (tlNode is BatchTLTree tree)
			{
				foreach (TLNode child in tree.Children)
				{
					if (child is BatchTLNode childNode && !nodes.Contains(childNode))
					{
						nodes.Add(childNode);
					}
				}
			}
		}
		return nodes;
	}

	private List<PlotFileData> SelectedPlotFiles()
	{
		List<PlotFileData> plotFiles = new List<PlotFileData>();
		foreach (IBatchTLNode node in m_oTListView.SelectedNodes)
		{
			if (node.PlotFile != null && !plotFiles.Contains(node.PlotFile))
			{
				plotFiles.Add(node.PlotFile);
			}
		}
		return plotFiles;
	}

	private List<PlotFileData> AllPlotFiles()
	{
		List<PlotFileData> plotFiles = new List<PlotFileData>();
		for (int i = 0; i < m_oBatch.GetPlotFileCount(); i++)
		{
			plotFiles.Add(m_oBatch.GetPlotFileByIndex(i));
		}
		return plotFiles;
	}

	#endregion
}
