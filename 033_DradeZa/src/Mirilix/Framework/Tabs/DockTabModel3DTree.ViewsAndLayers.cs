/*
 * Keeps the 3D tab's two tree lists in step with the active document and sends user input on them
 * back into the 3D model: ail holds the active 3D annotation's views and ait its part layers.
 * Document, annotation, undo and part events all end in OnAnnSelChanged or UpdateTLViews. These
 * rebuild the lists from Redline.Core.ActiveDocumentContext while ahy is set, so the selection
 * handlers ignore the node churn. Selections and check boxes on part nodes push selection and
 * visibility to the parts and the 3D control. Clicks in the views list arm the aif timer, start a
 * rename through the ajj text box, or make a view current. Drags on the top edge of the views list
 * resize the aiv and aik panels, and wheel events go to whichever list lies under the pointer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Framework;
using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Undo;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.Support.Docking;
using Mirilix.Utilities.GUI.Support.Themes;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabModel3DTree : Mirilix.Framework.Dock.DockTab, ICollapsePanelContainer
    {
        #region initArea

        /// <summary>
        /// Mirrors a selection of part nodes into the 3D model. Each chosen part is marked selected
        /// and collected in list order, the whole list goes to the 3D control, and the first part
        /// drives the properties panel. A null list does nothing, not even RefreshButtens.
        /// </summary>
        private void m_TLView3DViews_SelectionChanged(List<TLNode> sels, TLView.ChangeMethodEnum change)
        {
            if (sels != null)
            {
                Mirilix.Framework.View.DocumentContext currentDoc = Redline.Core.ActiveDocumentContext;

                Annotation3D ann = null;
                BB3DControl control = null;
                if (null != currentDoc)
                {
                    ann = currentDoc.ActiveAnnotation3D;
                    control = currentDoc.DocumentCanvas.Get3DControl(ann);
                    // Runs only when the active annotation has a 3D control. Without one, the
                    // parts below are still marked selected, but no 3D selection is pushed.
                    if (control != null)
                    {
                        control.CommandCenter.PartGroup.Selected = false;
                    }
                }


                APart3D firstPart = null;
                List<APart3D> vecSelected = new List<APart3D>();
                Mirilix.Framework.Tabs.Model3D.TLSubItemModel3DNode nodeTag;
                foreach (TLNode node in sels)
                {
                    // Only nodes whose first sub-item is a part node count. Others are skipped, so
                    // vecSelected can end up empty and firstPart null.
                    nodeTag = node.GetSubItem(0) as Mirilix.Framework.Tabs.Model3D.TLSubItemModel3DNode;
                    if (nodeTag != null)
                    {
                        nodeTag.Part.Selected = true;
                        vecSelected.Add(nodeTag.Part);
                        // Example: selecting nodes A, B, C in that order makes A the first part
                        // and sends [A, B, C] to the control.
                        if (firstPart == null)
                        {
                            firstPart = nodeTag.Part;
                        }
                    }
                }

                //update 3D selection
                if (control != null)
                {
                    control.Set3DSelection(vecSelected);
                }


                //select properties for first part
                if (currentDoc != null)
                {
                    // The active annotation is cleared only when there is a document.
                    // SetPropertiesForPart3D runs regardless, with a null first part if no node
                    // matched.
                    currentDoc.ActiveAnnotation = null;
                }
                Redline.Core.SetPropertiesForPart3D(firstPart, vecSelected);

                RefreshButtens();
            }
        }

        /// <summary>
        /// Toggle visibility on part.
        /// </summary>
        /// <param name="checkBox"></param>
        /// <param name="e"></param>
        private void m_SubItemCheckbox3DLayer_CheckedChanged(TLSubItemCheckbox checkBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            // Only part-node check boxes act here. Any other check box is ignored, and so are its
            // children.
            Mirilix.Framework.Tabs.Model3D.TLSubItemModel3DNode nodeTag = checkBox as Mirilix.Framework.Tabs.Model3D.TLSubItemModel3DNode;
            if (nodeTag != null)
            {
                nodeTag.Part.Visible = nodeTag.Checked;

                // Cascades one level down: the first check box of each direct child node of this
                // item's node copies the new state.
                foreach (TLNode node in (checkBox as ATLSubItem).Parent.Children)
                {
                    TLSubItemCheckbox childCheckBox = node.GetSubItem(0) as TLSubItemCheckbox;
                    if (childCheckBox != null)
                    {
                        childCheckBox.Checked = checkBox.Checked; //Set the children to the same state as the parent
                    }
                }

                RefreshButtens();
            }
        }

        /// <summary>
        /// Only the right button reaches ShowRenameMenu. The menu opens at the event's own
        /// location, which is relative to the control that raised it.
        /// </summary>
        private void m_TLViewLayers_OnMouseUp(ATLSubItem subItem, MouseEventArgs e)
        {
            MouseButtons buttonClick = e.Button;
            if (buttonClick != MouseButtons.Right) //We only care about right clicks since hotspot special and normal TLView clicks are handled already
            {
                return;
            }

			ShowRenameMenu(e.Location);
        }

        /// <summary>
        /// Handle a 3D part being added
        /// </summary>
        /// <param name="ann"></param>
        /// <param name="view"></param>
        private void OnPartAdded(Annotation3D ann, View3D view)
        {
            // Events for an annotation other than the active one are ignored, so adding parts to a
            // background annotation does not rebuild the lists.
            Mirilix.Framework.View.DocumentContext currentDoc = Redline.Core.ActiveDocumentContext;
            if (currentDoc != null)
            {
                if (currentDoc.ActiveAnnotation3D == ann)
                {
                    currentDoc.DocumentCanvas.Get3DControl(ann);  // Create if its mossing
                    
                    // The view is passed as the preferred view, so its node is selected and
                    // scrolled into sight after the rebuild.
                    UpdateTLViews(view);
                    RefreshViewButtons();
                }
            }
        }

        /// <summary>
        /// Handle the 3D part selection being updated
        /// </summary>
        /// <param name="ann3D"></param>
        /// <param name="updatePanel"></param>
        private void OnPartSelectionUpdated(Annotation3D ann3D, bool updatePanel)
        {
            // Only the text and check state of existing layer nodes are refreshed here; the layer
            // node set itself is not rebuilt.
            RefreshToolStrips();
            UpdateLayersTreelist();
        }

        private void OnUndoRedo(Annotation3D ann3D, Annotation ann)
        {
            // Undo and redo rebuild only the views list, with no preferred view, so the
            // annotation's current view is reselected. Layers are left as they are.
            if ((Redline.Core != null) && (ann.Document == Redline.Core.ActiveDocument))
            {
                // We call this from DocMarkup constructor, before Redline.Core is defined
                UpdateTLViews(null);
                RefreshViewButtons();
            }
        }

        // Handle the marking up of an annotation
        private void OnAnnUpdated(Annotation ann)
        {
            // A changed 3D annotation forces both lists to rebuild. A markup tied to a 3D
            // annotation refreshes only the views list.
            if ((Redline.Core != null) && (ann.Document == Redline.Core.ActiveDocument))
            {
                
                if(ann is Annotation3D)
                {
                    UpdateTLViews(null);
                    // forceUpdate is true, so the rebuild happens even though the same annotation
                    // stays active and its hash still matches ahm.
                    OnAnnSelChanged(true);
                    RefreshViewButtons();
                } else if(ann is AnnotationMarkup && (ann as AnnotationMarkup).Annotation3D != null)
                {
                    UpdateTLViews(null);
                    //DON'T need to update the layers; no GUI effects possible
                }
            }
        }

        /// <summary>
        /// Both the marshalled and the direct path call OnAnnSelChanged(false), so nothing is
        /// rebuilt when the active annotation's hash code is unchanged.
        /// </summary>
        private void OnAnnSelChanged(Annotation3D ann3D)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new HandlerBool(OnAnnSelChanged), false);

                return;
            }

            OnAnnSelChanged(false);
        }
        /// <summary>
        /// Update TLViews due to change of selected 3D annotation
        /// </summary>
        internal void OnAnnSelChanged(bool forceUpdate)
        {
            
            // ahy stays true for the whole rebuild so m_TLView3DViews_SelectedNodesChanged ignores
            // it. The finally block resets ahy and relays out both lists even if a step throws.
            try
            {
                ahy = true;
                Mirilix.Framework.View.DocumentContext currentDoc = Redline.Core.ActiveDocumentContext;

                Annotation3D ann = null;
                BB3DControl control = null;
                if (currentDoc == null && BB3DControl.BB3DHoverBar != null)
                {
                    BB3DControl.BB3DHoverBar.Hide();
                }
                if (currentDoc != null && currentDoc.DocumentCanvas != null)
                {
                    ann = currentDoc.ActiveAnnotation3D;
                    control = currentDoc.DocumentCanvas.Get3DControl(ann);
                }
                if (ann == null)  //clear views, clear layers
                {
                    // -1 marks that no annotation is shown, so the next active annotation is seen
                    // as a change and rebuilt.
                    ahm = -1;
                    ail.ClearManualNodes(false);
                    ait.ClearManualNodes(false);
                }
                else if (ann.GetHashCode() != ahm || forceUpdate)
                {

                    // Example: switching from an annotation hashed 42 to one hashed 57 rebuilds
                    // both lists. Activating 57 again without forceUpdate leaves them untouched.
                    ahm = ann.GetHashCode();
                
                    if (control != null)
                    {
                        // The 3D control fills ait with the layers. Without a control, the layers
                        // list is just emptied.
                        control.CommandCenter.UpdateAnnotationLayers(ait);
                    }
                    else
                    {
                        ait.ClearManualNodes(false);
                    }

                    ail.ClearManualNodes(false);
                    if (ann.Views.Count > 0)
                    {
                        string sActiveViewInternalName = null;
                        // The active view is looked up by InternalName. If that is null or empty,
                        // ExternalName is used instead.
                        if(ann.CommandCenter.RenderState.CurrentView != null)
                        {
                            sActiveViewInternalName = ann.CommandCenter.RenderState.CurrentView.InternalName;
                            if(String.IsNullOrEmpty(sActiveViewInternalName))
                            {
                                sActiveViewInternalName = ann.CommandCenter.RenderState.CurrentView.ExternalName;
                            }
                        }

                        foreach (View3D view in ann.Views)
                        {
                            TLNode node = new TLNode();
                            // Private views get the hover icon. Other views are indented by that
                            // icon's width, so their text lines up with the iconed rows.
                            if(view.IsPrivate())
                            {
                                node.Image = BB3DHoverBar.General3DHoverIcons();
                            }
                            else
                            {
                                node.Indent = BB3DHoverBar.General3DHoverIcons().Width;
                            }

                            node.AddSubItem(new TLSubItemView3D(view, false));
                            node.Tag = view;
                            ail.AddManualNode(node);

                            // Only a view whose InternalName equals the chosen name gets selected.
                            // If none matches, no view node is selected.
                            if (sActiveViewInternalName == view.InternalName)
                            {
                                ail.SelectedNode = node;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on every path, including the cleared one, so both lists always get fresh
                // node locations.
                ail.RebuildLocations(true);
                ait.RebuildLocations(true);

                ahy = false;

                // Disables aif, dropping any action armed by an earlier click before the nodes
                // were replaced.
                ClearTimers();
                RefreshToolStrips();
                this.Invalidate();
            }
        }


        /// <summary>
        /// Update the views aree of the properties tab
        /// </summary>
        /// <param name="preferredView"></param>
        internal void UpdateTLViews(View3D preferredView = null)
        {
            // Marshals the call onto the control's thread with the same preferred view, then
            // returns.
            if (this.InvokeRequired)
            {
                this.Invoke(new HandlerView3D(UpdateTLViews), preferredView);
                return;
            }

            // Declared outside the try so the finally block can select the node after the
            // relayout.
            TLNode preferredNode = null;
            try
            {
                // Keeps m_TLView3DViews_SelectedNodesChanged from reacting while nodes are removed
                // and added.
                ahy = true;
                
                Mirilix.Framework.View.DocumentContext currentDoc = Redline.Core.ActiveDocumentContext;
                Annotation3D ann3D = null;
                if ((currentDoc != null) && (currentDoc.DocumentCanvas != null))
                {
                    ann3D = currentDoc.ActiveAnnotation3D;
                    BB3DControl control = currentDoc.DocumentCanvas.Get3DControl(ann3D);
                }
                if (ann3D == null) //clear views, clear layers
                {
                    // Unlike OnAnnSelChanged, only the views list is cleared here; ait keeps its
                    // nodes.
                    ahm = -1;
                    ail.ClearManualNodes(false);
                    ail.RebuildLocations(true);
                }
                else
                {
                    // Picks the view to reselect: the caller's preferred view if given, else the
                    // annotation's current view, if it has one.
                    string sPreferredViewInternalName = (preferredView != null) ? preferredView.InternalName : ((ann3D.CommandCenter.RenderState.CurrentView != null) ? ann3D.CommandCenter.RenderState.CurrentView.InternalName : null);

                    //update views
                    ail.ClearManualNodes(false);
                    // There is no hash check here, so the views list is rebuilt on every call and
                    // ahm is left as it was.
                    foreach (View3D view in ann3D.Views)
                    {
                        TLNode node = new TLNode();
                        if(view.IsPrivate())
                        {
                            node.Image = BB3DHoverBar.General3DHoverIcons();
                        }
                        else
                        {
                            node.Indent = BB3DHoverBar.General3DHoverIcons().Width;
                        }

                        node.AddSubItem(new TLSubItemView3D(view, false));
                        node.Tag = view;
                        ail.AddManualNode(node);

                        // Example: with no preferred view and current view "V2", the node for V2
                        // is kept. With none of either, nothing is selected.
                        if (sPreferredViewInternalName == view.InternalName)
                        {
                            preferredNode = node;
                        }
                    }

                }
            }
            finally
            {
                ail.RebuildLocations(true);

                // Selection and scrolling happen after RebuildLocations, so the node already has
                // its final location.
                if (preferredNode != null)
                {
                    ail.SelectedNode = preferredNode;
                    ail.ForceNodeVisible(preferredNode, false);
                }

                ahy = false;

                RefreshToolStrips();
                this.Invalidate();
            }

        }

        /// <summary>
        /// Clears the timer and action that runs on timer complete
        /// </summary>
        public void ClearTimers()
        {
            // Only stops aif; no other state is reset.
            aif.Enabled = false;
        }

        /// <summary>
        /// Deal with document context change
        /// </summary>
        /// <param name="docContext"></param>
        private void OnDocContextChanged(Mirilix.Framework.View.DocumentContext docContext)
        {
            // updates to the TL View panel need to happen
            // on the main thread
            Redline.Core.ParentControl.BeginInvoke(new HandlerBool(OnAnnSelChanged), false);
        }

        /// <summary>
        /// Only a change to the active document forces a rebuild; changes to other documents are
        /// ignored.
        /// </summary>
        private void OnDocSelChanged(Document doc)
        {
            if (Redline.Core.ActiveDocument == doc)
            {
                OnAnnSelChanged(true);
            }
        }

        /// <summary>
        /// Acts only when ann is the active 3D annotation of a context that has a canvas.
        /// </summary>
        private void OnDocUpdated(Annotation3D ann)
        {
            Mirilix.Framework.View.DocumentContext currentDoc = Redline.Core.ActiveDocumentContext;
            if (ann != null && currentDoc != null && currentDoc.DocumentCanvas != null)
            {
                if (currentDoc.ActiveAnnotation3D == ann)
                {
                    OnAnnSelChanged(true);
                }
            }
        }

        #endregion

        #region UIInit

        /// <summary>
        /// Reapplies the theme colours to both lists, both tool strip overflow drop-downs and the
        /// drop-down and split buttons.
        /// </summary>
        void ResetColorTable()
        {
            ail.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;
            ait.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;

            aim.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            aiu.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

            ColorUtil.UpdateDropDownButton(ahn);
            ColorUtil.UpdateDropDownButton(aho);
            ColorUtil.UpdateSplitButton(ahp);
            ColorUtil.UpdateDropDownButton(ahr);
            ColorUtil.UpdateDropDownButton(ahs);
            ColorUtil.UpdateSplitButton(ahu);
        }

        #endregion

        #region Collapse Handlers
        /// <summary>
        /// ahz is set by a single-click mouse down in the views list. It is cleared by
        /// ClearMouseDown or by m_TLView3DViews_MouseClick.
        /// </summary>
        public bool IsMouseDown { get { return ahz; } }

        public void ClearMouseDown()
        {
            ahz = false;
        }

        /// <summary>
        /// The position of that last single-click mouse down, as reported by the list's event.
        /// </summary>
        public Point MouseDownPoint { get { return aia; } }

        /// <summary>
        /// Allows events to still propogate to a parent control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool SendScrollToParent(object sender, MouseEventArgs e)
        {
            // Returns true while the pointer is inside this tab, so the list scrolls itself.
            // Outside the tab, the wheel goes to the InputManager and false is returned.
            TLView tlViewObject = sender as TLView;

            if (tlViewObject != null)
            {
                Point pointScreen = tlViewObject.PointToScreen(e.Location);
                Point pointToParent = this.PointToClient(pointScreen);

                //Check to see if the mouse is within the tab bounds
                if (this.ClientRectangle.Contains(pointToParent))
                {
                    return true;
                }
                else
                {
                    Redline.Core.InputManager.MouseWheel(tlViewObject, e);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Handles passing off the mouse scoll to other controls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // Each forwarded event is rebuilt with coordinates local to the list it goes to. Both
            // tests run, so one wheel event can reach both lists.
            Control senderControl = sender as Control;

            if (senderControl != null)
            {
                Point pointScreen = senderControl.PointToScreen(e.Location);
                Point pointToViews = ail.PointToClient(pointScreen);
                Point pointToLayers = ait.PointToClient(pointScreen);

                Rectangle viewsBounds = ail.Bounds;
                Rectangle layersBounds = ait.Bounds;

                if (viewsBounds.Contains(pointToViews))  //Check to see if the mouse is within the Views
                {
                    //This wheel interaction is for the 3DTab only
                    e = new MouseEventArgs(e.Button, e.Clicks, pointToViews.X, pointToViews.Y, e.Delta);
                    ail.DoMouseWheel(ail, e);
                }

                if (layersBounds.Contains(pointToLayers))  //Check to see if the mouse is within the Layers
                {
                    //This wheel interaction is for the 3DTab only
                    e = new MouseEventArgs(e.Button, e.Clicks, pointToLayers.X, pointToLayers.Y, e.Delta);
                    ait.DoMouseWheel(ail, e);
                }
                
            }
        }

        /// <param name="maximimHeight"></param>
        /// <param name="pointMouseDown">The last mouse down location</param>
        /// <param name="pointNew">The current mouse location</param>
        /// <returns>If successful</returns>
        internal bool UpdateCPViewsHeightFromMouseDown(int maximimHeight, Point pointMouseDown, Point pointNew)
        {
            // A pointer at or below the limit returns false and changes nothing.
            if (pointNew.Y < maximimHeight)
            {
                // Positive when dragging down. Example: mouse down at Y=100 and now at Y=110 gives
                // +10, so the views panel grows by 10 and aik shrinks by 10.
                int nMouseMoveUp = pointNew.Y - pointMouseDown.Y;

                try
                {
                    this.SuspendLayout();
                    int heightTLView3DViews = aiv.Height + nMouseMoveUp;
                    // Dragging above the header collapses the panel, resets aic to 25% and sizes
                    // the panel to a quarter of the tab. Example: a tab height of 400 gives 100.
                    if (heightTLView3DViews < aiv.HeaderHeight)
                    {
                        aiv.Collapsed = true;
                        aic = 25.0f / 100.0f;
                        aiv.SetHeight((int)(aic * this.Height));
                        return false;
                    }

                    // Expanding from collapsed restarts at the header height before the drag delta
                    // is applied.
                    if (aiv.Collapsed)
                    {
                        aiv.Collapsed = false;
                        aiv.SetHeight(aiv.HeaderHeight);
                    }
                    aiv.SetHeight(aiv.Height + nMouseMoveUp);
                    aik.SetHeight(aik.Height - nMouseMoveUp);
                    // aic keeps the views panel's share of the tab height. Example: 150 of 400
                    // gives 0.375.
                    aic = (1.0f * aiv.Height) / (1.0f * this.Height);
                }
                finally
                {
                    // The finally block resumes layout on the collapse path's early return as
                    // well.
                    this.ResumeLayout();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles modifying the mouse move event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_TLView3DViews_MouseMove(object sender, MouseEventArgs e)
        {
            // The list-relative Y is offset by aiw.Top, so drag points and limits are measured in
            // one frame.
            if (e.X < this.Width)
            {
                Point pointToRelative = e.Location;
                Point mouseMove = new Point(pointToRelative.X, (int)(aiw.Top + e.Y));

                // aie is true only while a drag that began in the top 4 pixels is in progress.
                if (aie)
                {
                    // The limit is the tab height minus the aik header, the aiw height and the aiv
                    // header. Example: 400 - 20 - 30 - 20 = 330.
                    int checkHeight = Height - aik.HeaderHeight - aiw.Height - aiv.HeaderHeight;
                    // On failure aid is not updated, so the next delta is measured from the last
                    // accepted point.
                    if (!UpdateCPViewsHeightFromMouseDown(checkHeight, aid, mouseMove))
                    {
                        return;
                    }
                }
                else if (e.Location.Y < 4)
                {
                    this.Cursor = Cursors.HSplit;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
                // Updated on every move, so each resize uses only the movement since the previous
                // event.
                aid = mouseMove;
            }
        }

        private void m_TLView3DViews_MouseDown(object sender, MouseEventArgs e)
        {
            // The top 4-pixel band is the same band that shows the HSplit cursor, so only a press
            // there starts a resize.
            aie = (e.Y < 4);
        }

        private void m_TLView3DViews_MouseUp(object sender, MouseEventArgs e)
        {
            aie = false;
        }

        private void m_TLView3DViews_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            aie = false;
        }

        #endregion

        #region Keys Input Area

        void m_TLView3DViews_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Return:
                    // Return flips the check state of every selected part node in ait. Each flip
                    // goes through the node's Checked setter.
                    List<TLNode> listSelected = ait.SelectedNodes;
                    if (listSelected != null && listSelected.Count > 0)
                    {
                        Mirilix.Framework.Tabs.Model3D.TLSubItemModel3DNode nodeTag;
                        foreach (TLNode node in listSelected)
                        {
                            nodeTag = node.GetSubItem(0) as Mirilix.Framework.Tabs.Model3D.TLSubItemModel3DNode;
                            if (nodeTag != null)
                            {
                                nodeTag.Checked = !nodeTag.Checked;
                            }
                        }
                    }
                    RefreshButtens();
                    OnAnnSelChanged(false);
                    break;

                case Keys.Delete:
                    // The delete handler is called directly with a null sender and null event
                    // arguments.
                    DeleteSelected_Click(null, null);
                    break;

                default:
                    break;
            }

            // Calls the DockTab implementation directly, bypassing this class's empty OnKeyDown
            // override.
            base.OnKeyDown(sender, e);
        }

        void m_TLView3DViews_KeyUp(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
        }
        /// ***********************************************************************
        /// All the following are called within the control.
        /// Since we are not using controls for these key actions, we need to override
        /// them here in order to perform our action properly.
        /// ***********************************************************************

        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            // do nothing here.
        }

        /// <summary>
        /// Empty like OnKeyDown. Keys reach the base class only through the explicit base calls in
        /// the list handlers above.
        /// </summary>
        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
            // do nothing here.
        }
        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // do nothing here.
        }

        #endregion

        #region Mouse Events


        private void m_TLView3DViews_SelectedNodesChanged(List<TLNode> selectedNodes, TLView.ChangeMethodEnum changeMethod)
        {
            // Selection changes made while the lists are being rebuilt are ignored.
            if (ahy)
            {
                return;
            }

            // aif is armed only when a single node is picked with the left mouse. Keyboard or
            // multi-node changes leave it disarmed.
            aif.Enabled = false;
            if ((changeMethod == TLView.ChangeMethodEnum.MouseLeftSelectedNodes) && (selectedNodes.Count == 1))
            {
                aif.Enabled = true;
            }
            
        }
        
        private void m_TLView3DViews_OnMouseDown(object sender, MouseEventArgs e)
        {
            // Only single clicks record the press. A double click leaves ahz and aia unchanged.
            if (e.Clicks == 1)
            {
                ahz = true;
                aia = e.Location;
            }
        }

        private void m_TLView3DViews_OnMouseUp(object sender, MouseEventArgs e)
        {
            MouseButtons buttonClick = e.Button;
            if (buttonClick != MouseButtons.Left) //We only care about left clicks since hotspot special and normal TLView clicks are handled already
            {
                return;
            }

            // A double left click on a text sub-item opens the rename box on that sub-item's node.
            if (e.Clicks == 2 && sender is TLSubItemTextbox)
            {
                EditTextBox((sender as TLSubItemTextbox).Parent);
            }
        }

        /// <summary>
        /// Reposition the edit textbox while it is shown
        /// </summary>
        private void RepositionVisibleTextBox()
        {
            // Only while the box is shown. RepositionTextBox finds the node through ajj.Tag.
            if (ajj.Visible)
            {
                RepositionTextBox();
            }
        }

        private void m_TLView3DViews_MouseClick(object sender, MouseEventArgs e)
        {
            // ahz is consumed here, so one mouse down yields at most one click action.
            if (ahz)
            {
                ahz = false;
                // A tolerance of 8 pixels on each axis. Example: down at (50,20) and click at
                // (56,25) arms aif; a click at (60,20) does not.
                if (ail.SelectedNodes.Count == 1 && e.Clicks == 1 && e.Button == MouseButtons.Left
                    && Math.Abs(e.X - aia.X) <= 8 && Math.Abs(e.Y - aia.Y) <= 8)
                {
                    aif.Enabled = true;
                }

                MouseButtons buttonClick = e.Button;
                // Right clicks open the views context menu at the click position. All other
                // buttons stop here.
                if (buttonClick != MouseButtons.Right)
                {
                    return;
                }

                ShowContextMenu(CreateViewsMenu(), e.Location);
            }
        }

        private void m_TLView3DViews_MouseDoubleClick(object sender, EventArgs e)
        {
            // Disabling aif first keeps the armed single-click action from running after the
            // double click makes the view current.
            aif.Enabled = false;
            TLNode tlClicked = ail.SelectedNode;
            if (tlClicked != null)
            {
                SetCurrentView(tlClicked);
            }
        }

        #endregion

        #region Edit TextBox Area

        /// <summary>
        /// Handle key presses
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_edittxtRename_KeyDown(object sender, KeyEventArgs e)
        {
            // Return is always swallowed, but it saves only in a single-line box. A multiline box
            // gets no newline from it.
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                if (!ajj.Multiline)
                {
                    SaveEditTextBox(false);
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape discards the typed name.
                SaveEditTextBox(true);
            }
        }

        /// <summary>
        /// Handle edit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_edittxtRename_LostFocus(object sender, EventArgs e)
        {
            // Leaving the box commits the typed name.
            SaveEditTextBox(false);
        }

        /// <summary>
        /// Just in case they want to start typing without double clicking first
        /// </summary>
        private void m_RenameCurrentView()
        {
            // Selects the whole name so typing replaces it.
            ajj.SelectionStart = 0;
            ajj.SelectionLength = ajj.Text.Length;
            ajj.Focus();  //So Ctrl-C and Ctrl-V will work
        }


        /// <summary>
        /// Perform double click opperations
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns></returns>
        public bool EditTextBox(TLNode pNode)
        {
            // With no active document, nothing opens and false is returned.
            Document currentDoc = Redline.Core.ActiveDocument;
            if (currentDoc == null)
            {
                return false;
            }
            
            DocSecurityFlags SecurityFlags = currentDoc.DocSecurityFlags;
            // Opens only when ahx is set, the document allows editing and the node's Tag is a
            // View3D.
            if ((ahx) && (SecurityFlags.CanEdit))
            {
                View3D view = pNode.Tag as View3D;
                if (view == null)
                {
                    return false;
                }

                // Tag is set before RepositionTextBox because that method finds the node through
                // it.
                ajj.Tag = pNode;
                RepositionTextBox();
                ajj.Text = view.ExternalName;
                ajj.Visible = true;
                m_RenameCurrentView();
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reposition the edit textbox
        /// </summary>
        private void RepositionTextBox()
        {
            TLNode pNode = ajj.Tag as TLNode;

            if (pNode != null)
            {
                TLSubItemTextbox t = pNode.GetSubItem(0) as TLSubItemTextbox;

                System.Drawing.Point p = t.Location;
                // The box is placed over the node's first sub-item, pushed down by the bottom edge
                // of aim so list coordinates map into the tab.
                ajj.Location = new System.Drawing.Point(p.X, p.Y + aim.Top + aim.Height);
                ajj.Width = t.Width;
                ajj.Height = t.Height;
            }
        }

        /// <summary>
        /// Save the edit textbox if needed
        /// </summary>
        /// <param name="forceSave"></param>
        private void SaveEditTextBox(bool forceSave)
        {
            //Rename the item
            if (ajj.Visible)
            {
                TLNode pNode = ajj.Tag as TLNode;

                if (pNode != null)
                {
                    
                    // forceSave true skips writing the name. Only false can rename the view.
                    if (!forceSave)
                    {
                        View3D view = pNode.Tag as View3D;

                        // Empty or unchanged names are not written, and no transaction is opened
                        // for them.
                        if (view != null && !String.IsNullOrEmpty(ajj.Text) && ajj.Text != view.ExternalName)
                        {
                            Document document = view.Annotation3D.Document;

                            try
                            {
                                // The rename runs inside a document transaction. TransactionEnd is
                                // in a finally block, so the transaction closes even if setting
                                // the name throws.
                                document.TransactionStart(Mirilix.Properties.Resources.StrRenameView);
                                
                                view.ExternalName = ajj.Text;
                                view.Annotation3D.UpdateViewExternalName(view.InternalName);
                            }
                            finally
                            {
                                document.TransactionEnd();
                            }
                        
                            // After a rename, the views list is rebuilt, the display is refreshed
                            // and the Markups tab's list is repainted.
                            UpdateTLViews();
                            RefreshViewButtons();
                            Redline.Core.RefreshDisplay();
                            // The tab is looked up under the "Markups" key. If that entry is not a
                            // DockTabMarkup, the repaint is skipped.
                            DockTabMarkup dtView3DManager = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                            if (dtView3DManager != null)
                            {
                                dtView3DManager.TLView.Invalidate();
                            }
                        }
                    }
                }
            }

            // The box is always hidden and cleared, whether or not the name was saved. Tag is
            // cleared first, so the LostFocus raised by hiding the box saves nothing.
            ajj.Tag = null;
            ajj.Visible = false;
            ajj.Text = "";
        }
        #endregion

        #region Update3DViePo
        public void DoManageViewsAction()
        {
            // A null selection passes through, and SetCurrentView then sets a null view.
            SetCurrentView(ail.SelectedNode);
        }

        /// <summary>
        /// During changed view, check for setting default ortho
        /// </summary>
        /// <param name="viewItem"></param>
        private void SetCurrentView(TLNode viewItem)
        {
            if (Redline.Core != null)
            {
                Mirilix.Framework.View.DocumentContext ctx = Redline.Core.ActiveDocumentContext;
                Annotation3D ann3D = null;
                BB3DControl control = null;
                if (ctx != null)
                {
                    ann3D = ctx.ActiveAnnotation3D;
                    control = ctx.DocumentCanvas.Get3DControl(ann3D);
                    if ((ann3D != null) && (control != null))
                    {
                        // Update ortho view
                        ann3D.SetToDefaultOrtho();
                        // The order is: reset to the default ortho, set the view, then try to
                        // activate its first part. The mesh is notified only when that activation
                        // returns true.
                        ann3D.CommandCenter.SetAsCurrentView((viewItem != null) ? viewItem.Tag as View3D : null, control.CommandCenter.PartGroup, true);
                        if (ann3D.TryActivateFirstPartInCurrentView(ann3D.CommandCenter.RenderState.CurrentView.InternalName))
                        {
                            control.NotifyMeshPropChanged();
                        }
                    }

                }

                // The node is scrolled into view even when there is no document context.
                if (viewItem != null)
                {
                    ail.ForceNodeVisible(viewItem, true);
                }
            }

        }

        /// <summary>
        /// Based on the checkbox state, update the layers
        /// </summary>
        private void UpdateLayersTreelist()
        {
            // Walks only the top-level nodes; Update_LayerCheckboxState recurses into their
            // children.
            foreach (TLNode tlNode in ait.Nodes)
            {
                Update_LayerCheckboxState(tlNode);
            }
            // One refresh after all nodes are updated, instead of one per node.
            ait.Refresh();
        }

        private void Update_LayerCheckboxState(TLNode node)
        {
            // Depth first: each node's text is updated before its children's.
            if (node != null)
            {
                (node.GetSubItem(0) as Mirilix.Framework.Tabs.Model3D.TLSubItemModel3DNode).UpdateNodeText();
                foreach (TLNode child in node.Children)
                {
                    Update_LayerCheckboxState(child);
                }
            }
        }
        #endregion
    }
}
