/*
 * Keeps a docked 3D-model panel in step with the 3D annotation of the active document, and carries
 * out the panel's view and part commands. RefreshFromDocument reads the active annotation and its
 * BB3DControl, reselects the matching view node, and sets the enabled state, values and icons of
 * every toolbar item and cross-section control. Most view handlers look up the same document
 * context, annotation and control, act only when the document allows editing, and wrap each change
 * in TransactionStart/TransactionEnd, cancelling the transaction when an exception is reported.
 * Afterwards they reset the selection through SelectNode and refresh the hover bar. The shared
 * m_updating flag is set during a full refresh and during RefreshPart, so RefreshPart does nothing
 * while either one is running.
 */
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.Tabs.Model3D;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dock;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer
    {
        #region Controls
        /// <summary>
        /// Rebuilds the panel's whole state from the active document; it is safe to call from any
        /// thread and always does its work on the UI thread.
        /// </summary>
        internal void RefreshFromDocument()
        {
            // A call from a worker thread is re-dispatched with Invoke and then returns, so the
            // body below only ever runs on the control's own thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(RefreshFromDocument));
                return;
            }
            // Stays true unless the previously selected node is kept while the select-view timer
            // is still running; in that case the timers are left alone so the pending selection
            // can still fire.
            bool refreshTimers = true;
            try
            {
                // Set for the whole refresh and cleared in the finally block, so RefreshPart skips
                // its work while the controls are being rewritten.
                m_updating = true;
                BB3DControl control = null;
                Annotation3D annotation3D = null;
                DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
                if (documentContext != null)
                {
                    // With more than one view selected, the user's selection is left untouched;
                    // with one or none, it is cleared first and rebuilt from the current view
                    // below.
                    bool multiSelect = TLViewManageViews.SelectedNodes.Count > 1;
                    TreeListView.TLNode lastSelectedNode = m_viewTreeView.SelectedNode;
                    if (!multiSelect)
                    {
                        m_viewTreeView.SelectedNode = null;
                    }
                    annotation3D = documentContext.ActiveAnnotation3D;
                    control = documentContext.DocumentCanvas.Get3DControl(annotation3D);
                    // The hash decides what is refreshed: no annotation resets it to -1, the same
                    // annotation only re-syncs the selected view, and a different annotation
                    // rebuilds the part tree.
                    if (annotation3D == null)
                    {
                        m_lastAnnotationHash = -1;
                    }
                    else if (annotation3D.GetHashCode() == m_lastAnnotationHash)
                    {
                        // Only an unchanged annotation with a non-empty view list gets its view
                        // node reselected; if no node matches, the selection cleared above stays
                        // null.
                        if (!multiSelect && m_viewTreeView.Nodes.Count > 0)
                        {
                            string viewName = null;
                            if (annotation3D.CommandCenter.RenderState.CurrentView != null)
                            {
                                viewName = annotation3D.CommandCenter.RenderState.CurrentView.InternalName;
                                // Views without an internal name are matched by their external
                                // name.
                                if (string.IsNullOrEmpty(viewName))
                                {
                                    viewName = annotation3D.CommandCenter.RenderState.CurrentView.ExternalName;
                                }
                            }
                            foreach (TreeListView.TLNode node in m_viewTreeView.Nodes)
                            {
                                // Each node whose view matches by name is handled; the loop keeps
                                // going after a match.
                                if ((node.Tag as View3D).EqualsName(viewName))
                                {
                                    // The matching node is selected and scrolled into view when it
                                    // was already the selection or when nothing was selected.
                                    // Otherwise the user's previous choice is restored instead of
                                    // jumping to the current view.
                                    if (node == lastSelectedNode || lastSelectedNode == null)
                                    {
                                        m_viewTreeView.SelectedNode = node;
                                        m_viewTreeView.ForceNodeVisible(node, false);
                                    }
                                    else
                                    {
                                        m_viewTreeView.SelectedNode = lastSelectedNode;
                                        if (m_selectViewRefreshTimer.Enabled)
                                        {
                                            refreshTimers = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        RefreshPartTree(false);
                    }
                }
                // Adding, deleting and making a view the default all need an annotation whose
                // document permits editing. Updating a view and the display menus only need an
                // annotation.
                bool has3DIn = (annotation3D != null && annotation3D.Document.DocSecurityFlags.CanEdit);
                TreeListView.TLNode selectedNode = m_viewTreeView.SelectedNode;
                m_addViewTBB.Enabled = has3DIn;
                m_updateViewTBB.Enabled = (annotation3D != null);
                m_deleteViewTBB.Enabled = (selectedNode != null ? has3DIn : false);
                // Move down needs a following sibling. For example, with 3 views the node at index
                // 2 gives 2 < 2, which is false, so the button is disabled.
                m_moveDownTBB.Enabled = (selectedNode != null && selectedNode.ChildIndex < m_viewTreeView.Nodes.Count - 1);
                // Move up needs a preceding sibling, so the node at index 0 disables it.
                m_moveUpTBB.Enabled = (selectedNode != null && selectedNode.ChildIndex > 0);
                m_makeDefaultTBB.Enabled = (selectedNode != null ? has3DIn : false);
                m_navigationModeMenu.Enabled = (annotation3D != null);
                m_displayModeMenu.Enabled = (annotation3D != null);
                m_animationMenu.Enabled = (annotation3D != null);
                m_projectTB.Enabled = (annotation3D != null);
                m_renderModeMenu.Enabled = (annotation3D != null);
                m_lightingMenu.Enabled = (annotation3D != null);
                m_sectionCapsMenu.Enabled = (annotation3D != null);
                m_crossSectionSplitMenu.Enabled = (annotation3D != null);
                m_transformerTBB.Enabled = (annotation3D != null);
                // A render state with a current view is required before the cross-section manager
                // is read; without one, curSb and curSp stay null and the reset branch below runs.
                bool hasRenderState = (annotation3D == null || annotation3D.CommandCenter.RenderState.CurrentView == null) ? false : true;
                SectionBox curSb = hasRenderState ? annotation3D.CommandCenter.RenderState.CrossSectionManager.SectionBox : null;
                SectionPlane curSp = hasRenderState ? annotation3D.CommandCenter.RenderState.CrossSectionManager.GetActiveSectionPlane(m_activeSectionAxis) : null;
                // The section-box panel is shown only when the box is the active cross-section
                // type, exists and is enabled; the six edges are then loaded as percentages of the
                // control's part group.
                if (hasRenderState && annotation3D.CommandCenter.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionBox
                    && curSb != null && annotation3D.CommandCenter.RenderState.CrossSectionManager.IsCrossSectionEnabled)
                {
                    // The section box is being used as cross section.
                    m_axisPanel.Visible = false;
                    // The section-box scroll bars and the plane axis panel share space, so exactly
                    // one of them is visible in each branch.
                    m_scrollBarPanel.Visible = true;

                    m_scrollBarLeft.Value = (decimal)curSb.GetLeftPercentage(control.CommandCenter.PartGroup);
                    m_scrollBarRight.Value = (decimal)curSb.GetRightPercentage(control.CommandCenter.PartGroup);
                    m_scrollBarTop.Value = (decimal)curSb.GetTopPercentage(control.CommandCenter.PartGroup);
                    m_scrollBarBottom.Value = (decimal)curSb.GetBottomPercentage(control.CommandCenter.PartGroup);
                    m_scrollBarFront.Value = (decimal)curSb.GetFrontPercentage(control.CommandCenter.PartGroup);
                    m_scrollBarBack.Value = (decimal)curSb.GetBackPercentage(control.CommandCenter.PartGroup);

                    m_scrollBarLeftEdit.Enabled = true;
                    m_scrollBarLeftLabel.Enabled = true;

                    m_scrollBarRightEdit.Enabled = true;
                    m_scrollBarRightLabel.Enabled = true;

                    m_scrollBarTopEdit.Enabled = true;
                    m_scrollBarTopLabel.Enabled = true;

                    m_scrollBarBottomEdit.Enabled = true;
                    m_scrollBarBottomLabel.Enabled = true;

                    m_scrollBarFrontEdit.Enabled = true;
                    m_scrollBarFrontLabel.Enabled = true;

                    m_scrollBarBackEdit.Enabled = true;
                    m_scrollBarBackLabel.Enabled = true;

                    m_scrollBarLeft.Enabled = true;
                    m_scrollBarRight.Enabled = true;
                    m_scrollBarTop.Enabled = true;
                    m_scrollBarBottom.Enabled = true;
                    m_scrollBarFront.Enabled = true;
                    m_scrollBarBack.Enabled = true;

                    m_scrollBarPercentLabel.Enabled = true;
                    m_resetScrollBarTBB.Enabled = true;
                }
                else if (hasRenderState && annotation3D.CommandCenter.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane
                    && curSp != null && curSp.Enabled)
                {
                    // The section plane is being used as cross section.
                    m_axisPanel.Visible = true;
                    // An enabled section plane shows the axis panel, filled from the plane's
                    // viewing axis, offset percentage, X and Y rotations, and view-state and
                    // up-axis strings.
                    m_scrollBarPanel.Visible = false;

                    // The combo box index is taken directly from the axis enum's integer value, so
                    // the combo items must stay in enum order.
                    m_axisComboBox.SelectedIndex = (int)curSp.GetActiveViewingAxis();
                    m_sliderBar.Value = (decimal)curSp.GetPercentOffset(control.CommandCenter.PartGroup);
                    m_rotationXBox.Value = (decimal)curSp.GetSectionViewRotationX();
                    m_rotationYBox.Value = (decimal)curSp.GetSectionViewRotationY();

                    m_stateTBTB.Text = curSp.GetViewStateString();
                    m_axisTBTB.Text = curSp.GetUpAxisString();

                    m_stateTBLabel.Enabled = true;
                    m_axisTBLabel.Enabled = true;
                    m_stateTBTB.Enabled = true;
                    m_axisTBTB.Enabled = true;
                    m_axisLabel.Enabled = true;
                    m_sliderLabel.Enabled = true;
                    m_rotationXLabel.Enabled = true;
                    m_axisComboBox.Enabled = true;
                    m_sliderBar.Enabled = true;
                    m_rotationXBox.Enabled = true;
                    m_rotationYBox.Enabled = true;
                    m_rotationYLabel.Enabled = true;
                    m_captureTBB.Enabled = true;
                }
                else
                {
                    // With no active cross-section, both sets of controls are reset: edges to 100
                    // percent, slider and rotations to 0, and the axis combo to no selection (-1).
                    // Everything is disabled.
                    m_axisPanel.Visible = true;
                    m_scrollBarPanel.Visible = false;

                    m_scrollBarLeft.Value = 100;
                    m_scrollBarRight.Value = 100;
                    m_scrollBarTop.Value = 100;
                    m_scrollBarBottom.Value = 100;
                    m_scrollBarFront.Value = 100;
                    m_scrollBarBack.Value = 100;

                    m_scrollBarLeftEdit.Enabled = false;
                    m_scrollBarLeftLabel.Enabled = false;

                    m_scrollBarRightEdit.Enabled = false;
                    m_scrollBarRightLabel.Enabled = false;

                    m_scrollBarTopEdit.Enabled = false;
                    m_scrollBarTopLabel.Enabled = false;

                    m_scrollBarBottomEdit.Enabled = false;
                    m_scrollBarBottomLabel.Enabled = false;

                    m_scrollBarFrontEdit.Enabled = false;
                    m_scrollBarFrontLabel.Enabled = false;

                    m_scrollBarBackEdit.Enabled = false;
                    m_scrollBarBackLabel.Enabled = false;

                    m_scrollBarLeft.Enabled = false;
                    m_scrollBarRight.Enabled = false;
                    m_scrollBarTop.Enabled = false;
                    m_scrollBarBottom.Enabled = false;
                    m_scrollBarFront.Enabled = false;
                    m_scrollBarBack.Enabled = false;

                    m_scrollBarPercentLabel.Enabled = false;
                    m_resetScrollBarTBB.Enabled = false;

                    m_axisComboBox.SelectedIndex = -1;
                    m_sliderBar.Value = 0;
                    m_rotationXBox.Value = 0;
                    m_rotationYBox.Value = 0;
                    m_stateTBLabel.Enabled = false;
                    m_axisTBLabel.Enabled = false;
                    m_stateTBTB.Enabled = false;
                    m_axisTBTB.Enabled = false;
                    m_axisLabel.Enabled = false;
                    m_sliderLabel.Enabled = false;
                    m_rotationXLabel.Enabled = false;
                    m_axisComboBox.Enabled = false;
                    m_sliderBar.Enabled = false;
                    m_rotationXBox.Enabled = false;
                    m_rotationYBox.Enabled = false;
                    m_rotationYLabel.Enabled = false;
                    m_captureTBB.Enabled = false;
                }
                // Menu check marks and icons below depend on the live control, so they are left as
                // they were when the annotation has no control.
                if (control != null)
                {
                    foreach (ToolStripMenuItem subItem in (m_displayModeMenu as ToolStripDropDownItem).DropDownItems)
                    {
                        // The assignment sets each item's check mark and also tests it, so the
                        // drop-down button takes the icon and text of the item whose Tag equals
                        // the control's navigation type.
                        if (subItem.Checked = (control.BB3DNavigate == (Annotation3D.BB3DNavigateType)subItem.Tag))
                        {
                            (m_displayModeMenu as ToolStripDropDownItem).Image = subItem.Image;
                            (m_displayModeMenu as ToolStripDropDownItem).Text = subItem.Text;
                        }
                    }

                    // The animation item whose text equals the running animation's name is
                    // checked; a null name checks none of them and shows the play icon instead of
                    // pause.
                    string runningName = control.CommandCenter.AnimationEngine.RunningName;
                    ToolStripMenuItem runningMenu = null;
                    foreach (ToolStripItem obj in (m_animationMenu as ToolStripDropDownItem).DropDownItems)
                    {
                        runningMenu = obj as ToolStripMenuItem;
                        if (runningMenu != null)
                        {
                            runningMenu.Checked = ((obj.Text == runningName) ? true : false);
                        }
                    }
                    if (runningName == null)
                    {
                        (m_animationMenu as ToolStripDropDownItem).Image = Resources.play;
                    }
                    else
                    {
                        (m_animationMenu as ToolStripDropDownItem).Image = Resources.pause;
                    }
                    // After the loop, runningMenu holds the last drop-down entry cast to
                    // ToolStripMenuItem; that entry is enabled only when the annotation has more
                    // than one view.
                    runningMenu.Enabled = control.Annotation3D.Views.Count > 1;

                    if (control.CommandCenter.RenderState != null)
                    {
                        // The projection button offers the other mode: a perspective projection
                        // shows the switch-to-orthogonal text, and an orthographic one shows the
                        // switch-to-perspective text.
                        switch (control.CommandCenter.RenderState.Projection.Type)
                        {
                            case Projection3D.ProjectionTypeEnum.Perspective:
                                m_projectTB.Text = Resources.StrSwitchToOrthogonal;
                                m_projectTB.Image = Resources._3d_perspective;
                                break;
                            case Projection3D.ProjectionTypeEnum.Orthographic:
                                m_projectTB.Text = Resources.StrSwitchToPerspective;
                                m_projectTB.Image = Resources._3d_isometric;
                                break;
                        }

                        foreach (ToolStripItem subItem in (m_renderModeMenu as ToolStripDropDownItem).DropDownItems)
                        {
                            // Separators and other non-menu items are skipped; each menu item's
                            // Tag holds the render mode it stands for.
                            if (subItem is ToolStripMenuItem)
                            {
                                (subItem as ToolStripMenuItem).Checked = control.CommandCenter.RenderState.RenderMode == (RenderMode3D.RenderModeEnum)subItem.Tag;
                            }
                        }

                        // The counter starts at -1 and is incremented for every drop-down entry,
                        // separators included, so index 0 is always the first entry of the
                        // lighting menu.
                        int axisIndex = -1;
                        foreach (ToolStripItem subItem in (m_lightingMenu as ToolStripDropDownItem).DropDownItems)
                        {
                            axisIndex++;
                            if (subItem is ToolStripMenuItem)
                            {
                                (subItem as ToolStripMenuItem).Checked = control.CommandCenter.RenderState.LightingMode == (Lighting3D.Lighting3DEnum)subItem.Tag;
                                // The first lighting entry is enabled only when the annotation
                                // yields a viewing axis from its text.
                                if (axisIndex == 0)
                                {
                                    (subItem as ToolStripMenuItem).Enabled = control.Annotation3D.GetViewingAxisFromText() == null ? false : true;
                                }
                            }
                        }
                    }

                    m_showMarkupsTB.Checked = PreferenceKeg.Annotation3DShowMarkupIndicators;

                    m_sectionCapsMenu.Invalidate();

                    bool isCrossSectionEnabled = control.CrossSectionEnabled;
                    if (control.CommandCenter.RenderState != null)
                    {
                        // Both handlers are detached before exactly one is attached again, so
                        // repeated refreshes never stack duplicate ButtonClick subscriptions.
                        m_crossSectionSplitMenu.ButtonClick -= CrossSectionType_ButtonClick;
                        m_crossSectionSplitMenu.ButtonClick -= SectionBoxType_ButtonClick;
                        // Drop-down entry 0 is the cross-section action and entry 1 is the
                        // section-box action. The entry for the active type mirrors the button's
                        // show/hide text, and the other entry offers to show its own feature.
                        if (control.CommandCenter.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane)
                        {
                            // For section view.
                            m_crossSectionSplitMenu.Text = isCrossSectionEnabled ? Resources.StrHideCrossSection : Resources.StrShowCrossSection;
                            m_crossSectionSplitMenu.Image = isCrossSectionEnabled ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide;

                            (m_crossSectionSplitMenu as ToolStripDropDownItem).DropDownItems[0].Text = m_crossSectionSplitMenu.Text;
                            (m_crossSectionSplitMenu as ToolStripDropDownItem).DropDownItems[0].Image = isCrossSectionEnabled ? Resources._3d_cross_section_hide : Resources._3d_cross_section_show;
                            (m_crossSectionSplitMenu as ToolStripDropDownItem).DropDownItems[1].Text = Resources.StrShowSectionBox;
                            (m_crossSectionSplitMenu as ToolStripDropDownItem).DropDownItems[1].Image = Resources._3d_selection_box_off;
                            m_crossSectionSplitMenu.ButtonClick += CrossSectionType_ButtonClick;
                        }
                        else
                        {
                            // For section box.
                            m_crossSectionSplitMenu.Text = isCrossSectionEnabled ? Resources.StrHideSectionBox : Resources.StrShowSectionBox;
                            m_crossSectionSplitMenu.Image = isCrossSectionEnabled ? Resources._3d_selection_box_off : Resources._3d_selection_box_on;

                            (m_crossSectionSplitMenu as ToolStripDropDownItem).DropDownItems[0].Text = Resources.StrShowCrossSection;
                            (m_crossSectionSplitMenu as ToolStripDropDownItem).DropDownItems[0].Image = Resources._3d_cross_section_show;
                            (m_crossSectionSplitMenu as ToolStripDropDownItem).DropDownItems[1].Text = m_crossSectionSplitMenu.Text;
                            (m_crossSectionSplitMenu as ToolStripDropDownItem).DropDownItems[1].Image = isCrossSectionEnabled ? Resources._3d_selection_box_on : Resources._3d_selection_box_off;
                            m_crossSectionSplitMenu.ButtonClick += SectionBoxType_ButtonClick;
                        }
                    }

                    // The transformer button uses the off icon while the transformer is enabled
                    // and the on icon while it is disabled.
                    if (control.CommandCenter.TransformerEnabled)
                    {
                        m_transformerTBB.Image = Resources._3d_transformer_off;
                    }
                    else
                    {
                        m_transformerTBB.Image = Resources._3d_transformer_on;
                    }
                }

                // The optional extender is refreshed last, after all built-in controls have been
                // updated.
                if (m_oExtender != null)
                {
                    m_oExtender.RefreshDisplay();
                }
            }
            finally
            {
                // Cleared even when an exception escapes, so later RefreshPart calls are not
                // blocked permanently.
                m_updating = false;
                if (refreshTimers)
                {
                    ClearTimers();
                }
            }
        }

        /// <summary>
        /// Refreshes the shared hover bar's tool strip if one exists; handlers call it after
        /// changing views so its state stays current.
        /// </summary>
        private void RefreshBB3DControl()
        {
            if (BB3DControl.BB3DHoverBar != null)
            {
                BB3DControl.BB3DHoverBar.RefreshToolStrip();
            }
        }

        /// <summary>
        /// Adds a new view to the editable active annotation. The view is built by the dialog from
        /// the control and added only when the dialog returns Yes.
        /// </summary>
        private void AddView_Click(object sender, EventArgs e)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            Annotation3D annot3D = null;
            BB3DControl control = null;
            if (documentContext != null)
            {
                annot3D = documentContext.ActiveAnnotation3D;
                control = documentContext.DocumentCanvas.Get3DControl(annot3D);
                if (annot3D != null && control != null && annot3D.Document.DocSecurityFlags.CanEdit)
                {
                    Dialog3DView myDialog = new Dialog3DView();
                    // The true flag puts the dialog in add mode; UpdateView3D_Click passes false
                    // and also handles OK.
                    myDialog.Init(control, true);
                    if (myDialog.ShowDialog(this) == DialogResult.Yes)
                    {
                        try
                        {
                            // The addition runs inside one document transaction tied to the active
                            // page position, so a failure can be cancelled as a unit.
                            annot3D.Document.TransactionStart(Resources.StrAdd3DView, DocTransRebuildEnum.doc, documentContext.GetPagePosition(documentContext.ActivePageIndex));
                            annot3D.AddView(myDialog.GetView3D(), control.CommandCenter.PartGroup, false);
                            annot3D.Document.TransactionEnd();
                        }
                        catch (Exception ex)
                        {
                            // Any error is reported, and the open transaction is cancelled instead
                            // of left pending.
                            PDFUtil.Report.Err(ex);
                            annot3D.Document.TransactionCancel(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts an inline rename of the selected view node; nothing happens unless the document
        /// is editable and the node carries a View3D.
        /// </summary>
        private void UpdateView_Click(object sender, EventArgs e)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            Annotation3D annot3D = null;
            if (documentContext != null)
            {
                annot3D = documentContext.ActiveAnnotation3D;
                if (annot3D != null && annot3D.Document.DocSecurityFlags.CanEdit)
                {
                    TreeListView.TLNode selectedNode = m_viewTreeView.SelectedNode;
                    if (selectedNode != null && selectedNode.Tag is View3D)
                    {
                        EditTextBox(selectedNode);
                    }
                }
            }
        }

        /// <summary>
        /// Edits or adds a view through the dialog. OK either replaces the existing view or adds
        /// the returned one; Yes always adds a new view.
        /// </summary>
        private void UpdateView3D_Click(object sender, EventArgs e)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            Annotation3D annot3D = null;
            BB3DControl control = null;
            if (documentContext != null)
            {
                annot3D = documentContext.ActiveAnnotation3D;
                control = documentContext.DocumentCanvas.Get3DControl(annot3D);
                if (annot3D != null && control != null && annot3D.Document.DocSecurityFlags.CanEdit)
                {
                    TreeListView.TLNode selectedNode = m_viewTreeView.SelectedNode;
                    // When the selected view is not the current one by internal name, or no view
                    // is current, it is passed to SelectNode before the dialog is initialized from
                    // the control.
                    if (selectedNode != null && selectedNode.Tag is View3D && (annot3D.CommandCenter.RenderState.CurrentView == null || (selectedNode.Tag as View3D).InternalName != annot3D.CommandCenter.RenderState.CurrentView.InternalName))
                    {
                        SelectNode(selectedNode);
                    }

                    bool hasReplaced = false;
                    Dialog3DView myDialog = new Dialog3DView();
                    myDialog.Init(control, false);
                    // Only OK and Yes are handled; any other dialog result leaves the annotation
                    // unchanged.
                    switch (myDialog.ShowDialog(this))
                    {
                        case DialogResult.OK:
                            View3D view3d = myDialog.GetView3D();
                            if (view3d != null)
                            {
                                try
                                {
                                    annot3D.Document.TransactionStart(Resources.StrAdd3DView, DocTransRebuildEnum.doc, documentContext.GetPagePosition(documentContext.ActivePageIndex));
                                    // The two-argument AddView reports whether an existing view
                                    // was replaced; only then is the view made current in both the
                                    // command center and the document set.
                                    hasReplaced = annot3D.AddView(view3d, control.CommandCenter.PartGroup);
                                    annot3D.Document.TransactionEnd();
                                }
                                catch (Exception ex)
                                {
                                    PDFUtil.Report.Err(ex);
                                    annot3D.Document.TransactionCancel(true);
                                }
                                if (hasReplaced)
                                {
                                    control.CommandCenter.SetAsCurrentView(view3d, control.CommandCenter.PartGroup, true);
                                    annot3D.Document.Documents.SetCurrentView3D(annot3D, view3d);
                                }
                                // The view selection is reset and the hover bar and annotation are
                                // redrawn even when the transaction failed.
                                SelectNode((View3D)null);
                                RefreshBB3DControl();
                                control.ShowAnnotation(true);
                            }
                            break;
                        // Yes uses the AddView overload with false, the same call as
                        // AddView_Click.
                        case DialogResult.Yes:
                            try
                            {
                                annot3D.Document.TransactionStart(Resources.StrAdd3DView, DocTransRebuildEnum.doc, documentContext.GetPagePosition(documentContext.ActivePageIndex));
                                annot3D.AddView(myDialog.GetView3D(), control.CommandCenter.PartGroup, false);
                                annot3D.Document.TransactionEnd();
                            }
                            catch (Exception ex)
                            {
                                PDFUtil.Report.Err(ex);
                                annot3D.Document.TransactionCancel(true);
                            }
                            SelectNode((View3D)null);
                            RefreshBB3DControl();
                            control.ShowAnnotation(true);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every selected view except the annotation's default view, after one
        /// confirmation, and removes them in a single transaction.
        /// </summary>
        private void DeleteView_Click(object sender, EventArgs e)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            Annotation3D annot3D = null;
            BB3DControl control = null;
            if (documentContext != null)
            {
                annot3D = documentContext.ActiveAnnotation3D;
                control = documentContext.DocumentCanvas.Get3DControl(annot3D);
                if (annot3D != null && control != null && annot3D.Document.DocSecurityFlags.CanEdit)
                {
                    List<TreeListView.TLNode> selectedNodes = m_viewTreeView.SelectedNodes;
                    if (selectedNodes != null && selectedNodes.Count > 0)
                    {
                        List<View3D> deleteView = new List<View3D>(selectedNodes.Count);
                        View3D showView3D;
                        foreach (TreeListView.TLNode node in selectedNodes)
                        {
                            // Nodes with a negative child index are skipped.
                            if (node.ChildIndex >= 0)
                            {
                                showView3D = node.Tag as View3D;
                                // Each selected default view triggers its own error message and is
                                // left out. For example, with 3 views selected, one of them the
                                // default, the prompt asks about deleting 2 views.
                                if (annot3D.Is3DViewDefault(showView3D.InternalName))
                                {
                                    Redline.DoErrorMessageStatic(string.Format(Resources.ErrCanNotDeleteDefault3DView, showView3D.ExternalName), null, false);
                                }
                                else
                                {
                                    deleteView.Add(showView3D);
                                }
                            }
                        }

                        if (deleteView.Count > 0)
                        {
                            DialogQuestion dlqt = new DialogQuestion();
                            // A single view is named in the question, while several are counted in
                            // a formatted "N views" phrase.
                            if (deleteView.Count == 1)
                            {
                                dlqt.SetupQuestion(Resources.StrDelete3DView, string.Format(Resources.StrAreYouSureDelete3DView, deleteView[0].ExternalName), DialogQuestion.DialogQuestionEnum.Yes_No);
                            }
                            else
                            {
                                dlqt.SetupQuestion(Resources.StrDelete3DView, string.Format(Resources.StrAreYouSureYouWantToDelete, "" + deleteView.Count + " " + Resources.StrViews), DialogQuestion.DialogQuestionEnum.Yes_No);
                            }
                            if (dlqt.ShowDialog(this) == DialogResult.Yes)
                            {
                                try
                                {
                                    annot3D.Document.TransactionStart(Resources.StrDelete3DView, DocTransRebuildEnum.doc, documentContext.GetPagePosition(documentContext.ActivePageIndex));
                                    // All removals share one transaction, so one failure cancels
                                    // every deletion in the batch.
                                    foreach (View3D tempView in deleteView)
                                    {
                                        annot3D.Remove3DView(tempView.InternalName);
                                    }
                                    annot3D.Document.TransactionEnd();
                                }
                                catch (Exception ex)
                                {
                                    PDFUtil.Report.Err(ex);
                                    annot3D.Document.TransactionCancel(true);
                                }
                                SelectNode((View3D)null);
                                RefreshBB3DControl();
                                // The whole control is invalidated, because removed views must
                                // disappear from the display.
                                control.InvalidateAll(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the selected view the annotation's default, storing a thumbnail snapshot of that
        /// view with it.
        /// </summary>
        private void MakeDefault_Click(object sender, EventArgs e)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            Annotation3D annot3D = null;
            if (documentContext != null)
            {
                annot3D = documentContext.ActiveAnnotation3D;
                if (annot3D != null && annot3D.Document.DocSecurityFlags.CanEdit)
                {
                    TreeListView.TLNode selectedNode = m_viewTreeView.SelectedNode;
                    if (selectedNode != null && selectedNode.ChildIndex >= 0)
                    {
                        View3D nowView3D = selectedNode.Tag as View3D;
                        // Choosing the view that is already the default returns without any prompt
                        // or transaction.
                        if (annot3D.Is3DViewDefault(nowView3D.InternalName))
                        {
                            return;
                        }

                        // The confirmation is asked only when the annotation reports no default
                        // view set; declining aborts before anything changes.
                        if (!annot3D.HasDefaultViewSet())
                        {
                            DialogQuestion dlqt = new DialogQuestion();
                            dlqt.SetupQuestion(Resources.StrSetDefault3DView, string.Format(Resources.StrCurrent3DViewDefaultWillBeLost, nowView3D.ExternalName), DialogQuestion.DialogQuestionEnum.Yes_No);
                            if (DialogResult.Yes != dlqt.ShowDialog(this))
                            {
                                return;
                            }
                        }

                        try
                        {
                            Image snapshot = null;
                            // Without a current 3D control, the snapshot stays null and the
                            // default is set without a thumbnail.
                            BB3DControl currentControl = GetCurrent3DControl();
                            if (currentControl != null)
                            {
                                View3D formerView3D = annot3D.CommandCenter.RenderState.CurrentView;
                                // The chosen view is applied and drawn first, so the thumbnail
                                // grabbed at the control's full size shows that view.
                                annot3D.CommandCenter.SetAsCurrentView(nowView3D, currentControl.CommandCenter.PartGroup, false);
                                currentControl.ShowAnnotation(true);
                                snapshot = currentControl.Get3DViewThumbnail(annot3D, new RectangleF(PointF.Empty, currentControl.Size), false, false);
                            }
                            // Unlike the other handlers, this transaction is started with a null
                            // page position.
                            annot3D.Document.TransactionStart(Resources.StrSetDefault3DView, DocTransRebuildEnum.doc, null);
                            annot3D.SetDefault(nowView3D.InternalName, snapshot);
                            annot3D.Document.TransactionEnd();
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                            annot3D.Document.TransactionCancel(true);
                        }

                        SelectNode((View3D)null);
                        RefreshBB3DControl();
                        // A full display refresh follows the change.
                        Redline.Core.RefreshDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selection, not the view, one node up and activates it. For example, a
        /// selection at index 2 becomes the node at index 1; the first node does nothing.
        /// </summary>
        private void MoveUp_Click(object sender, EventArgs e)
        {
            TreeListView.TLNode node = m_viewTreeView.SelectedNode;
            if (node != null && node.ChildIndex > 0)
            {
                // The assignment expression both sets the tree selection and passes that same node
                // on to SelectNode.
                SelectNode(m_viewTreeView.SelectedNode = m_viewTreeView.Nodes[node.ChildIndex - 1]);
            }
        }

        /// <summary>
        /// Moves the selection one node down and activates it; the last node does nothing, because
        /// its index equals Count - 1.
        /// </summary>
        private void MoveDown_Click(object sender, EventArgs e)
        {
            TreeListView.TLNode node = m_viewTreeView.SelectedNode;
            if (node != null && node.ChildIndex < m_viewTreeView.Nodes.Count - 1)
            {
                SelectNode(m_viewTreeView.SelectedNode = m_viewTreeView.Nodes[node.ChildIndex + 1]);
            }
        }

        private void CloseView_Click(object sender, EventArgs e)
        {
            m_viewTreeView.SelectedNode = null;
            // The cast selects the TLNode overload of SelectNode for a null argument.
            SelectNode((TreeListView.TLNode)null);
        }

        /// <summary>
        /// Redraws the active 3D control after part visibility changes, unless a refresh already
        /// holds m_updating. This guard keeps it from running while RefreshFromDocument is updating
        /// the controls.
        /// </summary>
        private void RefreshPart()
        {
            if (!m_updating)
            {
                try
                {
                    m_updating = true;
                    DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
                    if (documentContext != null)
                    {
                        BB3DControl control = documentContext.DocumentCanvas.Get3DControl(documentContext.ActiveAnnotation3D);
                        if (control != null)
                        {
                            control.InvalidateAll(true);
                        }
                    }
                }
                finally
                {
                    m_updating = false;
                }
            }
        }

        /// <summary>
        /// Checks or unchecks every part node at every depth, then redraws the model and rebuilds
        /// the part tree; the redraw and rebuild run even when the tree is empty.
        /// </summary>
        public void PartsShowAll(bool pShow)
        {
            List<TreeListView.TLNode> topNodes = m_partTreeView.Nodes;
            if (topNodes != null && topNodes.Count > 0)
            {
                foreach (TreeListView.TLNode topNode in topNodes)
                {
                    SetPartNodeCheck(topNode, pShow);
                }
            }
            RefreshPart();
            // The part tree is rebuilt after the redraw so its check marks reflect the visibility
            // just applied.
            RefreshPartTree(false);
        }

        /// <summary>
        /// Walks the subtree depth-first. Nodes whose first sub-item is not a model node keep their
        /// state, but their children are still visited.
        /// </summary>
        private void SetPartNodeCheck(TreeListView.TLNode node, bool bSet)
        {
            TLSubItemModel3DNode model3DNode = node.GetSubItem(0) as TLSubItemModel3DNode;
            if (model3DNode != null)
            {
                model3DNode.Checked = bSet;
            }
            foreach (TreeListView.TLNode subNode in node.Children)
            {
                SetPartNodeCheck(subNode, bSet);
            }
        }

        /// <summary>
        /// Forwards a caps refresh to the active 3D control; it does nothing when there is no
        /// document or control.
        /// </summary>
        private void RefreshCaps()
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                BB3DControl control = documentContext.DocumentCanvas.Get3DControl(documentContext.ActiveAnnotation3D);
                if (control != null)
                {
                    control.RefreshCaps();
                }
            }
        }

        /// <summary>
        /// Passes the given parts to the active control's visibility update; with no document or
        /// control the list is ignored.
        /// </summary>
        private void ModifyPartsVisibility(List<APart3D> parts)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                BB3DControl control = documentContext.DocumentCanvas.Get3DControl(documentContext.ActiveAnnotation3D);
                if (control != null)
                {
                    control.ModifyPartsVisibility(parts);
                }
            }
        }

        /// <summary>
        /// Applies the flag only to the selected nodes themselves, not their children, unlike
        /// PartsShowAll, which recurses.
        /// </summary>
        public void PartShowSelected(bool pShow)
        {
            List<TreeListView.TLNode> selectedNodes = m_partTreeView.SelectedNodes;
            if (selectedNodes != null && selectedNodes.Count > 0)
            {
                TLSubItemModel3DNode subItem;
                foreach (TreeListView.TLNode selectedNode in selectedNodes)
                {
                    subItem = selectedNode.GetSubItem(0) as TLSubItemModel3DNode;
                    if (subItem != null)
                    {
                        subItem.Checked = pShow;
                    }
                }
            }
            RefreshPart();
            RefreshPartTree(false);
        }

        /// <summary>
        /// Runs two passes over the part tree: every top-level node gets InverseNodeCheck with the
        /// negated flag, and then the selected nodes get the flag as passed.
        /// </summary>
        private void InverseCurrent(bool bOtherHidden)
        {
            List<TreeListView.TLNode> nodes = m_partTreeView.Nodes;
            if (nodes != null && nodes.Count > 0)
            {
                foreach (TreeListView.TLNode node in nodes)
                {
                    InverseNodeCheck(node, !bOtherHidden);
                }
            }
            // The selected-node pass runs second, so a selected top-level node ends with the
            // selected-node setting rather than the one from the first pass.
            nodes = m_partTreeView.SelectedNodes;
            if (nodes != null && nodes.Count > 0)
            {
                foreach (TreeListView.TLNode node in nodes)
                {
                    InverseNodeCheck(node, bOtherHidden);
                }
            }
            // As in the other part commands, the model is redrawn before the part tree is rebuilt.
            RefreshPart();
            RefreshPartTree(false);
        }

        #endregion
    }
}
