/*
 * Builds and handles the right-click menus of the 3D model tree and the view-definition list, and
 * carries out their commands on the tree nodes and on the parts behind them. Each command reads
 * the selection from ait (or ail for views), changes the node checkboxes or each part's
 * OverrideRenderMode, then calls ᐋ() and ᐁ(false). Both menus are stored in m_oContextMenu and
 * share OnContextMenuClosed, which unhooks, disposes and clears them. Copying to the clipboard is
 * two-step: BuildClipboardModel runs as a progress-dialog callback and leaves a temp U3D file path
 * in aih and a View3D in aii, which CopyPartsToClipboard then reads and clears.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.Redline;
using Mirilix.U3D;
using Redline.Core;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer
	{
        /// <summary>
        /// Sets the checkbox of sub item 0 on this node and all its descendants, depth first. A
        /// node whose sub item 0 is not a TLSubItemCheckbox is left as it is, but its children are
        /// still visited.
        /// </summary>
        private void CheckNodes(TLNode node, bool check)
        {
            TLSubItemCheckbox checkbox = node.GetSubItem(0) as TLSubItemCheckbox;
            if (checkbox != null)
            {
                checkbox.Checked = check;
            }
            // Recursion goes on even past nodes with no checkbox, so a plain grouping node never
            // stops the change from reaching the parts below it.
            foreach (TLNode tLNode in node.Children)
            {
                CheckNodes(tLNode, check);
            }
        }

        /// <summary>
        /// With show true, first unchecks every node in the tree, then checks the whole subtree of
        /// each selected node's parent. The selection and its siblings stay visible and everything
        /// else is hidden. A selected node with no parent is unchecked in the first pass and is not
        /// rechecked in the second.
        /// </summary>
        private void IsolateParentParts(bool show)
        {
            List<TLNode> nodes;
            List<TLNode> nodes_list = (nodes = this.ait.Nodes);
            if (nodes_list != null && nodes_list.Count > 0)
            {
                // The first pass must cover all root nodes before the second pass runs, or the
                // parent subtrees checked in the second pass could be unchecked again.
                foreach (TLNode node in nodes_list)
                {
                    this.CheckNodes(node, !show);
                }
            }
            List<TLNode> sel_nodes;
            List<TLNode> sel_nodes_list
                = (sel_nodes = this.ait.SelectedNodes);
            if (sel_nodes_list != null && sel_nodes_list.Count > 0)
            {
                foreach (TLNode sel_node in sel_nodes_list)
                {
                    TLNode treeNode;
                    // Two selected siblings share a parent, so that subtree is simply checked
                    // twice, with the same result.
                    if ((treeNode = sel_node.Parent) != null)
                    {
                        this.CheckNodes(treeNode, show);
                    }
                }
            }
            // Runs only after all checkbox changes, so the follow-up calls see the final state of
            // the tree.
            this.ᐋ();
            this.ᐁ(false);
        }

        /// <summary>
        /// Only nodes whose sub item 0 is a TLSubItemModel3DNode are changed. Clearing transparency
        /// sets the override back to None, which drops any other override mode the part had.
        /// </summary>
        private void SetSelectedTransparent(bool transparent)
        {
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count > 0)
            {
                foreach (TLNode node in nodes)
                {
                    TLSubItemModel3DNode sub_node;
                    if ((sub_node = node.GetSubItem(0) as TLSubItemModel3DNode) != null)
                    {
                        // The override is replaced outright rather than combined, so turning
                        // transparency on also drops a prior Wireframe or other override.
                        if (transparent)
                        {
                            sub_node.Part.OverrideRenderMode = RenderMode3D.RenderModeEnum.Transparent;
                        }
                        else
                        {
                            sub_node.Part.OverrideRenderMode = RenderMode3D.RenderModeEnum.None;
                        }
                    }
                }
            }
            this.ᐋ();
            this.ᐁ(false);
        }

        /// <summary>
        /// Applies one override render mode to the part of every selected model node. Nodes without
        /// a TLSubItemModel3DNode in sub item 0 are skipped.
        /// </summary>
        private void SetSelectedRenderMode(RenderMode3D.RenderModeEnum renderMode)
        {
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count > 0)
            {
                foreach (TLNode node in nodes)
                {
                    TLSubItemModel3DNode sub_node;
                    if ((sub_node = node.GetSubItem(0) as TLSubItemModel3DNode) != null)
                    {
                        sub_node.Part.OverrideRenderMode = renderMode;
                    }
                }
            }
            this.ᐋ();
            this.ᐁ(false);
        }

        /// <summary>
        /// Builds one entry of the render-mode submenu. The mode is kept in Tag for
        /// OnRenderModeItemClick to read back, and the check state reflects the set of override
        /// modes found among the selected parts.
        /// </summary>
        private ToolStripMenuItem CreateRenderModeItem(string text, RenderMode3D.RenderModeEnum renderMode, HashSet<RenderMode3D.RenderModeEnum> usedModes)
        {
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(text, null, this.OnRenderModeItemClick);
            toolStripMenuItem.Tag = renderMode;
            // Checked only when every selected part uses this one mode. It is Indeterminate when
            // this mode is one of several. For example, modes {Solid} check Solid, while {None,
            // Wireframe} make both of those entries Indeterminate and leave the rest unchecked.
            if (usedModes.Contains(renderMode))
            {
                if (usedModes.Count == 1)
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
        /// Same as CreateRenderModeItem except that the entry is disabled, so it shows the check
        /// state but cannot be clicked.
        /// </summary>
        private ToolStripMenuItem CreateDisabledRenderModeItem(string text, RenderMode3D.RenderModeEnum renderMode, HashSet<RenderMode3D.RenderModeEnum> usedModes)
        {
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(text, null, this.OnRenderModeItemClick);
            toolStripMenuItem.Tag = renderMode;
            toolStripMenuItem.Enabled = false;
            if (usedModes.Contains(renderMode))
            {
                if (usedModes.Count == 1)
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
        /// Builds the parts menu from the current tree selection and shows it at location relative
        /// to ait. With no selection it offers only Show All and Reset All. With a selection, the
        /// Show, Hide and Transparent entries depend on counts taken over the selected nodes. Any
        /// exception while building or showing the menu goes to PDFUtil.Report.Err instead of
        /// propagating.
        /// </summary>
        private void ShowPartsContextMenu(Point location)
        {
            try
            {
                List<ToolStripItem> toolStripItems = new List<ToolStripItem>();
                toolStripItems.Add(new ToolStripMenuItem(Resources.StrShowAllParts, null, this.OnShowAllPartsClick));
                List<TLNode> nodes;
                List<TLNode> selectedNodes = nodes = this.ait.SelectedNodes;
                // num counts selected parts that are checked (visible), and num1 counts those
                // whose override is Transparent. num2 collects the distinct override modes for the
                // render-mode submenu.
                int num = 0;
                int num1 = 0;
                int count = -1;
                HashSet<RenderMode3D.RenderModeEnum> num2 = new HashSet<RenderMode3D.RenderModeEnum>();
                // A null selection list is treated the same as an empty one.
                if (selectedNodes != null && selectedNodes.Count > 0)
                {
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrResetSelectedParts, null, this.OnResetSelectedPartsClick));
                    // count includes selected nodes that carry no TLSubItemModel3DNode, while num
                    // and num1 count only model nodes. Such nodes therefore push the Show test and
                    // the Transparent test toward "not all".
                    count = nodes.Count;
                    foreach (TLNode TLNode in selectedNodes)
                    {
                        TLSubItemModel3DNode TLSubItemModel3DNode;
                        if ((TLSubItemModel3DNode = TLNode.GetSubItem(0) as TLSubItemModel3DNode) != null)
                        {
                            if (TLSubItemModel3DNode.Checked)
                            {
                                num++;
                            }
                            if (TLSubItemModel3DNode.Part.RenderModeOverriddenAs(RenderMode3D.RenderModeEnum.Transparent))
                            {
                                num1++;
                            }
                            if (!num2.Contains(TLSubItemModel3DNode.Part.OverrideRenderMode))
                            {
                                num2.Add(TLSubItemModel3DNode.Part.OverrideRenderMode);
                            }
                        }
                    }
                    if (selectedNodes.Count > 0)
                    {
                        toolStripItems.Add(new ToolStripMenuItem(Resources.StrCopy, null, this.CopyPartsToClipboard));
                    }
                    toolStripItems.Add(new ToolStripSeparator());
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrCenterPart, null, this.OnCenterPartClick));
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrZoomToPart, null, this.OnZoomToPartClick));
                    toolStripItems.Add(new ToolStripSeparator());
                    // Show is offered when at least one selected node is not checked, and Hide
                    // when at least one is. For example, 3 selected with 2 checked gives num 2 and
                    // count 3, so both entries appear.
                    if (num < count)
                    {
                        toolStripItems.Add(new ToolStripMenuItem(Resources.StrShow, null, this.OnShowClick));
                    }
                    if (num > 0)
                    {
                        toolStripItems.Add(new ToolStripMenuItem(Resources.StrHide, null, this.OnHideClick));
                    }
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrIsolate, null, this.OnIsolateClick));
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrIsolatePart, null, this.OnIsolatePartClick));
                    CheckState checkState = CheckState.Checked;
                    ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Resources.StrTransparent, null, this.OnTransparentClick);
                    // Three states: none transparent gives Unchecked, all transparent (num1 equal
                    // to count) gives Checked, and a mix gives Indeterminate. OnTransparentClick
                    // relies on this state when it decides which way to toggle.
                    if (num1 == 0)
                    {
                        toolStripMenuItem.CheckState = CheckState.Unchecked;
                    }
                    else if (num1 == count)
                    {
                        toolStripMenuItem.CheckState = checkState;
                    }
                    else
                    {
                        toolStripMenuItem.CheckState = CheckState.Indeterminate;
                    }
                    toolStripItems.Add(toolStripMenuItem);
                    // The submenu lists every mode with the same num2 set. When several modes are
                    // in use, each of them shows as Indeterminate.
                    List<ToolStripItem> toolStripItems1 = new List<ToolStripItem>();
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrNone, RenderMode3D.RenderModeEnum.None, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrTransparent, RenderMode3D.RenderModeEnum.Transparent, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration, num2));
                    toolStripItems1.Add(new ToolStripSeparator());
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices, num2));
                    toolStripItems1.Add(this.CreateRenderModeItem(Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices, num2));
                    // The submenu is built from the item array, so its entries need no click
                    // handler of their own. Each leaf entry has OnRenderModeItemClick.
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrPartRenderMode, null, toolStripItems1.ToArray()));
                }
                else
                {
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrResetAllParts, null, this.OnResetAllPartsClick));
                }
                // A new menu is built on every call and put in m_oContextMenu. The Closed handler
                // hooked below is what disposes it, so that hookup must happen before Show.
                this.m_oContextMenu = FormsUtil.BuildContextMenu();
                this.m_oContextMenu.Items.AddRange(toolStripItems.ToArray());
                ColorUtil.UpdateContextMenu(this.m_oContextMenu);
                this.m_oContextMenu.Closed += new ToolStripDropDownClosedEventHandler(OnContextMenuClosed);
                this.m_oContextMenu.Show(ait, location);
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Unhooks and disposes the menu that just closed, and clears m_oContextMenu. Both context
        /// menus in this class use it.
        /// </summary>
        private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs eventArgs)
        {
            ToolStripDropDown closedMenu = sender as ToolStripDropDown;
            if (closedMenu != null)
            {
                // Removing the handler keeps the delegate from holding onto a menu that is about
                // to be disposed.
                closedMenu.Closed -= new ToolStripDropDownClosedEventHandler(OnContextMenuClosed);
                // BeginInvoke defers Dispose until after the Closed event has returned. The menu
                // is then not disposed while its own event is still being raised.
                closedMenu.BeginInvoke(new MethodInvoker(closedMenu.Dispose));
            }
            // The field is cleared even when sender is not a ToolStripDropDown.
            this.m_oContextMenu = null;
        }

        private void OnShowAllPartsClick(object sender, EventArgs e)
        {
            this.PartsShowAll(true);
        }

        private void OnResetAllPartsClick(object sender, EventArgs e)
        {
            this.ᐌ();
        }

        /// <summary>
        /// Passes the part list from PartGroup.ᐁ() on the control to this.ᐁ. It does nothing when
        /// ᐃ() returns null.
        /// </summary>
        private void OnResetSelectedPartsClick(object sender, EventArgs e)
        {
            BB3DControl control = this.ᐃ();
            if (control != null)
            {
                List<APart3D> items = control.CommandCenter.PartGroup.ᐁ();
                this.ᐁ(items);
            }
        }

        private void OnResetTransformClick(object sender, EventArgs e)
        {
            BB3DControl control = this.ᐃ();
            if (control != null)
            {
                control.ᐆ();
            }
        }

        private void OnHideClick(object sender, EventArgs e)
        {
            this.PartShowSelected(false);
        }

        private void OnShowClick(object sender, EventArgs e)
        {
            this.PartShowSelected(true);
        }

        /// <summary>
        /// Both isolate entries pass true. OnIsolatePartClick isolates at the level of each
        /// selected node's parent subtree.
        /// </summary>
        private void OnIsolateClick(object sender, EventArgs e)
        {
            this.ᐃ(true);
        }

        private void OnIsolatePartClick(object sender, EventArgs e)
        {
            this.IsolateParentParts(true);
        }

        /// <summary>
        /// ToolStripMenuItem.Checked is true for both Checked and Indeterminate. A mixed selection
        /// therefore has its transparency cleared on click, and only a fully non-transparent
        /// selection is made transparent.
        /// </summary>
        private void OnTransparentClick(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                this.SetSelectedTransparent(!toolStripMenuItem.Checked);
            }
        }

        /// <summary>
        /// Collects the parts of the selected model nodes and passes them to CommandCenter.ᐂ. It
        /// does nothing without a selection or when ᐃ() returns null. If no selected node is a
        /// model node, an empty list is passed.
        /// </summary>
        private void OnZoomToPartClick(object sender, EventArgs e)
        {
            BB3DControl BB3DControl;
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count != 0 && (BB3DControl = this.ᐃ()) != null)
            {
                List<APart3D> aPart3Ds = new List<APart3D>();
                foreach (TLNode node in nodes)
                {
                    TLSubItemModel3DNode tLSubItemModel3DNode = node.GetSubItem(0) as TLSubItemModel3DNode;
                    if (tLSubItemModel3DNode != null)
                    {
                        aPart3Ds.Add(tLSubItemModel3DNode.Part);
                    }
                }
                BB3DControl.CommandCenter.ᐂ(aPart3Ds);
            }
        }

        /// <summary>
        /// Same collection as OnZoomToPartClick, but the parts go to CommandCenter.ᐃ.
        /// </summary>
        private void OnCenterPartClick(object sender, EventArgs e)
        {
            BB3DControl BB3DControl;
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count != 0 && (BB3DControl = this.ᐃ()) != null)
            {
                List<APart3D> aPart3Ds = new List<APart3D>();
                foreach (TLNode node in nodes)
                {
                    TLSubItemModel3DNode tLSubItemModel3DNode = node.GetSubItem(0) as TLSubItemModel3DNode;
                    if (tLSubItemModel3DNode != null)
                    {
                        aPart3Ds.Add(tLSubItemModel3DNode.Part);
                    }
                }
                BB3DControl.CommandCenter.ᐃ(aPart3Ds);
            }
        }

        /// <summary>
        /// A selection is required before aig is passed to the control, although the selected nodes
        /// themselves are not used.
        /// </summary>
        private void OnApplyStoredVectorClick(object sender, EventArgs e)
        {
            BB3DControl BB3DControl;
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count != 0 && (BB3DControl = this.ᐃ()) != null)
            {
                BB3DControl.ᐁ(this.aig);
            }
        }

        /// <summary>
        /// For each selected node whose part is a Part3DGroup with a non-null First, unchecks that
        /// node's sub item. Nodes that are not groups, or are empty groups, are left unchanged. The
        /// next three handlers have the same body.
        /// </summary>
        private void OnUncheckGroupsClick(object sender, EventArgs e)
        {
            BB3DControl BB3DControl;
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count != 0 && (BB3DControl = this.ᐃ()) != null)
            {
                List<APart3D> aPart3Ds = new List<APart3D>();
                foreach (TLNode node in nodes)
                {
                    TLSubItemModel3DNode tLSubItemModel3DNode = node.GetSubItem(0) as TLSubItemModel3DNode;
                    if (tLSubItemModel3DNode != null && tLSubItemModel3DNode.Part is Part3DGroup && (tLSubItemModel3DNode.Part as Part3DGroup).First != null)
                    {
                        aPart3Ds.Add((tLSubItemModel3DNode.Part as Part3DGroup).First);
                        tLSubItemModel3DNode.Checked = false;
                    }
                }
            }
        }

        private void OnUncheckGroupsClick2(object sender, EventArgs e)
        {
            BB3DControl BB3DControl;
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count != 0 && (BB3DControl = this.ᐃ()) != null)
            {
                List<APart3D> aPart3Ds = new List<APart3D>();
                foreach (TLNode node in nodes)
                {
                    TLSubItemModel3DNode tLSubItemModel3DNode = node.GetSubItem(0) as TLSubItemModel3DNode;
                    if (tLSubItemModel3DNode != null && tLSubItemModel3DNode.Part is Part3DGroup && (tLSubItemModel3DNode.Part as Part3DGroup).First != null)
                    {
                        aPart3Ds.Add((tLSubItemModel3DNode.Part as Part3DGroup).First);
                        tLSubItemModel3DNode.Checked = false;
                    }
                }
            }
        }

        private void OnUncheckGroupsClick3(object sender, EventArgs e)
        {
            BB3DControl BB3DControl;
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count != 0 && (BB3DControl = this.ᐃ()) != null)
            {
                List<APart3D> aPart3Ds = new List<APart3D>();
                foreach (TLNode node in nodes)
                {
                    TLSubItemModel3DNode tLSubItemModel3DNode = node.GetSubItem(0) as TLSubItemModel3DNode;
                    if (tLSubItemModel3DNode != null && tLSubItemModel3DNode.Part is Part3DGroup && (tLSubItemModel3DNode.Part as Part3DGroup).First != null)
                    {
                        aPart3Ds.Add((tLSubItemModel3DNode.Part as Part3DGroup).First);
                        tLSubItemModel3DNode.Checked = false;
                    }
                }
            }
        }

        private void OnUncheckGroupsClick4(object sender, EventArgs e)
        {
            BB3DControl BB3DControl;
            List<TLNode> nodes;
            if ((nodes = this.ait.SelectedNodes) != null && nodes.Count != 0 && (BB3DControl = this.ᐃ()) != null)
            {
                List<APart3D> aPart3Ds = new List<APart3D>();
                foreach (TLNode node in nodes)
                {
                    TLSubItemModel3DNode tLSubItemModel3DNode = node.GetSubItem(0) as TLSubItemModel3DNode;
                    if (tLSubItemModel3DNode != null && tLSubItemModel3DNode.Part is Part3DGroup && (tLSubItemModel3DNode.Part as Part3DGroup).First != null)
                    {
                        aPart3Ds.Add((tLSubItemModel3DNode.Part as Part3DGroup).First);
                        tLSubItemModel3DNode.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Calls ᐏ on the control and then Invalidate, so the control is repainted after that call.
        /// </summary>
        private void OnRefreshViewClick(object sender, EventArgs e)
        {
            BB3DControl BB3DControl = this.ᐃ();
            if (BB3DControl != null)
            {
                BB3DControl.ᐏ();
                BB3DControl.Invalidate();
            }
        }

        /// <summary>
        /// The unboxing cast expects Tag to hold a RenderModeEnum, as set by CreateRenderModeItem
        /// and CreateDisabledRenderModeItem. Any other Tag value would throw here.
        /// </summary>
        private void OnRenderModeItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                this.SetSelectedRenderMode((RenderMode3D.RenderModeEnum)toolStripMenuItem.Tag);
            }
        }

        /// <summary>
        /// Replaces the tree selection with every node whose part's PartInfo matches one in parts.
        /// Any node matching locate_part is expanded up to the root and scrolled into view. The
        /// whole tree is walked before one UpdateSelectedNodes call and one repaint.
        /// </summary>
        internal void SelectParts(APart3D locate_part, List<APart3D> parts)
        {
            List<TLNode> TLNodes = new List<TLNode>();
            foreach (TLNode node in this.ait.Nodes)
            {
                this.SelectPartNodes(node, locate_part, parts, TLNodes);
            }
            this.ait.UpdateSelectedNodes(TLNodes, false);
            this.ait.Invalidate();
        }

        /// <summary>
        /// Visits node and then its children depth first, adding matches to foundNodes in tree
        /// order. A part shown under several nodes yields each of those nodes.
        /// </summary>
        private void SelectPartNodes(TLNode node, APart3D locatePart, List<APart3D> parts, List<TLNode> foundNodes)
        {
            if (node != null)
            {
                TLSubItemModel3DNode subItem = node.GetSubItem(0) as TLSubItemModel3DNode;
                if (subItem != null)
                {
                    List<APart3D> APart3Ds = parts;
                    Predicate<APart3D> predicate = null;
                    if (predicate == null)
                    {
                        // The lambda captures subItem, so a new predicate is built for each node.
                        // Each one compares PartInfo with ==.
                        predicate = (item) => item.PartInfo == subItem.Part.PartInfo;
                    }
                    if (APart3Ds.Find(predicate) != null)
                    {
                        foundNodes.Add(node);
                    }
                    // A null locatePart skips all expanding and scrolling, so only the selection
                    // changes.
                    if (locatePart != null && subItem.Part.PartInfo == locatePart.PartInfo)
                    {
                        for (TLNode i = node.Parent; i != null; i = i.Parent)
                        {
                            i.SetCollapse(false);
                        }
                        // Locations are rebuilt after the ancestors are expanded and before
                        // ForceNodeVisible, so the forced scroll is based on the expanded layout.
                        this.ait.RebuildLocations(false);
                        this.ait.ForceNodeVisible(node, true);
                    }
                }
                if (node.Children != null)
                {
                    foreach (TLNode child in node.Children)
                    {
                        this.SelectPartNodes(child, locatePart, parts, foundNodes);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the view-definition menu for the selection in ail and shows it at location
        /// relative to ail. The menu is built only when there is a selection, control is non-null
        /// and ahx is true. Otherwise nothing is shown. Exceptions are reported through
        /// PDFUtil.Report.Err.
        /// </summary>
        private void CreateViewDefinitionContextMenu_doc(BB3DControl control, Point location)
        {
            try
            {
                List<TLNode> nodes;
                List<TLNode> selectedNodes = nodes = this.ail.SelectedNodes;
                if (selectedNodes != null && selectedNodes.Count != 0 && control != null && this.ahx)
                {
                    List<ToolStripItem> toolStripItems = new List<ToolStripItem>();
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrCreateNew, Resources.plus, this.ᐓ));
                    // Rename, Properties and Set As Default need exactly one view. Create New and
                    // Delete are offered for any non-empty selection.
                    if (selectedNodes.Count == 1)
                    {
                        toolStripItems.Add(new ToolStripMenuItem(Resources.StrRenameView, null, this.ᐔ));
                        toolStripItems.Add(new ToolStripMenuItem(Resources.StrViewProperties, Resources.properties, this.ᐕ));
                    }
                    toolStripItems.Add(new ToolStripMenuItem(Resources.StrDelete, Resources.delete, this.ᐖ));
                    if (selectedNodes.Count == 1)
                    {
                        toolStripItems.Add(new ToolStripSeparator());
                        toolStripItems.Add(new ToolStripMenuItem(Resources.StrSetAsDefault, null, this.ᐗ));
                    }
                    this.m_oContextMenu = FormsUtil.BuildContextMenu();
                    // When the document's security flags deny editing, the menu is still shown,
                    // but disabled as a whole.
                    this.m_oContextMenu.Enabled = control.Annotation3D.Document.DocSecurityFlags.CanEdit;
                    this.m_oContextMenu.Items.AddRange(toolStripItems.ToArray());
                    ColorUtil.UpdateContextMenu(this.m_oContextMenu);
                    TLView TLView = this.ail;
                    this.m_oContextMenu.Closed += new ToolStripDropDownClosedEventHandler(OnContextMenuClosed);
                    this.m_oContextMenu.Show(TLView, location);
                }
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Shows a modal progress dialog whose callback, BuildClipboardModel, fills aih and aii.
        /// Once it closes, the temp model file and the view are handed to U3DClipboardUtil together
        /// with the control's bounds in PDF coordinates. If the callback left either field null or
        /// ᐃ() returns null, nothing is copied.
        /// </summary>
        internal void CopyPartsToClipboard(object sender, EventArgs e)
        {
            DialogProgress dialogProgress = new DialogProgress()
            {
                Message = Resources.StrProcessing
            };
            dialogProgress.OnProgressProcess += new DialogProgress.ProgressProcess(this.BuildClipboardModel);
            // Blocks until the dialog closes. The fields are read only after this, so the callback
            // must already have run.
            dialogProgress.ShowDialog();
            dialogProgress.Dispose();
            BB3DControl BB3DControl = this.ᐃ();
            if (BB3DControl != null && this.aii != null && this.aih != null)
            {
                // The rectangle is built from the control's Location and size and converted from
                // screen to PDF coordinates.
                RectangleF rectangleF = ActiveDocumentCanvas.ScreenToPDF(new RectangleF((float)BB3DControl.Location.X, (float)BB3DControl.Location.Y, (float)BB3DControl.Width, (float)BB3DControl.Height));
                U3DClipboardUtil.Copy2Clipboard(this.aih, this.aii.ᐁ().ToString(), this.aii.BackgroundColor.ToArgb(), (int)this.aii.RenderMode.RenderModeType, (int)this.aii.Lighting.LightingType, rectangleF);
            }
            // Both fields are cleared whether or not the copy happened, so a later copy cannot
            // pick up a stale file path or view.
            this.aih = null;
            this.aii = null;
        }

        /// <summary>
        /// Runs inside the progress dialog. It exports all parts from PartGroup.ᐁ(), with the
        /// current section planes, into a U3D file at a new temp path, and builds a View3D from the
        /// part list returned through the out parameter. Nothing is stored if ᐃ() returns null.
        /// </summary>
        private void BuildClipboardModel(DialogProgress progress)
        {
            BB3DControl BB3DControl = this.ᐃ();
            if (BB3DControl != null)
            {
                List<APart3D> aPart3Ds = BB3DControl.CommandCenter.PartGroup.ᐁ();
                List<APart3D> aPart3Ds1;
                // The out list, not the input list, is what BuildView3D receives, so the view
                // refers to the parts as they were written to the file.
                U3DFile u3DFile = U3DFileBuilder.ᐁ(aPart3Ds, BB3DControl.CommandCenter.RenderState.CrossSectionManager.SectionPlaneList, progress, out aPart3Ds1);
                // Path.GetTempFileName creates a new empty file with a unique name and returns its
                // path. WriteToFile then fills that file.
                string tempFileName = Path.GetTempFileName();
                u3DFile.WriteToFile(tempFileName);
                View3D view3D = BB3DControl.CommandCenter.RenderState.BuildView3D(aPart3Ds1);
                view3D.HasViewArrayReset = true;
                view3D.HasBackground3D = true;
                view3D.HasLighting = true;
                view3D.HasRenderMode = true;
                view3D.HasViewNodes = true;
                // The view carries reset, background, lighting, render mode and node data, but
                // explicitly no cross-section, even though section planes were passed to the file
                // builder.
                view3D.HasCrossSection = false;
                view3D.opa(true);
                // A null progress is allowed, so the method can run without a dialog. Progress 1
                // marks the work as complete.
                if (progress != null)
                {
                    progress.Progress = 1f;
                }
                // The fields are set last, so an exception in any earlier step leaves them null
                // and CopyPartsToClipboard copies nothing.
                this.aih = tempFileName;
                this.aii = view3D;
            }
        }
    }
}
