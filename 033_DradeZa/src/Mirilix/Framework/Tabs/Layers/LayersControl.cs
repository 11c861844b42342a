/*
 * Shows a document's optional-content layers as a tree-list inside a drop-down, together with a
 * "none" row and, for editable documents, a "create new layer" row, and passes clicks back to its
 * LayersDropDown. Init rebuilds the tree through DockTabLayers.RebuildTLView, works out the
 * control's height and sets the marker on the "none" row. A click counts only when the mouse goes
 * up within 2 pixels of where it went down; collapsing a node or toggling a checkbox during that
 * click stops it from selecting a layer. Ticking a checkbox changes the group's on/off state and
 * redraws the view. The constructor subscribes to the document content event and Cleanup
 * unsubscribes from it.
 */
using System;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.OptionalContent;
using Mirilix.Utilities.GUI.Support;
using System.Drawing;
using DradeZa.Util;
using System.ComponentModel;
using System.Collections.Generic;
using Mirilix.Framework.View;
using Mirilix.Properties;

namespace Mirilix.Framework.Tabs.Layers
{
    public class LayersControl : Control
    {
        /// <summary>
        /// Owning drop-down, assigned in Init; click handlers close it and forward selections to
        /// it, so Init must run before any click is handled.
        /// </summary>
        LayersDropDown popup;
        /// <summary>
        /// Height computed by Init; OnLayout applies it again on every layout pass, together with
        /// the fixed width of 220.
        /// </summary>
        int iPreferredHeight;

        /// <summary>
        /// True only while Init runs, so the SelectedIndexChanged raised while the combo is filled
        /// does not apply a configuration, and content-change events do not refresh a tree that is
        /// being rebuilt.
        /// </summary>
        bool bSuppressDocLoadedRequests;

        /// <summary>
        /// Screen point of the last mouse down. Mouse up compares against it to tell a click from a
        /// drag, and it is reset to Point.Empty after mouse up and on mouse leave.
        /// </summary>
        Point popupRecord;
        /// <summary>
        /// Set when a node is collapsed or expanded, so the mouse up of that same click does not
        /// select the layer; cleared on mouse up.
        /// </summary>
        bool isDragOperation;
        /// <summary>
        /// Set when a checkbox changes, so the mouse up that toggled the box is not also taken as
        /// choosing the layer; cleared on mouse up.
        /// </summary>
        bool modified;

        IContainer components;
        Panel panelLayersNone;
        ComboBox comboBoxCurrentConfig;
        TLView tlViewLayers;
        Panel panelCreateNewLayer;
        Label labelLayersNone;
        PictureBox pictureBoxCheck;
        Label labelCreateNewLayer;
        Panel panelSpace;

        public LayersControl()
        {
            bSuppressDocLoadedRequests = false;
            iPreferredHeight = 300;
            InitializeComponent();
            // Width is fixed at 220 here, in Init and in OnLayout, which matches the single
            // 220-wide column added below.
            Bounds = new Rectangle(0, 0, 220, iPreferredHeight);
            panelLayersNone.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            panelLayersNone.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            panelCreateNewLayer.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            panelCreateNewLayer.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            panelSpace.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            panelSpace.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            popupRecord = Point.Empty;
            isDragOperation = false;
            modified = false;

            // setup the view
            tlViewLayers.GroupStyle = TLView.GroupStyleEnum.EntireTreeNodes;
            // Selection is disabled as a tree feature; instead the hover code below assigns
            // SelectedNode to mark the row under the pointer.
            tlViewLayers.AllowTreeSelection = false;
            tlViewLayers.ShowHeader = false;
            tlViewLayers.AddColumn(new TLColumn("Layer", 220, true, false));
            tlViewLayers.ActiveColumnIndex = 0;
            tlViewLayers.UpdateUITheme();

            tlViewLayers.MouseLeave += tlViewLayers_MouseLeave;
            tlViewLayers.MouseMove += tlViewLayers_MouseMove;
            tlViewLayers.MouseDown += tlViewLayers_MouseDown;
            tlViewLayers.OnNodeCollapseChanged += tlViewLayers_OnNodeCollapseChanged;
            tlViewLayers.OnSubItemCheckBoxCheckChanged += tlViewLayers_OnSubItemCheckBoxCheckChanged;
            tlViewLayers.MouseUp += tlViewLayers_MouseUp;
            comboBoxCurrentConfig.SelectedIndexChanged += comboBoxCurrentConfig_SelectedIndexChanged;

            // The subscription is made only when a core exists, but Cleanup removes it without
            // checking.
            if (Redline.Core != null)
                Redline.Core.Documents.OnOptionalContentChanged += Documents_OnOptionalContentChanged;
		}

