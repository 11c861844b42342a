#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using Mirilix.Common;
using Mirilix.Common.SphericalPhotos;
using Mirilix.Common.SphericalPhotos.Localization;
using Mirilix.Core.Annotations;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.XFA.Field;
using Mirilix.Model;
using Mirilix.Model.Part;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Annotations.Markup.Revu;
using DradeZa.Areas;
using DradeZa.Assets;
using DradeZa.Locations;
using DradeZa.Markup.Mapping;
using DradeZa.Markup.Mapping.Columns;
using DradeZa.Markup.Mapping.Columns.Factory;
using DradeZa.Markup.Mapping.Columns.MathColumnControls;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Projection3D;
using DradeZa.PDFGraphics3D.RenderFilters3D;
using DradeZa.PDFGraphics3D.RenderMode3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Resources;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Controls;
using Mirilix.Windows.Controls.Numeric;
using Mirilix.Windows.Controls.TaskDialog;
using Mirilix.Windows.DialogWindow;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.ImportDialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Forms;
using Mirilix.Windows.Forms.EditableComboBox;
using Mirilix.Windows.Forms.SearchableComboBox;
using Mirilix.Windows.Forms.Wizard;
using Mirilix.Windows.Forms.Wizard.Controls;
using Mirilix.Windows.Localization;
using Mirilix.Windows.Localization.MarkupMapping;
using Mirilix.Windows.Markup;
using Mirilix.Windows.Markup.Mapping.Setup;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.Util;
using Mirilix.Windows.View;
using Mirilix.Windows.ViewModel;
using Mirilix.Windows.ViewModel.NavPanel.PartsList;
using RclUI;
using Revu = Mirilix.Windows.ViewModel.Revu;
using Vault = Mirilix.Common.Vault;
using DradeZa.Scripting;
using DradeZa.PDFGraphics3D.Scene.Operations;
using System.Diagnostics.Eventing.Reader;
using System.Diagnostics.Contracts;
using System.Collections.Immutable;
using Mirilix.Core.RecentsDb;
using System.IO.Compression;
using Mirilix.Admin;
using DradeZa.Revu.Localization;
using System.Xml.Serialization;
using System.Resources;
using Newtonsoft.Json;
using DradeZa.XFA.Data;
using System.ServiceModel.Security;
using DradeZa.Markup.Mapping.Columns.ColumnTree;
using Mirilix.Studio.Client.Enums;
using DradeZa.Templates;
using Mirilix.Core.XFA;
using DradeZa.Markup.Mapping.Exporters;
using DradeZa.XFA;
using DradeZa.XFA.Fields;
using Mirilix.Script;
using System.Data;
using DataTable = System.Data.DataTable;

#endregion
namespace Mirilix.Windows.Tabs
{
    public partial class DockTabModelTable : DockTab
    {

        private NorraReltripMenuItem BuildMenuItemRenderMode(string pText, RenderMode3D.RenderModeEnum pRenderModeEnum)
        {
            return new NorraReltripMenuItem(pText, null, new EventHandler(OnRenderMode)) { Tag = pRenderModeEnum };
        }

        private NorraReltripMenuItem BuildMenuItemLighting(string pText, Lighting3D.Lighting3DEnum pLighting3DEnum)
        {
            return new NorraReltripMenuItem(pText, null, new EventHandler(OnLighting)) { Tag = pLighting3DEnum };
        }
        /// <summary>
        /// Gets or sets a value indicating whether events are disabled.
        /// </summary>
        /// <remarks>
        /// When <c>true</c> events are disabled.
        /// </remarks>
        public bool DisableEvents { get; set; }

        private void OnPlayPause(object sender, EventArgs e)
        {
            GlobalSceneContext anim = _activeScene3D;
            if (anim == null)
                return;

            // An empty running name means no animation is playing, so the button starts one;
            // otherwise it stops the running one.
            if (string.IsNullOrEmpty(anim.AnimationEngine.RunningName))
                anim.AnimationEngine.Start();
            else
                anim.AnimationEngine.Stop();
        }

        private void OnAnitmationRotate(object sender, EventArgs e)
        {
            _activeScene3D?.AnimationEngine.StartRotation();
        }

        private void OnAnitmationCycleViews(object sender, EventArgs e)
        {
            _activeScene3D?.AnimationEngine.StartCycleView();
        }

