/*
 * Shows the optional content layers of a document in a drop-down and reports which layer the user
 * picks. LayersDropDown hosts a LayersControl inside a ToolStripControlHost. Init passes a
 * document context to LayersControl.OnDropDown, which rebuilds the tree, sizes the control and
 * sets the marker on the "none" row. A click on a layer row, the "none" panel or the "create new
 * layer" panel closes the drop-down and calls back into it, and it raises OnItemSelected or
 * OnCreateNewLayer. The mouse-down location and two flags are shared between the mouse handlers so
 * that only a press and release without movement counts as a pick, while checkbox toggles and node
 * collapses do not. TLSubItemLayerGroup is the tree subitem for a group row; it shows the group's
 * title and draws a dotted drag-target marker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.OptionalContent;
using DradeZa.Util;

namespace Mirilix.Framework.Tabs.Layers
{
    #region LayersControl

    /// <summary>
    /// A custom control that gets added to the LayersDropDown's DropDown ToolStrip
    /// </summary>
    public class LayersControl : Control
    {
        #region fields

        /// <summary>
        /// Owning drop-down, set in OnDropDown. The click handlers call Close, ChooseLayer and
        /// CreateNewLayer on it, so OnDropDown must run before any click; LayersDropDown's
        /// constructor does this with a null context.
        /// </summary>
        LayersDropDown m_oLayerDrop;

        /// <summary>
        /// Height that OnLayout reapplies every time; it starts at 300 and OnDropDown recalculates
        /// it from the visible parts.
        /// </summary>
        Int32 m_iHeight;
        /// <summary>
        /// Set when a tree node expands or collapses, so the MouseUp that follows is not taken as
        /// choosing a layer; MouseUp clears it.
        /// </summary>
        bool m_bNoMouseClickTracking;
        /// <summary>
        /// Screen coordinates of the last press, or Point.Empty after a reset. Both MouseUp
        /// handlers compare against it to tell a click from a drag.
        /// </summary>
        Point m_oMouseDownLocation;
        /// <summary>
        /// Set by a checkbox toggle so the MouseUp that follows neither chooses the row nor closes
        /// the drop-down; MouseUp clears it.
        /// </summary>
        bool m_bMouseDragging;
        /// <summary>
        /// Guard that is true while OnDropDown fills the tree and combo box, so the
        /// SelectedIndexChanged and optional content events raised by that filling are ignored.
        /// </summary>
        bool m_bOCGConfigEvent;

        System.ComponentModel.IContainer m_theContainer;
        protected Panel panelLayersNone;
        private ComboBox comboBoxCurrentConfig;
        protected TLView tlViewLayers;
        protected Panel panelCreateNewLayer;
        protected Label labelLayersNone;
        protected Panel panelSpace;
        protected PictureBox pictureBoxCheck;
        private Label labelCreateNewLayer;


        #endregion fields

        #region constructors

        public LayersControl()
        {
            m_bOCGConfigEvent = false;
            m_iHeight = 300;
            InitializeComponent();

            // The width stays at 220 wherever bounds are set, matching the single 220-wide tree
            // column added below.
            this.Bounds = new Rectangle(0, 0, 220, m_iHeight);

            panelLayersNone.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            panelLayersNone.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            panelCreateNewLayer.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            panelCreateNewLayer.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            panelSpace.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            panelSpace.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            m_oMouseDownLocation = Point.Empty;
            m_bNoMouseClickTracking = false;
            m_bMouseDragging = false;

            // The tree is a flat, header-less, single-column list; the mouse handlers drive row
            // selection instead of the tree itself.
            tlViewLayers.GroupStyle = TLView.GroupStyleEnum.Manual;
            tlViewLayers.AllowTreeSelection = false;
            tlViewLayers.ShowHeader = false;
            tlViewLayers.AddColumn(new TLColumn("Layer", 220, true, false));
            tlViewLayers.ActiveColumnIndex = 0;
            tlViewLayers.UpdateUITheme();

            tlViewLayers.MouseLeave += new EventHandler(tlViewLayers_MouseLeave);
            tlViewLayers.MouseMove += new MouseEventHandler(tlViewLayers_MouseMove);
            tlViewLayers.MouseDown += new MouseEventHandler(tlViewLayers_MouseDown);
            tlViewLayers.OnNodeCollapseChanged += new TLView.TLNodeHandler(tlViewLayers_OnNodeCollapseChanged);
            tlViewLayers.OnSubItemCheckBoxCheckChanged += new TLView.TLSubItemCheckBoxHandler(tlViewLayers_OnSubItemCheckBoxCheckChanged);
            tlViewLayers.MouseUp += new MouseEventHandler(tlViewLayers_MouseUp);
            comboBoxCurrentConfig.SelectedIndexChanged += new EventHandler(comboBoxCurrentConfig_SelectedIndexChanged);

            // Subscribes to document optional content changes only when the core exists;
            // RemoveLayersControlInstance undoes this when the drop-down closes.
            if(null != Redline.Core)
                Redline.Core.Documents.OnOptionalContentChanged += new HandlerDocumentOCGChangeMode(Documents_OnOptionalContentChanged);
        }

        /// <summary>
        /// Called from LayersDropDown.OnClosed. Removing a freshly created delegate works because
        /// delegates compare equal by target and method.
        /// </summary>
        internal void RemoveLayersControlInstance()
        {
            Redline.Core.Documents.OnOptionalContentChanged -= new HandlerDocumentOCGChangeMode(Documents_OnOptionalContentChanged);
        }

        /// <summary>
        /// Refreshes the checkbox states in this tree only, after the document's optional content
        /// has changed somewhere else.
        /// </summary>
        void Documents_OnOptionalContentChanged(DradeZa.Document pDocument, DradeZa.OptionalContent.OCChangedModeEnum pChangeMode)
        {
            // Changes caused by OnDropDown's own rebuild are ignored; the rebuild already reflects
            // them.
            if (m_bOCGConfigEvent)
            {
                return;
            }

            DockTabLayers.RefreshLayerState(tlViewLayers, null);//Only deals with this view.
            this.Invalidate();
        }

        /// <summary>
        /// Applies the configuration the user chose in the combo box to the document's optional
        /// content properties, then redraws the view.
        /// </summary>
        void comboBoxCurrentConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bOCGConfigEvent)
            {
                return;
            }

            OCConfiguration pConfig = comboBoxCurrentConfig.SelectedItem as OCConfiguration;
            pConfig.OCProperties.ApplyConfiguration(pConfig);
            Redline.Core.DoViewRefresh();
        }

        /// <summary>
        /// Rebuilds the drop-down's contents for a document and sizes it. The owner is stored
        /// before any early exit, so a null context (as from the constructor) only records the
        /// owner. A height of zero or less keeps the designer panel heights.
        /// </summary>
        internal void OnDropDown(LayersDropDown pOwner, DocumentContext pDocumentContext, Int32 pHeight)
        {
            try
            {
                // Raised for the whole rebuild; the finally block lowers it even when an exception
                // is reported.
                m_bOCGConfigEvent = true;

                m_oLayerDrop = pOwner;
                if (pHeight > 0)
                {
                    panelCreateNewLayer.Height = pHeight;
                    panelLayersNone.Height = pHeight;
                }

                if (null != pDocumentContext)
                {
                    Document pDocument = pDocumentContext.Document;
                    if (null != pDocument)
                    {
                        // Fills the tree and the configuration combo box, and returns which
                        // selection state the "none" row should show.
                        LayerSelectionType eType = DockTabLayers.RebuildTLView(pDocumentContext, tlViewLayers, comboBoxCurrentConfig, false, true, pHeight);
                        // The combo box is hidden when it holds one configuration or none.
                        comboBoxCurrentConfig.Visible = (comboBoxCurrentConfig.Items.Count > 1);
                        // The "create new layer" row appears only when the document may be edited.
                        panelCreateNewLayer.Visible = pDocumentContext.Document.DocSecurityFlags.CanEdit;

                        // With no layers the tree is hidden and the height is just the two panels;
                        // for example, row height 20 on an editable document gives 20 + 20 = 40.
                        if (tlViewLayers.Nodes.Count == 0)
                        {
                            tlViewLayers.Visible = false;
                            m_iHeight = ((panelCreateNewLayer.Visible ? panelCreateNewLayer.Height : 0))
                                +(panelLayersNone.Height);
                            Bounds = new Rectangle(0, 0, 220, m_iHeight);
                        }
                        else
                        {
                            // The list is capped against the main window's height. When no Control
                            // wraps that handle, the height and bounds are left unchanged.
                            Control pMainWindow = Control.FromHandle(Redline.Core.ParentWindow.Handle);
                            if (null != pMainWindow)
                            {
                                Rectangle oMainWindowBounds = pMainWindow.Bounds;

                                // For example, create panel 20 + none panel 20 + tree 200 + 3 +
                                // combo box 21 = 264.
                                m_iHeight = ((panelCreateNewLayer.Visible ? panelCreateNewLayer.Height : 0))
                                    + (panelLayersNone.Height) + tlViewLayers.PreferredHeight + 3 + (comboBoxCurrentConfig.Visible ? comboBoxCurrentConfig.Height : 0);
                                // The cap is the larger of 300 and the window height minus 100. A
                                // window of 800 gives a cap of 700, so 264 stays; a window of 350
                                // gives 250, which is not above 300, so the cap is 300.
                                if (oMainWindowBounds.Height - 100 > 300)
                                {
                                    m_iHeight = Math.Min(oMainWindowBounds.Height - 100, m_iHeight);
                                }
                                else
                                {
                                    m_iHeight = Math.Min(300, m_iHeight);
                                }

                                Bounds = new Rectangle(0, 0, 220, m_iHeight);
                            }
                        }

                        // On high resolution displays the marker image is stretched to the scaled
                        // image size, and the label moves to start at its right edge.
                        if (FormsUtil.IsHiRes)
                        {
                            pictureBoxCheck.SizeMode = PictureBoxSizeMode.StretchImage;
                            pictureBoxCheck.Size = FormsUtil.ImageScalingSize;
                            labelLayersNone.Left = pictureBoxCheck.Right;
                        }
                        // LayerSelectionType.None shows the checkmark on the "none" row, Both
                        // shows an orange dot, and NotNone hides the marker.
                        switch (eType)
                        {
                            case LayerSelectionType.None:
                                pictureBoxCheck.Visible = true;
                                pictureBoxCheck.Image = Mirilix.Properties.Resources.checkmark;
                                break;
                            case LayerSelectionType.Both:
                                pictureBoxCheck.Visible = true;
                                pictureBoxCheck.Image = Mirilix.Properties.Resources.orange_dot;
                                break;
                            case LayerSelectionType.NotNone:
                                pictureBoxCheck.Visible = false;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed, so a failed rebuild leaves the drop-down
                // partly filled rather than failing to open.
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                m_bOCGConfigEvent = false;
            }
        }

        #endregion constructors

        #region event methods

        /// <summary>
        /// For tracking where the mouse was on mouse down
        /// </summary>
        void tlViewLayers_MouseDown(object sender, MouseEventArgs e)
        {
            // Stored in screen coordinates so the MouseUp comparison uses the same frame.
            m_oMouseDownLocation = tlViewLayers.PointToScreen(e.Location);
        }

        /// <summary>
        /// Turns a layer group on or off when its checkbox is toggled, then refreshes the view.
        /// </summary>
        void tlViewLayers_OnSubItemCheckBoxCheckChanged(TLSubItemCheckbox pSubItem, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs pEventArgs)
        {
            // Set before any early return, so even a cancelled toggle does not choose the row on
            // the following MouseUp.
            m_bMouseDragging = true;//Prevents the node selection

            OCOrder pOCOrder = pSubItem.Parent.Tag as OCOrder;
            if (null != pOCOrder)
            {
                OCGroup pOCGroup = pOCOrder.OCGroup;
                // Does nothing when the checkbox already matches the group's state, for example
                // after a refresh has set it.
                if (null != pOCGroup && pSubItem.Checked != pOCGroup.On)
                {
                    // A group with an override keeps its state, and cancelling the event puts the
                    // checkbox back.
                    if (pOCGroup.HasOverride)
                    {
                        pEventArgs.Cancel = true;
                        return;
                    }

                    pOCGroup.OCProperties.SetOCGroupState(pOCGroup, pSubItem.Checked);
                    Redline.Core.DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// This exists to prevent selecting 
        /// </summary>
        void tlViewLayers_OnNodeCollapseChanged(TLNode pNode)
        {
            m_bNoMouseClickTracking = true;
        }

        /// <summary>
        /// Handles closing the drop down.
        /// </summary>
        void tlViewLayers_MouseUp(object sender, MouseEventArgs e)
        {
            // The selected node is the row under the pointer, because MouseMove keeps the
            // selection on the hovered layer row.
            TLNode pSelected = tlViewLayers.SelectedNode;
            if (null != pSelected
                && false == m_bNoMouseClickTracking
                && false == m_bMouseDragging
                && ((pSelected.Tag as OCOrder)).OrderType != OCOrder.OrderTypeEnum.Group)//a group row is no layer
            {
                Point oMouseUpLocation = tlViewLayers.PointToScreen(e.Location);
                // Movement under 2 pixels on both axes counts as a click. For example, a press at
                // (100,50) and a release at (101,51) is a click, while a release at (102,50) is
                // not.
                if (Math.Abs(m_oMouseDownLocation.X - oMouseUpLocation.X) < 2 && Math.Abs(m_oMouseDownLocation.Y - oMouseUpLocation.Y) < 2)
                {
                    // The drop-down closes before the chosen group is passed on.
                    m_oLayerDrop.Close(ToolStripDropDownCloseReason.ItemClicked);
                    ChooseLayer(((pSelected.Tag as OCOrder)).OCGroup);
                }
            }

            // All click state is reset after every release, whether or not a layer was chosen.
            m_bNoMouseClickTracking = false;
            m_bMouseDragging = false;
            m_oMouseDownLocation = Point.Empty;
        }

        /// <summary>
        /// Recursively checks for selected node that was moved out of
        /// </summary>
        private bool ChildNodeRecurse(List<TLNode> pNodesChildren, Point pMouseLocation)
        {
            // Depth-first hit test over the rows that are shown. A parent row that contains the
            // point sets the selection first, and a child that contains it overrides that, so the
            // deepest hit wins. A group row clears the selection instead of being selected. The
            // method returns true when any row at this level or below was hit.
            bool bFoundNode = false;
            foreach (TLNode pNode in pNodesChildren)
            {
                Rectangle oRect = pNode.Rectangle;
                if (oRect.Contains(pMouseLocation))
                {
                    bFoundNode = true;
                    if ((pNode.Tag as OCOrder).OrderType != OCOrder.OrderTypeEnum.Group)
                    {
                        tlViewLayers.SelectedNode = pNode;
                    }
                    else
                    {
                        tlViewLayers.SelectedNode = null;
                    }
                }

                // Children of collapsed nodes are not drawn, so they are not tested.
                if (!pNode.Collapsed && pNode.ChildCount > 0)
                {
                    if (ChildNodeRecurse(pNode.Children, pMouseLocation))
                    {
                        return true;
                    }
                }
            }
            return bFoundNode;
        }

        /// <summary>
        /// Handles tracking what node the mouse is over
        /// </summary>
        void tlViewLayers_MouseMove(object sender, MouseEventArgs e)
        {
            //Have to check for parent node rectangle as well as the child node rectangle
            if (false == ChildNodeRecurse(tlViewLayers.Nodes, e.Location))
            {
                // A pointer over no row clears the selection, so a release there chooses nothing.
                tlViewLayers.SelectedNode = null;
            }
        }

        /// <summary>
        /// Clear the selected node when the mouse exits the region. This is to prevent
        /// weird drag n' drop feedback
        /// </summary>
        void tlViewLayers_MouseLeave(object sender, EventArgs e)
        {
            // Clearing the press location as well means a press inside the tree and a release
            // after leaving it is not treated as a click.
            tlViewLayers.SelectedNode = null;
            m_oMouseDownLocation = Point.Empty;
        }

        /// <summary>
        /// just making sure the dropdown has the proper size
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Forces the fixed size after every layout pass, so docked children cannot resize the
            // control.
            this.Bounds = new Rectangle(0, 0, 220, m_iHeight);
        }

        /// <summary>
        /// Maps the sender (a panel, or a label or picture box inside it) to its panel and
        /// highlights that panel.
        /// </summary>
        void LayersControl_MouseEnter(object sender, EventArgs e)
        {
            Panel pPan = null;
            if (sender == panelLayersNone || sender == labelLayersNone || sender == pictureBoxCheck)
            {
                pPan = panelLayersNone;
            }
            else if (sender == panelCreateNewLayer || sender == labelCreateNewLayer)
            {
                pPan = panelCreateNewLayer;
            }

            if (null != pPan)
            {
                pPan.BackColor = ColorUtil.BB_BLUE10;
                pPan.ForeColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
            }
        }

        /// <summary>
        /// Restores the panel colours and clears the press location, so leaving a panel cancels a
        /// pending click on it.
        /// </summary>
        void LayersControl_MouseLeave(object sender, EventArgs e)
        {
            Panel pPan = null;
            if (sender == panelLayersNone || sender == labelLayersNone || sender == pictureBoxCheck)
            {
                pPan = panelLayersNone;
            }
            else if (sender == panelCreateNewLayer || sender == labelCreateNewLayer)
            {
                pPan = panelCreateNewLayer;
            }

            if (null != pPan)
            {
                pPan.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
                pPan.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            }

            m_oMouseDownLocation = Point.Empty;
        }

        void LayersControl_MouseDown(object sender, MouseEventArgs e)
        {
            m_oMouseDownLocation = this.PointToScreen(e.Location);
        }


        /// <summary>
        /// Handles Click actions for the layers with a "None" layer
        /// </summary>
        void LayersControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Converted in the same way as in MouseDown, so the 2-pixel test compares like with
            // like.
            Point pLocation = this.PointToScreen(e.Location);
            if (Math.Abs(m_oMouseDownLocation.X - pLocation.X) < 2 && Math.Abs(m_oMouseDownLocation.Y - pLocation.Y) < 2)
            {
                m_oLayerDrop.Close(ToolStripDropDownCloseReason.ItemClicked);
                if (sender == panelLayersNone || sender == labelLayersNone || sender == pictureBoxCheck)//Means that the click is on the top panel
                {
                    // A null group stands for the "none" choice.
                    ChooseLayer(null);
                }
                else if (sender == panelCreateNewLayer || sender == labelCreateNewLayer)
                {
                    CreateNewLayer();
                }
            }

            m_oMouseDownLocation = Point.Empty;
        }

        void CreateNewLayer()
        {
            m_oLayerDrop.CreateNewLayer();
        }

        void ChooseLayer(OCGroup pGroup)
        {
            m_oLayerDrop.ChooseLayer(pGroup);
        }

        /// <summary>
        /// The container is disposed only when disposing is true, that is, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_theContainer != null))
            {
                m_theContainer.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. ApplyResources loads positions, sizes and texts from the resource file.
        /// The two panels and every label and picture box inside them share the same four mouse
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayersControl));
            this.panelLayersNone = new System.Windows.Forms.Panel();
            this.pictureBoxCheck = new System.Windows.Forms.PictureBox();
            this.labelLayersNone = new System.Windows.Forms.Label();
            this.comboBoxCurrentConfig = new System.Windows.Forms.ComboBox();
            this.tlViewLayers = new Mirilix.Utilities.GUI.TreeListView.TLView();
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
            this.panelLayersNone.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseDown);
            this.panelLayersNone.MouseEnter += new System.EventHandler(this.LayersControl_MouseEnter);
            this.panelLayersNone.MouseLeave += new System.EventHandler(this.LayersControl_MouseLeave);
            this.panelLayersNone.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseUp);
            // 
            // pictureBoxCheck
            // 
            resources.ApplyResources(this.pictureBoxCheck, "pictureBoxCheck");
            this.pictureBoxCheck.Image = Mirilix.Properties.Resources.checkmark;
            this.pictureBoxCheck.Name = "pictureBoxCheck";
            this.pictureBoxCheck.TabStop = false;
            this.pictureBoxCheck.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseDown);
            this.pictureBoxCheck.MouseEnter += new System.EventHandler(this.LayersControl_MouseEnter);
            this.pictureBoxCheck.MouseLeave += new System.EventHandler(this.LayersControl_MouseLeave);
            this.pictureBoxCheck.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseUp);
            // 
            // labelLayersNone
            // 
            resources.ApplyResources(this.labelLayersNone, "labelLayersNone");
            this.labelLayersNone.Name = "labelLayersNone";
            this.labelLayersNone.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseDown);
            this.labelLayersNone.MouseEnter += new System.EventHandler(this.LayersControl_MouseEnter);
            this.labelLayersNone.MouseLeave += new System.EventHandler(this.LayersControl_MouseLeave);
            this.labelLayersNone.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseUp);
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
            this.panelCreateNewLayer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseDown);
            this.panelCreateNewLayer.MouseEnter += new System.EventHandler(this.LayersControl_MouseEnter);
            this.panelCreateNewLayer.MouseLeave += new System.EventHandler(this.LayersControl_MouseLeave);
            this.panelCreateNewLayer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseUp);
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
            this.labelCreateNewLayer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseDown);
            this.labelCreateNewLayer.MouseEnter += new System.EventHandler(this.LayersControl_MouseEnter);
            this.labelCreateNewLayer.MouseLeave += new System.EventHandler(this.LayersControl_MouseLeave);
            this.labelCreateNewLayer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LayersControl_MouseUp);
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

        #endregion event methods
    }
    #endregion LayersControl

    #region LayersDropDown

    /// <summary>
    /// Provides a drop-down window for the layers tree, which is then placed in a ToolStrip.
    /// </summary>
    public class LayersDropDown : ToolStripDropDown
    {
        /// <summary>
        /// Raised with the chosen group, or with null when the "none" row was clicked.
        /// </summary>
        public event HandlerOCGroup OnItemSelected;
        /// <summary>
        /// Raised when the "create new layer" row is clicked.
        /// </summary>
        public event Handler OnCreateNewLayer;

        LayersControl m_pLayerCtrl;

        /// <summary>
        /// Initializes the drop down by adding a Layers control to it and initializing muster.
        /// </summary>
        public LayersDropDown()
            : base()
        {
            this.Renderer = ColorUtil.BB_RENDERER;
            this.Padding = new Padding(0);
            this.Margin = new Padding(0);
            // The layers control is the drop-down's only item, hosted without margins so the
            // drop-down matches its size.
            m_pLayerCtrl = new LayersControl();
            ToolStripControlHost pCtrlHost = new ToolStripControlHost(m_pLayerCtrl);
            pCtrlHost.Margin = new Padding(0);
            this.Items.Add(pCtrlHost);
            // A null context and -1 only record the owner and keep the designer heights; Init
            // fills the content later.
            m_pLayerCtrl.OnDropDown(this, null, -1);
        }

        /// <summary>
        /// Fills the drop-down for a document; the row height is applied to the "none" and "create
        /// new layer" panels.
        /// </summary>
        public void Init(DocumentContext pDocumentContext, Int32 pRowHeight)
        {
            m_pLayerCtrl.OnDropDown(this, pDocumentContext, pRowHeight);
        }

        /// <summary>
        /// Scales the layers dropdown by querying the size of the base class, which is just a combination of the inner controls' sizes
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            // Keeps the drop-down's location but takes its size from the bounds that OnDropDown
            // calculated.
            this.Bounds = new Rectangle(this.Bounds.Location, m_pLayerCtrl.Bounds.Size);
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);

            // Detaches the control from the document's optional content notifications once the
            // drop-down closes.
            m_pLayerCtrl.RemoveLayersControlInstance();
        }

        internal void ChooseLayer(OCGroup pGroup)
        {
            // With no subscribers the choice is dropped.
            if (null != OnItemSelected)
            {
                OnItemSelected(pGroup);
            }
        }

        internal void CreateNewLayer()
        {
            if (null != OnCreateNewLayer)
            {
                OnCreateNewLayer();
            }
        }
    }
    #endregion LayersDropDown

    #region TLSubItemLayerGroup

    /// <summary>
    /// Subitem for a group row in the layers tree. It is never locked, has no text offset, and can
    /// draw where a dragged layer would land.
    /// </summary>
    public class TLSubItemLayerGroup : TLSubItemTextbox, ITLSubItemLayer
    {
        OCOrder m_pOCOrder;
        LayerDragTargetEnum m_eDragTarget;

        public TLSubItemLayerGroup(OCOrder pOCOrder)
            : base(pOCOrder.Title, false)
        {
            m_pOCOrder = pOCOrder;
            m_eDragTarget = LayerDragTargetEnum.None;
        }

        public bool Locked
        {
            get { return false; }
        }

        public int TextOffset
        {
            get { return 0; }
        }

        public override string Text
        {
            get
            {
                // Without an order the row shows empty text.
                if (null == m_pOCOrder)
                {
                    return string.Empty;
                }

                return m_pOCOrder.Title;
            }
        }

        /// <summary>
        /// Set by drag-handling code; PostPaint reads it to choose which marker to draw.
        /// </summary>
        public LayerDragTargetEnum DragTarget
        {
            get
            {
                return m_eDragTarget;
            }
            set
            {
                m_eDragTarget = value;
            }
        }

        public OCOrder OCOrder
        {
            get
            {
                return m_pOCOrder;
            }
        }

        // draws the drag target indicator
        public override void PostPaint(Graphics g)
        {
            // Child draws a dotted line under the row, indented by the standard text height.
            // Sibling draws it below the node together with its expanded children, or below the
            // row when collapsed. Phantom draws it 2 pixels below the row's top. For example, a
            // row at Y 40 with height 18 puts the Child line at 58; an expanded node spanning Y 40
            // to 130 puts the Sibling line at 130.
            Rectangle oNodeRect = base.Parent.RectangleWithChildern;
            Rectangle oRect = Rectangle;
            int im_iHeight = oRect.Y + oRect.Height;
            int iImInChild = base.Parent.Collapsed ? im_iHeight : oNodeRect.Y + oNodeRect.Height;

            switch (m_eDragTarget)
            {
                case LayerDragTargetEnum.Child:
                    Pen pInPen = new Pen(Color.Black, 1.0f);
                    pInPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pInPen, oRect.X + m_oTLView.StandardTextHeight, im_iHeight, oRect.X + oRect.Width, im_iHeight);
                    pInPen.Dispose();
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Left, new Point(oRect.X + m_oTLView.StandardTextHeight, im_iHeight), 4);
                    break;
                case LayerDragTargetEnum.Sibling:
                    Pen pOutPen = new Pen(Color.Black, 1.0f);
                    pOutPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pOutPen, oRect.X, iImInChild, oRect.X + oRect.Width, iImInChild);
                    pOutPen.Dispose();
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Left, new Point(oRect.X, iImInChild), 4);
                    break;
                case LayerDragTargetEnum.Phantom:
                    Pen pPhanPen = new Pen(Color.Black, 1.0f);
                    pPhanPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pPhanPen, oRect.X, oRect.Y + 2, oRect.X + oRect.Width, oRect.Y + 2);
                    pPhanPen.Dispose();
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Left, new Point(oRect.X, oRect.Y + 2), 4);
                    break;
            }
        }

        public override string ToString()
        {
            return Text;
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this TLTextBox
        /// </summary>
        /// <returns>A clone of this object</returns>
        public override ATLSubItem Clone()
        {
            // The clone shares the order, view and column, has no parent, and starts with no drag
            // target because the constructor resets it.
            TLSubItemLayerGroup pClone = new TLSubItemLayerGroup(m_pOCOrder);
            pClone.m_oTLView = this.m_oTLView;
            pClone.m_oParent = null;
            pClone.m_oLocation = this.m_oLocation;
            pClone.m_iWidth = this.m_iWidth;
            pClone.m_bReadOnly = this.m_bReadOnly;
            pClone.m_oColumn = this.m_oColumn;
            return pClone;
        }

        #endregion

        #region ITLSubItemLayer Members

        /// <summary>
        /// The explicit interface members forward to the base subitem's geometry.
        /// </summary>
        Point ITLSubItemLayer.Location
        {
            get { return base.Location; }
        }

        Rectangle ITLSubItemLayer.Rectangle
        {
            get { return base.Rectangle; }
        }

        int ITLSubItemLayer.Width
        {
            get { return base.Width; }
        }

        #endregion


    }
    #endregion TLSubItemLayerGroup
}
