/*
 * Builds and handles the model tree's right-click menu for 3D parts. ShowPartContextMenu collects
 * the SceneNode tags of the selected tree rows. GetPartContextMenuItems builds the items, with
 * check states derived from the visibility and override render modes of that selection. Most
 * handlers change properties on the selected SceneNodes, then invalidate the active scene and
 * refresh the display. Copying runs ProcessPartsCopy inside a progress dialog; it leaves a temp
 * file name and a view in _copyFilename and _copyView, which OnSelectedPartsCopy reads and then
 * clears. ShowSelectedModelNode walks the tree recursively to collect matching rows and reveal one
 * part.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Annotation;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.Graphics;
using Mirilix.Core.Graphics.Cad;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Redline;
using DradeZa;
using DradeZa.Actions.FileAttachment;
using DradeZa.Annotations.Markups.Drawing;
using DradeZa.NotificationCenter.Models;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.RenderMode3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Studio.API.Client.Models;
using Mirilix.Studio.API.Client.Processors;
using Mirilix.Studio.Client.Controls.Prompts;
using Mirilix.Studio.Client.Helpers;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Notifications;
using Mirilix.Windows.UI.Converters;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;
using Environment = Hardwood.Localization.Environment;

namespace Mirilix.Windows.Tabs
{
	public partial class DockTabModelTable : DockTab
	{
		/// <summary>
		/// Look for all matching nodes base on pNode and node nodeParts and select
		/// them. If there is part match then show that node by unfolding the tree.
		/// </summary>		
		/// <param name="pNode">the start node to search from</param>
		/// <param name="pPart">the part to match</param>
		/// <param name="pSelectedParts">the srt of selected parts to match</param>
		/// <param name="pSeletedNodes">list of tree node to return</param>
		private void ShowSelectedModelNode(TLNode pNode, SceneNode pPart, IEnumerable<SceneNode> pSelectedParts, List<TLNode> pSeletedNodes)
		{
			// A null node ends that branch, so the recursion can start from any row, including an
			// absent one.
			if (pNode != null)
			{
				var nTag = pNode.Tag;
				var nodePart = nTag as SceneNode;
				if (nodePart != null)
				{
					// Matching is by reference and scans the whole selection for every visited
					// row, so cost grows with tree size times selection size.
					if (pSelectedParts.FirstOrDefault(item => item == nodePart) != null)
					{
						pSeletedNodes.Add(pNode);
					}

					// Only rows tagged with pPart are revealed; parents are expanded from the
					// nearest one up to the root.
					if (pPart != null && nodePart == pPart)
					{						
						// expand all the parent nodes so the children are visible
						for (TLNode parent = pNode.Parent; parent != null; parent = parent.Parent)
							parent.SetCollapse(false);

						// Row positions are rebuilt after expanding so that ScrollToNode works
						// with the layout that includes the newly shown rows.
						TLView.RebuildLocations(false);

						// scroll to test node in TreeView
						TLView.ScrollToNode(pNode, true);
					}
				}

				// The walk continues past a match, so every row tagged with pPart is expanded, and
				// the view ends scrolled to the last one visited.
				if (pNode.Children != null)
				{
					foreach (TLNode childrenNode in pNode.Children)
					{
						ShowSelectedModelNode(childrenNode, pPart, pSelectedParts, pSeletedNodes);
					}
				}
			}
		}

		private void ShowPartContextMenu(Point pPoint)
		{
			try
			{
				// Rows whose Tag is not a SceneNode are dropped; if none remain, the menu offers
				// only the reset-all entry for parts.
				var sceneParts = TLView.SelectedNodes
					.Select(node => node.Tag as SceneNode)
					.Where(si => si != null)
					.ToList();

				var menuItems = GetPartContextMenuItems(sceneParts);

				// A new strip is made on each call and kept in m_oContextMenu until
				// PartContextMenuClosed clears the field.
				m_oContextMenu = new BBContextMenuStrip();
				m_oContextMenu.Items.AddRange(menuItems.ToArray());

				Control parentControl = TLView;

				m_oContextMenu.Closed += PartContextMenuClosed;
				m_oContextMenu.Show(parentControl, pPoint);
			}
			catch (Exception exception)
			{
				// Any failure while building or showing the menu is reported instead of being
				// thrown to the caller.
				PDFUtil.Report.Err(exception);
			}
		}

		/// <summary>
		/// build the context menu item for a given set of selected
		/// scene nodes. These are primarily from the Model Tree
		/// but may also be a subset of other selections.
		/// </summary>
		/// <param name="selected">the selected scene nodes</param>
		internal List<ToolStripItem> GetPartContextMenuItems(List<SceneNode> selected)
		{
			// The copy and expand/collapse items are shared fields added to every menu built here,
			// whatever the selection.
			var menu = new List<ToolStripItem>();

			menu.Add(_copyNodeMenuItem);
			menu.Add(_expandCollapseNodeMenuItem);
			menu.Add(new NorraReltripSeparator());

			// add entry to show all parts
			menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrShowAllParts, null, OnPartsShowAll));
			
			// These tallies are filled only when the selection is non-empty; they drive the
			// Show/Hide entries and all check states below.
			var visibleCount = 0;
			var overriden = 0;
			var overridenModes = new HashSet<RenderModeEnum>();

			// add entry to reset only selected parts
			if (selected != null && selected.Count > 0)
			{
				menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrResetSelectedParts, null, OnPartsResetSelected));

				var totalCount = selected.Count;

				// count visible and transparent parts, gather override render modes
				foreach (var part in selected)
				{
					if (part.Visible)
						visibleCount++;

					// This counts only parts overridden as Transparent, while the set below
					// collects every distinct override mode.
					if (part.RenderModeOverriddenAs(RenderModeEnum.Transparent))
						overriden++;

					// For example, two Transparent parts and one RenderModel part give the set
					// {Transparent, RenderModel}.
					if (!overridenModes.Contains(part.OverrideRenderMode))
						overridenModes.Add(part.OverrideRenderMode);
				}

				if (selected.Count > 0) {
					menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCopy, null, OnSelectedPartsCopy));
				}

				// part visibility/action commands
				menu.Add(new NorraReltripSeparator());				
				menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCenterPart, null, OnPartCenter));
				menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrZoomToPart, null, OnPartZoomTo));				
				menu.Add(new NorraReltripSeparator());				

				// Show / Hide operations
				if (visibleCount < totalCount)
				{
					menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureShow, null, OnPartShow));
				}
				if (visibleCount > 0)
				{
					menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureHide, null, OnPartHide));
				}
				
				menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrIsolate, null, OnPartIsolate));
				menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrIsolatePart, null, OnPartIsolateParent));

				// now add the transparent menu options
				var transparentItem = new NorraReltripMenuItem(CoreLoc.Translated.StrTransparent, null, OnPartTransparent);

				// Tri-state example with 3 parts: 0 transparent is Unchecked, 3 is Checked, and 1
				// or 2 is Indeterminate.
				if (overriden == 0)
				{
					transparentItem.CheckState = System.Windows.Forms.CheckState.Unchecked;
				}
				else if (overriden == totalCount)
				{
					transparentItem.CheckState = System.Windows.Forms.CheckState.Checked;
				}
				else
				{
					transparentItem.CheckState = System.Windows.Forms.CheckState.Indeterminate;
				}
													
				menu.Add(transparentItem);

				// Render Mode
				var renderModeItems = new List<ToolStripItem>();
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrBlendModeNone, RenderModeEnum.RenderModel, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrLineStyleSolid, RenderModeEnum.SolidModel, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparent, RenderModeEnum.Transparent, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidWireframe, RenderModeEnum.SolidWireframe, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidOutline, RenderModeEnum.SolidOutline, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrIllustration, RenderModeEnum.Illustration, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedIllustration, RenderModeEnum.ShadedIllustration, overridenModes));
				renderModeItems.Add(new NorraReltripSeparator());
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrBoundingBox, RenderModeEnum.BoundingBox, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBox, RenderModeEnum.TransparentBoundingBox, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBoxOutline, RenderModeEnum.TransparentBoundingBoxOutline, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrWireframe, RenderModeEnum.Wireframe, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedWireframe, RenderModeEnum.ShadedWireframe, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentWireframe, RenderModeEnum.TransparentWireframe, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrHiddenWireframe, RenderModeEnum.HiddenWireframe, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrVertices, RenderModeEnum.Vertices, overridenModes));
				renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedVertices, RenderModeEnum.ShadedVertices, overridenModes));				
				// The render-mode entries become a submenu, and each child carries its mode in Tag
				// for OnPartRenderMode.
				menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrPartRenderMode, null, renderModeItems.ToArray()));						
			}
			else
			{
				// With no usable selection, the per-part commands are left out entirely.
				menu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrResetAllParts, null, OnPartsReset));
			}
			return menu;
		}

		/// <summary>
		/// Dropping the reference marks that no context menu is currently open.
		/// </summary>
		private void PartContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			m_oContextMenu = null;
		}

		/// <summary>
		/// A mode is Checked only when it is the single mode shared by the whole selection, and
		/// Indeterminate when it is one of several. With {Transparent, RenderModel}, both of those
		/// items are Indeterminate and all others stay unchecked.
		/// </summary>
		private NorraReltripMenuItem BuildMenuItemRenderMode(string pText, RenderModeEnum pRenderModeEnum, HashSet<RenderModeEnum> pRenderModeSet)
		{
			var toolStripMenuItem = new NorraReltripMenuItem(pText, null, OnPartRenderMode);
			toolStripMenuItem.Tag = pRenderModeEnum;			

			if (pRenderModeSet.Contains(pRenderModeEnum))
			{
				if (pRenderModeSet.Count == 1)
				{
					toolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
				}
				else
				{
					toolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Indeterminate;
				}
			}
			return toolStripMenuItem;
		}

		private void OnPartRenderMode(object sender, EventArgs e)
		{
			var menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				// The Tag set in BuildMenuItemRenderMode is unboxed here; an item with another Tag
				// type would fail this cast.
				PartOverrideRenderMode((RenderModeEnum)(menuItem.Tag));
			}
		}

		private void OnPartHide(object sender, EventArgs e)
		{			
			PartShowSelected(false);
		}

		private void OnPartShow(object sender, EventArgs e)
		{
			PartShowSelected(true);
		}

		private void OnPartIsolate(object sender, EventArgs e)
		{
			PartIsolate(true);
		}

		private void OnPartIsolateParent(object sender, EventArgs e)
		{
			PartIsolateParent(true);
		}

		private void OnPartTransparent(object sender, EventArgs e)
		{
			var menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				// ToolStripMenuItem.Checked is true for both Checked and Indeterminate, so
				// clicking a fully or partly transparent item clears transparency, and clicking an
				// unchecked item applies it.
				PartTransparent(!menuItem.Checked);
			}
		}

		private void OnPartZoomTo(object sender, EventArgs e)
		{
			// Zooming needs both a selection and an active scene; it leaves render state alone, so
			// no invalidate or refresh follows.
			var scene = _activeScene3D;

			var selectedNodes = TLView.SelectedNodes;

			if (selectedNodes == null || selectedNodes.Count == 0 || scene == null)
				return;

			var selectedNodeParts = new List<SceneNode>();
			foreach (var node in selectedNodes)
			{
				var nodePart = node.Tag as SceneNode;
				if (nodePart != null)
				{
					selectedNodeParts.Add(nodePart);
				}
			}

			// Rows without a SceneNode tag are skipped, so the list may be smaller than the
			// selection.
			scene.FitParts(selectedNodeParts);
		}

		private void OnPartCenter(object sender, EventArgs e)
		{
			var scene = _activeScene3D;

			var selectedNodes = TLView.SelectedNodes;

			if (selectedNodes == null || selectedNodes.Count == 0 || scene == null)
				return;

			var selectedNodeParts = new List<SceneNode>();
			foreach (var node in selectedNodes)
			{
				var nodePart = node.Tag as SceneNode;
				if (nodePart != null)
				{
					selectedNodeParts.Add(nodePart);
				}
			}

			scene.CenterParts(selectedNodeParts);
		}

		/// <summary>
		/// The selection only gates this action; the target is the stored _pointToCenterTo, not the
		/// selected parts.
		/// </summary>
		private void OnCenterToPoint(object sender, EventArgs e)
		{
			var scene = _activeScene3D;

			var selectedNodes = TLView.SelectedNodes;

			if (selectedNodes == null || selectedNodes.Count == 0 || scene == null)
				return;

			scene.CenterPoint(_pointToCenterTo);
		}

		internal void OnSelectedPartsCopy(object sender, EventArgs e)
		{
			// ProcessPartsCopy is the progress callback that fills _copyFilename and _copyView,
			// which are read right after the task is run.
			var progressViewModel = new DialogProgressViewModel(CoreLoc.Translated.StrProcessing, true, 0d, 100d);
			progressViewModel.OnProgressProcess += ProcessPartsCopy;
			progressViewModel.RunProgressTask(false);

			var activeBB3DControl = GetActiveBB3DControl();
			// If the export did not produce a file and view, or no 3D control is active, nothing
			// goes to the clipboard.
			if (activeBB3DControl != null && _copyView != null && _copyFilename != null) {

				var copyData = _copyView.GetCopyData();
				// The control's bounds are converted to PDF space by the active canvas before they
				// are passed as the clipboard viewport.
				var viewPortRect = new BBRectangleF(activeBB3DControl.Location.X, activeBB3DControl.Location.Y, activeBB3DControl.Width, activeBB3DControl.Height);
				viewPortRect = Redline.Core.ActiveDocumentCanvas.ScreenToPDF(viewPortRect);
				U3DClipboardUtil.CopyToClipboard(_copyFilename, copyData, _copyView.BackgroundColor.ToArgb(), (int) _copyView.RenderMode.RenderModeType, (int)_copyView.Lighting.LightingType, viewPortRect.ToGDI());
			}
			// Both hand-off fields are cleared on every path, so a later copy cannot reuse an
			// earlier export.
			_copyFilename = null;
			_copyView = null;
		}

		private void ProcessPartsCopy(DialogProgressViewModel pDialogProgress)
		{
			var scene = _activeScene3D;
			if (scene != null) {
				List<SceneNode> exportedNodes;
				// The export uses the scene's own selected parts and section planes rather than
				// the tree rows, and reports progress and messages to the dialog through the two
				// callbacks.
				var file = U3DFileBuilder.Build(scene.PartGroup.GetSelectedParts(), scene.RenderState.CrossSectionManager.SectionPlaneList, 
					  (float p) => {
							pDialogProgress.Progress = p;
					  },
					  (string m) => {
							pDialogProgress.Message = m;
					  }, out exportedNodes);
					
				// Path.GetTempFileName creates a unique empty file and returns its path, and
				// WriteToFile then fills it with the U3D data.
				var filename = System.IO.Path.GetTempFileName();
				file.WriteToFile(filename);

				// The view is built from the nodes the exporter actually wrote; it carries
				// background, lighting, render mode and node states, but no cross section.
				var viewCopy = scene.RenderState.BuildView3D(exportedNodes, true);
                viewCopy.HasViewArrayReset = true;
				viewCopy.HasBackground3D = true;
				viewCopy.HasLighting = true;
				viewCopy.HasRenderMode = true;
                viewCopy.HasViewNodes = true;
                viewCopy.HasCrossSection = false;
				viewCopy.Add();

				if(pDialogProgress != null)
					pDialogProgress.Progress = 1.0;

				// These fields are the hand-off to OnSelectedPartsCopy and are set only when a
				// scene was active.
				_copyFilename = filename;
				_copyView = viewCopy;
			}
		}

		public void PartShowSelected(bool pShow)
		{
			var selectedNodes = TLView.SelectedNodes;

			// Each selected row's part gets the new visibility, and then UpdateNodeAndChildren is
			// called for that part.
			if (selectedNodes != null && selectedNodes.Count > 0) {
				foreach (var node in selectedNodes) {
					var nodePart = node.Tag as SceneNode;
					if (nodePart != null) {
						nodePart.Visible = pShow;
					}
					// update all children
					UpdateNodeAndChildren(nodePart);
				}
			}

			if (_activeScene3D != null) {
				_activeScene3D.InvalidateAll();
			}
			RefreshDisplay();
		}

		/// <summary>
		/// Two passes over the tree are needed: first every row from the roots down gets !pIsolate,
		/// then each selected subtree gets pIsolate. With pIsolate true, everything is hidden and
		/// then only the selected subtrees are shown again; in the reverse order the selection
		/// would end up hidden.
		/// </summary>
		private void PartIsolate(bool pIsolate)
		{
			var selectedNodes = TLView.Nodes;
			if (selectedNodes != null && selectedNodes.Count > 0)
			{
				foreach (var node in selectedNodes)
				{
					PartIsolateNode(node, !pIsolate);
				}
			}

			selectedNodes = TLView.SelectedNodes;

			if (selectedNodes != null && selectedNodes.Count > 0)
			{
				foreach (var node in selectedNodes)
				{
					PartIsolateNode(node, pIsolate);
				}
			}

			if (_activeScene3D != null)
			{
				_activeScene3D.InvalidateAll();
			}
			RefreshDisplay();
		}

		/// <summary>
		/// Sets visibility on this row's part and, recursively, on every descendant part, including
		/// rows below collapsed parents.
		/// </summary>
		private void PartIsolateNode(TLNode pNode, bool pIsolate)
		{
			var nodePart = pNode.Tag as SceneNode;
			if (nodePart != null)
			{
				nodePart.Visible = pIsolate;				
			}

			foreach(var child in pNode.Children)
			{
				PartIsolateNode(child, pIsolate);
			}
		}

		/// <summary>
		/// Works like PartIsolate but re-shows each selected row's parent subtree, so siblings stay
		/// visible too; a selected root row has no parent and stays hidden.
		/// </summary>
		private void PartIsolateParent(bool pIsolate)
		{
			var selectedNodes = TLView.Nodes;
			if (selectedNodes != null && selectedNodes.Count > 0)
			{
				foreach (var node in selectedNodes)
				{
					PartIsolateNode(node, !pIsolate);
				}
			}

			selectedNodes = TLView.SelectedNodes;
			if (selectedNodes != null && selectedNodes.Count > 0)
			{

				foreach (var node in selectedNodes)
				{
					var parentNode = node.Parent;
					if (parentNode != null)
					{
						PartIsolateNode(parentNode, pIsolate);
					}
				}
			}

			if (_activeScene3D != null)
			{
				_activeScene3D.InvalidateAll();
			}
			RefreshDisplay();
		}

		/// <summary>
		/// Turning transparency off sets RenderModel rather than restoring whatever override each
		/// part had before.
		/// </summary>
		private void PartTransparent(bool pTransparent)
		{
			var selectedNodes = TLView.SelectedNodes;

			if (selectedNodes != null && selectedNodes.Count > 0)
			{

				foreach (var node in selectedNodes)
				{
					var nodePart = node.Tag as SceneNode;
					if (nodePart != null)
					{
						nodePart.OverrideRenderMode = pTransparent ? RenderModeEnum.Transparent : RenderModeEnum.RenderModel;
						UpdateNodeAndChildren(nodePart);
					}
				}
			}

			if (_activeScene3D != null)
			{
				_activeScene3D.InvalidateAll();
			}

			RefreshDisplay();
		}

		/// <summary>
		/// Every selected part gets the same override mode, whatever its current mode, and
		/// UpdateNodeAndChildren follows each change.
		/// </summary>
		private void PartOverrideRenderMode(RenderModeEnum renderModeEnum)
		{
			var selectedNodes = TLView.SelectedNodes;

			if (selectedNodes != null && selectedNodes.Count > 0)
			{

				foreach (var node in selectedNodes)
				{
					var nodePart = node.Tag as SceneNode;
					if (nodePart != null)
					{
						nodePart.OverrideRenderMode = renderModeEnum;
						UpdateNodeAndChildren(nodePart);						
					}
				}
			}

			if (_activeScene3D != null)
			{
				_activeScene3D.InvalidateAll();
			}

			RefreshDisplay();
		}
	}
}
