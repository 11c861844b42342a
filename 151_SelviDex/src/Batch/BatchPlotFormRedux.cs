/*
 * Implements drag-and-drop reorganisation for the batch tree list view, along with
 * expand/collapse, status clearing, localization and disposal. DragOver chooses the drop effect
 * and sets the auto-scroll amount while the pointer is near the top or bottom edge. The drag-drop
 * timer drains DragDropParamsQueue and handles each entry. Dropped drawing nodes either join
 * another plot file or go into a new plot file built by ProcessMovedNodes and DeterminePlotName.
 * Dropped plot-file trees are reordered, and dropped files are opened or passed to the wizard.
 * UpdateState refreshes the form after each entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;
using Mirilix.Plugins.UI.WinForms.TreeListView;

namespace SelviDex.Batch;
public partial class BatchPlotFormRedux : Form, IBatchPlotForm
{
	/// <summary>
	/// Processes every queued drop entry in order; each entry carries a screen point and exactly
	/// one of NodeList, TreeList or FileList.
	/// </summary>
	private void m_oTLViewDragDropDaemon_Tick(object sender, EventArgs e)
	{
		try
		{
			// The timer is stopped before the queue is drained, so it does not fire again
			// mid-loop.
			m_oTLViewDragDropDaemon.Stop();
			while (DragDropParamsQueue.Count > 0)
			{
				DragDropParams dndParams = DragDropParamsQueue.Dequeue();
				// The stored point is in screen coordinates, so it is converted to client
				// coordinates before hit-testing the view.
				Point convertedMouseLocation = m_oTListView.PointToClient(dndParams.point);
				TLView.MouseNodePositionEnum pos;
				TLNode node = m_oTListView.FindNodeFromPoint(convertedMouseLocation, out pos);
				TLTree tlTree = null;
				TLNode tlTreeNode = null;
				BatchTLTree tlNodeParent = null;
				// Walks up from the hit node to its enclosing TLTree, which is the plot-file level
				// of the tree.
				if (pos != TLView.MouseNodePositionEnum.OnWhiteSpace)
				{
					tlTreeNode = node;
					while (tlTreeNode != null && tlTreeNode is not TLTree)
					{
						tlTreeNode = tlTreeNode.Parent;
					}
					if (tlTreeNode == null)
					{
						// This return exits the whole tick, not just this entry, so any later
						// entries stay in the queue.
						return;
					}
					tlTree = tlTreeNode as TLTree;
					tlNodeParent = tlTree as BatchTLTree;
				}
				// Expands the target tree so the dropped items are visible after the move.
				if (tlTree != null && tlTree.Collapsed)
				{
					tlTree.Collapsed = false;
				}
				if (dndParams.NodeList != null)
				{
					List<TLNode> nodeList = dndParams.NodeList;
					// Drawings dropped on empty space go into a new plot file rather than an
					// existing one.
					if (pos == TLView.MouseNodePositionEnum.OnWhiteSpace)
					{
						if (nodeList.Count == 1)
						{
							ProcessMovedNodes(nodeList);
						}
						else if (nodeList.Count > 1)
						{
							ProcessMovedNodes(nodeList);
						}
					}
					else
					{
						// Each drawing is copied, deleted from its source plot file, and inserted
						// into the target tree's plot file at the index of the node under the
						// pointer. A source plot file left with no drawings is removed from the
						// batch.
						foreach (IBatchTLNode iNode in dndParams.NodeList)
						{
							IBatchTLNode dstNode = node as IBatchTLNode;
							if (dstNode != null)
							{
								// The copy is taken before Delete, because the delete removes the
								// drawing from its source plot file.
								CADDrawingData newData = new CADDrawingData(iNode.CADDrawing);
								iNode.PlotFile.Delete(iNode.CADDrawing.ID);
								tlNodeParent.PlotFile.Add(newData, dstNode.Index);
								if (iNode.PlotFile.CADDrawingCount == 0)
								{
									m_oBatch.Delete(iNode.PlotFile.ID);
								}
							}
						}
					}
				}
				else
				{
					if (dndParams.TreeList != null)
					{
						foreach (TLTree tlt in dndParams.TreeList)
						{
							if (tlNodeParent != null)
							{
								BatchTLTree dstTree = tlt as BatchTLTree;
								if (dstTree != null)
								{
									// The target index is read before the dragged plot file is
									// deleted. The plot file is then re-added there from a
									// PlotFileData copy.
									int dstIndex = tlNodeParent.Index;
									PlotFileData plotData = new PlotFileData(dstTree.PlotFile);
									m_oBatch.Delete(dstTree.ID);
									m_oBatch.AddPlotFile(plotData, dstIndex);
								}
							}
						}
					}
					else if (dndParams.FileList != null)
					{
						string[] tmpFileList = dndParams.FileList;
						// A single dropped file whose extension matches SOLDAZA_EXTENSION (ignoring
						// case) is opened with ReadFile. Any other drop is handed to the wizard
						// form, which the sub-form timer then shows.
						if (tmpFileList.Length == 1 && string.Compare(Path.GetExtension(tmpFileList[0]), SelviDex.Batch.BatchPlotFormRedux.SOLDAZA_EXTENSION, true) == 0)
						{
							ReadFile(tmpFileList[0], false);
						}
						else
						{
							m_oBatchWizardForm.AddFiles(tmpFileList);
							m_ShowSubForm = SubFormEnum.WIZARD_APD;
							m_oSubFormTimer.Enabled = true;
						}
					}
				}
				// Scrolls the pivot node back into view after the tree has changed.
				if (m_oTListView.PivotNode != null)
				{
					m_oTListView.ForceNodeVisible(m_oTListView.PivotNode, true);
				}
				UpdateState(true);
			}
		}
		catch (Exception ex)
		{
			// Any exception is logged, and the remaining queued entries are left unprocessed.
			PushbuttonPub.log.Err("BatchPlotForm.m_oTLViewDragDropDaemon_Tick", null, ex);
		}
	}

	/// <summary>
	/// Creates one new plot file, named by DeterminePlotName and using the global conversion
	/// settings, then moves every given drawing into it with index -1. If AddPlotFile returns null,
	/// no drawing is moved and the source plot files stay unchanged.
	/// </summary>
	private void ProcessMovedNodes(List<TLNode> movedNodes)
	{
		string newPlotFileFullName = DeterminePlotName(movedNodes);
		PlotFileData plotFileData = m_oBatch.AddPlotFile(newPlotFileFullName, m_oBatchCommandManager.PbPub.Plugin.GlobalConversionSettings);
		foreach (IBatchTLNode iNode in movedNodes)
		{
			CADDrawingData newData = new CADDrawingData(iNode.CADDrawing);
			if (plotFileData != null)
			{
				plotFileData.Add(newData, -1);
				// The source is deleted only after the copy has been added, so a drawing is never
				// lost between the two plot files.
				iNode.PlotFile.Delete(iNode.CADDrawing.ID);
				if (iNode.PlotFile.CADDrawingCount == 0)
				{
					m_oBatch.Delete(iNode.PlotFile.ID);
				}
			}
		}
	}

	/// <summary>
	/// Builds a plot-file path that no plot file in the batch already uses. The folder comes from
	/// the first node's drawing, and the extension from that node's parent plot file. A single
	/// drawing keeps its own file name; several drawings use DEFAULT_DRAG_DROP_FILENAME. For
	/// example, drawing Part in folder D with FileExt ".pdf" gives D\Part.pdf, then D\Part_1.pdf
	/// and D\Part_2.pdf if those are taken.
	/// </summary>
	private string DeterminePlotName(List<TLNode> movedNodes)
	{
		// Assumes the list is non-empty and that the first node is an IBatchTLNode whose parent is
		// a BatchTLTree.
		IBatchTLNode batchTLNode = movedNodes[0] as IBatchTLNode;
		string baseName = DEFAULT_DRAG_DROP_FILENAME;
		if (movedNodes.Count == 1)
		{
			baseName = Path.GetFileNameWithoutExtension(batchTLNode.CADDrawing.FileName);
		}
		BatchTLTree batchTLTree = batchTLNode.ParentNode as BatchTLTree;
		string proposedName = Path.Combine(batchTLNode.CADDrawing.FilePath, baseName + batchTLTree.PlotFile.FileExt);
		PlotFileData matchingPlotFile = m_oBatch.GetPlotFile(proposedName);
		if (matchingPlotFile != null)
		{
			int i = 1;
			while (matchingPlotFile != null)
			{
				// The post-increment makes the first suffix tried _1, and i keeps counting until
				// GetPlotFile finds no match.
				proposedName = Path.Combine(batchTLNode.CADDrawing.FilePath, baseName + "_" + i++ + batchTLTree.PlotFile.FileExt);
				matchingPlotFile = m_oBatch.GetPlotFile(proposedName);
			}
		}
		return proposedName;
	}

	/// <summary>
	/// Sets the drag effect and drives auto-scroll while the pointer moves over the view. It does
	/// nothing unless a drag started here has set m_bDragging.
	/// </summary>
	private void m_oTListView_DragOver(object sender, DragEventArgs e)
	{
		try
		{
			if (!m_bDragging)
			{
				return;
			}
			Point mouseLocation = m_oTListView.PointToClient(new Point(e.X, e.Y));
			// File drags keep whatever effect was set elsewhere. For node and tree drags, any
			// position over a node allows Move. Over empty space, only a non-empty node list
			// allows Move, matching the new-plot-file path in the timer.
			if (m_eDragType != DragType.File)
			{
				TLView.MouseNodePositionEnum pos;
				TLNode dstNode = m_oTListView.FindNodeFromPoint(mouseLocation, out pos);
				if (pos == TLView.MouseNodePositionEnum.OnWhiteSpace)
				{
					e.Effect = DragDropEffects.None;
					if (m_eDragType == DragType.Nodes)
					{
						List<TLNode> items = (List<TLNode>)e.Data.GetData(typeof(List<TLNode>));
						if (items != null && items.Count > 0)
						{
							e.Effect = DragDropEffects.Move;
						}
					}
				}
				else
				{
					e.Effect = DragDropEffects.Move;
				}
			}
			// The top scroll zone is SCROLL_DMZ plus one text row. The step is negative and grows
			// as the pointer goes deeper into the zone. Example: SCROLL_AREA 40, Y 10, SmallChange
			// 20 gives (30/40)*-20 = -15, times 3 = -45.
			int SCROLL_AREA = SCROLL_DMZ + m_oTListView.StandardTextHeight;
			if ((float)mouseLocation.Y < (float)SCROLL_AREA)
			{
				m_iAutoScollBy = (int)(((float)SCROLL_AREA - (float)mouseLocation.Y) / (float)SCROLL_AREA * (0f - (float)m_oTListView.vScrollBar.SmallChange)) * 3;
				m_oAutoScrollTimer.Enabled = true;
			}
			else if ((float)m_oTListView.AdjustedHeight - (float)mouseLocation.Y < (float)SCROLL_DMZ)
			{
				// The bottom zone is SCROLL_DMZ pixels tall, and the step is positive. Example:
				// SCROLL_DMZ 25, pointer 5 from the bottom, SmallChange 20 gives 20/25*20 = 16,
				// times 3 = 48. The int cast truncates before the multiplication by 3.
				m_iAutoScollBy = (int)(((float)SCROLL_DMZ - ((float)m_oTListView.AdjustedHeight - (float)mouseLocation.Y)) / 25f * (float)m_oTListView.vScrollBar.SmallChange) * 3;
				m_oAutoScrollTimer.Enabled = true;
			}
			else
			{
				// Outside both zones the auto-scroll timer is turned off, so scrolling stops as
				// soon as the pointer leaves an edge.
				m_oAutoScrollTimer.Enabled = false;
			}
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.m_oTListView_DragOver", null, ex);
		}
	}

	private void m_oExpandCollapse_Click(object sender, EventArgs e)
	{
		// Passes true to SetCollapse on every top-level tree.
		ExpandCollapseBatchNodes(pExpandCollapse: true);
	}

	private void m_oExpandNodes_Click(object sender, EventArgs e)
	{
		// Passes false to SetCollapse on every top-level tree.
		ExpandCollapseBatchNodes(pExpandCollapse: false);
	}

	/// <summary>
	/// Only top-level nodes that are TLTree instances are changed; deeper nodes keep their state.
	/// UpdateState(false) then refreshes the form.
	/// </summary>
	private void ExpandCollapseBatchNodes(bool pExpandCollapse)
	{
		foreach (TLNode batchNode in m_oTListView.Nodes)
		{
			TLTree tlTree = batchNode as TLTree;
			if (tlTree != null)
			{
				tlTree.SetCollapse(pExpandCollapse);
			}
		}
		UpdateState(false);
	}

	private void menuItemClearStatus_Click(object sender, EventArgs e)
	{
		ClearStatus(pSelected: false);
	}

	private void toolStripMenuItemClearStatus_Click(object sender, EventArgs e)
	{
		ClearStatus(pSelected: true);
	}

	/// <summary>
	/// Resets node icons to Normal. With pSelected true, only the selected nodes are reset. With
	/// pSelected false, every top-level node and its direct children are reset.
	/// </summary>
	private void ClearStatus(bool pSelected)
	{
		try
		{
			if (pSelected)
			{
				// The foreach cast throws if a selected node is not an IBatchTLNode. The catch
				// below logs it, and UpdateState is then skipped.
				foreach (IBatchTLNode iNode in m_oTListView.SelectedNodes)
				{
					iNode.Status = BatchIconStatus.Normal;
				}
			}
			else
			{
				// Each top-level node is cast to TLTree so its children can be reset as well.
				foreach (IBatchTLNode batchNode in m_oTListView.Nodes)
				{
					batchNode.Status = BatchIconStatus.Normal;
					TLTree tlTree = batchNode as TLTree;
					foreach (IBatchTLNode plotNode in tlTree.Children)
					{
						plotNode.Status = BatchIconStatus.Normal;
					}
				}
			}
			UpdateState(false);
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("BatchPlotForm.ClearStatus", null, ex);
		}
	}

	/// <summary>
	/// Assigns translated captions, tooltips, dialog titles and filters from CoreLoc.Translated to
	/// the form and its controls. Several controls share a translation key, so changing one key
	/// changes every control that uses it.
	/// </summary>
	private void LocalizeTextContent()
	{
		Text = CoreLoc.Translated.Text_BatchPlotFormRedux;
		aboutToolStripMenuItem.Text = CoreLoc.Translated.AboutToolStripMenuItem_BatchPlotFormRedux;
		byDateToolStripMenuItem.Text = CoreLoc.Translated.MenuItemSortByDate2;
		byFullPathToolStripMenuItem.Text = CoreLoc.Translated.MenuItemSortByFullPath2;
		byNameToolStripMenuItem.Text = CoreLoc.Translated.MenuItemSortByName2;
		contentsToolStripMenuItem.Text = CoreLoc.Translated.ContentsToolStripMenuItem;
		customToolStripMenuItem.Text = CoreLoc.Translated.STR_CUSTOM;
		defaultToolStripMenuItem.Text = CoreLoc.Translated.StrDefault;
		editToolStripMenuItem.Text = CoreLoc.Translated.EditToolStripMenuItem;
		exitToolStripMenuItem.Text = CoreLoc.Translated.ExitToolStripMenuItem_BatchPlotFormRedux;
		fileToolStripMenuItem.Text = CoreLoc.Translated.MenuItemFiles;
		globalToolStripMenuItem.Text = CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL;
		helpToolStripMenuItem.Text = CoreLoc.Translated.ShowHelpToolStripMenuItem;
		inputFolderLocationToolStripMenuItem.Text = CoreLoc.Translated.InputFolderLocationToolStripMenuItem;
		inputFolderLocationToolStripMenuItem1.Text = CoreLoc.Translated.InputFolderLocationToolStripMenuItem1;
		m_oCollapse.Text = CoreLoc.Translated.ToolBarButtonPrintPDFBatch;
		m_oCollapse.ToolTipText = CoreLoc.Translated.M_oCollapseToolTipText;
		m_oExpandNodes.Text = CoreLoc.Translated.ToolBarButtonPrintPDFBatch;
		m_oExpandNodes.ToolTipText = CoreLoc.Translated.M_oExpandNodesToolTipText;
		m_oMenuStrip.Text = CoreLoc.Translated.M_oMenuStrip;
		m_oToolStrip.Text = CoreLoc.Translated.M_oToolStripOrganizer;
		m_oOpenFileDialog.Title = CoreLoc.Translated.ToolBarButtonAddDrawingToolTipText;
		m_oOpenFileDialogList.Filter = CoreLoc.Translated.M_oSaveFileDialogListFilter;
		m_oOpenFileDialogList.Title = CoreLoc.Translated.M_oOpenFileDialogListTitle;
		m_oSaveFileDialogList.Filter = CoreLoc.Translated.M_oSaveFileDialogListFilter;
		m_oStatusStrip.Text = CoreLoc.Translated.M_oStatusStrip;
		m_oToolStripOrganizer.Text = CoreLoc.Translated.M_oToolStripOrganizer;
		menuItemAddDrawing.Text = CoreLoc.Translated.MenuItemAddDrawing;
		menuItemAppendList.Text = CoreLoc.Translated.MenuItemAppendList;
		menuItemAppendNew.Text = CoreLoc.Translated.MenuItemAppendNew;
		menuItemBatchConvertToPDF.Text = CoreLoc.Translated.MenuItemBatchConvertToPDF;
		menuItemBookmarks.Text = CoreLoc.Translated.MenuItemBookmarks;
		menuItemClearStatus.Text = CoreLoc.Translated.ToolStripMenuItemClearStatus;
		menuItemLayouts.Text = CoreLoc.Translated.MenuItemLayouts;
		menuItemNewList.Text = CoreLoc.Translated.MenuItemNewList;
		menuItemNewPDF.Text = CoreLoc.Translated.MenuItemNewPDF;
		menuItemOpenList.Text = CoreLoc.Translated.MenuItemOpenList;
		menuItemPageSetup.Text = CoreLoc.Translated.MenuItemPageSetup;
		menuItemPDFFileName.Text = CoreLoc.Translated.MenuItemPDFFileName;
		menuItemPUAddDrawing.Text = CoreLoc.Translated.ToolBarButtonAddDrawingToolTipText;
		menuItemPULayouts.Text = CoreLoc.Translated.ToolBarButtonLayoutsToolTipText;
		menuItemPUMoveDown.Text = CoreLoc.Translated.ToolBarButtonOrgDownToolTipText;
		menuItemPUMoveUp.Text = CoreLoc.Translated.ToolBarButtonOrgUpToolTipText;
		menuItemPUOpenDrawing.Text = CoreLoc.Translated.MenuItemPUOpenDrawing;
		menuItemPUOpenFile.Text = CoreLoc.Translated.SaveAsDialogCheckBoxOpenFile;
		menuItemPUPageSetup.Text = CoreLoc.Translated.ToolBarButtonPageSetupToolTipText;
		menuItemPUPlotFileName.Text = CoreLoc.Translated.MenuItemPUPlotFileName;
		menuItemPUSelectPageSetup.Text = CoreLoc.Translated.MenuItemPUSelectPageSetup;
		menuItemPUSingleConvertToPDF.Text = CoreLoc.Translated.MenuItemPUSingleConvertToPDF;
		menuItemRecent.Text = CoreLoc.Translated.MenuItemRecent;
		menuItemRemove.Text = CoreLoc.Translated.ToolBarButtonOrgDeleteToolTipText;
		menuItemSaveList.Text = CoreLoc.Translated.SaveJobsToolStripMenuItem;
		menuItemSaveListAs.Text = CoreLoc.Translated.MenuItemSaveListAs;
		menuItemSingleConvertToPDF.Text = CoreLoc.Translated.MenuItemSingleConvertToPDF;
		menuItemViewOnly.Text = CoreLoc.Translated.MenuItemViewOnly;
		optionsToolStripMenuItem1.Text = CoreLoc.Translated.OptionsToolStripMenuItem1;
		remapOutputFolderToolStripMenuItem.Text = CoreLoc.Translated.RemapOutputFolderToolStripMenuItem;
		remapOutputFolderToolStripMenuItem1.Text = CoreLoc.Translated.RemapOutputFolderToolStripMenuItem1;
		toolBarButtonAddDrawing.ToolTipText = CoreLoc.Translated.ToolBarButtonAddDrawingToolTipText;
		toolBarButtonBookmarks.ToolTipText = CoreLoc.Translated.ToolBarButtonBookmarksToolTipText;
		toolBarButtonLayouts.ToolTipText = CoreLoc.Translated.ToolBarButtonLayoutsToolTipText;
		toolBarButtonLogging.ToolTipText = CoreLoc.Translated.ToolBarButtonLoggingToolTipText;
		toolBarButtonOrgDelete.ToolTipText = CoreLoc.Translated.ToolBarButtonOrgDeleteToolTipText;
		toolBarButtonOrgDown.ToolTipText = CoreLoc.Translated.ToolBarButtonOrgDownToolTipText;
		toolBarButtonOrgSort.ToolTipText = CoreLoc.Translated.ToolBarButtonSortToolTipText;
		toolBarButtonOrgUp.ToolTipText = CoreLoc.Translated.ToolBarButtonOrgUpToolTipText;
		toolBarButtonPageSetup.ToolTipText = CoreLoc.Translated.ToolBarButtonPageSetupToolTipText;
		toolBarButtonPlotFileName.ToolTipText = CoreLoc.Translated.ToolBarButtonPlotFileNameToolTipText;
		toolBarButtonPrintPDFBatch.ToolTipText = CoreLoc.Translated.ToolBarButtonPrintPDFBatchToolTipText;
		toolBarButtonSaveList.ToolTipText = CoreLoc.Translated.ToolBarButtonSaveListToolTipText;
		toolBarButtonAddDrawing.Text = CoreLoc.Translated.ToolBarButtonOrgDelete;
		toolBarButtonBookmarks.Text = CoreLoc.Translated.ToolBarButtonBookmarks;
		toolBarButtonLayouts.Text = CoreLoc.Translated.ToolBarButtonLayouts;
		toolBarButtonLogging.Text = CoreLoc.Translated.ToolBarButtonLogging;
		toolBarButtonOrgDelete.Text = CoreLoc.Translated.ToolBarButtonOrgDelete;
		toolBarButtonOrgDown.Text = CoreLoc.Translated.ToolBarButtonSaveList;
		toolBarButtonOrgSort.Text = CoreLoc.Translated.ToolBarButtonPrintPDFBatch;
		toolBarButtonOrgUp.Text = CoreLoc.Translated.ToolBarButtonOrgUp;
		toolBarButtonPageSetup.Text = CoreLoc.Translated.ToolBarButtonPageSetup;
		toolBarButtonPlotFileName.Text = CoreLoc.Translated.ToolBarButtonPlotFileName;
		toolBarButtonPrintPDFBatch.Text = CoreLoc.Translated.ToolBarButtonPrintPDFBatch;
		toolBarButtonSaveList.Text = CoreLoc.Translated.ToolBarButtonSaveList;
		toolsToolStripMenuItem.Text = CoreLoc.Translated.RToolStripMenuItem;
		toolStripButton3.Text = CoreLoc.Translated.ToolStripButton3;
		toolStripButton3.ToolTipText = CoreLoc.Translated.ToolStripButton3ToolTipText;
		toolStripButton5.Text = CoreLoc.Translated.ToolStripButton5;
		toolStripButton5.ToolTipText = CoreLoc.Translated.ToolStripButton5ToolTipText;
		toolStripMenuItemClearStatus.Text = CoreLoc.Translated.ToolStripMenuItemClearStatus;
		m_oOpenFileDialog.Title = CoreLoc.Translated.ToolBarButtonAddDrawingToolTipText;
	}

    /// <summary>
    /// Disposes the components container when called with disposing true, then lets Form release
    /// the rest.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