        private void OnDefaultView(object sender, EventArgs e)
        {
            GlobalSceneContext context = _activeScene3D;
            if (context?.Annotation3D != null)
            {
                // Returns to the default view and then also resets the parts, so part visibility
                // changes are undone as well.
                context.SetAsCurrentView(null, true);
                context.ResetParts();
            }
        }

        private void OnPartsShowAll(object sender, EventArgs e)
        {
            PartsShowAll(true);
        }

        private void OnPartsReset(object sender, EventArgs e)
        {
            PartsResetAll();
        }

        /// <summary>
        /// Shows all the parts in the model tree.
        /// </summary>
        /// <param name="pShow"><c>true</c> to show, <c>false</c> to hide.</param>
        public void PartsShowAll(bool pShow)
        {
            // Walks the whole tree, not only the filtered rows, so hidden rows change too; the
            // scene is invalidated once at the end.
            var nodes = TLView.Nodes;
            if (nodes != null && nodes.Count > 0)
            {
                foreach (var node in nodes)
                    PartsShowAllSubsection(node, pShow);
            }

            _activeScene3D?.InvalidateAll();
        }

        private void PartsShowAllSubsection(TLNode pNode, bool pShow)
        {
            if (pNode.Tag is SceneNode sceneNode)
                sceneNode.Visible = pShow;

            foreach (TLNode subNode in pNode.Children)
                PartsShowAllSubsection(subNode, pShow);
        }

        private void PartsResetAll()
        {
            var context = Redline.Core.ActiveDocumentContext;
            if (context?.ActiveScene3D != null)
            {
                context.ActiveScene3D.ResetParts();
                // After resetting the scene, the tree is updated from the root part group so its
                // rows show the reset state.
                UpdateNodeAndChildren(context.ActiveScene3D.PartGroup);
            }
        }

        private void OnPartsResetSelected(object sender, EventArgs e)
        {
            GlobalSceneContext context = _activeScene3D;
            if (context == null)
                return;

            // Only the selected parts are reset, but the whole part group is updated because reset
            // parts can be anywhere in the tree.
            context.ResetParts(context.PartGroup.GetSelectedParts());
            UpdateNodeAndChildren(context.PartGroup);
        }

        private void OnFitToWindow(object pSender, EventArgs e)
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            Annotation3D ann = context?.ActiveScene3D?.Annotation3D;
            // Zooms the page to the annotation's rectangle, changing PDF coordinates to screen
            // coordinates; the model's camera is not moved.
            if (ann != null)
                context.ZoomToRectangle(context.DocumentCanvas.PDFToScreen(ann.Rect));
        }

        private void OnFitModelVisible(object pSender, EventArgs e)
        {
            _activeScene3D?.FitModel();
        }

        private void OnSetSelectionColors(object sender, EventArgs e)
        {
            Dialog3DSelectionSettings dialog = new Dialog3DSelectionSettings();
            if (dialog.ShowDialog(this) == DialogResult.OK)
                _activeScene3D?.InvalidateAll();
        }

        private void OnShowMarkupIndicator(object sender, EventArgs e)
        {
            // Each of these three toggles sets the opposite of the stored preference. They assume
            // an active scene and do not check for null.
            _activeScene3D.SetShowMarkupIndicator(!APreferences.Keg.Annotation3DShowMarkupIndicators);
        }
        private void OnAutohideOcclusions(object sender, EventArgs e)
        {
            _activeScene3D.SetAutohideOcclusions(!APreferences.Keg.Annotation3DAutohideOcclusions);
        }
        private void OnZoomOnSelection(object sender, EventArgs e)
        {
            _activeScene3D.SetZoomOnSelection(!APreferences.Keg.Annotation3DZoomOnSelection);
        }

        private void OnNavigate(object sender, EventArgs e)
        {
            NorraReltripMenuItem menuItem = sender as NorraReltripMenuItem;
            if (menuItem != null)
            {
                // Every drop-down item is cast directly, so only menu items may be added to this
                // drop-down; the other drop-downs skip non-menu items instead.
                foreach (object item in _toolStripDropDownButtonNavigate.DropDownItems)
                    ((ToolStripMenuItem)item).Checked = false;
                _toolStripDropDownButtonNavigate.ImageName = menuItem.ImageName;
                _toolStripDropDownButtonNavigate.Text = menuItem.Text;
                GlobalSceneContext context = _activeScene3D;
                if (context != null)
                {
                    // The menu item's Tag must hold an Annotation3D.BB3DNavigateType; the
                    // render-mode and lighting items follow the same rule with their own enums.
                    context.BB3DNavigate = (Annotation3D.BB3DNavigateType)menuItem.Tag;
                    context.OnSelectNavigation(true);
                    Analytics.EventTrack(AnalyticsCategory.Buttons, "SelectNavigationMode" + context.BB3DNavigate.ToString());
                }

                // The item is checked even when there is no active scene, while render mode and
                // lighting only check an item when a scene exists.
                menuItem.Checked = true;
            }
        }