        #region Lifetime

        /// <summary>
        /// Called from LayersDropDown.OnClosed to detach the document event handler.
        /// </summary>
        internal void Cleanup()
        {
            // remove the event
            Redline.Core.Documents.OnOptionalContentChanged -= Documents_OnOptionalContentChanged;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Refresh the tl, any change to the opitonal content
        /// </summary>
        void Documents_OnOptionalContentChanged(DradeZa.Document pDocument)
        {
            // Ignored while Init is rebuilding the tree.
            if (bSuppressDocLoadedRequests)
                return;
            DockTabLayers.RefreshLayerState(tlViewLayers, null);
            Invalidate();
        }

        void comboBoxCurrentConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bSuppressDocLoadedRequests)
                return;
            // Items are expected to be OCConfiguration objects; the chosen configuration is
            // applied to the properties it belongs to, and then the view is redrawn.
            OCConfiguration ocConfig = comboBoxCurrentConfig.SelectedItem as OCConfiguration;
            ocConfig.OCProperties.ApplyConfiguration(ocConfig);
            Redline.Core.DoViewRefresh();
        }

        /// <summary>
        /// Called first from the LayersDropDown constructor with a null context, which only stores
        /// the drop-down, and again later with a real context. A row height of zero or less keeps
        /// the designer heights of the two fixed rows.
        /// </summary>
        internal void Init(LayersDropDown pDropDown, DocumentContext pDocumentContext, int pRowHeight)
        {
            // The finally block clears the suppress flag even when the rebuild throws; exceptions
            // are reported and not passed on to the caller.
            try
            {
                bSuppressDocLoadedRequests = true;
                popup = pDropDown;
                if (pRowHeight > 0)
                {
                    panelCreateNewLayer.Height = pRowHeight;
                    panelLayersNone.Height = pRowHeight;
                }
                if (pDocumentContext != null)
                {
                    DradeZa.Document doc = pDocumentContext.Document;
                    if (doc != null)
                    {
                        LayerSelectionType selectionType = DockTabLayers.RebuildTLView(pDocumentContext, tlViewLayers, comboBoxCurrentConfig, false, true, pRowHeight);
                        // The configuration combo is shown only when there is more than one
                        // configuration to pick from.
                        comboBoxCurrentConfig.Visible = comboBoxCurrentConfig.Items.Count > 1;
                        panelCreateNewLayer.Visible = pDocumentContext.Document.DocSecurityFlags.CanEdit;
                        // With no layers the tree is hidden, and the height covers just the "none"
                        // row plus the create row when that row is visible.
                        if (tlViewLayers.Nodes.Count == 0)
                        {
                            tlViewLayers.Visible = false;
                            iPreferredHeight = (panelCreateNewLayer.Visible ? panelCreateNewLayer.Height : 0) + panelLayersNone.Height;
                            Bounds = new Rectangle(0, 0, 220, iPreferredHeight);
                        }
                        else
                        {
                            Rectangle parentBounds = Redline.Core.ParentControl.Bounds;
                            // Example: create row 24, none row 24, tree 400, plus 3, combo 21
                            // gives 472. With a parent 700 high, 600 is above 300, so the height
                            // is min(600, 472) = 472. With a parent 350 high, 250 is not above
                            // 300, so the height is min(300, 472) = 300.
                            iPreferredHeight = (panelCreateNewLayer.Visible ? panelCreateNewLayer.Height : 0) + panelLayersNone.Height + tlViewLayers.PreferredHeight + 3 + (comboBoxCurrentConfig.Visible ? comboBoxCurrentConfig.Height : 0);

                            // cap the height at the parentBounds height-100, or at 300 when the parent is small
                            if (parentBounds.Height - 100 > 300)
                                iPreferredHeight = Math.Min(parentBounds.Height - 100, iPreferredHeight);
                            else
                                iPreferredHeight = Math.Min(300, iPreferredHeight);

                            Bounds = new Rectangle(0, 0, 220, iPreferredHeight);
                        }

                        // respect hires devices
                        if (FormsUtil.IsHiRes)
                        {
                            // need to manually scale the control since high DPI disabled
                            // the picture box sizemode must be stretched in order to have the IDE respect the aspect raito
                            pictureBoxCheck.SizeMode = PictureBoxSizeMode.StretchImage;
                            pictureBoxCheck.Size = FormsUtil.ImageScalingSize;
                            // Moves the label to the right of the enlarged picture box so the two
                            // do not overlap.
                            labelLayersNone.Left = pictureBoxCheck.Right;
                        }

                        // The marker on the "none" row follows what RebuildTLView reports: a
                        // checkmark for None, an orange dot for Both, and no marker for NotNone.
                        switch (selectionType)
                        {
                            case LayerSelectionType.None:
                                pictureBoxCheck.Visible = true;
                                pictureBoxCheck.Image = Properties.Resources.checkmark;
                                break;
                            case LayerSelectionType.Both:
                                pictureBoxCheck.Visible = true;
                                pictureBoxCheck.Image = Properties.Resources.orange_dot;
                                break;
                            case LayerSelectionType.NotNone:
                                pictureBoxCheck.Visible = false;
                                break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                PDFUtil.Report.Err(exp);
            }
            finally
            {
                bSuppressDocLoadedRequests = false;
            }
        }

        void tlViewLayers_MouseDown(object sender, MouseEventArgs e)
        {
            // store the location
            popupRecord = tlViewLayers.PointToScreen(e.Location);
        }

        /// <summary>
        /// Runs whenever a layer checkbox is toggled in the tree.
        /// </summary>
        void tlViewLayers_OnSubItemCheckBoxCheckChanged(TLSubItemCheckbox pSubItemCheckbox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            // Set before the early return, so the mouse up of this click is never taken as
            // selecting a layer, even when the node carries no OCOrder.
            modified = true;
            OCOrder sender = pSubItemCheckbox.Parent.Tag as OCOrder;
            if (sender == null)
                return;
            OCGroup group = sender.OCGroup;
            
            // detect changed in checkbox state and change the affected OCG's state accordingly
            if (group != null && pSubItemCheckbox.Checked != group.On)
            {
                // A group with an override refuses the toggle: the event is cancelled and the
                // group's state is left as it was.
                if (group.HasOverride)
                {
                    e.Cancel = true;
                    return;
                }
                // The new state is applied to the group first, and only then is the view redrawn.
                group.OCProperties.SetOCGroupState(group, pSubItemCheckbox.Checked);
                Redline.Core.DoViewRefresh();
            }
        }

        void tlViewLayers_OnNodeCollapseChanged(TLNode pNode)
        {
            isDragOperation = true;
        }

        /// <summary>
        /// Selects a layer only when all of these hold: a row is highlighted, no collapse or
        /// checkbox change happened during the click, the row is not a group, and the pointer moved
        /// less than 2 pixels on each axis. Example: down at (100,50) and up at (101,51) is a
        /// click, while up at (102,50) is not. The flags are reset in every case.
        /// </summary>
        void tlViewLayers_MouseUp(object sender, MouseEventArgs e)
        {
            TLNode node = tlViewLayers.SelectedNode;
            // Every highlighted node is assumed to carry an OCOrder in its Tag.
            if (node != null && !isDragOperation && !modified && (node.Tag as OCOrder).OrderType != OCOrder.OrderTypeEnum.Group)
            {
                Point pos = tlViewLayers.PointToScreen(e.Location);
                if (Math.Abs(popupRecord.X - pos.X) < 2 && Math.Abs(popupRecord.Y - pos.Y) < 2)
                {
                    popup.Close(ToolStripDropDownCloseReason.ItemClicked);
                    GroupSelected((node.Tag as OCOrder).OCGroup);
                }
            }
            isDragOperation = false;
            modified = false;
            popupRecord = Point.Empty;
        }

        /// <summary>
        /// Hover hit test. It walks the nodes depth-first, going into expanded children only, and
        /// sets SelectedNode to the node under the point, or to null when that node is a group. It
        /// returns true as soon as a descendant is hit; otherwise it returns whether any node at
        /// this level contained the point.
        /// </summary>
        bool RecursiveStaticTest(List<TLNode> pNodes, Point pMouseLocation)
        {
            bool staticLocationHit = false;
            foreach (TLNode node in pNodes)
            {
                if (node.Rectangle.Contains(pMouseLocation))
                {
                    staticLocationHit = true;
                    if ((node.Tag as OCOrder).OrderType != OCOrder.OrderTypeEnum.Group)
                        tlViewLayers.SelectedNode = node;
                    else
                        tlViewLayers.SelectedNode = null;
                }
                if (!node.Collapsed && node.ChildCount > 0 && RecursiveStaticTest(node.Children, pMouseLocation))
                    return true;
            }
            return staticLocationHit;
        }

        /// <summary>
        /// When the pointer is over no row, the hover highlight is cleared.
        /// </summary>
        void tlViewLayers_MouseMove(object sender, MouseEventArgs e)
        {
            if (!RecursiveStaticTest(tlViewLayers.Nodes, e.Location))
                tlViewLayers.SelectedNode = null;
        }

        /// <summary>
        /// Leaving the tree drops both the hover highlight and any click in progress.
        /// </summary>
        void tlViewLayers_MouseLeave(object sender, EventArgs e)
        {
            tlViewLayers.SelectedNode = null;
            popupRecord = Point.Empty;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Applies the fixed bounds again after each layout pass, so docking or anchoring cannot
        /// resize the control.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Bounds = new Rectangle(0, 0, 220, iPreferredHeight);
        }

        /// <summary>
        /// The panel, its label and its picture box all map to the same row panel, so the whole row
        /// highlights whichever of them the pointer is over.
        /// </summary>
        void MouseControl_MouseEnter(object sender, EventArgs e)
        {
            // set the panel where the mouse is entering
            Panel panel = null;
            if (sender == panelLayersNone || sender == labelLayersNone || sender == pictureBoxCheck)
                panel = panelLayersNone;
            else if (sender == panelCreateNewLayer || sender == labelCreateNewLayer)
                panel = panelCreateNewLayer;

            if (panel != null)
            {
                panel.BackColor = ColorUtil.BB_BLUE10;
                panel.ForeColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
            }
        }

        /// <summary>
        /// Restores the row colors and discards any click in progress, so pressing on a row,
        /// leaving it and then releasing does not count as a click.
        /// </summary>
        void MouseControl_MouseLeave(object sender, EventArgs e)
        {
            // set the panel that's leaving to original color
            Panel panel = null;
            if (sender == panelLayersNone || sender == labelLayersNone || sender == pictureBoxCheck)
                panel = panelLayersNone;
            else if (sender == panelCreateNewLayer || sender == labelCreateNewLayer)
                panel = panelCreateNewLayer;

            if (panel != null)
            {
                panel.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
                panel.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            }
            popupRecord = Point.Empty;
        }

        /// <summary>
        /// Down and up both convert the point with this control's PointToScreen, so only the
        /// difference between the two points matters.
        /// </summary>
        void MouseControl_MouseDown(object sender, MouseEventArgs e)
        {
            // store the location
            popupRecord = PointToScreen(e.Location);
        }

        /// <summary>
        /// After a click within 2 pixels, the popup is closed first. A click on the "none" row
        /// reports a null group, and a click on the create row asks for a new layer.
        /// </summary>
        void MouseControl_MouseUp(object sender, MouseEventArgs e)
        {
            Point pos = PointToScreen(e.Location);
            if (Math.Abs(popupRecord.X - pos.X) < 2 && Math.Abs(popupRecord.Y - pos.Y) < 2)
            {
                popup.Close(ToolStripDropDownCloseReason.ItemClicked);

                if (sender == panelLayersNone || sender == labelLayersNone || sender == pictureBoxCheck)
                    GroupSelected(null);
                else if (sender == panelCreateNewLayer || sender == labelCreateNewLayer)
                    CreateNewLayer();
            }
            popupRecord = Point.Empty;
        }

        #endregion

        #region For LayerDropDown

        void CreateNewLayer()
        {
            popup.NewLayerRequested();
        }

        void GroupSelected(OCGroup pGroup)
        {
            popup.GroupSelected(pGroup);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer layout comes from the resources. Every part of each fixed row (panel,
        /// label, picture box) is wired to the same four mouse handlers.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayersControl));
            this.panelLayersNone = new System.Windows.Forms.Panel();
            this.pictureBoxCheck = new System.Windows.Forms.PictureBox();
            this.labelLayersNone = new System.Windows.Forms.Label();
            this.comboBoxCurrentConfig = new System.Windows.Forms.ComboBox();
            this.tlViewLayers = new Utilities.GUI.TreeListView.TLView();
            this.panelCreateNewLayer = new System.Windows.Forms.Panel();
            this.panelSpace = new System.Windows.Forms.Panel();
            this.labelCreateNewLayer = new System.Windows.Forms.Label();
            this.panelLayersNone.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCheck)).BeginInit();
            this.panelCreateNewLayer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLayersNone
            // 
            this.panelLayersNone.Controls.Add(this.pictureBoxCheck);
            this.panelLayersNone.Controls.Add(this.labelLayersNone);
            resources.ApplyResources(this.panelLayersNone, "panelLayersNone");
            this.panelLayersNone.Name = "panelLayersNone";
            this.panelLayersNone.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseDown);
            this.panelLayersNone.MouseEnter += new System.EventHandler(this.MouseControl_MouseEnter);
            this.panelLayersNone.MouseLeave += new System.EventHandler(this.MouseControl_MouseLeave);
            this.panelLayersNone.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseUp);
            // 
            // pictureBoxCheck
            // 
            resources.ApplyResources(this.pictureBoxCheck, "pictureBoxCheck");
            this.pictureBoxCheck.Image = global::Mirilix.Properties.Resources.checkmark;
            this.pictureBoxCheck.Name = "pictureBoxCheck";
            this.pictureBoxCheck.TabStop = false;
            this.pictureBoxCheck.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseDown);
            this.pictureBoxCheck.MouseEnter += new System.EventHandler(this.MouseControl_MouseEnter);
            this.pictureBoxCheck.MouseLeave += new System.EventHandler(this.MouseControl_MouseLeave);
            this.pictureBoxCheck.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseUp);
            // 
            // labelLayersNone
            // 
            resources.ApplyResources(this.labelLayersNone, "labelLayersNone");
            this.labelLayersNone.Name = "labelLayersNone";
            this.labelLayersNone.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseDown);
            this.labelLayersNone.MouseEnter += new System.EventHandler(this.MouseControl_MouseEnter);
            this.labelLayersNone.MouseLeave += new System.EventHandler(this.MouseControl_MouseLeave);
            this.labelLayersNone.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseUp);
            // 
            // comboBoxCurrentConfig
            // 
            resources.ApplyResources(this.comboBoxCurrentConfig, "comboBoxCurrentConfig");
            this.comboBoxCurrentConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCurrentConfig.FormattingEnabled = true;
            this.comboBoxCurrentConfig.Items.AddRange(new object[] {
            resources.GetString("comboBoxCurrentConfig.Items")});
            this.comboBoxCurrentConfig.Name = "comboBoxCurrentConfig";
            // 
            // tlViewLayers
            // 
            this.tlViewLayers.BackColor = System.Drawing.SystemColors.Window;
            this.tlViewLayers.ChildrenSortComparison = null;
            resources.ApplyResources(this.tlViewLayers, "tlViewLayers");
            this.tlViewLayers.HighlightNode = null;
            this.tlViewLayers.Name = "tlViewLayers";
            this.tlViewLayers.ShowNodesWithNoChildren = false;
            this.tlViewLayers.SortChildren = false;
            this.tlViewLayers.SortItems = false;
            // 
            // panelCreateNewLayer
            // 
            this.panelCreateNewLayer.Controls.Add(this.labelCreateNewLayer);
            resources.ApplyResources(this.panelCreateNewLayer, "panelCreateNewLayer");
            this.panelCreateNewLayer.Name = "panelCreateNewLayer";
            this.panelCreateNewLayer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseDown);
            this.panelCreateNewLayer.MouseEnter += new System.EventHandler(this.MouseControl_MouseEnter);
            this.panelCreateNewLayer.MouseLeave += new System.EventHandler(this.MouseControl_MouseLeave);
            this.panelCreateNewLayer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseUp);
            // 
            // panelSpace
            // 
            resources.ApplyResources(this.panelSpace, "panelSpace");
            this.panelSpace.Name = "panelSpace";
            // 
            // labelCreateNewLayer
            // 
            resources.ApplyResources(this.labelCreateNewLayer, "labelCreateNewLayer");
            this.labelCreateNewLayer.Name = "labelCreateNewLayer";
            this.labelCreateNewLayer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseDown);
            this.labelCreateNewLayer.MouseEnter += new System.EventHandler(this.MouseControl_MouseEnter);
            this.labelCreateNewLayer.MouseLeave += new System.EventHandler(this.MouseControl_MouseLeave);
            this.labelCreateNewLayer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseControl_MouseUp);
            // 
            // LayersControl
            // 
            this.Controls.Add(this.tlViewLayers);
            this.Controls.Add(this.panelCreateNewLayer);
            this.Controls.Add(this.panelSpace);
            this.Controls.Add(this.comboBoxCurrentConfig);
            this.Controls.Add(this.panelLayersNone);
            this.Name = "LayersControl";
            resources.ApplyResources(this, "$this");
            this.panelLayersNone.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCheck)).EndInit();
            this.panelCreateNewLayer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
