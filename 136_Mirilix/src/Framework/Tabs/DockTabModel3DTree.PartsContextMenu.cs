/*
 * Builds and handles the right-click menus of the 3D model tree tab and the operations behind
 * their items. PartShowContextMenu counts visibility, transparency and override render modes over
 * aqk's selected nodes, and those counts decide which items appear and how they are checked. Each
 * part operation changes the tree checkboxes or the parts' OverrideRenderMode, then calls
 * UpdateAll3D and RefreshTree. CreateViewContextMenu builds a separate menu for aqc's selection.
 * Both menus are stored in m_oContextMenu, and ContextMenu_Closed disposes each one after it
 * closes.
 */
using Mirilix;
using DradeZa.PDFGraphics3D;
using Mirilix.Core.NORTEVEX;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer

	{
		/// <summary>
		/// Sets Checked on every selected node whose first sub-item is a model node and skips other
		/// nodes. Nothing is checked for an empty or null selection, but the 3D view and tree are
		/// still updated afterwards.
		/// </summary>
		public void PartShowSelected(bool pShow)
		{
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes != null && selectedNodes.Count > 0)
			{
				foreach (TLNode item in selectedNodes)
				{
					TLSubItemModel3DNode tLSubItemModel3DNode = item.GetSubItem(0) as TLSubItemModel3DNode;
					if (tLSubItemModel3DNode != null)
					{
						tLSubItemModel3DNode.Checked = pShow;
					}
				}
			}
			UpdateAll3D();
			RefreshTree();
		}

		/// <summary>
		/// With showAll true, every node in the whole tree is first unchecked and then each
		/// selected node's subtree is checked, so only the selection stays visible. With false the
		/// two passes are reversed. The order matters: doing the selected pass first would let the
		/// full-tree pass overwrite it.
		/// </summary>
		private void PartsIsolateSelected(bool showAll)
		{
			List<TLNode> nodes = aqk.Nodes;
			if (nodes != null && nodes.Count > 0)
			{
				foreach (TLNode item in nodes)
				{
					FindSubItemAndSetChecked(item, !showAll);
				}
			}
			nodes = aqk.SelectedNodes;
			if (nodes != null && nodes.Count > 0)
			{
				foreach (TLNode item2 in nodes)
				{
					FindSubItemAndSetChecked(item2, showAll);
				}
			}
			UpdateAll3D();
			RefreshTree();
		}

		/// <summary>
		/// Walks the node and all its descendants depth first and sets every checkbox sub-item it
		/// meets, so checking a parent also checks its children.
		/// </summary>
		private void FindSubItemAndSetChecked(TLNode root, bool pCheck)
		{
			TLSubItemCheckbox tLSubItemCheckbox = root.GetSubItem(0) as TLSubItemCheckbox;
			if (tLSubItemCheckbox != null)
			{
				tLSubItemCheckbox.Checked = pCheck;
			}
			foreach (TLNode child in root.Children)
			{
				FindSubItemAndSetChecked(child, pCheck);
			}
		}

		/// <summary>
		/// Works like PartsIsolateSelected, but the second pass checks each selected node's parent
		/// subtree, keeping the selection's siblings visible as well. For example, selecting B
		/// under A, where A also holds C, leaves A, B and C checked and everything else unchecked.
		/// A selected top-level node has no parent, so it stays unchecked.
		/// </summary>
		private void PartsIsolateSelectedParent(bool showAll)
		{
			List<TLNode> nodes = aqk.Nodes;
			if (nodes != null && nodes.Count > 0)
			{
				foreach (TLNode item in nodes)
				{
					FindSubItemAndSetChecked(item, !showAll);
				}
			}
			nodes = aqk.SelectedNodes;
			if (nodes != null && nodes.Count > 0)
			{
				foreach (TLNode item2 in nodes)
				{
					TLNode parent = item2.Parent;
					if (parent != null)
					{
						FindSubItemAndSetChecked(parent, showAll);
					}
				}
			}
			UpdateAll3D();
			RefreshTree();
		}

		/// <summary>
		/// Turning transparency off sets the override to None rather than restoring an earlier
		/// value, so a part that was Wireframe also ends up at None.
		/// </summary>
		private void PartsSetTransparent(bool setTransparent)
		{
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes != null && selectedNodes.Count > 0)
			{
				foreach (TLNode item in selectedNodes)
				{
					TLSubItemModel3DNode tLSubItemModel3DNode = item.GetSubItem(0) as TLSubItemModel3DNode;
					if (tLSubItemModel3DNode != null)
					{
						if (setTransparent)
						{
							tLSubItemModel3DNode.Part.OverrideRenderMode = RenderMode3D.RenderModeEnum.Transparent;
						}
						else
						{
							tLSubItemModel3DNode.Part.OverrideRenderMode = RenderMode3D.RenderModeEnum.None;
						}
					}
				}
			}
			UpdateAll3D();
			RefreshTree();
		}

		/// <summary>
		/// Applies the chosen mode to every selected model node, so a mixed selection becomes
		/// uniform.
		/// </summary>
		private void PartSetRenderMode(RenderMode3D.RenderModeEnum renderMode)
		{
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes != null && selectedNodes.Count > 0)
			{
				foreach (TLNode item in selectedNodes)
				{
					TLSubItemModel3DNode tLSubItemModel3DNode = item.GetSubItem(0) as TLSubItemModel3DNode;
					if (tLSubItemModel3DNode != null)
					{
						tLSubItemModel3DNode.Part.OverrideRenderMode = renderMode;
					}
				}
			}
			UpdateAll3D();
			RefreshTree();
		}

		/// <summary>
		/// The Tag carries the mode and is read back by RenderModeItem_Click. The item is Checked
		/// only when every selected part uses this mode, and Indeterminate when the selection mixes
		/// it with other modes. For example, with the set {None, Solid}, both the None and Solid
		/// items are Indeterminate. An empty set leaves every item unchecked.
		/// </summary>
		private ToolStripMenuItem CreateRenderModeMenuItem(string pText, RenderMode3D.RenderModeEnum pRenderMode, HashSet<RenderMode3D.RenderModeEnum> pSetRenderModes)
		{
			ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(pText, null, RenderModeItem_Click);
			toolStripMenuItem.Tag = pRenderMode;
			if (pSetRenderModes.Contains(pRenderMode))
			{
				if (pSetRenderModes.Count == 1)
				{
					toolStripMenuItem.CheckState = CheckState.Checked;
				}
				else
				{
					toolStripMenuItem.CheckState = CheckState.Indeterminate;
				}
			}
			return toolStripMenuItem;
		}

		/// <summary>
		/// Same check-state rules as CreateRenderModeMenuItem, but the item is disabled, so it only
		/// shows the state and cannot be clicked.
		/// </summary>
		private ToolStripMenuItem CreateRenderModeMenuItemNotSupported(string pText, RenderMode3D.RenderModeEnum pRenderMode, HashSet<RenderMode3D.RenderModeEnum> pSetRenderModes)
		{
			ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(pText, null, RenderModeItem_Click);
			toolStripMenuItem.Tag = pRenderMode;
			toolStripMenuItem.Enabled = false;
			if (pSetRenderModes.Contains(pRenderMode))
			{
				if (pSetRenderModes.Count == 1)
				{
					toolStripMenuItem.CheckState = CheckState.Checked;
				}
				else
				{
					toolStripMenuItem.CheckState = CheckState.Indeterminate;
				}
			}
			return toolStripMenuItem;
		}

		/// <summary>
		/// Builds a new menu on each call. "Show all" is always first, and the selection decides
		/// between the per-part items and a single "Reset all" item. Any exception while building
		/// or showing the menu is reported through PDFUtil.Report.Err instead of being thrown.
		/// </summary>
		private void PartShowContextMenu(Point mouse)
		{
			try
			{
				List<ToolStripItem> list = new List<ToolStripItem>();
				list.Add(new ToolStripMenuItem(Resources.StrShowAllParts, null, ShowAllMenu_Click));
				List<TLNode> selectedNodes = aqk.SelectedNodes;
				// visibleCount counts checked (visible) parts, transparentCount counts transparent overrides, and selectedCount
				// holds the selection size, or -1 when nothing is selected. hashSet collects the
				// distinct override modes used. All of these drive the check states and decide
				// which items appear. For example, 3 selected parts with 2 checked show both Show
				// (2 < 3) and Hide (2 > 0).
				int visibleCount = 0;
				int transparentCount = 0;
				int selectedCount = -1;
				HashSet<RenderMode3D.RenderModeEnum> hashSet = new HashSet<RenderMode3D.RenderModeEnum>();
				if (selectedNodes != null && selectedNodes.Count > 0)
				{
					list.Add(new ToolStripMenuItem(Resources.StrResetSelectedParts, null, ResetSelectedMenu_Click));
					// selectedCount counts every selected node, including nodes that are not model nodes.
					// Those extra nodes are not counted in visibleCount or transparentCount, so Show can appear and
					// Transparent can show as indeterminate even when every model part is visible
					// or transparent.
					selectedCount = selectedNodes.Count;
					foreach (TLNode item in selectedNodes)
					{
						if (item.GetSubItem(0) is TLSubItemModel3DNode tLSubItemModel3DNode)
						{
							if (tLSubItemModel3DNode.Checked)
							{
								visibleCount++;
							}
							// How a part counts as transparent is decided by
							// RenderModeOverriddenAs, not by comparing OverrideRenderMode here.
							if (tLSubItemModel3DNode.Part.RenderModeOverriddenAs(RenderMode3D.RenderModeEnum.Transparent))
							{
								transparentCount++;
							}
							if (!hashSet.Contains(tLSubItemModel3DNode.Part.OverrideRenderMode))
							{
								hashSet.Add(tLSubItemModel3DNode.Part.OverrideRenderMode);
							}
						}
					}
					if (selectedNodes.Count > 0)
					{
						list.Add(new ToolStripMenuItem(Resources.StrCopy, null, CopyMenu_Click));
					}
					list.Add(new ToolStripSeparator());
					list.Add(new ToolStripMenuItem(Resources.StrCenterPart, null, CenterMenu_Click));
					list.Add(new ToolStripMenuItem(Resources.StrZoomToPart, null, FitMenu_Click));
					list.Add(new ToolStripSeparator());
					// Show appears only if some selected node is unchecked, and Hide only if some
					// model node is checked.
					if (visibleCount < selectedCount)
					{
						list.Add(new ToolStripMenuItem(Resources.StrShow, null, ShowMenu_Click));
					}
					if (visibleCount > 0)
					{
						list.Add(new ToolStripMenuItem(Resources.StrHide, null, HideMenu_Click));
					}
					list.Add(new ToolStripMenuItem(Resources.StrIsolate, null, IsolateMenu_Click));
					list.Add(new ToolStripMenuItem(Resources.StrIsolatePart, null, IsolateParentMenu_Click));
					ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Resources.StrTransparent, null, TransparentMenu_Click);
					// Checked only when the transparent count equals the full selection size. For
					// example, 2 transparent parts out of 3 selected nodes give Indeterminate.
					if (transparentCount == 0)
					{
						toolStripMenuItem.CheckState = CheckState.Unchecked;
					}
					else if (transparentCount == selectedCount)
					{
						toolStripMenuItem.CheckState = CheckState.Checked;
					}
					else
					{
						toolStripMenuItem.CheckState = CheckState.Indeterminate;
					}
					list.Add(toolStripMenuItem);
					// The render-mode submenu lists every mode, and each item's check state comes
					// from the distinct modes in hashSet.
					List<ToolStripItem> list2 = new List<ToolStripItem>();
					list2.Add(CreateRenderModeMenuItem(Resources.StrNone, RenderMode3D.RenderModeEnum.None, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrTransparent, RenderMode3D.RenderModeEnum.Transparent, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration, hashSet));
					list2.Add(new ToolStripSeparator());
					list2.Add(CreateRenderModeMenuItem(Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices, hashSet));
					list2.Add(CreateRenderModeMenuItem(Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices, hashSet));
					list.Add(new ToolStripMenuItem(Resources.StrPartRenderMode, null, list2.ToArray()));
				}
				else
				{
					list.Add(new ToolStripMenuItem(Resources.StrResetAllParts, null, ResetAllMenu_Click));
				}
				// The menu is kept in m_oContextMenu until ContextMenu_Closed clears it.
				m_oContextMenu = FormsUtil.BuildContextMenu();
				m_oContextMenu.Items.AddRange(list.ToArray());
				ColorUtil.UpdateContextMenu(m_oContextMenu);
				Control control = aqk;
				m_oContextMenu.Closed += ContextMenu_Closed;
				m_oContextMenu.Show(control, mouse);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Unsubscribes first so the handler cannot run twice for the same menu. Dispose is queued
		/// with BeginInvoke so it runs after the Closed event has finished instead of during it.
		/// The field is cleared even when the sender is not a ToolStripDropDown.
		/// </summary>
		private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			ToolStripDropDown closedMenu = sender as ToolStripDropDown;
			if (closedMenu != null)
			{
				closedMenu.Closed -= ContextMenu_Closed;
				closedMenu.BeginInvoke(new MethodInvoker(closedMenu.Dispose));
			}
			m_oContextMenu = null;
		}

		private void ShowAllMenu_Click(object s, EventArgs e)
		{
			PartsShowAll(pShow: true);
		}

		private void ResetAllMenu_Click(object s, EventArgs e)
		{
			InitialPartVisibilityForScene3d();
		}

		/// <summary>
		/// Resets the parts that the scene's PartGroup reports as selected, not the tree's selected
		/// nodes.
		/// </summary>
		private void ResetSelectedMenu_Click(object s, EventArgs e)
		{
			Scene3D fw3d = GetActiveScene3D();
			if (fw3d != null)
			{
				fw3d.ResetParts(fw3d.PartGroup.GetSelectedParts());
			}
		}

		private void FrontMenu_Click(object s, EventArgs e)
		{
			BB3DControl f3D = GetActive3DControl();
			if (f3D != null)
			{
				f3D.ViewFront();
			}
		}

		private void HideMenu_Click(object s, EventArgs e)
		{
			PartShowSelected(pShow: false);
		}

		private void ShowMenu_Click(object s, EventArgs e)
		{
			PartShowSelected(pShow: true);
		}

		private void IsolateMenu_Click(object s, EventArgs e)
		{
			PartsIsolateSelected(showAll: true);
		}

		private void IsolateParentMenu_Click(object s, EventArgs e)
		{
			PartsIsolateSelectedParent(showAll: true);
		}

		/// <summary>
		/// ToolStripMenuItem.Checked is true for both Checked and Indeterminate states. A fully or
		/// partly transparent selection is therefore cleared to None, and only an Unchecked item
		/// makes the selection transparent.
		/// </summary>
		private void TransparentMenu_Click(object s, EventArgs e)
		{
			if (s is ToolStripMenuItem toolStripMenuItem)
			{
				PartsSetTransparent(!toolStripMenuItem.Checked);
			}
		}

		/// <summary>
		/// Only model nodes add their part, so a selection with none of them passes an empty list
		/// to FitParts.
		/// </summary>
		private void FitMenu_Click(object s, EventArgs e)
		{
			Scene3D fw3d = GetActiveScene3D();
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes == null || selectedNodes.Count == 0 || fw3d == null)
			{
				return;
			}
			List<SceneNode> list = new List<SceneNode>();
			foreach (TLNode item in selectedNodes)
			{
				if (item.GetSubItem(0) is TLSubItemModel3DNode tLSubItemModel3DNode)
				{
					list.Add(tLSubItemModel3DNode.Part);
				}
			}
			fw3d.FitParts(list, null, fw3d.CommandCenter.TransformingParts);
		}

		/// <summary>
		/// Gathers parts the same way as FitMenu_Click, but centers them instead of fitting them.
		/// </summary>
		private void CenterMenu_Click(object s, EventArgs e)
		{
			Scene3D fw3d = GetActiveScene3D();
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes == null || selectedNodes.Count == 0 || fw3d == null)
			{
				return;
			}
			List<SceneNode> list = new List<SceneNode>();
			foreach (TLNode item in selectedNodes)
			{
				if (item.GetSubItem(0) is TLSubItemModel3DNode tLSubItemModel3DNode)
				{
					list.Add(tLSubItemModel3DNode.Part);
				}
			}
			fw3d.CenterParts(list, null, fw3d.CommandCenter.TransformingParts);
		}

		/// <summary>
		/// The tree selection only decides whether the call happens; the point passed to
		/// CenterPoint is apx, not the selected parts.
		/// </summary>
		private void CenterPointMenu_Click(object s, EventArgs e)
		{
			Scene3D fw3d = GetActiveScene3D();
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes != null && selectedNodes.Count != 0 && fw3d != null)
			{
				fw3d.CenterPoint(apx);
			}
		}

		/// <summary>
		/// Unchecks each selected model node whose part has a non-null First; other nodes are left
		/// as they are.
		/// </summary>
		private void CopyMenu_Click(object s, EventArgs e)
		{
			Scene3D fw3d = GetActiveScene3D();
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes == null || selectedNodes.Count == 0 || fw3d == null)
			{
				return;
			}
			List<SceneNode> list = new List<SceneNode>();
			foreach (TLNode item in selectedNodes)
			{
				if (item.GetSubItem(0) is TLSubItemModel3DNode tLSubItemModel3DNode && tLSubItemModel3DNode.Part.First != null)
				{
					list.Add(tLSubItemModel3DNode.Part.First);
					tLSubItemModel3DNode.Checked = false;
				}
			}
		}

		/// <summary>
		/// Follows the same steps as CopyMenu_Click for the current selection.
		/// </summary>
		private void CopyIsolateSelectedCollapse_Click(object s, EventArgs e)
		{
			Scene3D fw3d = GetActiveScene3D();
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes == null || selectedNodes.Count == 0 || fw3d == null)
			{
				return;
			}
			List<SceneNode> list = new List<SceneNode>();
			foreach (TLNode item in selectedNodes)
			{
				if (item.GetSubItem(0) is TLSubItemModel3DNode tLSubItemModel3DNode && tLSubItemModel3DNode.Part.First != null)
				{
					list.Add(tLSubItemModel3DNode.Part.First);
					tLSubItemModel3DNode.Checked = false;
				}
			}
		}

		/// <summary>
		/// Follows the same steps as CopyMenu_Click for the current selection.
		/// </summary>
		private void CopyShowCollapse_Click(object s, EventArgs e)
		{
			Scene3D fw3d = GetActiveScene3D();
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes == null || selectedNodes.Count == 0 || fw3d == null)
			{
				return;
			}
			List<SceneNode> list = new List<SceneNode>();
			foreach (TLNode item in selectedNodes)
			{
				if (item.GetSubItem(0) is TLSubItemModel3DNode tLSubItemModel3DNode && tLSubItemModel3DNode.Part.First != null)
				{
					list.Add(tLSubItemModel3DNode.Part.First);
					tLSubItemModel3DNode.Checked = false;
				}
			}
		}

		/// <summary>
		/// Follows the same steps as CopyMenu_Click for the current selection.
		/// </summary>
		private void CopyHideCollapse_Click(object s, EventArgs e)
		{
			Scene3D fw3d = GetActiveScene3D();
			List<TLNode> selectedNodes = aqk.SelectedNodes;
			if (selectedNodes == null || selectedNodes.Count == 0 || fw3d == null)
			{
				return;
			}
			List<SceneNode> list = new List<SceneNode>();
			foreach (TLNode item in selectedNodes)
			{
				if (item.GetSubItem(0) is TLSubItemModel3DNode tLSubItemModel3DNode && tLSubItemModel3DNode.Part.First != null)
				{
					list.Add(tLSubItemModel3DNode.Part.First);
					tLSubItemModel3DNode.Checked = false;
				}
			}
		}

		private void ResetView_Click(object s, EventArgs e)
		{
			BB3DControl f3D = GetActive3DControl();
			if (f3D != null)
			{
				f3D.RestoreInitialView();
				f3D.Invalidate();
			}
		}

		/// <summary>
		/// The cast requires the Tag to hold a RenderModeEnum, as CreateRenderModeMenuItem sets it.
		/// </summary>
		private void RenderModeItem_Click(object s, EventArgs e)
		{
			if (s is ToolStripMenuItem toolStripMenuItem)
			{
				PartSetRenderMode((RenderMode3D.RenderModeEnum)toolStripMenuItem.Tag);
			}
		}

		/// <summary>
		/// Starts from each root of aqk and collects every tree node whose part is in allParts, so
		/// a part shown in several places selects all of them. That collected list is then passed
		/// to UpdateSelectedNodes in one call.
		/// </summary>
		internal void SelectNodesOfPart(SceneNode selectPart, List<SceneNode> allParts)
		{
			List<TLNode> list = new List<TLNode>();
			foreach (TLNode node in aqk.Nodes)
			{
				FindNodesOfPart(node, selectPart, allParts, list);
			}
			// A part with no matching node adds nothing, so an empty allParts passes an empty list
			// here.
			aqk.UpdateSelectedNodes(list, false);
			aqk.Invalidate();
		}

		private void FindNodesOfPart(TLNode root, SceneNode selectPart, List<SceneNode> allParts, List<TLNode> nodesToSelect)
		{
			if (root == null)
			{
				return;
			}
			if (root.GetSubItem(0) is TLSubItemModel3DNode tLSubItemModel3DNode)
			{
				// A node is selected when its part appears in allParts.
				SceneNode aPart3D = allParts.Find((SceneNode item) => item == tLSubItemModel3DNode.Part);
				if (aPart3D != null)
				{
					nodesToSelect.Add(root);
				}
				// For the node matching selectPart, every ancestor is expanded first. Locations
				// are then rebuilt and the node is scrolled into view, so the expanded rows are
				// part of the layout that ForceNodeVisible uses. With several matching nodes, each
				// one repeats this.
				if (selectPart != null && tLSubItemModel3DNode.Part == selectPart)
				{
					for (TLNode parent = root.Parent; parent != null; parent = parent.Parent)
					{
						parent.SetCollapse(false);
					}
					aqk.RebuildLocations(false);
					aqk.ForceNodeVisible(root, true);
				}
			}
			// Nodes without a child list end the recursion here.
			if (root.Children == null)
			{
				return;
			}
			foreach (TLNode child in root.Children)
			{
				FindNodesOfPart(child, selectPart, allParts, nodesToSelect);
			}
		}

		/// <summary>
		/// Shows nothing when aqc has no selection, pScene is null or apo is false. Create and
		/// Delete are always listed, while Rename, Properties and Set As Default need exactly one
		/// selected view.
		/// </summary>
		private void CreateViewContextMenu(Scene3D pScene, Point mouse)
		{
			try
			{
				List<TLNode> selectedNodes = aqc.SelectedNodes;
				if (selectedNodes == null || selectedNodes.Count == 0 || pScene == null || !apo)
				{
					return;
				}
				List<ToolStripItem> list = new List<ToolStripItem>();
				list.Add(new ToolStripMenuItem(Resources.StrCreateNew, (Image)Resources.plus, OnButtonAddClick));
				if (selectedNodes.Count == 1)
				{
					list.Add(new ToolStripMenuItem(Resources.StrRenameView, null, OnLabelEditClick));
					list.Add(new ToolStripMenuItem(Resources.StrViewProperties, (Image)Resources.properties, OnButtonEditClick));
				}
				list.Add(new ToolStripMenuItem(Resources.StrDelete, (Image)Resources.delete, OnButtonDeleteClick));
				if (selectedNodes.Count == 1)
				{
					list.Add(new ToolStripSeparator());
					list.Add(new ToolStripMenuItem(Resources.StrSetAsDefault, null, OnButtonSetDefaultClick));
				}
				m_oContextMenu = FormsUtil.BuildContextMenu();
				// The whole menu is disabled when the document's security flags forbid editing,
				// but it is still shown.
				m_oContextMenu.Enabled = pScene.Annotation3D.Document.DocSecurityFlags.CanEdit;
				m_oContextMenu.Items.AddRange(list.ToArray());
				ColorUtil.UpdateContextMenu(m_oContextMenu);
				Control control = aqc;
				m_oContextMenu.Closed += ContextMenu_Closed;
				m_oContextMenu.Show(control, mouse);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}
	}
}