        private void OnPerspectiveSwitch(object sender, EventArgs e)
        {
            GlobalSceneContext context = _activeScene3D;
            if (context != null)
            {
                // Any other projection type leaves both the scene and the button unchanged.
                switch (context.RenderState.Projection.Type)
                {
                    case Projection3D.ProjectionTypeEnum.Perspective:
                        context.SetProjectionType(Projection3D.ProjectionTypeEnum.Orthogonal);
                        // The button shows the action it will take next, so after switching to
                        // orthogonal it offers perspective.
                        _toolStripButtonProjectionType.Text = CoreLoc.Translated.StrSwitchToOrthogonal;
                        _toolStripButtonProjectionType.ImageName = "_3DPerspective";
                        break;
                    case Projection3D.ProjectionTypeEnum.Orthogonal:
                        context.SetProjectionType(Projection3D.ProjectionTypeEnum.Perspective);
                        _toolStripButtonProjectionType.Text = CoreLoc.Translated.StrSwitchToPerspective;
                        _toolStripButtonProjectionType.ImageName = "_3DOrthographic";
                        break;
                    default:
                        return;
                }
                context.UpdateProjection(true);
            }
        }

        private void OnRenderMode(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
            {
                foreach (object item in _toolStripDropDownButtonRenderMode.DropDownItems)
                {
                    ToolStripMenuItem renderModeItem = item as ToolStripMenuItem;
                    if (renderModeItem != null)
                        renderModeItem.Checked = false;
                }
                GlobalSceneContext context = _activeScene3D;
                if (context != null)
                {
                    context.RenderState.SetRenderMode((RenderMode3D.RenderModeEnum)menuItem.Tag);
                    menuItem.Checked = true;
                }
            }
        }

        private void OnLighting(object pSender, EventArgs e)
        {
            ToolStripMenuItem menuItem = pSender as ToolStripMenuItem;
            if (menuItem != null)
            {
                foreach (object item in _toolStripDropDownButtonLighting.DropDownItems)
                {
                    ToolStripMenuItem renderModeItem = item as ToolStripMenuItem;
                    if (renderModeItem != null)
                        renderModeItem.Checked = false;
                }

                GlobalSceneContext context = _activeScene3D;
                if (context != null)
                {
                    context.RenderState.LightingMode = (Lighting3D.Lighting3DEnum)menuItem.Tag;
                    menuItem.Checked = true;

                    // Changing the mode alone does not re-light the scene, so lighting is updated
                    // and the view redrawn.
                    context.UpdateLighting();
                    context.InvalidateAll();
                }
            }
        }
        private void OnTransformToggle(object sender, EventArgs e)
        {
            GlobalSceneContext context = _activeScene3D;
            if (context != null)
            {
                // The button image follows the value read back from the context after the toggle.
                context.TransformerEnabled = !context.TransformerEnabled;
                bool transform = context.TransformerEnabled;
                _toolStripButtonTransformToggle.ImageName = transform ? "_3DTransformerOn" : "_3DTransformerOff";
            }
        }
        private void OnSectionPlaneToggle(object sender, EventArgs e)
        {
            GlobalSceneContext context = _activeScene3D;
            if (context != null)
            {
                context.EnableSectionPlane(!context.CrossSectionEnabled);
                bool crossSection = context.CrossSectionEnabled;
                _toolStripSplitButtonCrossSectionToggle.Text = crossSection ? CoreLoc.Translated.StrHideCrossSection : (CoreLoc.Translated.StrShowCrossSection);
                _toolStripSplitButtonCrossSectionToggle.ImageName = crossSection ? "_3DCrossSectionOn" : "_3DCrossSectionOff";

                _toolStripMenuItemCrossSectionToggle.Text = _toolStripSplitButtonCrossSectionToggle.Text;
                _toolStripMenuItemCrossSectionToggle.ImageName = crossSection ? "_3DCrossSectionOn" : "_3DCrossSectionOff";

                // Turning the plane on or off leaves the box menu item in its "show" state, since
                // the split button now stands for the plane.
                _toolStripMenuItemSectionBoxToggle.Text = CoreLoc.Translated.StrShowSectionBox;
                _toolStripMenuItemSectionBoxToggle.ImageName = "_3DSectionBoxOff";

                // Both handlers are removed before one is added back, so the split button always
                // has exactly one click handler, for the mode last used; removing a handler that
                // is not attached does nothing.
                _toolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionPlaneToggle;
                _toolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionBoxToggle;
                _toolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionPlaneToggle;
            }
        }

        private void OnSectionBoxToggle(object sender, EventArgs e)
        {
            GlobalSceneContext context = _activeScene3D;
            if (context != null)
            {
                context.EnableSectionBox(!context.CrossSectionEnabled);
                bool crossSection = context.CrossSectionEnabled;
                _toolStripSplitButtonCrossSectionToggle.Text = crossSection ? CoreLoc.Translated.StrHideSectionBox : (CoreLoc.Translated.StrShowSectionBox);
                _toolStripSplitButtonCrossSectionToggle.ImageName = crossSection ? "_3DSectionBoxOn" : "_3DSectionBoxOff";

                // The plane menu item is reset to "show" while the box is the active cross-section
                // mode.
                _toolStripMenuItemCrossSectionToggle.Text = CoreLoc.Translated.StrShowCrossSection;
                _toolStripMenuItemCrossSectionToggle.ImageName = "_3DCrossSectionOff";

                _toolStripMenuItemSectionBoxToggle.Text = _toolStripSplitButtonCrossSectionToggle.Text;
                _toolStripMenuItemSectionBoxToggle.ImageName = crossSection ? "_3DSectionBoxOn" : "_3DSectionBoxOff";

                // Same single-handler rule as for the section plane: after this the split button's
                // click toggles the section box.
                _toolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionPlaneToggle;
                _toolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionBoxToggle;
                _toolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionBoxToggle;
            }
        }

        private void OnCrossSectionAlignCamara(object sender, EventArgs e)
        {
            GlobalSceneContext context = _activeScene3D;
            if (context?.Annotation3D != null)
            {
                // Aligning the camera needs a cutting plane, so the plane is turned on first
                // through the same handler, which also updates the buttons and rebinds the
                // split-button click.
                if (!context.CrossSectionEnabled)
                    OnSectionPlaneToggle(sender, e);

                context.AlignCameraWithCuttingPlane();
            }
        }

        private void OnBackColorSelected(Color pSelectedColor)
        {
            GlobalSceneContext context = _activeScene3D;
            if (context?.RenderState != null)
                context.RenderState.BackgroundColor = pSelectedColor.ToBBColor();
        }

        private BB3DControl GetActiveBB3DControl()
        {
            var dc = Redline.Core.ActiveDocumentContext;
            BB3DControl control = null;
            if (dc?.ActiveScene3D != null)
                control = ((DocumentCanvas)dc.DocumentCanvas).Get3DControl(dc.ActiveScene3D.Annotation3D);

            return control;
        }

        /// <summary>
        /// Occurs when the seach box text changes.
        /// </summary>
        /// <param name="sender">Sender is media of origin</param>
        /// <param name="e">Event args</param>
        private void SearchBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                // This flag is set for the whole handler and cleared in finally, so other code can
                // tell a change came from the search, even when the method returns early.
                _inSearchTextChanged = true;

                if (_documentContext == null)
                    return;

                var partFilterInfo = GetPartFilterInfo(_documentContext);

                // A search replaces any column filtering: filters are cleared and the list rebuilt
                // before searching, so the two never combine. A FilterAll state also toggles
                // markups back first.
                if (partFilterInfo.FilteringEnabled || partFilterInfo.FilterAll)
                {
                    if (partFilterInfo.FilterAll)
                        partFilterInfo.ToggleMarkups();

                    partFilterInfo.Clear();
                    partFilterInfo.FilteringEnabled = false;
                    RebuildPartList(_documentContext);
                    Redline.Core.DoViewRefresh(_documentContext.Document, GraphicsUtil.RefreshFlags.Rebuild);
                }
                // The null-conditional is only defensive; GetPartFilterInfo has already been
                // dereferenced above.
                _clearFilters.Enabled = partFilterInfo?.HasFilteredColumns ?? false;

                bool pFullSearch = true;
                string pText = _searchBox.Text;

                // We don't need to do a full search if the text appended
                if (!string.IsNullOrEmpty(_lastSearch) && pText.StartsWith(_lastSearch))
                    pFullSearch = false;

                if (string.IsNullOrEmpty(_lastSearch))
                {
                    Analytics.EventTrack(AnalyticsCategory.Buttons, "BeginModelTreeSearch");
                }

                bool modelPartsChanged = false;
                bool markupTextChanged = false;
                // Top-level nodes are matched but never hidden here; only their descendants go
                // through ProcessSearchNode.
                foreach (TLNode node in TLView.Nodes)
                {
                    bool parentIsMatch = node.Search(pText, true);
                    foreach (TLNode subNode in node.Children)
                    {
                        // Markups are current top-level nodes,
                        // and parts have those nodes as parents.
                        // So we must check here if the parent (markup) is a match,
                        // and then pass that info down to the parts.
                        if (ProcessSearchNode(subNode, pText, pFullSearch, parentIsMatch, ref modelPartsChanged))
                        {
                            if (!string.IsNullOrEmpty(pText))
                            {
                                markupTextChanged = true;
                                node.SetCollapse(false);
                            }
                        }
                    }
                }

                _lastSearch = pText;

                // Hidden flags changed above, so row locations are recomputed before the scene is
                // redrawn.
                TLView.RebuildLocations(true);

                // The 3D view is only invalidated when some visibility or transparency actually
                // changed.
                if (modelPartsChanged || markupTextChanged)
                {
                    var scene3D = _activeScene3D;
                    scene3D?.InvalidateAll();
                }
            }
            finally
            {
                _inSearchTextChanged = false;
            }
        }

        private bool ProcessSearchNode(TLNode pNode, string pText, bool pFullSearch, bool parentIsMatch, ref bool visibilityChanged)
        {
            // On an incremental search a hidden node and its whole subtree stay hidden and report
            // no match.
            if (!pFullSearch && pNode.Hidden)
                return false;

            // A node matches if its own text matches or any ancestor matched, so every part under
            // a matching group stays visible.
            var isMatch = (pNode.Search(pText, true)) || parentIsMatch;
            var nodeMatch = isMatch;

            foreach (TLNode subNode in pNode.Children)
            {
                // Markups are current top-level nodes,
                // and parts have those nodes as parents.
                // So we must check here if the parent (markup) is a match,
                // and then pass that info down to the parts.
                if (ProcessSearchNode(subNode, pText, pFullSearch, isMatch, ref visibilityChanged) || parentIsMatch)
                {
                    var sceneNode = subNode.Tag as SceneNode;
                    // A matching child is made opaque again only when this node matched too, not
                    // when the match came only from its own subtree.
                    if (sceneNode != null && isMatch)
                        sceneNode.ForceTransparent = false;

                    nodeMatch = true;

                    if (!string.IsNullOrEmpty(pText))
                        pNode.SetCollapse(false);
                }
            }

            // If a child is a match, then we should not hide this node.
            if (nodeMatch)
                isMatch = true;

            // Visibility is only written when it changes, so visibilityChanged counts real
            // transitions.
            if (pNode.Hidden != !isMatch)
            {
                pNode.Hidden = !isMatch;
                var markup = pNode.Tag as SceneNode;
                // Hiding a node marks its scene node transparent, but showing it again does not
                // clear a transparency that is already set; only the matching-child path above
                // clears it.
                if (markup != null && !markup.ForceTransparent)
                    markup.ForceTransparent = pNode.Hidden;
                visibilityChanged = true;
            }

            return nodeMatch;
        }

        private bool ProcessFilterNode(IDocumentContextCore dc, TLNode node, bool forceVisible = false)
        {
            // FilterGroupNode decides this node's own visibility. forceVisible is passed as the
            // inverse of the parent's result, and a group node that receives it is treated as not
            // visible.
            bool visible = FilterGroupNode(dc, node);

            // Group nodes reached with forceVisible are marked not visible; leaves keep the
            // filter's result.
            if (forceVisible && node.ChildCount > 0)
                visible = false;

            bool shouldChildrenBeVisible = visible;
            foreach (TLNode subNode in node.Children)
            {
                if (!ProcessFilterNode(dc, subNode, !visible))
                    shouldChildrenBeVisible = false;
            }

            // The node's Hidden flag follows the combined result for itself and all its children.
            node.Hidden = shouldChildrenBeVisible;

            // If its a leaf node, we need to tell the renderer to hide its 3D content
            if (node.Children.Count == 0)
            {
                if (node.Tag is SceneNode sceneNode && !sceneNode.ForceTransparent)
                    sceneNode.ForceTransparent = node.Hidden;
            }

            return shouldChildrenBeVisible;
        }

        /// <summary>
        /// Builds the context menu for the selected tree nodes.
        /// </summary>
        public override BBContextMenuStrip BuildContextMenu()
        {
            BBContextMenuStrip menu = new BBContextMenuStrip();
            _copyNodeMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrCopy, "Copy", new EventHandler(OnCopyNode));
            _expandCollapseNodeMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrExpand, null, new EventHandler(OnExpandCollapseNode));
            menu.Items.AddRange(new ToolStripItem[] { _copyNodeMenuItem, _expandCollapseNodeMenuItem });

            // Rows whose Tag is not a SceneNode add null entries to this list.
            List<SceneNode> selectedParts = TLView.SelectedNodes.Select(node => node.Tag as SceneNode).ToList();
            List<ToolStripItem> partItems = GetPartContextMenuItems(selectedParts);
            menu.Items.Add(new NorraReltripSeparator());
            menu.Items.AddRange(partItems.ToArray());
            return menu;
        }

        private void OnCopyNode(object sender, EventArgs e)
        {
            // The text to copy must be placed in the menu item's Tag; nothing is copied when it is
            // empty.
            string text = (sender as ToolStripMenuItem).Tag as string;
            if (!string.IsNullOrEmpty(text))
                Clipboard.SetText(text);
        }

        private void OnExpandCollapseNode(object sender, EventArgs e)
        {
            if (TLView.SelectedNode != null)
                TLView.SelectedNode.Collapsed = !TLView.SelectedNode.Collapsed;
        }

        /// <summary>
        /// The tree list view control.
        /// </summary>
        public TLView TLView { get; private set; }

        /// <summary>
        /// Gets the document context.
        /// </summary>
        /// <remarks>
        /// This value maybe <c>null</c>.
        /// Setting this to <c>null</c> rebuilds the row data.
        /// </remarks>
        public DocumentContext DocumentContext
        {
            get => _documentContext;

            private set
            {
                // The expansion state is keyed by the outgoing document's full file name, so two
                // contexts on the same file share one entry and the last one saved wins.
                if (_documentContext != null)
                {
                    // This runs before the field changes, while the old context's document can
                    // still be read.
                    _documentRootNodeExpansionState[_documentContext.Document.FullFileName] = TLView.RootNodeExpansionState;
                }
                _documentContext = value;
            }
        }

        /// <summary>
        /// Creates a new list of the default Mirilix columns for this tab.
        /// </summary>
        public List<TLColumn> DefaultColumns
        {
            // A new list is made on each call, but the column objects in it are shared.
            get { return new List<TLColumn>() { ColumnName, _columnColor, _columnVisible, ColumnRenderMode }; }
        }

        /// <summary>
        /// Gets the name column.
        /// </summary>
        public TLColumn ColumnName { get; }

        public TLColumn ColumnRenderMode { get; }

        /// <summary>
        /// Gets the currently selected table view node.
        /// </summary>
        public TLNode SelectedNode
        {
            get { return TLView.SelectedNode; }
        }

        private bool TLViewOnBeforeMouseWheel(object sender, MouseEventArgs e)
        {
            // The point goes from TLView client coordinates to screen and then to this tab's
            // client coordinates.
            var pointInScreenCoordinates = TLView.PointToScreen(e.Location);
            pointInScreenCoordinates = this.PointToClient(pointInScreenCoordinates);

            // If our mouse coordinates are inside this control but outside of the TLView, we don't actually want to be under the mouse...
            if (ClientRectangle.Contains(pointInScreenCoordinates))
            {
                return true;
            }

            _inputManager.MouseWheel(TLView, e);

            return false;
        }

        /// <summary>
        /// Handle mouse wheel events
        /// </summary>
        /// <param name="sender">Sender is media of origin</param>
        /// <param name="e">event args</param>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            var control = sender as Control;
            if (control != null)
            {
                var pointInScreenCoordinates = control.PointToScreen(e.Location);
                var pointInThisClientCoordinates = TLView.PointToClient(pointInScreenCoordinates);
                // The wheel arguments are rebuilt in TLView client coordinates so hit-testing and
                // scrolling work on the right rows whatever control sent the event.
                e = new MouseEventArgs(e.Button, e.Clicks, pointInThisClientCoordinates.X, pointInThisClientCoordinates.Y,
                    e.Delta);
            }
            TLView.DoMouseWheel(TLView, e);
        }

        /// <summary>
        /// When key down events happen in the TLView, we need to transmit
        /// the events here so that the document keyboard commands can be
        /// recognized
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the key event</param>
        private void TLViewOnKeyDownExtra(object sender, KeyEventArgs e)
        {
            // TLView key events are passed to the base DockTab handlers so document keyboard
            // commands still fire; the tab's own overrides below ignore keys so they are not
            // handled twice.
            base.OnKeyDown(sender, e);
        }

        /// <summary>
        /// When key up events happen in the TLView, we need to transmit
        /// the events here so that the document keyboard commands can be
        /// recognized
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the key event</param>
        private void TLViewOnKeyUpExtra(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
        }

        /// <summary>
        /// Key down events on the tab itself are ignored.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Key up events on the tab itself are ignored.
        /// </summary>
        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Key press events on the tab itself are ignored.
        /// </summary>
        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }
        /// <summary>
        /// Gets the default <see cref="DockSideEnu"/>.
        /// </summary>
        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Bottom; }
        }
        /// <summary>
        /// Gets additional data associated with a part.
        /// </summary>
        /// <param name="part">the part</param>
        /// <param name="pKey">the key for which data to obtain</param>
        /// <param name="pGetGroupDataIfAvailable">true to grab information
        /// off the group's properties, if it exists.
        /// </param>
        /// <param name="pColumnName">The column name for <paramref name="pKey"/></param>
        /// <param name="pMarkupData">The data for <paramref name="pColumnName"/>.</param>
        public void GetData(SceneNode part, string pKey, bool pGetGroupDataIfAvailable, out string pColumnName, out string pMarkupData)
        {
            pColumnName = null;
            pMarkupData = null;
            TLNode node;
            // With group data requested, the group node is used when there is one, otherwise the
            // part's own node. Both outputs stay null when no node or no column key matches.
            if (!pGetGroupDataIfAvailable)
                node = FindNode(part);
            else
                node = FindGroupNode(part) ?? FindNode(part);

            if (node == null)
                return;

            foreach (TLColumn col in TLView.TLColumns)
            {
                // The first column whose key matches wins.
                if (col.Key == pKey)
                {
                    pColumnName = col.Text;
                    pMarkupData = node.GetSubItem(col).GetSummaryString(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the built-in <see cref="TLColumn"/> for a given key, or null if the key is not found.
        /// </summary>
        /// <param name="key">The key for the column.</param>
        public TLColumn GetBuiltInColumn(string key)
        {
            // Returns null for an unknown key instead of throwing.
            return !_builtInColumns.TryGetValue(key, out TLColumn column) ? null : column;
        }

        /// <summary>
        /// The event handler for resuming the refresh, used when
        /// 3D markups are created/deleted.
        /// </summary>
        private void RedlineOnResumeRefresh()
        {
            _suspendRefresh = false;

            // Markup creation or deletion during the suspension may set the rebuild flag;
            // otherwise a light rebuild of the rows is enough.
            if (_rebuildRequiredOnResume)
                RebuildPartList(_documentContext);
            else
                TLView.Rebuild(false);

            RefreshDisplay();
        }

        /// <summary>
        /// The event handler for suspending the refresh, used when
        /// 3D markups are created/deleted.
        /// </summary>
        private void RedlineOnSuspendRefresh()
        {
            _suspendRefresh = true;
            // Each suspension starts with no rebuild pending, so a full rebuild only happens if
            // something in that window asks for it.
            _rebuildRequiredOnResume = false;
        }

        /// <summary>
        /// The event handler for when the redline is fully loaded
        /// </summary>
        private void RedlineOnRedlineLoadComplete()
        {
            // The DPI is the redline's base scale multiplied by 72 points per inch; for example, a
            // base scale of 1.25 gives 90.
            TLView.UpdateDPI(Redline.BaseScaleX * 72, Redline.BaseScaleY * 72);
            Refresh();
        }

        /// <summary>
        /// The event handler for when the user has made changes to the
        /// Revu preferences.
        /// </summary>
        private void PreferenceKegOnPreferencesUpdated()
        {
            TLView.WordWrap = APreferences.Keg.MarkupTabWordWrap;

            // Switching between rich and plain text changes how cells are built, so it needs a
            // full rebuild; word wrap only needs a redraw.
            if (_useRichText != APreferences.Keg.MarkupTabUseRichText)
            {
                _useRichText = APreferences.Keg.MarkupTabUseRichText;
                RebuildPartList(_documentContext);
            }

            RefreshDisplay();
        }

        /// <summary>
        /// The event handler to determine if the 3d control should be removed when
        /// the user closes the document.
        /// </summary>
        /// <param name="pDocument">the closing document.</param>
        /// <param name="pExiting">true if Revu is exiting.</param>
        private void DocumentsOnDocClosed(Document pDocument, bool pExiting)
        {
            if (ReferenceEquals(pDocument, _activeScene3D?.Annotation3D?.Document))
                ChangeDocumentContext(null);

            // The close is handled before the thread check so the tree lets go of the closing
            // document at once; the rest is marshalled to the UI thread, where the method runs a
            // second time and repeats the ReferenceEquals check, which is harmless because
            // ChangeDocumentContext(null) is then reached again only if the scene still belongs to
            // that document.
            var invoker = Revu.Application.GetInvoker();
            if (invoker.InvokeRequired)
            {
                invoker.BeginInvoke(new Action(delegate () { DocumentsOnDocClosed(pDocument, pExiting); }));
                return;
            }
            // Forgets the per-document PRC warning flag, so a document opened again later can warn
            // again; Remove on a missing key does nothing.
            _hasShownPRCWarningDict.Remove(pDocument);
            RefreshDisplay();
        }

        /// <summary>
        /// Redline refresh 3D table based on document
        /// </summary>
        private void DocumentsOnDocSaved(Document pDocument)
        {
            if (_documentContext == null || _documentContext.Document != pDocument)
                return;

            // The rebuild is queued on the UI thread. _documentContext is read when the queued
            // call runs, not when the document was saved.
            Redline.Core?.GetInvoker()?.BeginInvoke(new Action(() =>
            {
                RebuildPartList(_documentContext);
            }));
        }

        /// <summary>
        /// The event handler to determine if the document context was opened.
        /// </summary>
        /// <param name="pDocumentContext">the document context.</param>
        /// <param name="pActive">true if the document context is active.</param>
        private void RedlineOnDocumentContextOpened(IDocumentContextCore pDocumentContext, bool pActive)
        {
            if (!pActive)
                return;

            ChangeDocumentContext(pDocumentContext as DocumentContext);
            RefreshDisplay();
        }

        /// <summary>
        /// the event handler for units change
        /// </summary>
        /// <param name="pNewUnits">the new units</param>
        private void UnitsManagerOnUnitsChanged(UnitsEnu pNewUnits)
        {
            RebuildPartList(_documentContext);
        }
        /// <summary>
        /// The event handler to determine if the 3d annotations switch.
        /// </summary>
        private void RedlineOnAnnotation3DSwitch()
        {
            var activeScene = _documentContext?.ActiveScene3D;
            // When the active scene has not changed, this event neither rebuilds nor refreshes
            // anything.
            if (ReferenceEquals(_activeScene3D, activeScene))
                return;

            RebuildPartList(_documentContext);
            RefreshDisplay();
        }

        /// <summary>
        /// The event handler to determine if the document context was switched.
        /// </summary>
        /// <param name="pDocumentContext">the document context.</param>
        private void RedlineOnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            SpinnerStop();

            // Stop rebuild until the document is fully loaded.
            DocumentContext context = pDocumentContext as DocumentContext;
            // A context that is not yet Opened is only recorded, so the tree is not built from a
            // half-loaded document; the build happens later through the opened or
            // annotations-loaded handlers.
            if (context != null && !context.Opened)
            {
                // Going through the property setter stores the outgoing document's root expansion
                // state before the field is replaced.
                DocumentContext = context;
                return;
            }

            ChangeDocumentContext(context);
            RefreshDisplay();
        }

        /// <summary>
        /// The event handler when the document context closes.
        /// </summary>
        /// <param name="pDocumentContext">the document context.</param>
        private void RedlineOnDocumentContextClose(IDocumentContextCore pDocumentContext)
        {
            // Only the tab's own document closing clears the tree; closing other documents is
            // ignored.
            if (ReferenceEquals(_documentContext, pDocumentContext))
            {
                SpinnerStop();

                RebuildPartList(null);
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Redline on annotations loaded.
        /// </summary>
        private void RedlineOnAnnotationsLoaded(Document pDocument)
        {
            // If the loaded document is ours and fully loaded, rebuild our tree after the
            // markups have fully loaded.
            if (_documentContext != null && ReferenceEquals(_documentContext.Document, pDocument) &&
                Document.IsLoaded(pDocument))
            {
                RebuildPartList(_documentContext);
            }
        }
    }
}
