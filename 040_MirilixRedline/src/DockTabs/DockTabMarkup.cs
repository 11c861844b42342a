/*
 * Shows the markup annotations of the active PDF document tab as rows of a tree-list view
 * (tlView). Each top-level markup becomes a root node, its replies become child nodes, and each
 * node holds one sub-item per column, in tlView.TLColumns order. Initialize hooks document,
 * annotation, batch and refresh events: single events patch nodes in place, batch ends replay
 * their collected events in OnDocumentAnnsInvalidated, and broader changes call RebuildMarkupList,
 * which also syncs the user-defined columns from BSIColumns and applies the per-tab
 * MarkupFilterInfo. In-cell editing lays hidden phantom controls, or a rich-text popup, over the
 * clicked cell, and each Start and End routine shares m_oActiveNodeForEditing and
 * m_iOldActiveControlIndexForEditing. m_bInternalEdit stops list selection and document selection
 * from echoing each other, and LoadUserSettings and SaveUserSettings carry column widths,
 * visibility and order as XML.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Drawing.Printing;
using System.Xml;

using Mirilix.Redline;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.Markup;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Redline.DockTabs.PropertyPanels.Multi;
using Mirilix.Redline.DockTabs.Markup;
using Mirilix.Redline.DockTabs.Markup.Filter;
using Mirilix.Redline.DockTabs.Markup.Summary;
using Mirilix.Redline.DropDown;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Annotations.Properties;
using Mirilix.Redline.Support.Annotations.RichText;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;


using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Measurement;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.PopupListBox;

using Resources = Mirilix.Redline.Properties.Resources;

namespace Mirilix.Redline.DockTabs
{
    /// <summary>
    /// 
    /// </summary>
    public class DockTabMarkup : Mirilix.Redline.Dock.DockTab
    {
        #region Fields
        /// <summary>
        /// Status names offered by the status combo cell. FillTLNodeSubItems passes an index into
        /// this array (Accepted 0 through None 4), so reordering the array changes which status
        /// each row shows as selected.
        /// </summary>
        private static string[] m_poStateContainer = new string[] { "Accepted", "Rejected", "Cancelled", "Completed", "None" };

        private Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStrip;
        /// <summary>
        /// Internal rather than private, so other types in the same assembly can reach the list;
        /// every node, column and filter in this class lives on it.
        /// </summary>
        internal Mirilix.Utilities.GUI.TreeListView.TLView tlView;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripButton toolStripButtonExpand;
        private System.Windows.Forms.ToolStripButton toolStripButtonCollapse;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrevious;
        private System.Windows.Forms.ToolStripButton toolStripButtonNext;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripButtonReply;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonStatus;
        private System.Windows.Forms.ToolStripButton toolStripButtonSearch;
        private System.Windows.Forms.ToolStripButton toolStripButtonExport;
        /// <summary>
        /// Hidden TextBox laid over a text cell for plain-text editing; TextBoxRich_Start shows it
        /// and TextBoxRich_End writes its text back and hides it.
        /// </summary>
        private System.Windows.Forms.TextBox m_rcPhantomTextBox;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonCheck;
        private System.Windows.Forms.ToolStripMenuItem clearAllCheckmarksToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkToolStripMenuItem;
        /// <summary>
        /// Hidden drop-down list laid over a combo cell; ComboBox_Start fills it from the cell and
        /// ComboBox_End turns the selected item into a new status entry.
        /// </summary>
        private System.Windows.Forms.ComboBox m_pcPhantomComboBox;
        private System.Windows.Forms.ToolStripMenuItem acceptedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rejectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cancelledToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem completedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem noneToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem expandContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSep1;
        private System.Windows.Forms.ToolStripMenuItem replyContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setStatusContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem acceptedContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rejectedContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cancelledContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem completedContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSep2;
        private System.Windows.Forms.ToolStripMenuItem deleteContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem noneContextMenuToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripButton toolStripButtonImport;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonColumns;
        private System.Windows.Forms.ToolStripButton toolStripButtonFilter2;
        private System.Windows.Forms.ToolStripButton toolStripButtonClearFilters;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem groupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ungroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSeparatorGroup;
        private System.Windows.Forms.ToolStripMenuItem uncheckToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uncheckContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonManageColumns;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        /// <summary>
        /// Hidden rich-text control; the constructor keeps it invisible and points its
        /// ForceLeaveControl at tlView, while rich-text cell editing itself goes through
        /// DialogRichTextPopup in PhantomRichTextControl_Start.
        /// </summary>
        private Mirilix.Redline.Support.Annotations.RichText.RichTextControl m_txtRichTextPhantom;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonSummary;
        private System.Windows.Forms.ToolStripMenuItem cSVSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pDFSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lockContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSep3;
        private System.Windows.Forms.ToolStripMenuItem xMLSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyNodeContextMenuToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripTree;
        private System.Windows.Forms.ToolStripMenuItem copyTreeContextMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem expandTreeContextMenuToolStripMenuItem;

        /// <summary>
        /// True between OnSuspendRefresh and OnResumeRefresh; while it is set, RebuildMarkupList
        /// only records the request in m_bRebuildMarkupsQueued instead of rebuilding.
        /// </summary>
        private bool m_bRefreshSuspended;
        /// <summary>
        /// Set by a RebuildMarkupList call made during a suspension. OnSuspendRefresh clears it,
        /// and OnResumeRefresh runs one full rebuild if it is set, otherwise only a plain
        /// tlView.Rebuild.
        /// </summary>
        private bool m_bRebuildMarkupsQueued;
        /// <summary>
        /// Sub-item index of the cell being edited, or -1 when no edit is open. FillTLNodeSubItems
        /// adds one sub-item per column in column order, so this is also the column index that
        /// TextBoxRich_Start uses to find the column's SerializationKey.
        /// </summary>
        private int m_iOldActiveControlIndexForEditing;
        /// <summary>
        /// Node whose cell is being edited, or null; each Start routine sets it, and each End
        /// routine resets it together with the index above.
        /// </summary>
        private TLNode m_oActiveNodeForEditing;
        /// <summary>
        /// Re-entrancy flag. While it is true, SelectActiveAnnotation and
        /// OnTLViewSelectedNodesChanged return early and OnPhantomComboBoxSelectedIndexChanged
        /// ignores changes. A selection pushed from one side is therefore not pushed back, and
        /// filling the phantom combo does not close it.
        /// </summary>
        private bool m_bInternalEdit;
        /// <summary>
        /// Active PDF document tab whose markups are listed. It is null when the active tab is not
        /// a PDFDocumentTab, and UpdateToolStripState also clears it when no documents are open.
        /// </summary>
        private PDFDocumentTab m_rpdPDFPageViewer;
        /// <summary>
        /// Markups currently represented in the list. RebuildMarkupList clears and refills it,
        /// AnnotationAdded and AnnotationUpdated append to it, and AnnotationRemoved takes entries
        /// out.
        /// </summary>
        private List<AnnotationMarkup> m_oAnnotationsAdded;
        /// <summary>
        /// Last known width per column SerializationKey. RebuildMarkupList refreshes it from the
        /// live columns before recreating user-defined columns, so a recreated column keeps its
        /// width; an unknown key reads as 100.
        /// </summary>
        private Dictionary<string, int> m_rgCacheColWidths;
        /// <summary>
        /// Last known visibility per SerializationKey. It is filled the same way, and also from
        /// LoadUserSettings and the manage-columns dialog for columns that do not exist yet; an
        /// unknown key reads as true.
        /// </summary>
        private Dictionary<string, bool> m_rgCacheColVisible;
        /// <summary>
        /// User-defined columns created from the document's BSIColumns, in slot order, so entry i
        /// has DisplayOrder i. RebuildMarkupList trims or extends it to match BSIColumns.Count.
        /// </summary>
        private List<TLColumn> m_oColumnsUserDefined;
        /// <summary>
        /// Column SerializationKeys in the order the user arranged them; RebuildColumnOrder
        /// reorders tlView.TLColumns to match, and SaveUserSettings writes the list out.
        /// </summary>
        private List<string> m_oColumnDisplayOrder;
        private Dictionary<Document, MarkupLoadState> m_dRichTextIcons;
        /// <summary>
        /// Rich-text preference value the list was last built with. PreferencesUpdated compares
        /// against it, so the expensive rebuild only happens when the preference actually flips.
        /// </summary>
        private bool m_bUseRichText;
        /// <summary>
        /// Column whose filter popup is open; OnSubItemFilterClick sets it and
        /// OnPopupListBoxSelectedItemClick reads it when the user picks an entry.
        /// </summary>
        private TLColumn m_oTLColumnCurrentFilter;
        /// <summary>
        /// Distinct cell values offered in the open filter popup; the same list is handed to
        /// DialogCustomFilter as its value list.
        /// </summary>
        private List<ATLSubItem> m_oFilterValues;
        #endregion

        #region Constructor & Init
        /// <summary>
        /// 
        /// </summary>
        public DockTabMarkup()
        {
            // Must run first, because it creates tlView, the tool strip and the phantom controls
            // that every following line configures.
            InitializeComponent();
            
            m_oDockTabHeader.Image = global::Mirilix.Redline.Properties.Resources.Source_comments_16_24;

            //Perf: Can be expensive to create these - Create once up front!
            ColumnSubject = new TLColumn("Subject", Resources.annotation_subject_small, 200, true, false);
            // Each column instance is kept in a property because the rest of the class identifies
            // columns by reference (pColumn == ColumnPage and so on) in FillTLNodeSubItems,
            // ConvertFromType and the filter code; a new instance would match none of those tests.
            ColumnPage = new TLColumn("Page", Resources.DockTabMarkup_Page, 75, true, true);
            ColumnPageIndex = new TLColumn("Page Index", Resources.page_index_small2, 75, false, true);
            ColumnLock = new TLColumn("Lock", Resources.Source_locked_16, 75, true, false);
            ColumnStatus = new TLColumn("Status", Resources.annotation_status_small, 100, true, false);
            ColumnChecked = new TLColumn("Checkmark", Resources.TLSIC_CheckChanged, 100, true, false);
            ColumnAuthor = new TLColumn("Author", Resources.annotation_author_small, 150, true, false);
            ColumnDate = new TLColumn("Date", Resources.annotation_date_small, 150, true, true);
            ColumnDateCreation = new TLColumn("Creation Date", Resources.date_creation2_16, 160, false, true);
            ColumnColor = new TLColumnColor("Color", Resources.annotation_color_small, 100, true, false);
            // X and Y pass plain text instead of an image resource as their second argument.
            ColumnX = new TLColumn("X", "X", 50, false, true);
            ColumnY = new TLColumn("Y", "Y", 50, false, true);
            ColumnWidth = new TLColumn("Width", Resources.annotation_width_small2, 50, false, true);
            ColumnHeight = new TLColumn("Height", Resources.annotation_height_small2, 50, false, true);
            ColumnComments = new TLColumn("Comments", Resources.markup_comment_small, 300, true, false);
            ColumnMeasureLength = new TLColumn("Length", Resources.measure_tool_length_small, 50, false, true);
            ColumnMeasureArea = new TLColumn("Area", Resources.measure_tool_area_small, 50, false, true);
            ColumnMeasureVolume = new TLColumn("Volume", Resources.measure_tool_volume_small, 50, false, true);
            ColumnLabel = new TLColumn("Label", Resources.Label16, 200, false, false);


            #region Keep this
            // Add order sets the initial column order. Because FillTLNodeSubItems walks
            // tlView.TLColumns, it also sets the initial sub-item index of each column in every
            // node.
            tlView.AddColumn(ColumnSubject);
            tlView.AddColumn(ColumnPage);
            tlView.AddColumn(ColumnPageIndex);
            tlView.AddColumn(ColumnLock);
            tlView.AddColumn(ColumnStatus);
            tlView.AddColumn(ColumnChecked);
            tlView.AddColumn(ColumnAuthor);
            tlView.AddColumn(ColumnDate);
            tlView.AddColumn(ColumnDateCreation);
            tlView.AddColumn(ColumnColor);
            tlView.AddColumn(ColumnX);
            tlView.AddColumn(ColumnY);
            tlView.AddColumn(ColumnWidth);
            tlView.AddColumn(ColumnHeight);
            tlView.AddColumn(ColumnComments);
            tlView.AddColumn(ColumnMeasureLength);
            tlView.AddColumn(ColumnMeasureArea);
            tlView.AddColumn(ColumnMeasureVolume);
            tlView.AddColumn(ColumnLabel);
            #endregion


            #region BSI Columns
            m_oColumnsUserDefined = new List<TLColumn>();

            // Seed the display order with the built-in keys, so SaveUserSettings writes a full
            // order even when no saved layout is ever loaded.
            m_oColumnDisplayOrder = new List<string>();
            foreach (TLColumn c in tlView.TLColumns)
            {
                m_oColumnDisplayOrder.Add(c.SerializationKey);
            }
            #endregion

            
            // The default active column is Page and the default sort is by modification Date;
            // LoadUserSettings may later replace the active column by index.
            tlView.ActiveColumn = ColumnPage;
            tlView.PrimarySortColumn = ColumnDate;
            tlView.ShowTotals = true;
            tlView.AllowTreeRightClick = true;
            m_bInternalEdit = false;

            // Phantom editors stay hidden until a double-click starts an edit.
            m_rcPhantomTextBox.Visible = false;
            m_pcPhantomComboBox.Visible = false;
            m_txtRichTextPhantom.Visible = false;
            m_txtRichTextPhantom.ForceLeaveControl = tlView;
            m_oActiveNodeForEditing = null;
            // -1 marks that no cell is being edited.
            m_iOldActiveControlIndexForEditing = -1;
            m_oAnnotationsAdded = new List<AnnotationMarkup>();
            m_bRefreshSuspended = false;
            m_bRebuildMarkupsQueued = false;
            // PERF: Cache column widths and visibility for current doc
            m_rgCacheColWidths = new Dictionary<string, int>();
            m_rgCacheColVisible = new Dictionary<string, bool>();
            // Perf <<
            m_dRichTextIcons = new Dictionary<Document, MarkupLoadState>();
            m_bUseRichText = false;

            #region TLView Events
            // KeyDown and KeyUp arrive through tlView's extra events, so Delete can be handled
            // here while other keys reach the base dock tab handling.
            tlView.OnKeyDownExtra += new KeyEventHandler(OnTLViewKeyDown);
            tlView.OnKeyUpExtra += new KeyEventHandler(OnTLViewKeyUp);
            tlView.MouseDown += new MouseEventHandler(OnTLViewMouseDown);
            // Lets OnTLViewMouseWheel decide whether a wheel event stays with the list or goes to
            // the main mouse handler.
            tlView.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(OnTLViewMouseWheel);
            #endregion //TLView Events

            #region Context Menu Color Renderers
            // Applies the shared toolbar and menu renderers and colors; ColorUpdate repeats the
            // color part when the color scheme changes later.
            toolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            toolStrip.OverflowButton.DropDown.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            contextMenuStrip.Renderer = ColorUtil.BB_RENDERER;
			contextMenuStripTree.Renderer = ColorUtil.BB_RENDERER;
            toolStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            ColorUtil.UpdateContextMenu(contextMenuStrip);
			ColorUtil.UpdateContextMenu(contextMenuStripTree);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonStatus);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonCheck);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonSummary);
            toolStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            tlView.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral; 
            #endregion //Color
        }
        #endregion //End Constructor & Init

        #region Dock Handling

        /// <summary>
        /// 
        /// </summary>
        public override string Key
        {
            get
            {
                // Fixed identifier for this dock tab, separate from its displayed caption.
                return "Markups";
            }
        }

        /// <summary>
        /// Converts the wheel point from tlView coordinates to screen coordinates and then to this
        /// tab's client coordinates. A point inside the client rectangle returns true and the list
        /// keeps the event; any other point goes to m_oRedline.MouseHandler and returns false.
        /// </summary>
        private bool OnTLViewMouseWheel(object sender, MouseEventArgs e)
        {
            // forward the event if it originally came from outside our DockTabMarkup
            Point ptScreenCoords = tlView.PointToScreen(e.Location);
            ptScreenCoords = this.PointToClient(ptScreenCoords);
            if (this.ClientRectangle.Contains(ptScreenCoords))
            {
                return true;
            }
            else
            {
                m_oRedline.MouseHandler.MouseWheel(tlView, e);
                return false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected internal override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel events routed here from another control come in that control's coordinates, so
            // they are mapped through screen space into tlView coordinates before tlView scrolls;
            // when sender is not a Control the event passes unchanged. Example: point (10, 5) in a
            // control whose origin lies 40 pixels right of tlView's becomes (50, 5).
            Control ctrl = sender as Control;

            if (ctrl != null)
            {
                Point screenCoord = ctrl.PointToScreen(e.Location);
                Point tlLocalCoord = tlView.PointToClient(screenCoord);
                e = new MouseEventArgs(e.Button, e.Clicks, tlLocalCoord.X, tlLocalCoord.Y, e.Delta);
            }
            tlView.DoMouseWheel(tlView, e);
        }

        /// <summary>
        /// Any mouse press in the list closes an open rich-text popup, so a pending popup edit does
        /// not outlive a click elsewhere in the list.
        /// </summary>
        private void OnTLViewMouseDown(object sender, MouseEventArgs e) 
        {
            // Blur anything richtext related
            if (DialogRichTextPopup.RichTextPopupVisible) DialogRichTextPopup.ClosePopup();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTLViewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes the selection through Delete(). Every other key calls the base class
            // handler directly, which skips this class's empty OnKeyDown override so the key is
            // not swallowed.
            Keys kc = e.KeyCode;
            if (kc == Keys.Delete)
            {
                Delete();
            }
            else
            {
                base.OnKeyDown(sender, e);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTLViewKeyUp(object sender, KeyEventArgs e)
        {
            // Calls the base handler directly for the same reason: this class overrides OnKeyUp
            // with an empty body.
            base.OnKeyUp(sender, e);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Event Will be passed up from tlView's children(richtext) and needs not be passed to tlView again.

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Event Will be passed up from tlView's children(richtext) and needs not be passed to tlView again.
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Event Will be passed up from tlView's children(richtext) and needs not be passed to tlView again.
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the component container also disposes the two context menus that
            // InitializeComponent created with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
		
        /// <summary>
        /// Creates and wires the tool strip, context menus, file dialogs and phantom editors, with
        /// texts and layout taken from the resource file. All ten status menu items share
        /// OnStateToolStripMenuItem_Click. The phantom controls are added to Controls before
        /// tlView, which puts them in front of it in z-order so they can cover a cell.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabMarkup));
            this.toolStrip = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripButtonExpand = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCollapse = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonPrevious = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonReply = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButtonStatus = new System.Windows.Forms.ToolStripDropDownButton();
            this.acceptedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rejectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.completedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButtonCheck = new System.Windows.Forms.ToolStripDropDownButton();
            this.checkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uncheckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllCheckmarksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonFilter2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClearFilters = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButtonColumns = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripButtonManageColumns = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonImport = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButtonSummary = new System.Windows.Forms.ToolStripDropDownButton();
            this.cSVSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xMLSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDFSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tlView = new Mirilix.Utilities.GUI.TreeListView.TLView();
            this.m_rcPhantomTextBox = new System.Windows.Forms.TextBox();
            this.m_pcPhantomComboBox = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyNodeContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expandContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.groupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ungroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSeparatorGroup = new System.Windows.Forms.ToolStripSeparator();
            this.lockContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.replyContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setStatusContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.acceptedContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rejectedContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelledContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.completedContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noneContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uncheckContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_txtRichTextPhantom = new Mirilix.Redline.Support.Annotations.RichText.RichTextControl();
            this.contextMenuStripTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyTreeContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expandTreeContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.contextMenuStripTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oDockTabHeader
            // 
            resources.ApplyResources(this.m_oDockTabHeader, "m_oDockTabHeader");
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonExpand,
            this.toolStripButtonCollapse,
            this.toolStripSeparator1,
            this.toolStripButtonPrevious,
            this.toolStripButtonNext,
            this.toolStripSeparator2,
            this.toolStripButtonDelete,
            this.toolStripSeparator3,
            this.toolStripButtonReply,
            this.toolStripDropDownButtonStatus,
            this.toolStripDropDownButtonCheck,
            this.toolStripSeparator4,
            this.toolStripButtonFilter2,
            this.toolStripButtonClearFilters,
            this.toolStripSeparator5,
            this.toolStripDropDownButtonColumns,
            this.toolStripButtonManageColumns,
            this.toolStripSeparator6,
            this.toolStripButtonSearch,
            this.toolStripButtonImport,
            this.toolStripButtonExport,
            this.toolStripDropDownButtonSummary});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Click += new System.EventHandler(this.OnToolStripFocus);
            // 
            // toolStripButtonExpand
            // 
            this.toolStripButtonExpand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonExpand.Image = global::Mirilix.Redline.Properties.Resources.node_expand_20;
            resources.ApplyResources(this.toolStripButtonExpand, "toolStripButtonExpand");
            this.toolStripButtonExpand.Name = "toolStripButtonExpand";
            this.toolStripButtonExpand.Click += new System.EventHandler(this.OnToolStripButtonExpand_Click);
            // 
            // toolStripButtonCollapse
            // 
            this.toolStripButtonCollapse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCollapse.Image = global::Mirilix.Redline.Properties.Resources.node_collapse_20;
            resources.ApplyResources(this.toolStripButtonCollapse, "toolStripButtonCollapse");
            this.toolStripButtonCollapse.Name = "toolStripButtonCollapse";
            this.toolStripButtonCollapse.Click += new System.EventHandler(this.OnToolStripButtonCollapse_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButtonPrevious
            // 
            this.toolStripButtonPrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrevious.Image = global::Mirilix.Redline.Properties.Resources.Source_markuplist_previous_normal_16;
            resources.ApplyResources(this.toolStripButtonPrevious, "toolStripButtonPrevious");
            this.toolStripButtonPrevious.Name = "toolStripButtonPrevious";
            this.toolStripButtonPrevious.Click += new System.EventHandler(this.OnToolStripButtonPrevious_Click);
            // 
            // toolStripButtonNext
            // 
            this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNext.Image = global::Mirilix.Redline.Properties.Resources.Source_markuplist_next_normal_16;
            resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.Click += new System.EventHandler(this.OnToolStripButtonNext_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDelete.Image = global::Mirilix.Redline.Properties.Resources.markuplist_delete_20;
            resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.OnToolStripButtonDelete_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripButtonReply
            // 
            this.toolStripButtonReply.AutoToolTip = false;
            this.toolStripButtonReply.Image = global::Mirilix.Redline.Properties.Resources.markuplist_reply_20;
            resources.ApplyResources(this.toolStripButtonReply, "toolStripButtonReply");
            this.toolStripButtonReply.Name = "toolStripButtonReply";
            this.toolStripButtonReply.Click += new System.EventHandler(this.OnToolStripButtonReply_Click);
            // 
            // toolStripDropDownButtonStatus
            // 
            this.toolStripDropDownButtonStatus.AutoToolTip = false;
            this.toolStripDropDownButtonStatus.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.acceptedToolStripMenuItem,
            this.rejectedToolStripMenuItem,
            this.cancelledToolStripMenuItem,
            this.completedToolStripMenuItem,
            this.noneToolStripMenuItem});
            this.toolStripDropDownButtonStatus.Image = global::Mirilix.Redline.Properties.Resources.StatusMenu_20;
            resources.ApplyResources(this.toolStripDropDownButtonStatus, "toolStripDropDownButtonStatus");
            this.toolStripDropDownButtonStatus.Name = "toolStripDropDownButtonStatus";
            // 
            // acceptedToolStripMenuItem
            // 
            this.acceptedToolStripMenuItem.Name = "acceptedToolStripMenuItem";
            resources.ApplyResources(this.acceptedToolStripMenuItem, "acceptedToolStripMenuItem");
            this.acceptedToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // rejectedToolStripMenuItem
            // 
            this.rejectedToolStripMenuItem.Name = "rejectedToolStripMenuItem";
            resources.ApplyResources(this.rejectedToolStripMenuItem, "rejectedToolStripMenuItem");
            this.rejectedToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // cancelledToolStripMenuItem
            // 
            this.cancelledToolStripMenuItem.Name = "cancelledToolStripMenuItem";
            resources.ApplyResources(this.cancelledToolStripMenuItem, "cancelledToolStripMenuItem");
            this.cancelledToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // completedToolStripMenuItem
            // 
            this.completedToolStripMenuItem.Name = "completedToolStripMenuItem";
            resources.ApplyResources(this.completedToolStripMenuItem, "completedToolStripMenuItem");
            this.completedToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // noneToolStripMenuItem
            // 
            this.noneToolStripMenuItem.Name = "noneToolStripMenuItem";
            resources.ApplyResources(this.noneToolStripMenuItem, "noneToolStripMenuItem");
            this.noneToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // toolStripDropDownButtonCheck
            // 
            this.toolStripDropDownButtonCheck.AutoToolTip = false;
            this.toolStripDropDownButtonCheck.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkToolStripMenuItem,
            this.uncheckToolStripMenuItem,
            this.clearAllCheckmarksToolStripMenuItem});
            this.toolStripDropDownButtonCheck.Image = global::Mirilix.Redline.Properties.Resources.markuplist_check_20;
            resources.ApplyResources(this.toolStripDropDownButtonCheck, "toolStripDropDownButtonCheck");
            this.toolStripDropDownButtonCheck.Name = "toolStripDropDownButtonCheck";
            // 
            // checkToolStripMenuItem
            // 
            this.checkToolStripMenuItem.Name = "checkToolStripMenuItem";
            resources.ApplyResources(this.checkToolStripMenuItem, "checkToolStripMenuItem");
            this.checkToolStripMenuItem.Click += new System.EventHandler(this.OnCheckToolStripMenuItem_Click);
            // 
            // uncheckToolStripMenuItem
            // 
            this.uncheckToolStripMenuItem.Name = "uncheckToolStripMenuItem";
            resources.ApplyResources(this.uncheckToolStripMenuItem, "uncheckToolStripMenuItem");
            this.uncheckToolStripMenuItem.Click += new System.EventHandler(this.OnUncheckToolStripMenuItem_Click);
            // 
            // clearAllCheckmarksToolStripMenuItem
            // 
            this.clearAllCheckmarksToolStripMenuItem.Name = "clearAllCheckmarksToolStripMenuItem";
            resources.ApplyResources(this.clearAllCheckmarksToolStripMenuItem, "clearAllCheckmarksToolStripMenuItem");
            this.clearAllCheckmarksToolStripMenuItem.Click += new System.EventHandler(this.OnClearAllCheckmarksMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripButtonFilter2
            // 
            this.toolStripButtonFilter2.AutoToolTip = false;
            this.toolStripButtonFilter2.Image = global::Mirilix.Redline.Properties.Resources.markuplist_filter_20;
            resources.ApplyResources(this.toolStripButtonFilter2, "toolStripButtonFilter2");
            this.toolStripButtonFilter2.Name = "toolStripButtonFilter2";
            this.toolStripButtonFilter2.Click += new System.EventHandler(this.OnToolStripButtonFilter_Click);
            // 
            // toolStripButtonClearFilters
            // 
            this.toolStripButtonClearFilters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClearFilters.Image = global::Mirilix.Redline.Properties.Resources.delete_filter_20;
            resources.ApplyResources(this.toolStripButtonClearFilters, "toolStripButtonClearFilters");
            this.toolStripButtonClearFilters.Name = "toolStripButtonClearFilters";
            this.toolStripButtonClearFilters.Click += new System.EventHandler(this.OnToolStripButtonClearFilters_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripDropDownButtonColumns
            // 
            this.toolStripDropDownButtonColumns.AutoToolTip = false;
            this.toolStripDropDownButtonColumns.Image = global::Mirilix.Redline.Properties.Resources.Source_columns_20;
            resources.ApplyResources(this.toolStripDropDownButtonColumns, "toolStripDropDownButtonColumns");
            this.toolStripDropDownButtonColumns.Name = "toolStripDropDownButtonColumns";
            // 
            // toolStripButtonManageColumns
            // 
            this.toolStripButtonManageColumns.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonManageColumns.Image = global::Mirilix.Redline.Properties.Resources.Source_manageColumns_20;
            resources.ApplyResources(this.toolStripButtonManageColumns, "toolStripButtonManageColumns");
            this.toolStripButtonManageColumns.Name = "toolStripButtonManageColumns";
            this.toolStripButtonManageColumns.Click += new System.EventHandler(this.OnToolStripButtonManageColumns_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // toolStripButtonSearch
            // 
            this.toolStripButtonSearch.AutoToolTip = false;
            this.toolStripButtonSearch.Image = global::Mirilix.Redline.Properties.Resources.Source_Annotation_Search_16;
            resources.ApplyResources(this.toolStripButtonSearch, "toolStripButtonSearch");
            this.toolStripButtonSearch.Name = "toolStripButtonSearch";
            this.toolStripButtonSearch.Click += new System.EventHandler(this.OnToolStripButtonSearch_Click);
            // 
            // toolStripButtonImport
            // 
            this.toolStripButtonImport.AutoToolTip = false;
            this.toolStripButtonImport.Image = global::Mirilix.Redline.Properties.Resources.import_comments_20;
            resources.ApplyResources(this.toolStripButtonImport, "toolStripButtonImport");
            this.toolStripButtonImport.Name = "toolStripButtonImport";
            this.toolStripButtonImport.Click += new System.EventHandler(this.OnToolStripButtonImport_Click);
            // 
            // toolStripButtonExport
            // 
            this.toolStripButtonExport.AutoToolTip = false;
            this.toolStripButtonExport.Image = global::Mirilix.Redline.Properties.Resources.export_comments_20;
            resources.ApplyResources(this.toolStripButtonExport, "toolStripButtonExport");
            this.toolStripButtonExport.Name = "toolStripButtonExport";
            this.toolStripButtonExport.Click += new System.EventHandler(this.OnToolStripButtonExport_Click);
            // 
            // toolStripDropDownButtonSummary
            // 
            this.toolStripDropDownButtonSummary.AutoToolTip = false;
            this.toolStripDropDownButtonSummary.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cSVSummaryToolStripMenuItem,
            this.xMLSummaryToolStripMenuItem,
            this.pDFSummaryToolStripMenuItem,
            this.printSummaryToolStripMenuItem});
            this.toolStripDropDownButtonSummary.Image = global::Mirilix.Redline.Properties.Resources.summary_20;
            resources.ApplyResources(this.toolStripDropDownButtonSummary, "toolStripDropDownButtonSummary");
            this.toolStripDropDownButtonSummary.Name = "toolStripDropDownButtonSummary";
            // 
            // cSVSummaryToolStripMenuItem
            // 
            this.cSVSummaryToolStripMenuItem.Name = "cSVSummaryToolStripMenuItem";
            resources.ApplyResources(this.cSVSummaryToolStripMenuItem, "cSVSummaryToolStripMenuItem");
            this.cSVSummaryToolStripMenuItem.Click += new System.EventHandler(this.OnCSVSummaryToolStripMenuItem_Click);
            // 
            // xMLSummaryToolStripMenuItem
            // 
            this.xMLSummaryToolStripMenuItem.Name = "xMLSummaryToolStripMenuItem";
            resources.ApplyResources(this.xMLSummaryToolStripMenuItem, "xMLSummaryToolStripMenuItem");
            this.xMLSummaryToolStripMenuItem.Click += new System.EventHandler(this.OnXMLSummaryToolStripMenuItem_Click);
            // 
            // pDFSummaryToolStripMenuItem
            // 
            this.pDFSummaryToolStripMenuItem.Name = "pDFSummaryToolStripMenuItem";
            resources.ApplyResources(this.pDFSummaryToolStripMenuItem, "pDFSummaryToolStripMenuItem");
            this.pDFSummaryToolStripMenuItem.Click += new System.EventHandler(this.OnPDFSummaryToolStripMenuItem_Click);
            // 
            // printSummaryToolStripMenuItem
            // 
            this.printSummaryToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.Print_icon__1_;
            this.printSummaryToolStripMenuItem.Name = "printSummaryToolStripMenuItem";
            resources.ApplyResources(this.printSummaryToolStripMenuItem, "printSummaryToolStripMenuItem");
            this.printSummaryToolStripMenuItem.Click += new System.EventHandler(this.OnPrintSummaryToolStripMenuItem_Click);
            // 
            // tlView
            // 
            this.tlView.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.tlView, "tlView");
            this.tlView.Name = "tlView";
            // 
            // m_rcPhantomTextBox
            // 
            resources.ApplyResources(this.m_rcPhantomTextBox, "textBoxPhantom");
            this.m_rcPhantomTextBox.Name = "textBoxPhantom";
            this.m_rcPhantomTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPhantomRichTextBoxKeyDown);
            this.m_rcPhantomTextBox.Leave += new System.EventHandler(this.OnRichTextBoxLeave);
            // 
            // m_pcPhantomComboBox
            // 
            this.m_pcPhantomComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_pcPhantomComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_pcPhantomComboBox, "comboBoxPhantom");
            this.m_pcPhantomComboBox.Name = "comboBoxPhantom";
            this.m_pcPhantomComboBox.SelectedIndexChanged += new System.EventHandler(this.OnPhantomComboBoxSelectedIndexChanged);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyNodeContextMenuToolStripMenuItem,
            this.expandContextMenuToolStripMenuItem,
            this.toolStripMenuItemSep1,
            this.groupToolStripMenuItem,
            this.ungroupToolStripMenuItem,
            this.toolStripMenuItemSeparatorGroup,
            this.lockContextMenuToolStripMenuItem,
            this.toolStripMenuItemSep3,
            this.replyContextMenuToolStripMenuItem,
            this.setStatusContextMenuToolStripMenuItem,
            this.checkContextMenuToolStripMenuItem,
            this.uncheckContextMenuToolStripMenuItem,
            this.toolStripMenuItemSep2,
            this.deleteContextMenuToolStripMenuItem,
            this.propertiesContextMenuToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // copyNodeContextMenuToolStripMenuItem
            // 
            this.copyNodeContextMenuToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.copy_cells_16;
            this.copyNodeContextMenuToolStripMenuItem.Name = "copyNodeContextMenuToolStripMenuItem";
            resources.ApplyResources(this.copyNodeContextMenuToolStripMenuItem, "copyNodeContextMenuToolStripMenuItem");
            this.copyNodeContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnCopyContextMenuToolStripMenuItem_Click);
            // 
            // expandContextMenuToolStripMenuItem
            // 
            this.expandContextMenuToolStripMenuItem.Name = "expandContextMenuToolStripMenuItem";
            resources.ApplyResources(this.expandContextMenuToolStripMenuItem, "expandContextMenuToolStripMenuItem");
            this.expandContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnExpandContextMenuToolStripMenuItem_Click);
            // 
            // toolStripMenuItemSep1
            // 
            this.toolStripMenuItemSep1.Name = "toolStripMenuItemSep1";
            resources.ApplyResources(this.toolStripMenuItemSep1, "toolStripMenuItemSep1");
            // 
            // groupToolStripMenuItem
            // 
            this.groupToolStripMenuItem.Name = "groupToolStripMenuItem";
            resources.ApplyResources(this.groupToolStripMenuItem, "groupToolStripMenuItem");
            this.groupToolStripMenuItem.Click += new System.EventHandler(this.OnGroupToolStripMenuItem_Click);
            // 
            // ungroupToolStripMenuItem
            // 
            this.ungroupToolStripMenuItem.Name = "ungroupToolStripMenuItem";
            resources.ApplyResources(this.ungroupToolStripMenuItem, "ungroupToolStripMenuItem");
            this.ungroupToolStripMenuItem.Click += new System.EventHandler(this.OnUngroupToolStripMenuItem_Click);
            // 
            // toolStripMenuItemSeparatorGroup
            // 
            this.toolStripMenuItemSeparatorGroup.Name = "toolStripMenuItemSeparatorGroup";
            resources.ApplyResources(this.toolStripMenuItemSeparatorGroup, "toolStripMenuItemSeparatorGroup");
            // 
            // lockContextMenuToolStripMenuItem
            // 
            this.lockContextMenuToolStripMenuItem.Name = "lockContextMenuToolStripMenuItem";
            resources.ApplyResources(this.lockContextMenuToolStripMenuItem, "lockContextMenuToolStripMenuItem");
            this.lockContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnLockContextMenuToolStripMenuItem_Click);
            // 
            // toolStripMenuItemSep3
            // 
            this.toolStripMenuItemSep3.Name = "toolStripMenuItemSep3";
            resources.ApplyResources(this.toolStripMenuItemSep3, "toolStripMenuItemSep3");
            // 
            // replyContextMenuToolStripMenuItem
            // 
            this.replyContextMenuToolStripMenuItem.Name = "replyContextMenuToolStripMenuItem";
            resources.ApplyResources(this.replyContextMenuToolStripMenuItem, "replyContextMenuToolStripMenuItem");
            this.replyContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnReplyContextMenuToolStripMenuItem_Click);
            // 
            // setStatusContextMenuToolStripMenuItem
            // 
            this.setStatusContextMenuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.acceptedContextMenuToolStripMenuItem,
            this.rejectedContextMenuToolStripMenuItem,
            this.cancelledContextMenuToolStripMenuItem,
            this.completedContextMenuToolStripMenuItem,
            this.noneContextMenuToolStripMenuItem});
            this.setStatusContextMenuToolStripMenuItem.Name = "setStatusContextMenuToolStripMenuItem";
            resources.ApplyResources(this.setStatusContextMenuToolStripMenuItem, "setStatusContextMenuToolStripMenuItem");
            // 
            // acceptedContextMenuToolStripMenuItem
            // 
            this.acceptedContextMenuToolStripMenuItem.Name = "acceptedContextMenuToolStripMenuItem";
            resources.ApplyResources(this.acceptedContextMenuToolStripMenuItem, "acceptedContextMenuToolStripMenuItem");
            this.acceptedContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // rejectedContextMenuToolStripMenuItem
            // 
            this.rejectedContextMenuToolStripMenuItem.Name = "rejectedContextMenuToolStripMenuItem";
            resources.ApplyResources(this.rejectedContextMenuToolStripMenuItem, "rejectedContextMenuToolStripMenuItem");
            this.rejectedContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // cancelledContextMenuToolStripMenuItem
            // 
            this.cancelledContextMenuToolStripMenuItem.Name = "cancelledContextMenuToolStripMenuItem";
            resources.ApplyResources(this.cancelledContextMenuToolStripMenuItem, "cancelledContextMenuToolStripMenuItem");
            this.cancelledContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // completedContextMenuToolStripMenuItem
            // 
            this.completedContextMenuToolStripMenuItem.Name = "completedContextMenuToolStripMenuItem";
            resources.ApplyResources(this.completedContextMenuToolStripMenuItem, "completedContextMenuToolStripMenuItem");
            this.completedContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // noneContextMenuToolStripMenuItem
            // 
            this.noneContextMenuToolStripMenuItem.Name = "noneContextMenuToolStripMenuItem";
            resources.ApplyResources(this.noneContextMenuToolStripMenuItem, "noneContextMenuToolStripMenuItem");
            this.noneContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnStateToolStripMenuItem_Click);
            // 
            // checkContextMenuToolStripMenuItem
            // 
            this.checkContextMenuToolStripMenuItem.Name = "checkContextMenuToolStripMenuItem";
            resources.ApplyResources(this.checkContextMenuToolStripMenuItem, "checkContextMenuToolStripMenuItem");
            this.checkContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnCheckToolStripMenuItem_Click);
            // 
            // uncheckContextMenuToolStripMenuItem
            // 
            this.uncheckContextMenuToolStripMenuItem.Name = "uncheckContextMenuToolStripMenuItem";
            resources.ApplyResources(this.uncheckContextMenuToolStripMenuItem, "uncheckContextMenuToolStripMenuItem");
            this.uncheckContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnUncheckToolStripMenuItem_Click);
            // 
            // toolStripMenuItemSep2
            // 
            this.toolStripMenuItemSep2.Name = "toolStripMenuItemSep2";
            resources.ApplyResources(this.toolStripMenuItemSep2, "toolStripMenuItemSep2");
            // 
            // deleteContextMenuToolStripMenuItem
            // 
            this.deleteContextMenuToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.markuplist_delete_20;
            this.deleteContextMenuToolStripMenuItem.Name = "deleteContextMenuToolStripMenuItem";
            resources.ApplyResources(this.deleteContextMenuToolStripMenuItem, "deleteContextMenuToolStripMenuItem");
            this.deleteContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnDeleteContextMenuToolStripMenuItem_Click);
            // 
            // propertiesContextMenuToolStripMenuItem
            // 
            this.propertiesContextMenuToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.markuplist_properties_20;
            this.propertiesContextMenuToolStripMenuItem.Name = "propertiesContextMenuToolStripMenuItem";
            resources.ApplyResources(this.propertiesContextMenuToolStripMenuItem, "propertiesContextMenuToolStripMenuItem");
            this.propertiesContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnPropertiesContextMenuToolStripMenuItem_Click);
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            // 
            // m_txtRichTextPhantom
            // 
            this.m_txtRichTextPhantom.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.m_txtRichTextPhantom.ForceLeaveControl = null;
            resources.ApplyResources(this.m_txtRichTextPhantom, "richTextControlPhantom");
            this.m_txtRichTextPhantom.Name = "richTextControlPhantom";
            this.m_txtRichTextPhantom.RichText = null;
            this.m_txtRichTextPhantom.SupporRichTextTransform = false;
            this.m_txtRichTextPhantom.TransformTextHandler = null;
            this.m_txtRichTextPhantom.OnLeaveRichText += new Mirilix.Redline.Support.Annotations.RichText.RichTextControl.RichTextControlHandler(this.OnTxtRichTextPhantomLeaveRichText);
            this.m_txtRichTextPhantom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTxtRichTextPhantomKeyDown);
            // 
            // contextMenuStripTree
            // 
            this.contextMenuStripTree.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyTreeContextMenuToolStripMenuItem,
            this.expandTreeContextMenuToolStripMenuItem});
            this.contextMenuStripTree.Name = "contextMenuStripTree";
            resources.ApplyResources(this.contextMenuStripTree, "contextMenuStripTree");
            // 
            // copyTreeContextMenuToolStripMenuItem
            // 
            this.copyTreeContextMenuToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.copy_cells_16;
            this.copyTreeContextMenuToolStripMenuItem.Name = "copyTreeContextMenuToolStripMenuItem";
            resources.ApplyResources(this.copyTreeContextMenuToolStripMenuItem, "copyTreeContextMenuToolStripMenuItem");
            this.copyTreeContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnCopyContextMenuToolStripMenuItem_Click);
            // 
            // expandTreeContextMenuToolStripMenuItem
            // 
            this.expandTreeContextMenuToolStripMenuItem.Name = "expandTreeContextMenuToolStripMenuItem";
            resources.ApplyResources(this.expandTreeContextMenuToolStripMenuItem, "expandTreeContextMenuToolStripMenuItem");
            this.expandTreeContextMenuToolStripMenuItem.Click += new System.EventHandler(this.OnExpandTreeContextMenuToolStripMenuItem_Click);
            // 
            // DockTabMarkup
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_txtRichTextPhantom);
            this.Controls.Add(this.m_pcPhantomComboBox);
            this.Controls.Add(this.m_rcPhantomTextBox);
            this.Controls.Add(this.tlView);
            this.Controls.Add(this.toolStrip);
            this.Name = "DockTabMarkup";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.contextMenuStripTree.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
        #endregion //End Dock Handling

        #region Overrides
        /// <summary>
        /// 
        /// </summary>
        public override Dock.DockSideEnu DefaultDockSide
        {
            // Docks along the bottom edge by default.
            get { return Mirilix.Redline.Dock.DockSideEnu.Bottom; }
        }

        /// <summary>
        /// 
        /// </summary>
        public override Keys KeyboardShortcut
        {
            // Keyboard shortcut reported for this tab: Alt+L.
            get { return Keys.L | Keys.Alt; }
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void Initialize()
        {
            // Subscribes to tab switches, selection switches, view refreshes, unit and preference
            // changes, per-annotation document events, batch ends and refresh suspension, then
            // sets the initial toolbar state. The per-annotation handlers return early while a
            // batch is queueing; OnDocumentAnnsInvalidated handles those events when the batch
            // ends.
            m_oRedline.OnDocumentTabSwitch += OnDocumentTabOpen;
            m_oRedline.OnBeforeDocumentTabClose += OnBeforeDocumentTabClose;
            m_oRedline.OnAnnotationsSwitch += SelectActiveAnnotation;
            m_oRedline.OnViewRefresh += OnViewRefresh;
            PreferenceKeg.OnUnitsChanged += PreferenceKeg_OnUnitsChanged;

            
            m_oRedline.Documents.OnAnnotationAdd += OnAnnotationAdded;
            m_oRedline.Documents.OnAnnotationDelete += OnAnnotationDelete;
            m_oRedline.Documents.OnAnnotationUpdate += OnAnnotationUpdate;
            m_oRedline.Documents.OnAnnotationParentUpdate += OnAnnotationParentUpdate;
            m_oRedline.Documents.OnImportComments += OnImportComments;
            m_oRedline.Documents.OnDocClosed += OnDocClosed;
            m_oRedline.Documents.OnDocClose += OnDocClose;
            m_oRedline.Documents.OnDocSaved += OnDocSaved;
            
            

            m_oRedline.OnRedlineLoadComplete += OnRedlineLoadComplete;
            // A batch end delivers its collected add, delete and update events as one list, so the
            // tab can patch many nodes and rebuild tlView once.
            m_oRedline.BatchAnnManager.OnEndBatch += OnDocumentAnnsInvalidated;
            m_oRedline.OnSuspendRefresh += OnSuspendRefresh;
            m_oRedline.OnResumeRefresh += OnResumeRefresh;

            tlView.OnSelectedNodesChanged += OnTLViewSelectedNodesChanged;
            tlView.OnSubItemMouseDown += OnSubItemMouseDown;
            tlView.OnColumnResize += OnColumnResized;
            tlView.OnVorHScroll += OnTreeListVorHScroll;
            tlView.OnSubItemCheckBoxCheckChanged += OnSubItemCheckBoxCheckChanged;
            tlView.OnNodeCollapseChanged += OnNodeCollapseChanged;
            tlView.OnDropDownButtonClick += OnSubItemFilterClick;
            

            PreferenceKeg.OnPreferencesUpdated += PreferencesUpdated;

            UpdateToolStripState();
        }

        #endregion //End Overrides

        #region Document Handling
        /// <summary>
        /// 
        /// </summary>
        public bool ContainsRedactMarkup
        {
            get
            {
                // Checks the Tag of each node in AutoNodes without visiting their children, and
                // returns at the first node tagged with an AnnotationRedact.
                foreach (TLNode node in tlView.AutoNodes)
                {
                    AnnotationRedact redactTag = node.Tag as AnnotationRedact;

                    if (redactTag != null)
                    {
                        return true;
                    }
                }
                
                return false;
            }
        }



        // PERF: Turn SubItems into direct-access properties.
        
        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnSubject { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnPage { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnPageIndex { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnLock { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnStatus { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnChecked { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnAuthor { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnDate { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnDateCreation { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnColor { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnX { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnY { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnWidth { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnHeight { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnComments { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnMeasureLength { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnMeasureArea { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnMeasureVolume { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public TLColumn ColumnLabel { get; private set; }


        #region Annotation Delegates (Callbacks from Redline that affect DockTabMarkup)
        /// <summary>
        /// Replays the events collected during an annotation batch. It does nothing when pbAnnQ is
        /// set or no PDF tab is active, and skips events for temporary documents or for other
        /// documents. Each Add, Delete, Update or UpdateParent patches nodes without rebuilding,
        /// and one tlView.Rebuild follows. The list selection is then resynced from the tab's
        /// active annotations, scrolling to the node when exactly one is selected.
        /// </summary>
        private void OnDocumentAnnsInvalidated(List<BatchAnnotationManager.AnnEventItem> pev, bool pbAnnQ)
        {
            if (pbAnnQ || m_rpdPDFPageViewer == null)
                return;

            Annotation ann;
            foreach (BatchAnnotationManager.AnnEventItem mev in pev)
            {
                ann = mev.Annotation; 
                if (!(ann.Doc.IsTemp) && m_rpdPDFPageViewer.Document == ann.Doc)
                {
                    switch (mev.ItemType)
                    {
                        case BatchAnnotationManager.AnnEventEnum.Add:
                            AnnotationAdded(ann);
                            continue;
                        case BatchAnnotationManager.AnnEventEnum.Delete:
                            AnnotationRemoved(ann);
                            continue;
                        case BatchAnnotationManager.AnnEventEnum.Update:
                        case BatchAnnotationManager.AnnEventEnum.UpdateParent:
                            // The rebuild hint is not needed here because a single Rebuild follows
                            // the loop.
                            bool bRebuild;
                            AnnotationUpdated(ann, out bRebuild);
                            continue;
                    }
                }
            }

            // One layout pass covers all the patches made above.
            tlView.Rebuild(false);

            // Update the Selection
            List<Annotation> anns = m_rpdPDFPageViewer.AnnotationProperties.ActiveAnnotations;
            if (anns == null || anns.Count == 0)
            {
                tlView.SelectedNode = null;
            }
            else
            {
                List<TLNode> nodes = FindTLNodes(anns);
                tlView.UpdateSelectedNodes(nodes, false);
                if (nodes.Count == 1)
                    tlView.ForceNodeVisible(nodes[0], true);
            }
        }

        /// <summary>
        /// Ends a suspension. A rebuild requested while suspended runs now as a full
        /// RebuildMarkupList; otherwise tlView only re-lays out its existing nodes.
        /// </summary>
        private void OnResumeRefresh()
        {
            m_bRefreshSuspended = false;

            if (m_bRebuildMarkupsQueued)
            {
                RebuildMarkupList(m_rpdPDFPageViewer);
            }
            else
            {
                tlView.Rebuild(false);
            }

            UpdateToolStripState();
        }

        private void OnSuspendRefresh()
        {
            // Starts a suspension and forgets any earlier queued rebuild, so only requests made
            // during this suspension count.
            m_bRefreshSuspended = true;
            m_bRebuildMarkupsQueued = false;
        }

        private void OnRedlineLoadComplete()
        {
            // Passes the base scale multiplied by 72 as the DPI; with a base scale of 1.5, the
            // list is told 108 in each direction.
            tlView.UpdateDPI(Redline.BaseScaleX * 72f, Redline.BaseScaleY * 72f);
            Refresh();
        }
        
        private void PreferencesUpdated()
        {
            //Perf: Cache this
            tlView.WordWrap = PreferenceKeg.MarkupTabWordWrap;

            // Rebuilds only when the rich-text preference changes, because that preference decides
            // whether Comments cells are TLSubItemRichTextbox or TLSubItemTextbox.
            if (m_bUseRichText != PreferenceKeg.MarkupTabUseRichText)
            {
                m_bUseRichText = PreferenceKeg.MarkupTabUseRichText;
                RebuildMarkupList(m_rpdPDFPageViewer);
            }
        }

        private void OnDocClosed()
        {
            UpdateToolStripState();
        }

        private void OnDocClose(Document pDocument)
        {
        }

        /// <summary>
        /// Rebuilds the active tab's list on any document save, including a save of another
        /// document, since pDocument is not checked.
        /// </summary>
        private void OnDocSaved(Document pDocument)
        {
            RebuildMarkupList(m_rpdPDFPageViewer);
        }

        private void OnViewRefresh(ViewManager pViewManager)
        {
            UpdateToolStripState();
        }

        /// <summary>
        /// Location, size and measurement cells hold unit-converted values, so a units change
        /// rebuilds every node.
        /// </summary>
        private void PreferenceKeg_OnUnitsChanged(PreferenceKeg.UnitsEnu pUnits)
        {
            RebuildMarkupList(m_rpdPDFPageViewer);
        }

        /// <summary>
        /// Mirrors a document-side annotation selection into the list. It is skipped while
        /// m_bInternalEdit is set, because the list itself caused the change, and while a batch is
        /// queueing. Any open cell edit is closed first with pCancel false, so the typed value is
        /// written back before the selection moves.
        /// </summary>
        private void SelectActiveAnnotation(List<Annotation> pAnnotations)
        {
            if (m_bInternalEdit || m_oRedline.BatchAnnManager.AnyQueing)
                return;

            try
            {
                m_bInternalEdit = true;

                // Blur anything being edited
                if (m_oActiveNodeForEditing != null)
                {
                    if (m_rcPhantomTextBox.Visible)
                        TextBoxRich_End(false);
                    if (m_pcPhantomComboBox.Visible)
                        ComboBox_End(false);
                    if (DialogRichTextPopup.RichTextPopupVisible)
                        DialogRichTextPopup.ClosePopup();
                }

                if (pAnnotations == null || pAnnotations.Count == 0)
                {
                    tlView.SelectedNode = null;
                }
                else
                {
                    List<TLNode> nodes = FindTLNodes(pAnnotations);
                    tlView.UpdateSelectedNodes(nodes, false);
                    if (nodes.Count == 1)
                        tlView.ForceNodeVisible(nodes[0], true);
                }

                UpdateToolStripState();
            }
            finally
            {
                m_bInternalEdit = false;
            }
        }
        
        /// <summary>
        /// Empties the list before the tab closes, so no node keeps referring to the closing
        /// document's annotations.
        /// </summary>
        private void OnBeforeDocumentTabClose(ADocumentTab pDocumentTab)
        {
            tlView.ClearAutoNodes(false);
            UpdateToolStripState();
        }

        private void OnDocumentTabOpen(ADocumentTab pDocumentTab)
        {
            // A non-PDF tab yields null, which RebuildMarkupList treats as an empty list and
            // UpdateToolStripState treats as a disabled tab.
            m_rpdPDFPageViewer = pDocumentTab as PDFDocumentTab;

            RebuildMarkupList(m_rpdPDFPageViewer);
            UpdateToolStripState();
        }

        private void OnImportComments(Document pDocument)
        {
            // Only imports into the displayed document trigger a rebuild.
            if (m_rpdPDFPageViewer != null && pDocument == m_rpdPDFPageViewer.Document)
            {
                RebuildMarkupList(m_rpdPDFPageViewer);
            }
        }

        private void OnAnnotationUpdate(Annotation pAnnotation)
        {
            // Single updates are skipped while a batch is queueing, since
            // OnDocumentAnnsInvalidated handles them at batch end, and temporary-document
            // annotations are never listed. Calls from a thread other than the control's are
            // marshalled with Invoke before tlView is touched.
            if (m_oRedline.BatchAnnManager.AnyQueing || pAnnotation.Doc.IsTemp)
                return;

            if (InvokeRequired)
            {
                this.Invoke(new Redline.AnnotationHandler(DoToolStripStateRefreshAnnotationUpdated), new object[] { pAnnotation });
            }
            else
            {
                DoToolStripStateRefreshAnnotationUpdated(pAnnotation);
            }
        }

        /// <summary>
        /// Patches the node, then either fully rebuilds tlView when AnnotationUpdated asks for it,
        /// or only repaints.
        /// </summary>
        private void DoToolStripStateRefreshAnnotationUpdated(Annotation pAnnotation)
        {
            bool bRebuild;
            AnnotationUpdated(pAnnotation, out bRebuild);

            if (bRebuild)
            {
                tlView.Rebuild(true);
            }
            else
            {
                tlView.Invalidate();
            }
        }

        /// <summary>
        /// Same flow as OnAnnotationUpdate, but only for annotations whose document is not
        /// m_oRedline.ActiveDocument; parent updates in the active document do not reach the list
        /// through this handler.
        /// </summary>
        private void OnAnnotationParentUpdate(Annotation pAnnotation)
        {
            if (m_oRedline.BatchAnnManager.AnyQueing || pAnnotation.Doc.IsTemp)
                return;

            if (pAnnotation.Doc != m_oRedline.ActiveDocument)
            {
                if (InvokeRequired)
                {
                    this.Invoke(new Redline.AnnotationHandler(DoToolStripStateRefreshAnnotationUpdated), new object[] { pAnnotation });
                }
                else
                {
                    DoToolStripStateRefreshAnnotationUpdated(pAnnotation);
                }
            }
        }

        /// <summary>
        /// Same batching and thread rules as OnAnnotationUpdate; AnnotationRemoved does the removal
        /// itself.
        /// </summary>
        private void OnAnnotationDelete(Annotation pAnnotation)
        {
            if (m_oRedline.BatchAnnManager.AnyQueing || pAnnotation.Doc.IsTemp)
                return;

            if (InvokeRequired)
            {
                this.Invoke(new Redline.AnnotationHandler(DoToolStripStateRefreshAnnotationRemoved), new object[] { pAnnotation });
            }
            else
            {
                DoToolStripStateRefreshAnnotationRemoved(pAnnotation);
            }
        }

        private void DoToolStripStateRefreshAnnotationRemoved(Annotation pAnnotation)
        {
            // The toolbar state is refreshed only when AnnotationRemoved reports that it handled
            // the annotation.
            if (AnnotationRemoved(pAnnotation))
            {
                UpdateToolStripState();
            }
        }

        /// <summary>
        /// Drops the annotation's node without rebuilding. It returns false only for temporary
        /// documents; any other annotation returns true, even when no node existed. An open cell
        /// edit is closed with pCancel true and an open rich-text popup is force-closed, so nothing
        /// is written to an annotation that is going away.
        /// </summary>
        private bool AnnotationRemoved(Annotation pAnnotation)
        {
            if (pAnnotation.Doc.IsTemp)
                return false;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;

            if (markup != null && m_oAnnotationsAdded.Contains(markup))
            {
                m_oAnnotationsAdded.Remove(markup);
            }

            TLNode node = FindTLNode(pAnnotation);

            if (node != null)
            {
                // Blur anything richtext related
                if (m_oActiveNodeForEditing != null)
                {
                    if (m_rcPhantomTextBox.Visible)
                        TextBoxRich_End(true);
                    if (m_pcPhantomComboBox.Visible)
                        ComboBox_End(true);
                    if (DialogRichTextPopup.RichTextPopupVisible)
                        DialogRichTextPopup.ForceClosePopup();
                }

                // Clears the selection first when the removed node is the selected one, so tlView
                // is not left selecting a detached node.
                if (node == tlView.SelectedNode)
                    tlView.SelectedNode = null;

                tlView.RemoveAutoNode(node, false); // No rebuild! Will be caused from elsewhere...
            }

            return true;
        }

        /// <summary>
        /// Same batching and thread rules as OnAnnotationUpdate.
        /// </summary>
        private void OnAnnotationAdded(Annotation pAnnotation)
        {
            if (m_oRedline.BatchAnnManager.AnyQueing || pAnnotation.Doc.IsTemp)
                return;

            if (InvokeRequired)
            {
                this.Invoke(new Redline.AnnotationHandler(DoToolStripStateRefreshAnnAdded), new object[] { pAnnotation });
            }
            else
            {
                DoToolStripStateRefreshAnnAdded(pAnnotation);
            }
        }

        /// <summary>
        /// After an add, lays out tlView and scrolls to the new node unless the active filter hid
        /// it.
        /// </summary>
        private void DoToolStripStateRefreshAnnAdded(Annotation pAnnotation)
        {
            if (AnnotationAdded(pAnnotation))
            {
                tlView.Rebuild(false); // NOTE: bRedraw == false for maximum speed (Markuplist is pretty expensive).
                
                TLNode node = FindTLNode(pAnnotation);
                if (node != null && !node.Hidden)
                    tlView.ForceNodeVisible(node, false);

                UpdateToolStripState();
            }
        }

        /// <summary>
        /// Adds a root node for a visible top-level markup of the displayed document, hidden when
        /// the current filters exclude it. It returns true for every non-temporary annotation, even
        /// when no node was added, and each of those calls GetFileAttachments for the annotation's
        /// document.
        /// </summary>
        private bool AnnotationAdded(Annotation pAnnotation)
        {
            if (pAnnotation.Doc.IsTemp)
                return false;

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null && m_rpdPDFPageViewer != null && ShouldAnnotationBeVisible(markup, false))
            {
                TLNode node = CreateTLNode(markup, true);
                if (node != null)
                {
                    bool filtered = ShouldAnnotationBeFiltered(m_rpdPDFPageViewer, markup);
                    node.Hidden = filtered;
                    // The filtered state is also written onto the markup and its group children,
                    // not only onto the node.
                    SetAnnotationFiltered(markup, filtered);
                    tlView.AddAutoNode(node);
                }

                m_oAnnotationsAdded.Add(markup);
            }

			GetFileAttachments(pAnnotation.Doc);       

            return true;
        }

        /// <summary>
        /// Copies column definitions. When a local document has no BSIColumns but the active
        /// document has some, a new set is created on the document, loaded from the active
        /// document's set, and the list is rebuilt. A document that already has its own set, a
        /// remote document, or an active document without a set leaves everything unchanged.
        /// </summary>
        private void GetFileAttachments(Document Doc)
        {
            if (!Doc.IsRemote)
            {
                // Fetch the BSI Columns if we need them...
                BSIColumns bsiColumns = m_oRedline.ActiveDocument.DocCatalog.BSIColumns;
                if (bsiColumns != null)
                {
                    BSIColumns itsBSIColumns = Doc.DocCatalog.BSIColumns;
                    if (itsBSIColumns == null)
                    {
                        itsBSIColumns = Doc.DocCatalog.CreateBSIColumns();
                        itsBSIColumns.LoadFromExisting(bsiColumns);
                        RebuildMarkupList(m_rpdPDFPageViewer);
                    }
                }
            }
        }
        #endregion 



        /// <summary>
        /// Pushes a list selection to the document. It gathers the annotations tagged on the
        /// selected nodes, jumps to or zoom-fits the markup when exactly one is selected (per the
        /// MarkupTabZoomFit preference), selects them in the tab's AnnotationProperties and
        /// refreshes the view. m_bInternalEdit is held throughout so SelectActiveAnnotation ignores
        /// any selection change reported back; the finally also clears it on the early return for a
        /// non-PDF tab.
        /// </summary>
        private void OnTLViewSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pChangeMethod)
        {
            if (!m_bInternalEdit)
            {
                try
                {
                    m_bInternalEdit = true;

                    PDFDocumentTab documentTab = m_oDocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
                    if (documentTab == null)
                        return;

                    List<Annotation> annotations = new List<Annotation>();
                    foreach (TLNode node in pNodes)
                    {
                        Annotation annotation = node.Tag as Annotation;
                        if (annotation != null)
                            annotations.Add(annotation);
                    }

                    if (annotations.Count == 1)
                    {
                        if (PreferenceKeg.MarkupTabZoomFit)
                        {
                            m_oDocumentManager.ActiveViewManager.DocumentView.ZoomFitMarkup(annotations[0], false);
                        }
                        else
                        {
                            m_oDocumentManager.ActiveViewManager.DocumentView.JumpToMarkup(annotations[0]);
                        }
                    }

                    documentTab.AnnotationProperties.SelectAnnotations(annotations);

                    if (DialogRichTextPopup.RichTextPopupVisible)
                        DialogRichTextPopup.ClosePopup();

                    m_oRedline.RefreshView(m_oDocumentManager.ActiveViewManager);
                }
                finally
                {
                    m_bInternalEdit = false;
                }
            }
        }

        /// <summary>
        /// Handles clicks on checkbox cells. Without comment permission the toggle is cancelled and
        /// the cell stays as it was, and non-markup rows are ignored. The Checkmark column only
        /// sets markup.Checked. The Lock column wraps the change in Edit and Rebuild, then commits
        /// it, and is skipped for read-only markups.
        /// </summary>
        private void OnSubItemCheckBoxCheckChanged(TLSubItemCheckbox subItem, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs pArgs)
        {
            AnnotationMarkup markup = subItem.Parent.Tag as AnnotationMarkup;

            if (markup != null)
            {
                DocSecurityFlags docFlags = markup.Doc.DocSecurityFlags;
                if (!(docFlags.CanComment)) { pArgs.Cancel = true; return;}
            }
            else
            {
                return;
            }

            if (subItem.Column == ColumnChecked)
            {
                markup.Checked = subItem.Checked;
                ToolStripsStateHasChanged();
            }
            else if(subItem.Column == ColumnLock && !markup.ReadOnly)
            {
                markup.Edit();
                markup.Locked = subItem.Checked;
                markup.Rebuild();

                ToolStripsStateHasChanged();
                m_oRedline.CommitAnnotationEdit(markup.Doc);
            }
            
        }
        
        private void OnNodeCollapseChanged(TLNode pNode)
        {
            // Collapsing or expanding changes which nodes count as previous and next, so the
            // navigation buttons are refreshed.
            UpdateToolStripState();
        }

        private void OnColumnResized()
        {
            // A column resize moves cells, so each visible phantom editor is re-aligned with its
            // cell.
            if (m_rcPhantomTextBox.Visible) 
                TextBoxRich_SetPositionandSize();

            if (m_pcPhantomComboBox.Visible)
                PC_SetComboBoxPosition();

            if (m_txtRichTextPhantom.Visible)
                PhantomRichTextControl_SetPositionandSize();
        }

        private void OnTreeListVorHScroll()
        {
            // Scrolling moves cells the same way as a column resize, so the same re-alignment
            // runs.
            if (m_rcPhantomTextBox.Visible) 
                TextBoxRich_SetPositionandSize();

            if (m_pcPhantomComboBox.Visible)
                PC_SetComboBoxPosition();

            if (m_txtRichTextPhantom.Visible)
                PhantomRichTextControl_SetPositionandSize();
        }

        /// <summary>
        /// A right-click opens a context menu and a left double-click starts an edit. On a TLTree
        /// group row, a right-click shows the smaller tree menu; on a markup row it shows the full
        /// menu, with Group and Ungroup shown or hidden according to the tab's active annotations.
        /// A double-click picks the editor by cell type: the rich-text popup for Comments and
        /// rich-text cells, the phantom TextBox for other text, the phantom ComboBox for combos,
        /// and the color drop-down or a multi-color dialog for color cells.
        /// </summary>
        private void OnSubItemMouseDown(ATLSubItem subItem, MouseEventArgs mea)
        {
            if (mea.Button == MouseButtons.Right)
            {
                if (m_rpdPDFPageViewer != null)
                {
                    string copyString = subItem.GetCopyString();

                    if (subItem.Parent is TLTree)
                    {
                        contextMenuStripTree.Tag = subItem;
                        if (!string.IsNullOrEmpty(copyString))
                        {
                            copyTreeContextMenuToolStripMenuItem.Enabled = true;
                            // The cell text is kept in the item's Tag for
                            // OnCopyContextMenuToolStripMenuItem_Click and shown in the caption.
                            copyTreeContextMenuToolStripMenuItem.Tag = copyString;
                            copyTreeContextMenuToolStripMenuItem.Text = string.Format(Resources.TLView_CopyCellGeneric + " '{0}'", copyString);
                        }
                        else
                        {
                            copyTreeContextMenuToolStripMenuItem.Enabled = false;
                            copyTreeContextMenuToolStripMenuItem.Tag = null;
                            copyTreeContextMenuToolStripMenuItem.Text = Resources.TLView_CopyCellGeneric;
                        }
                        expandTreeContextMenuToolStripMenuItem.Text = (subItem.Parent.Collapsed ? Resources.TLView_ExpandNode : Resources.TLView_CollapseNode);
                        // The menu is shown toolStrip.Height lower than the mouse point, because
                        // the code treats tlView coordinates as starting that far below this tab's
                        // top, as the phantom placements do.
                        contextMenuStripTree.Show(this, mea.X, mea.Y + toolStrip.Height);
                        return;
                    }

                    bool cannotComment = !m_rpdPDFPageViewer.Document.DocSecurityFlags.CanComment;
                    List<Annotation> annos = m_rpdPDFPageViewer.AnnotationProperties.ActiveAnnotations;
                    bool allOnSamePage = Annotation.AllOnSamePage(annos);
                    bool multipleSelected = annos.Count > 1;
                    Annotation groupParent = null;
                    List<AnnotationMarkup> groupChildren = null;
                    bool groupOnly = Annotation.IsGroupOnly(annos, out groupParent, out groupChildren);
                    // Group needs at least two selected annotations, all on one page, that
                    // Annotation.IsGroupOnly does not report as a group; Ungroup shows only when
                    // it does. Example: three ungrouped markups on page 2 show Group, while the
                    // same three spread over pages 2 and 3 show neither item.
                    bool canGroup = allOnSamePage && multipleSelected && !groupOnly;
                    bool canUngroup = groupOnly;
                    bool anyLocked = false;
                    bool anyNotGroupable = false;
                    foreach (Annotation anno in annos)
                    {
                        if (anno is AnnotationFileAttachment || anno is AnnotationMeasureCount)
                        {
                            anyNotGroupable = true;
                        }
                        if (anno.Locked || anno.ReadOnly)
                        {
                            anyLocked = true;
                            // Stopping at the first locked or read-only annotation can leave
                            // anyNotGroupable unset, which does not matter because anyLocked alone
                            // already disables both Group and Ungroup.
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(copyString))
                    {
                        copyNodeContextMenuToolStripMenuItem.Enabled = true;
                        copyNodeContextMenuToolStripMenuItem.Tag = copyString;
                        copyNodeContextMenuToolStripMenuItem.Text = string.Format(Resources.TLView_CopyCellGeneric + " '{0}'", copyString);
                    }
                    else
                    {
                        copyNodeContextMenuToolStripMenuItem.Enabled = false;
                        copyNodeContextMenuToolStripMenuItem.Tag = null;
                        copyNodeContextMenuToolStripMenuItem.Text = Resources.TLView_CopyCellGeneric;
                    }

                    expandContextMenuToolStripMenuItem.Enabled = subItem.Parent.Children.Count > 0;
                    groupToolStripMenuItem.Visible = canGroup;
                    ungroupToolStripMenuItem.Visible = canUngroup;
                    groupToolStripMenuItem.Enabled = !anyLocked && !cannotComment && !anyNotGroupable;
                    ungroupToolStripMenuItem.Enabled = !anyLocked && !cannotComment && !anyNotGroupable;
                    // The separator shows only when one of the two group items is shown.
                    toolStripMenuItemSeparatorGroup.Visible = canGroup | canUngroup;
                    contextMenuStrip.Show(this, mea.X, mea.Y + toolStrip.Height);
                    return;
                }
            }
            else if (mea.Button == MouseButtons.Left && mea.Clicks == 2)
            {
                if (subItem is TLSubItemTextbox)
                {
                    TLSubItemTextbox textSubItem = subItem as TLSubItemTextbox;
                    if (textSubItem.Column == ColumnComments)
                    {
                        // Comments cells always use the rich-text popup, whatever the rich-text
                        // preference is; if the popup cannot start, no other editor is tried.
                        if (PhantomRichTextControl_Start(textSubItem))
                        {
                            PhantomRichTextControl_SetMouseDown(mea.Location);
                            return;
                        }
                    }
                    else if (TextBoxRich_Start(textSubItem))
                    {
                        TextBoxRich_SetMouseDown(mea.Location);
                        return;
                    }
                }
                else if (subItem is TLSubItemCombobox)
                {
                    TLSubItemCombobox comboSubItem = subItem as TLSubItemCombobox;

                    ComboBox_Start(comboSubItem);
                    return;
                }
                else if (subItem is TLSubItemRichTextbox)
                {
                    TLSubItemRichTextbox richSubItem = subItem as TLSubItemRichTextbox;

                    if (PhantomRichTextControl_Start(richSubItem))
                    {
                        PhantomRichTextControl_SetMouseDown(mea.Location);
                        return;
                    }
                }
                else if (subItem is TLSubItemColor)
                {
                    TLSubItemColor colorSubItem = subItem as TLSubItemColor;
                    AnnotationMarkup anno = colorSubItem.Parent.Tag as AnnotationMarkup;
                    DocSecurityFlags docFlags;
                    if (anno != null) docFlags = anno.Doc.DocSecurityFlags; else return;

                    // The color can change only when the cell is editable, the document allows
                    // comments, and the markup is neither locked nor read-only.
                    if (!colorSubItem.ReadOnly && docFlags.CanComment && !anno.Locked && !anno.ReadOnly)
                    {
                        // A grouped parent, other than a count measure, gets a dialog for the
                        // whole group. The dialog opens from a 10 ms timer after this mouse
                        // handler has returned, and the group list travels in the timer's Tag.
                        if (anno.IsGroupedParent && !(anno is AnnotationMeasureCount))
                        {
                            List<Annotation> annos = new List<Annotation>();
                            annos.Add(anno);
                            annos.AddRange(anno.GroupChildren);

                            // Workaround for TLView content refresh issue.
                            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
                            t.Interval = 10;
                            t.Tick += new EventHandler(OpenMultiColorDialog);
                            t.Tag = annos;
                            t.Start();
                        }
                        else
                        {
                            m_oActiveNodeForEditing = colorSubItem.Parent;
                            // A single markup: remember the node and open the color drop-down at
                            // the click point; ColorDropDownHandler applies the color picked.
                            ColorDropDown.Show(tlView, mea.Location, false, true, true, colorSubItem.Color, new ColorDropDownControl.ColorHandler(ColorDropDownHandler));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Timer tick for the group color dialog. It stops the timer so the dialog opens only once,
        /// shows the dialog for the annotations carried in Tag, and finalizes the edits only on OK.
        /// </summary>
        private void OpenMultiColorDialog(object sender, EventArgs e)
        {
            System.Windows.Forms.Timer t = (sender as System.Windows.Forms.Timer);
            t.Stop();
            List<Annotation> annos = (t.Tag as List<Annotation>);

            DialogMultiAnnotationColorChanger cacDialog = new DialogMultiAnnotationColorChanger(m_oRedline, annos);

            if (cacDialog.ShowDialog(m_oRedline) == DialogResult.OK)
            {
                m_oRedline.FinalizeAnnotationsEdit();
            }
        }

        /// <summary>
        /// Applies the drop-down color to the markup of m_oActiveNodeForEditing and, for a grouped
        /// parent, to all its group children, inside one batch with the change-color undo text.
        /// Free text other than stamps gets the color as its rich-text foreground style instead of
        /// through Color.
        /// </summary>
        private void ColorDropDownHandler(Color pColor)
        {
            if (m_oActiveNodeForEditing != null)
            {
                AnnotationMarkup annotation = m_oActiveNodeForEditing.Tag as AnnotationMarkup;
                if (annotation != null)
                {

                    m_oRedline.BatchAnnManager.Begin(annotation.Doc, Resources.UndoRedoText_AnnChangeColor, null);
                    try
                    {
                        List<AnnotationMarkup> annotations = new List<AnnotationMarkup>();
                        annotations.Add(annotation);
                        if (annotation.IsGroupedParent)
                        {
                            annotations.AddRange(annotation.GroupChildren);
                        }

                        foreach (AnnotationMarkup child in annotations)
                        {
                            if (child is AnnotationFreeText && ((child as AnnotationFreeText).FreeTextType != AnnotationFreeText.FreeTextTypeEnu.Stamp))
                            {
                                AnnotationFreeText freeText = (child as AnnotationFreeText);
                                freeText.Edit();
                                freeText.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.PdfStyleFontForegroundColor, pColor);
                                freeText.Rebuild();
                            }
                            else
                            {
                                child.Edit();
                                child.Color = pColor;
                                child.Rebuild();
                            }
                        }
                    }
                    finally
                    {
                        // End runs in a finally, so the batch is closed even if one child throws.
                        m_oRedline.BatchAnnManager.End(annotation.Doc);
                    }

                    m_oRedline.FinalizeAnnotationsEdit();
                }
            }
        }
        #endregion //End Doc Handling

        #region User Actions

        /// <summary>
        /// Turns a cell into the raw value a MarkupFilter compares against. Text-like columns give
        /// text, Lock and Checkmark give bool, Status gives the status string, dates give DateTime,
        /// Color gives Color, and measurements give the formatted measure string. Comments are read
        /// through the sub-item class chosen by the same rich-text preference FillTLNodeSubItems
        /// uses; any other column, user-defined ones included, is read as a text cell.
        /// </summary>
        internal object ConvertFromType(ATLSubItem subItem)
        {
            TLColumn pColumn = subItem.Column;
            object toReturn = null;

            if (pColumn == ColumnSubject)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else if (pColumn == ColumnPage)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else if (pColumn == ColumnPageIndex)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else if (pColumn == ColumnLock)
            {
                toReturn = (subItem as TLSubItemCheckbox).Checked;
            }
            else if (pColumn == ColumnStatus)
            {
                toReturn = ((subItem as TLStatusHistoryCombobox).SelectedItem as string);
            }
            else if (pColumn == ColumnChecked)
            {
                toReturn = (subItem as TLSubItemCheckbox).Checked;
            }
            else if (pColumn == ColumnAuthor)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else if (pColumn == ColumnDate)
            {
                toReturn = (subItem as TLSubItemDate).DateTime;
            }
            else if (pColumn == ColumnDateCreation)
            {
                toReturn = (subItem as TLSubItemDate).DateTime;
            }
            else if (pColumn == ColumnColor)
            {
                toReturn = (subItem as TLSubItemColor).Color;
            }
            else if (pColumn == ColumnX)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else if (pColumn == ColumnY)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else if (pColumn == ColumnWidth)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else if (pColumn == ColumnHeight)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else if (pColumn == ColumnComments)
            {
                if (PreferenceKeg.MarkupTabUseRichText)
                {
                    toReturn = (subItem as TLSubItemRichTextbox).Text;
                }
                else
                {
                    // Default to original behavior.
                    toReturn = (subItem as TLSubItemTextbox).Text;
                }
            }
            else if (pColumn == ColumnMeasureLength)
            {
                toReturn = (subItem as TLSubItemMeasure).FormattedValue;
            }
            else if (pColumn == ColumnMeasureArea)
            {
                toReturn = (subItem as TLSubItemMeasure).FormattedValue;
            }
            else if (pColumn == ColumnMeasureVolume)
            {
                toReturn = (subItem as TLSubItemMeasure).FormattedValue;
            }
            else if (pColumn == ColumnLabel)
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            else
            {
                toReturn = (subItem as TLSubItemTextbox).Text;
            }
            return toReturn;
        }

        /// <summary>
        /// Builds the value list for a column's filter popup: one entry per distinct cell at
        /// controlIndex among the current nodes. Markups excluded by other columns' filters are
        /// skipped, since pCol is ignored in that check. Example: with Author filtered to 'Ann',
        /// the Status popup lists only statuses found on Ann's markups. Duplicate detection and
        /// ordering use the sub-items' own equality and comparison.
        /// </summary>
        private void OnSubItemFilterClick(Rectangle mRect, TLColumn pCol, int controlIndex)
        {
            if (m_rpdPDFPageViewer != null)
            {
                List<TLNode> nodes = tlView.AutoNodes;
                m_oFilterValues = new List<ATLSubItem>();
                foreach (TLNode node in nodes)
                {
                    AnnotationMarkup anno = node.Tag as AnnotationMarkup;
                    ATLSubItem subItem = node.GetSubItem(controlIndex);

                    if (!m_oFilterValues.Contains(subItem) && (!ShouldAnnotationBeFiltered(m_rpdPDFPageViewer, anno, pCol)) )
                        m_oFilterValues.Add(subItem);

                }

                m_oFilterValues.Sort();

                m_oTLColumnCurrentFilter = pCol;
                int columnWidth = pCol.Width;
                // The popup opens just under the column header, at the column's X and one standard
                // text height down.
                Point location = new Point(pCol.X, tlView.StandardTextHeight);

                BBListBoxDropDown.ShowPopup(tlView, m_oFilterValues, location, columnWidth, OnPopupListBoxSelectedItemClick);
            }
        }

        /// <summary>
        /// Applies the entry picked in the filter popup to the active tab's filter info, then
        /// rebuilds. The custom entry opens DialogCustomFilter and applies its filter only on OK; a
        /// cancel leaves the filter unchanged and skips the rebuild. The all entry removes the
        /// column's filter, and a value entry filters on that value as converted by
        /// ConvertFromType.
        /// </summary>
        private void OnPopupListBoxSelectedItemClick(BBListBox pListBox, ATLSubItem subItem)
        {
            if (subItem != null)
            {
                MarkupFilterInfo mfi = GetFilterInfo(m_rpdPDFPageViewer);
                if (subItem == pListBox.CustomItem)
                {
                    MarkupFilter filter = mfi.GetFilter3(m_oTLColumnCurrentFilter);

                    DialogCustomFilter fcDialog = new DialogCustomFilter(this, filter, m_oFilterValues, m_oTLColumnCurrentFilter);
                    fcDialog.SetRedline(m_oRedline);
                    if (fcDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        mfi.ColumnsFiltered[m_oTLColumnCurrentFilter] = true;
                        mfi.SetFilter3(m_oTLColumnCurrentFilter, fcDialog.Filter);
                        fcDialog.Dispose();
                    }
                    else
                    {
                        fcDialog.Dispose();
                        return;
                    }
                }
                else if (subItem == pListBox.AllItem)
                {
                    mfi.ColumnsFiltered[m_oTLColumnCurrentFilter] = false;
                    mfi.SetFilter3(m_oTLColumnCurrentFilter, null);
                }
                else
                {
                    mfi.ColumnsFiltered[m_oTLColumnCurrentFilter] = true;
                    Object o = ConvertFromType(subItem);
                    MarkupFilter filter = new MarkupFilter(o);
                    mfi.SetFilter3(m_oTLColumnCurrentFilter, filter);
                }
                RebuildMarkupList(m_rpdPDFPageViewer);
            }

        }
        #endregion
        //End: User Actions
        #region General Redline
        /// <summary>
        /// 
        /// </summary>
        /// <param name="pRedline"></param>
        public override void SetRedline(Redline pRedline)
        {
 	         // Besides the base setup, hands the main object to the hidden rich-text control and
 	         // registers this tab as the 'MarkupList' input handler.
 	         base.SetRedline(pRedline);
             m_txtRichTextPhantom.SetRedline(pRedline);
             m_oRedline.InputHandlers.Register("MarkupList", this, false);

             // Color scheme changes are applied by ColorUpdate.
             m_oRedline.OnColorUpdate += ColorUpdate;
        }


        /// <summary>
        /// Re-applies the scheme colors to the tool strip, menus and list. It swaps each toolbar
        /// icon between the normal and alternate set according to ColorUtil.USE_ALTERNATE_ICONS,
        /// then recomputes the node icons recursively.
        /// </summary>
        private void ColorUpdate()
        {
            // Toolstrip colors....
            toolStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            toolStrip.OverflowButton.DropDown.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            ColorUtil.UpdateContextMenu(contextMenuStrip);
			ColorUtil.UpdateContextMenu(contextMenuStripTree);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonStatus);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonCheck);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonSummary);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonColumns);
            toolStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            // TLView / Markup tree colors....
            tlView.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;

            toolStripButtonExpand.Image     = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.node_expand_alt_20 : Properties.Resources.node_expand_20);
            toolStripButtonCollapse.Image   = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.node_collapse_alt_20 : Properties.Resources.node_collapse_20);
            toolStripButtonPrevious.Image   = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.Source_markuplist_previous_alt_20 : Properties.Resources.Source_markuplist_previous_normal_16);
            toolStripButtonNext.Image       = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.Source_markuplist_next_alt_20 : Properties.Resources.Source_markuplist_next_normal_16);
            toolStripButtonReply.Image      = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.markuplist_reply_alt_20 : Properties.Resources.markuplist_reply_20);
            toolStripDropDownButtonStatus.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.StatusMenu_alt_20 : Properties.Resources.StatusMenu_20);
            toolStripButtonFilter2.Image         = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.markuplist_filter_alt_20 : Properties.Resources.markuplist_filter_20);
            toolStripButtonClearFilters.Image   = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.delete_filter_alt_20 : Properties.Resources.delete_filter_20);
            toolStripDropDownButtonColumns.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.Source_columns_alt_20 : Properties.Resources.Source_columns_20);
            toolStripButtonManageColumns.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.Source_manageColumns_alt_20 : Properties.Resources.Source_manageColumns_20);
            toolStripButtonImport.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.import_comments_alt_20 : Properties.Resources.import_comments_20);
            toolStripButtonExport.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.export_comments_alt_20 : Properties.Resources.export_comments_20);
            toolStripDropDownButtonSummary.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.summary_alt_20 : Properties.Resources.summary_20);
            propertiesContextMenuToolStripMenuItem.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.markuplist_properties_alt_20 : Properties.Resources.markuplist_properties_20);


            foreach (TLNode node in tlView.Nodes)
            {
                UpdateNodeColors(node);
            }
        }

        /// <summary>
        /// Recursively sets the icon from GetAnnotationImage on every node whose Tag is set; nodes
        /// without a Tag keep their current image.
        /// </summary>
        private void UpdateNodeColors(TLNode node)
        {
            if (node.Tag != null)
                node.Image = m_oRedline.GetAnnotationImage(node.Tag as Annotation);

            foreach (TLNode child in node.Children)
            {
                UpdateNodeColors(child);
            }
        }

        /// <summary>
        /// Reads the older layout format, in which each Column has a numeric Index, a Width and an
        /// optional Visible (missing means visible). The width is also cached under the
        /// SerializationKey of the column now at that index, when the index is in range. Example:
        /// Index 2 with Width 80 applies to the third column and caches 80 under that column's key.
        /// </summary>
        private void LoadUserSettings_Older(XmlNode pXmlNode)
        {
            XmlNodeList columnNodes = pXmlNode.SelectNodes("Column");
            foreach (XmlNode cNode in columnNodes)
            {
                XmlNode xmlNode = cNode.Attributes.GetNamedItem("Index");
                int cIndex = Int32.Parse(xmlNode.FirstChild.Value);
                xmlNode = cNode.SelectSingleNode("Width");
                int cWidth = Int32.Parse(xmlNode.FirstChild.Value);
                xmlNode = cNode.SelectSingleNode("Visible");
                bool cVisible = (xmlNode != null ? Boolean.Parse(xmlNode.FirstChild.Value) : true);

                tlView.SetColumnProperties(cIndex, cWidth, cVisible);

                if (cIndex >= 0 && cIndex < tlView.TLColumns.Count)
                {
                    TLColumn column = tlView.TLColumns[cIndex];
                    AddToColumnWidthsLookup(column.SerializationKey, cWidth);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pXmlNode"></param>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            // Restores the list layout, with ActiveColumn defaulting to index 1 when absent. A
            // ColumnWidths element selects the older index-based reader. Otherwise Columns are
            // matched by key, and keys with no current column are still cached so user-defined
            // columns created later pick them up; DisplayOrder then replaces the stored order.
            // CustomColumns replace the active document's BSIColumns, or the set is cleared when
            // absent, and the list is rebuilt.
            XmlNode xmlNode;

            // Load the tlView state
            xmlNode = pXmlNode.SelectSingleNode("ActiveColumn");
            tlView.ActiveColumnIndex = (xmlNode != null ? Int32.Parse(xmlNode.FirstChild.Value) : 1);
            xmlNode = pXmlNode.SelectSingleNode("ColumnWidths");               
            if (xmlNode != null)
            {
                LoadUserSettings_Older(xmlNode);
            }
            else 
            {
                xmlNode = pXmlNode.SelectSingleNode("Columns");
                if (xmlNode != null)
                {
                    Dictionary<string, TLColumn> columns = new Dictionary<string, TLColumn>();
                    foreach (TLColumn c in tlView.TLColumns)
                    {
                        columns[c.SerializationKey] = c;
                    }

                    XmlNodeList columnNodes = xmlNode.SelectNodes("Column");
                    foreach (XmlNode cNode in columnNodes)
                    {
                        xmlNode = cNode.Attributes.GetNamedItem("Key");
                        string key = xmlNode.FirstChild.Value;
                        xmlNode = cNode.SelectSingleNode("Width");
                        int cWidth = Int32.Parse(xmlNode.FirstChild.Value);
                        xmlNode = cNode.SelectSingleNode("Visible");
                        bool cVisible = (xmlNode != null ? Boolean.Parse(xmlNode.FirstChild.Value) : true);

                        TLColumn column;
                        if (columns.TryGetValue(key, out column))
                        {
                            column.Width = cWidth;
                            column.Visible = cVisible;
                        }

                        // PERF: Cache the column state for faster loading....
                        AddToColumnWidthsLookup(key, cWidth);
                        AddToColumnVisibilityLookup(key, cVisible);
                    }
                }

                xmlNode = pXmlNode.SelectSingleNode("DisplayOrder");
                if (xmlNode != null)
                {
                    // Clearing first means a saved order fully replaces the default;
                    // RebuildColumnOrder appends any key missing from it in key order.
                    m_oColumnDisplayOrder.Clear();
                    XmlNodeList columnNodes = xmlNode.SelectNodes("Column");
                    foreach (XmlNode cNode in columnNodes)
                    {
                        xmlNode = cNode.Attributes.GetNamedItem("Key");
                        string key = xmlNode.FirstChild.Value;

                        m_oColumnDisplayOrder.Add(key);
                    }
                }
            }


            #region BSI Columns
            xmlNode = pXmlNode.SelectSingleNode("CustomColumns");
            if (xmlNode != null)
            {
                BSIColumns localBSIColumns = m_oRedline.ActiveDocument.DocCatalog.BSIColumns;
                // Creates the set when the active document has none, so saved custom columns
                // always have a set to load into.
                if (localBSIColumns == null) { localBSIColumns = m_oRedline.ActiveDocument.DocCatalog.CreateBSIColumns(); }

                localBSIColumns.LoadFromXml(xmlNode);
            }
            else
            {
                m_oRedline.ActiveDocument.DocCatalog.ClearBSIColumns();
            }
            #endregion

            // With a displayed tab the rebuild already re-lays out the list; otherwise the list is
            // emptied and the column locations are recomputed explicitly.
            if (m_rpdPDFPageViewer != null)
            {
                RebuildMarkupList(m_rpdPDFPageViewer);
                return;
            }

            RebuildMarkupList(null);
            tlView.RebuildLocations(true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Writes the newer layout format that LoadUserSettings reads. It writes the
            // ActiveColumn index, then one Column per current column keyed by SerializationKey
            // with Width and Visible, then the DisplayOrder keys, then the active document's
            // custom columns when there are any. Columns are written in current tlView order, but
            // reading matches them by key, so that order has no effect.
            pXmlTextWriter.WriteElementString("ActiveColumn", tlView.ActiveColumnIndex.ToString());

            Dictionary<string, TLColumn> columnsLookup = new Dictionary<string, TLColumn>();
            foreach (TLColumn column in tlView.TLColumns)
            {
                columnsLookup[column.SerializationKey] = column;
            }

            pXmlTextWriter.WriteStartElement("Columns");
            foreach (TLColumn pColumn in tlView.TLColumns)
            {
                string pKey = pColumn.SerializationKey;
                int pWidth = (pColumn != null ? pColumn.Width : 100);
                bool pVisible = (pColumn != null ? pColumn.Visible : true);

                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", pKey);
                pXmlTextWriter.WriteElementString("Width", pWidth.ToString());
                pXmlTextWriter.WriteElementString("Visible", pVisible.ToString());
                pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();
            pXmlTextWriter.WriteStartElement("DisplayOrder");

            foreach (string s in m_oColumnDisplayOrder)
            {
                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", s);
                pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();

            #region BSI Columns
            BSIColumns localBSIColumns = m_oRedline.ActiveDocument.DocCatalog.BSIColumns;
            if (localBSIColumns != null)
            {
                pXmlTextWriter.WriteStartElement("CustomColumns");
                localBSIColumns.SaveToXml(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }
            #endregion
        }
        #endregion

        private void ToolStripsStateHasChanged()
        {
            // Used after changes that affect both the toolbar state and the drawn document, such
            // as checkmark or lock toggles and column visibility.
            UpdateToolStripState();
            m_oRedline.RebuildView();
        }

        #region Toolstrip stuff <<
        /// <summary>
        /// Recomputes the enabled and checked state of every toolbar and context item from the
        /// displayed tab, the document's comment permission and the selection. With no tab, or no
        /// open documents, the whole tab is disabled. Delete stays disabled unless something is
        /// selected and none of it is locked or read-only, and a read-only annotation also disables
        /// the Lock item. Example: selecting one locked and one normal markup enables Reply and
        /// Status but not Delete.
        /// </summary>
        private void UpdateToolStripState()
        {            
            // No documents: disable the tab
            if ((m_rpdPDFPageViewer == null) || (m_oRedline.Documents.Count == 0))
            {
                m_rpdPDFPageViewer = null;
                Enabled = false;
            }
            else
            {
                Enabled = true;
                DocSecurityFlags docSecFlags = m_rpdPDFPageViewer.Document.DocSecurityFlags;
                List<Annotation> annotationProperties = m_rpdPDFPageViewer.AnnotationProperties.ActiveAnnotations;
                // Needs both active annotations on the tab and a selected node in the list.
                bool haveActiveAnnotations = (annotationProperties.Count > 0 && tlView.SelectedNode != null);
                // Default to true so we start with delete and state disabled
                bool isLockActive = true;
                bool isReadOnlyActive = false;

                if (haveActiveAnnotations)
                {
                    isLockActive = false;
                    foreach (Annotation annotation in annotationProperties)
                    {
                        if (annotation.ReadOnly)
                        {
                            isReadOnlyActive = true;

                            // A read only annotation should override any other lock state
                            isLockActive = true;
                            // Stops at the first read-only annotation, since no later annotation
                            // can change either flag once it is found.
                            break;
                        }
                        else if (annotation.Locked)
                        {
                            // So if we have a locked annotation then we should disable delete and state
                            isLockActive = true;
                        }              
                    }
                }

                if (haveActiveAnnotations)
                {
                    expandContextMenuToolStripMenuItem.Text = (tlView.SelectedNode.Collapsed ? Resources.TLView_ExpandNode : Resources.TLView_CollapseNode);
                }
                toolStripButtonPrevious.Enabled = (tlView.PrevNode != null);
                toolStripButtonNext.Enabled = (tlView.NextNode != null);
                toolStripButtonDelete.Enabled = haveActiveAnnotations && docSecFlags.CanComment && !isLockActive;
                toolStripButtonReply.Enabled = haveActiveAnnotations && docSecFlags.CanComment;
                toolStripDropDownButtonStatus.Enabled = haveActiveAnnotations && docSecFlags.CanComment;
                toolStripDropDownButtonCheck.Enabled = docSecFlags.CanComment;
                // Clear Filters is usable only while filtering is switched on.
                toolStripButtonClearFilters.Enabled = toolStripButtonFilter2.Checked;
                toolStripButtonManageColumns.Enabled = docSecFlags.CanComment;
                toolStripButtonExport.Enabled = docSecFlags.CanComment && !m_rpdPDFPageViewer.Document.IsRemote;
                toolStripButtonImport.Enabled = docSecFlags.CanComment && !m_rpdPDFPageViewer.Document.IsRemote;
                replyContextMenuToolStripMenuItem.Enabled = docSecFlags.CanComment;
                setStatusContextMenuToolStripMenuItem.Enabled = docSecFlags.CanComment;
                deleteContextMenuToolStripMenuItem.Enabled = haveActiveAnnotations && docSecFlags.CanComment && !isLockActive;

                // Lock shows checked, unchecked or indeterminate, as MarkupTools reports for the
                // selection.
                lockContextMenuToolStripMenuItem.CheckState = m_oRedline.MarkupTools.GetLockState(annotationProperties);
                lockContextMenuToolStripMenuItem.Enabled = docSecFlags.CanComment && isReadOnlyActive == false;
                checkContextMenuToolStripMenuItem.Enabled = checkToolStripMenuItem.Enabled = haveActiveAnnotations && docSecFlags.CanComment;
                uncheckContextMenuToolStripMenuItem.Enabled = uncheckToolStripMenuItem.Enabled = haveActiveAnnotations && docSecFlags.CanComment;

                UpdateStateMenu(annotationProperties);
                UpdateCheckMenu(annotationProperties);

                // Update the columns menu.
                foreach (ToolStripItem it in toolStripDropDownButtonColumns.DropDownItems)
                {
                    // Each Columns menu item carries its TLColumn in Tag (set in
                    // RebuildColumnDropDown), and its check mark follows the column's visibility.
                    ToolStripMenuItem item = it as ToolStripMenuItem;
                    if (item != null)
                    {
                        TLColumn column = item.Tag as TLColumn;
                        if (column != null)
                        {
                            item.Checked = column.Visible;
                        }
                    }
                }
                Refresh();
            }
        }

        /// <summary>
        /// Checks the status item that matches the common latest state of the selection, in both
        /// the toolbar and the context menu, with no state history counting as None. One selected
        /// non-markup annotation leaves None checked, mixed states or only non-markups check
        /// nothing, and an empty selection leaves all checks untouched. Example: latest states
        /// Accepted and Accepted check Accepted; Accepted and Rejected check nothing.
        /// </summary>
        private void UpdateStateMenu(List<Annotation> annos)
        {
            // Update state menu
            if (annos.Count > 0)
            {
                string firstState = null;
                bool first = false;

                if (annos.Count == 1)
                {
                    firstState = "None";
                }

                foreach (Annotation anno in annos)
                {
                    AnnotationMarkup markup = anno as AnnotationMarkup;
                    if (markup != null)
                    {
                        string state = "None";
                        AnnotationText at = markup.StateLatest;
                        if (at != null)
                        {
                            state = at.State;
                        }

                        if (!first)
                        {
                            firstState = state;
                            first = true;
                        }
                        else
                        {
                            if (state != firstState)
                            {
                                firstState = null;
                                break;
                            }
                        }
                    }
                }
                acceptedContextMenuToolStripMenuItem.Checked = acceptedToolStripMenuItem.Checked = (firstState == "Accepted");
                rejectedContextMenuToolStripMenuItem.Checked = rejectedToolStripMenuItem.Checked = (firstState == "Rejected");
                cancelledContextMenuToolStripMenuItem.Checked = cancelledToolStripMenuItem.Checked = (firstState == "Cancelled");
                completedContextMenuToolStripMenuItem.Checked = completedToolStripMenuItem.Checked = (firstState == "Completed");
                noneContextMenuToolStripMenuItem.Checked = noneToolStripMenuItem.Checked = (firstState == "None");
            }
        }

        /// <summary>
        /// Chooses which of Check and Uncheck to show. With exactly one selected node, that node's
        /// Checkmark cell decides. Otherwise the selected markups are compared: when all agree,
        /// only the opposite action is shown; when they differ, or no markup is selected, both are
        /// shown. first ends true only if at least one markup was seen and all of them matched.
        /// </summary>
        private void UpdateCheckMenu(List<Annotation> annos)
        {
            if (tlView.SelectedNodes.Count == 1)
            {
                TLSubItemCheckbox sic = tlView.SelectedNode.GetSubItem(ColumnChecked) as TLSubItemCheckbox;
                uncheckToolStripMenuItem.Checked = uncheckContextMenuToolStripMenuItem.Checked = sic.Checked;
                checkToolStripMenuItem.Visible = checkContextMenuToolStripMenuItem.Visible = !sic.Checked;
                uncheckToolStripMenuItem.Visible = uncheckContextMenuToolStripMenuItem.Visible = sic.Checked;
                return;
            }

            bool firstChecked = false;
            bool first = false;
            foreach (Annotation anno in annos)
            {
                AnnotationMarkup markup = anno as AnnotationMarkup;
                if (markup != null)
                {
                    bool nextChecked = markup.Checked;
                    if (!first)
                    {
                        firstChecked = nextChecked;
                        first = true;
                    }
                    else
                    {
                        if (nextChecked != firstChecked)
                        {
                            // Resetting first turns the loop's flag into 'no common value', which
                            // sends the code to the show-both branch.
                            first = false;
                            break;
                        }
                    }
                }
            }

            if (first)
            {
                uncheckToolStripMenuItem.Checked = uncheckContextMenuToolStripMenuItem.Checked = firstChecked;
                checkToolStripMenuItem.Visible = checkContextMenuToolStripMenuItem.Visible = !firstChecked;
                uncheckToolStripMenuItem.Visible = uncheckContextMenuToolStripMenuItem.Visible = firstChecked;
            }
            else
            {
                uncheckToolStripMenuItem.Checked = uncheckContextMenuToolStripMenuItem.Checked = false;
                checkToolStripMenuItem.Visible = checkContextMenuToolStripMenuItem.Visible = true;
                uncheckToolStripMenuItem.Visible = uncheckContextMenuToolStripMenuItem.Visible = true;
            }
        }
        #endregion

        private void AddToColumnWidthsLookup(string pKey, int pWidth)
        {
            // Overwrites any earlier width for the key.
            m_rgCacheColWidths[pKey] = pWidth; 
        }

        private int GetColumnWidthsLookup(string pKey)
        {
            int ret;
            if (m_rgCacheColWidths.TryGetValue(pKey, out ret)) { return ret; }
            // An unknown key gets 100, the same width SaveUserSettings falls back to.
            return 100;
        }

        private void AddToColumnVisibilityLookup(string pKey, bool visible)
        {
            m_rgCacheColVisible[pKey] = visible; 
        }

        private bool GetColumnVisibilityLookup(string pKey)
        {
            bool ret;
            if (m_rgCacheColVisible.TryGetValue(pKey, out ret)) { return ret; }
            // An unknown key counts as visible.
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        public void RebuildColumnDropDown()
        {
            // Recreates one checkable menu item per current column, so user-defined columns added
            // by RebuildMarkupList appear; clicking an item runs OnMenuItemColumnEnabled.
            toolStripDropDownButtonColumns.DropDownItems.Clear();

            foreach (TLColumn item in tlView.TLColumns)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text, null, OnMenuItemColumnEnabled);
                menuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                menuItem.Tag = item;
                menuItem.Checked = item.Visible;
                toolStripDropDownButtonColumns.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Toggles a column's visibility from the Columns menu. The active column cannot be hidden,
        /// so when the clicked column is active, the first other visible column becomes active
        /// first. If there is none, the column stays active and an error is shown instead. Example:
        /// with only Subject visible and active, clicking Subject reports the error and nothing
        /// changes.
        /// </summary>
        private void OnMenuItemColumnEnabled(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            TLColumn item = menuItem.Tag as TLColumn;

            if (tlView.ActiveColumn == item)
            {
                foreach (TLColumn column in tlView.TLColumns)
                {
                    if (column != item && column.Visible)
                    {
                        tlView.ActiveColumn = column;
                        break;
                    }
                }
            }
            if (tlView.ActiveColumn != item)
            {
                item.Visible = !item.Visible;

                // Column positions are recomputed after the visibility change, before the toolbar
                // and the view refresh.
                tlView.RebuildLocations(true);

                ToolStripsStateHasChanged();
            }
            else
            {
                m_oRedline.DoErrorMessage(Resources.DialogMarkupList_ColumnOneVisible);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void RebuildColumnOrder()
        {
            // Reorders tlView.TLColumns to follow m_oColumnDisplayOrder. Keys with no current
            // column are skipped, and columns whose key is missing from the order are appended
            // after, sorted by key. Example: order [Page, Subject] with columns Subject, Page and
            // Author gives Page, Subject, Author.
            Dictionary<string, TLColumn> columnsByKey = new Dictionary<string, TLColumn>();
            foreach (TLColumn c in tlView.TLColumns)
            {
                columnsByKey[c.SerializationKey] = c;
            }

            TLColumn col;

            List<TLColumn> newColumnList = new List<TLColumn>();
            foreach (string key in m_oColumnDisplayOrder)
            {
                if (columnsByKey.TryGetValue(key, out col))
                {
                    newColumnList.Add(col);
                    // Removing matched keys leaves only the columns that are missing from the
                    // stored order.
                    columnsByKey.Remove(key);
                }
            }

            if (columnsByKey.Count > 0)
            {
                // Sort any extra columns, they shouldn't be necessary, but just in case we forgot something.
                List<TLColumn> otherColumns = new List<TLColumn>(columnsByKey.Values);
                otherColumns.Sort(Comparer);
                // Add them after
                newColumnList.AddRange(otherColumns);
            }

            tlView.TLColumns = newColumnList;
        }

        private int Comparer(TLColumn a, TLColumn b)
        {
            // Orders columns by SerializationKey using string.CompareTo, which compares
            // culture-sensitively.
            return a.SerializationKey.CompareTo(b.SerializationKey);
        }
        #region RebuildMarkupList
        /// <summary>
        /// 
        /// </summary>
        public void RebuildMarkupList(ADocumentTab pDocumentTab)
        {
            // Rebuilds all nodes, and the user-defined columns, for pDocumentTab; while refresh is
            // suspended it only queues the request. Otherwise it drops every node, snapshots
            // column widths and visibility, syncs the user-defined columns and the column order,
            // and rebuilds the Columns menu. For a PDF tab it then reapplies the filter flags,
            // creates a node for each visible markup on every page, restores the selection and
            // passes every file attachment found to the attachment list. A null or non-PDF tab
            // leaves an empty list.
            PDFDocumentTab documentTab = pDocumentTab as PDFDocumentTab;
            
            if (m_bRefreshSuspended)
            {
                m_bRebuildMarkupsQueued = true;
                return;
            }

            tlView.ClearAutoNodes(false);
            m_oAnnotationsAdded.Clear();
            
            foreach (TLColumn column in tlView.TLColumns)
            {
                // The snapshot lets user-defined columns deleted below, and created again later,
                // come back with the same width and visibility.
                AddToColumnWidthsLookup(column.SerializationKey, column.Width);
                AddToColumnVisibilityLookup(column.SerializationKey, column.Visible);
            }

            #region User Defined Columns
            BSIColumns localBSIColumns = null;
            bool isWebDocument = false;
            if (documentTab != null)
            {
                localBSIColumns = documentTab.Document.DocCatalog.BSIColumns;
                isWebDocument = documentTab.Document.IsRemote;
            }
            // A local document without its own BSIColumns borrows the active document's set; a
            // remote document never does.
            if (localBSIColumns == null && !isWebDocument) { localBSIColumns = m_oRedline.ActiveDocument.DocCatalog.BSIColumns; }

            
            if (localBSIColumns != null)
            {
                int columnCount = localBSIColumns.Count;
                if (m_oColumnsUserDefined.Count > columnCount)
                {
                    // Extra user-defined columns are removed from the end. Example: 5 existing
                    // columns and a set of 3 delete slots 4 and 3.
                    for (int column = m_oColumnsUserDefined.Count - 1; column >= columnCount; column--)
                    {
                        TLColumn c = m_oColumnsUserDefined[column];
                        m_oColumnsUserDefined.RemoveAt(column);
                        tlView.DeleteColumn(c);
                    }
                }

                for (int i = 0; i < columnCount; i++)
                {
                    BSIColumnItem bsiColumn = localBSIColumns[i];
                    bool found = false;
                    // update the existing column for this slot, if any
                    foreach (TLColumn col in tlView.TLColumns)
                    {
                        // An existing column for slot i is renamed and re-flagged in place rather
                        // than created again, so it keeps its width.
                        TLColumnUserDefined item = col as TLColumnUserDefined;
                        if (item != null && item.DisplayOrder == i)
                        {
                            found = true;
                            item.Text = bsiColumn.Name;
                            item.Multiline = bsiColumn.Multiline;
                            break;
                        }
                    }

                    if (!found)
                    {
                        // Need to add one
                        int width = GetColumnWidthsLookup(bsiColumn.SerializationKey);
                        bool visible = GetColumnVisibilityLookup(bsiColumn.SerializationKey);
                        // A new column takes the cached width and visibility for its key, or 100
                        // and visible when nothing is cached.
                        TLColumnUserDefined column = new TLColumnUserDefined(i, bsiColumn.Name, bsiColumn.Multiline, width, visible, false);
                        tlView.AddColumn(column);
                        m_oColumnsUserDefined.Add(column);
                    }
                }
            }
            else if (m_oColumnsUserDefined != null)
            {
                // Without any set, every user-defined column is removed from tlView.
                foreach (TLColumn UDcolumn in m_oColumnsUserDefined)
                {
                    tlView.DeleteColumn(UDcolumn);
                }
                m_oColumnsUserDefined.Clear();
            }

            RebuildColumnOrder();
            #endregion

            //Perf: We can't do this at initTime for whatever reason because of our lazy init and other things.
            RebuildColumnDropDown();

            if (documentTab == null)
            {
                tlView.ClearAutoNodes(true);
            }
            else
            {
                List<Annotation> active = documentTab.AnnotationProperties.ActiveAnnotations;

                MarkupFilterInfo mfi = GetFilterInfo(pDocumentTab);
                
                tlView.FilteringEnabled = mfi.FilteringEnabled;
                toolStripButtonFilter2.Checked = mfi.FilteringEnabled;
                
                // The per-column Filtered flags mirror the stored filters only while filtering is
                // on; when it is off, every column reports unfiltered but the stored filters are
                // kept.
                foreach (TLColumn column in tlView.TLColumns)
                {
                    if (mfi.FilteringEnabled)
                    {
                        column.Filtered = mfi.IsColumnFiltered(column);
                    }
                    else
                    {
                        column.Filtered = false;
                    }
                }

                Document doc = documentTab.Document;
                List<AnnotationFileAttachment> attachments = new List<AnnotationFileAttachment>();
                foreach (Page page in doc.DocCatalog.Pages)
                {
                    // Each page's annotations are loaded before they are read, so pages not yet
                    // loaded are included.
                    page.LoadAnnotations(false);
                    List<Annotation> annotations = page.Annotations;
                    foreach (Annotation annotation in annotations)
                    {
                        AnnotationMarkup markup = annotation as AnnotationMarkup;

                        if (ShouldAnnotationBeVisible(annotation, false))
                        {
                            TLNode node = CreateTLNode(markup, true);
                            if (node != null)
                            {
                                bool filtered = ShouldAnnotationBeFiltered(pDocumentTab, markup);
                                node.Hidden = filtered;
                                SetAnnotationFiltered(markup, filtered);
                                tlView.AddAutoNode(node);
                            }
                            // Each visible markup is recorded even if CreateTLNode produced no
                            // node.
                            m_oAnnotationsAdded.Add(markup);
                        }
                        // File attachments are collected from every annotation, listed or not, for
                        // the sync at the end.
                        if (annotation is AnnotationFileAttachment)
                        {
                            attachments.Add(annotation as AnnotationFileAttachment);
                        }
                    }
                }

                if (!m_oDocumentManager.ActiveViewManager.DocumentView.AreViewersReady())
                {
                    m_oDocumentManager.Refresh(); // Force a flush so the page selection thing gets through...
                }
                tlView.Rebuild(false);

                if (active == null || active.Count == 0)
                {
                    tlView.UpdateSelectedNode(null, false);
                }
                else
                {
                    List<TLNode> nodes = FindTLNodes(active);
                    tlView.UpdateSelectedNodes(nodes, false);
                }

                UpdateToolStripState();

                m_oRedline.FileAttachments.SinchronizeFileAttachments(attachments);
            }
        }

        private void RefreshMarkupList(Document pDocument)
        {
            // Rebuilds only when pDocument is the document being displayed.
            if (m_rpdPDFPageViewer != null)
            {
                if (m_rpdPDFPageViewer.Document == pDocument)
                {
                    RebuildMarkupList(m_rpdPDFPageViewer);
                    UpdateToolStripState();
                }
            }
        }

        /// <summary>
        /// A grouped parent passes its Filtered flag on to every group child, so the whole group
        /// shares one state.
        /// </summary>
        private void SetAnnotationFiltered(AnnotationMarkup pAnnotation, bool pFiltered)
        {
            if (pAnnotation.IsGroupedParent)
            {
                pAnnotation.Filtered = pFiltered;
                List<AnnotationMarkup> children = pAnnotation.GroupChildren;
                foreach (AnnotationMarkup child in children)
                {
                    child.Filtered = pFiltered;
                }
            }
            else
            {
                pAnnotation.Filtered = pFiltered;
            }
        }

        /// <summary>
        /// Filter state is stored on the document tab under the 'MarkupTabFilters' key, so each
        /// open tab keeps its own filters. The first request for a tab creates an empty set sized
        /// to the current column count and stores it.
        /// </summary>
        private MarkupFilterInfo GetFilterInfo(ADocumentTab pDocumentTab)
        {
            MarkupFilterInfo ret = pDocumentTab.GetData("MarkupTabFilters") as MarkupFilterInfo;
            if (ret == null)
            {
                ret = new MarkupFilterInfo(tlView.TLColumns.Count);
                pDocumentTab.SetData("MarkupTabFilters", ret);
            }
            return ret;
        }

        private bool ShouldAnnotationBeFiltered(ADocumentTab pDocumentTab, AnnotationMarkup pAnnotation)
        {
            // Tests every column filter, skipping none.
            return ShouldAnnotationBeFiltered(pDocumentTab, pAnnotation, null);
        }

        /// <summary>
        /// Returns true when the markup fails any active column filter, and false at once while
        /// filtering is off. Columns are tested in turn and the first failing filter ends the
        /// check; pIgnore skips one column, which OnSubItemFilterClick uses to offer only values
        /// that pass the other filters. Each value is built as its cell shows it: Page compares the
        /// page resource text plus the label, Lock counts read-only as locked, and no state history
        /// compares as 'None'.
        /// </summary>
        private bool ShouldAnnotationBeFiltered(ADocumentTab pDocumentTab, AnnotationMarkup pAnnotation, TLColumn pIgnore)
        {
            MarkupFilterInfo mfi = GetFilterInfo(pDocumentTab);
            if (!mfi.FilteringEnabled) { return false; }
            // Filter on Subject
            if (pIgnore != ColumnSubject && mfi.IsColumnFiltered(ColumnSubject))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnSubject);
                if (filter.Filter((pAnnotation).Subject)) return true;
            }

            // Filter on Page
            if (pIgnore != ColumnPage && mfi.IsColumnFiltered(ColumnPage))
            {
                string strpage = Resources.DockTabMarkup_Page + " " + pAnnotation.Page.PageLabel(true);
                MarkupFilter filter = mfi.GetFilter3(ColumnPage);
                if (filter.Filter(strpage)) return true;
            }

            // Filter on Page Index
            if (pIgnore != ColumnPageIndex && mfi.IsColumnFiltered(ColumnPageIndex))
            {
                // 1-based, as shown in the cell: the first page, Index 0, compares as '1'.
                string strindex = (pAnnotation.Page.Index + 1).ToString();
                MarkupFilter filter = mfi.GetFilter3(ColumnPageIndex);
                if (filter.Filter(strindex)) return true;
            }

            // Filter on Lock State
            if (pIgnore != ColumnLock && mfi.IsColumnFiltered(ColumnLock))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnLock);
                if (filter.Filter(pAnnotation.Locked || pAnnotation.ReadOnly)) return true;
            }

            // Filter on State
            if (pIgnore != ColumnStatus && mfi.IsColumnFiltered(ColumnStatus))
            {
                AnnotationText at = pAnnotation.StateLatest;
                string o = "None";
                if (at != null)
                {
                    o = at.State;
                }
                MarkupFilter filter = mfi.GetFilter3(ColumnStatus);
                if (filter.Filter(o)) return true;
            }

            // Filter on Check State
            if (pIgnore != ColumnChecked && mfi.IsColumnFiltered(ColumnChecked))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnChecked);
                if (filter.Filter(pAnnotation.Checked)) return true;
            }

            // Filter on Title
            if (pIgnore != ColumnAuthor && mfi.IsColumnFiltered(ColumnAuthor))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnAuthor);
                if (filter.Filter(pAnnotation.Title)) return true;
            }

            // Filter on Date
            if (pIgnore != ColumnDate && mfi.IsColumnFiltered(ColumnDate))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnDate);
                if (filter.Filter(pAnnotation.ModDate)) return true;
            }
            if (pIgnore != ColumnDateCreation && mfi.IsColumnFiltered(ColumnDateCreation))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnDateCreation);
                if (filter.Filter(pAnnotation.CreationDate)) return true;
            }

            // Filter on Color
            if (pIgnore != ColumnColor && mfi.IsColumnFiltered(ColumnColor))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnColor);
                if (filter.Filter(pAnnotation.FilterColor)) return true;
            }

            string strlocX = null;
            string strlocY = null;
            GetLocationStrings(pAnnotation, out strlocX, out strlocY);

            // Filter on LocationX
            if (pIgnore != ColumnX && mfi.IsColumnFiltered(ColumnX))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnX);
                if (filter.Filter(strlocX)) return true;
            }

            // Filter on LocationY
            if (pIgnore != ColumnY && mfi.IsColumnFiltered(ColumnY))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnY);
                if (filter.Filter(strlocY)) return true;
            }

            string strsizeX = null;
            string strsizeY = null;
            GetSizeStrings(pAnnotation, out strsizeX, out strsizeY);

            // Filter on SizeX
            if (pIgnore != ColumnWidth && mfi.IsColumnFiltered(ColumnWidth))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnWidth);
                if (filter.Filter(strsizeX)) return true;
            }

            // Filter on SizeY
            if (pIgnore != ColumnHeight && mfi.IsColumnFiltered(ColumnHeight))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnHeight);
                if (filter.Filter(strsizeY)) return true;
            }

            // Filter on Comment
            if (pIgnore != ColumnComments && mfi.IsColumnFiltered(ColumnComments))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnComments);
                if (filter.Filter(pAnnotation.Contents)) return true;
            }

            string strlength;
            float lengthValue;
            int lengthPrecision;
            GetMeasureLengthStrings(pAnnotation, out strlength, out lengthValue, out lengthPrecision);

            string strarea;
            float areaValue;
            int areaPrecision;
            GetMeasureAreaStrings(pAnnotation, out strarea, out areaValue, out areaPrecision);

            string strvol;
            float volValue;
            int volPrecision;
            GetMeasureVolumeStrings(pAnnotation, out strvol, out volValue, out volPrecision);

            // Measurement values compare as the float rounded to the measure's precision and
            // printed with ToString. Example: a volume of 12.3456 with precision 2 compares as
            // '12.35', and a markup without a measure compares as '0'.
            string strvolStr = ((float)System.Math.Round(volValue, volPrecision)).ToString();


            // Filter on Measure Length
            if (pIgnore != ColumnMeasureLength && mfi.IsColumnFiltered(ColumnMeasureLength))
            {
                string lengthValueString = ((float)System.Math.Round(lengthValue, lengthPrecision)).ToString();
                MarkupFilter filter = mfi.GetFilter3(ColumnMeasureLength);
                if (filter.Filter(lengthValueString)) return true;
            }

            // Filter on Measure Area
            if (pIgnore != ColumnMeasureArea && mfi.IsColumnFiltered(ColumnMeasureArea))
            {
                string areaValueString = ((float)System.Math.Round(areaValue, areaPrecision)).ToString();
                MarkupFilter filter = mfi.GetFilter3(ColumnMeasureArea);
                if (filter.Filter(areaValueString)) return true;
            }

            // Filter on Measure Vol
            if (pIgnore != ColumnMeasureVolume && mfi.IsColumnFiltered(ColumnMeasureVolume))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnMeasureVolume);
                if (filter.Filter(strvolStr)) return true;
            }

            // Filter on Label
            if (pIgnore != ColumnLabel && mfi.IsColumnFiltered(ColumnLabel))
            {
                MarkupFilter filter = mfi.GetFilter3(ColumnLabel);
                if (filter.Filter(pAnnotation.Label)) return true;
            }

            // User-defined column filters run only when the markup's own document has a BSIColumns
            // set; a slot missing from the markup's data compares as an empty string.
            BSIColumns bsiColumn = pAnnotation.Doc.DocCatalog.BSIColumns;
            if (bsiColumn != null)
            {
                List<string> bsiColumnData = pAnnotation.BSIColumnData;
                foreach (TLColumn controleColumn in m_oColumnsUserDefined)
                {
                    TLColumnUserDefined UDcolumn = controleColumn as TLColumnUserDefined;
                    if (UDcolumn != pIgnore && mfi.IsColumnFiltered(UDcolumn))
                    {
                        int i = UDcolumn.DisplayOrder;
                        MarkupFilter filter = mfi.GetFilter3(UDcolumn);
                        string toCompare = null;
                        if (bsiColumnData != null && i < bsiColumnData.Count)
                        {
                            toCompare = bsiColumnData[i];
                        }
                        else
                        {
                            toCompare = "";
                        }
                        if (filter.Filter(toCompare))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if an Annotation should appear in the MarkupsTabView
        /// </summary>
        /// <param name="pAnnotation"></param>
        /// <returns></returns>
        private bool ShouldAnnotationBeVisible(Annotation pAnnotation, bool pIncludeGroupChildren)
        {
            // Lists only markups on a page of the displayed document. Replies (InReplyTo set) are
            // excluded unless pIncludeGroupChildren is true, which AnnotationUpdated passes so
            // that reply updates are still processed.
            if (m_rpdPDFPageViewer == null)
                return false;
            if (pAnnotation.Page.Doc != m_rpdPDFPageViewer.Document)
                return false;
            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup == null)
                return false;
            if ((markup.InReplyTo == null) || pIncludeGroupChildren)
                return true;

            return false;
        }

        /// <summary>
        /// Builds a node for a markup and, recursively, a child node for each of its replies, so a
        /// reply chain becomes a subtree. Root nodes get the annotation's icon and replies a fixed
        /// reply icon. Returns null for anything that is not an AnnotationMarkup.
        /// </summary>
        private TLNode CreateTLNode(Annotation pAnnotation, bool pIsRoot)
        {
            if (pAnnotation is AnnotationMarkup)
            {
                AnnotationMarkup markup = pAnnotation as AnnotationMarkup;

                TLNode node = new TLNode();

                node.Tag = pAnnotation;
                if (pIsRoot)
                {
                    node.Image = m_oRedline.GetAnnotationImage(pAnnotation);
                }
                else
                {
                    node.Image = global::Mirilix.Redline.Properties.Resources.markuplist_reply_20;
                }

                FillTLNodeSubItems(node, markup);

                AnnotationMarkup[] replyTos = markup.Replies;
                foreach (AnnotationMarkup rtmarkup in replyTos)
                {
                    TLNode replyToNode = CreateTLNode(rtmarkup, false);
                    node.AddChild(replyToNode);
                }
                return node;
            }

            return null;

        }

        /// <summary>
        /// Brings the list in line with an updated annotation, and reports through pOutNeedRebuild
        /// whether tlView needs a full rebuild; the flag starts true. A node that became a grouped
        /// child is removed. An existing node has its sub-items refilled and its filter reapplied,
        /// and a missing top-level markup gets a new node. The rebuild is skipped only when the
        /// hidden state is unchanged, the node sits under a tree group whose key equals its
        /// active-column caption, and no cell height changed.
        /// </summary>
        private void AnnotationUpdated(Annotation pAnnotation, out bool pOutNeedRebuild)
        {
            pOutNeedRebuild = true;
            if (ShouldAnnotationBeVisible(pAnnotation, true))
            {
                TLNode node = FindTLNode(pAnnotation);
                AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
                if (markup != null)
                {
                    if (node != null)
                    {
                        if (markup.IsGroupedChild)
                        {
                            tlView.RemoveAutoNode(node, false);
                            return;
                        }
                        bool saveHidden = node.Hidden;

                        // Copies of the old sub-items are kept so their properties can be carried
                        // over if the node stays where it is.
                        ATLSubItem[] subItemsBackup = node.GetSubItemsCopy();
                        node.ClearSubItems();

                        //Update the node's image
                        if (node.IsRootNode())
                            node.Image = m_oRedline.GetAnnotationImage(pAnnotation);

                        FillTLNodeSubItems(node, node.Tag as AnnotationMarkup);

                        bool shouldBeFiltered = ShouldAnnotationBeFiltered(m_rpdPDFPageViewer, markup);
                        node.Hidden = shouldBeFiltered;
                        SetAnnotationFiltered(markup, shouldBeFiltered);
                        if (node.Hidden == saveHidden)
                        {
                            bool shouldRedraw = false;
                            ATLSubItem currentActiveSubItem = node.GetSubItem(tlView.ActiveColumnIndex);
                            if (currentActiveSubItem != null)
                            {
                                string c = currentActiveSubItem.GetCaptionString();
                                // Empty captions are compared as '[Empty]'. Example: grouped by
                                // Author under the key 'Ann', a color edit keeps the caption
                                // 'Ann', so the node stays in its group and only cell heights are
                                // checked.
                                if (c == null || c == "") c = "[Empty]";

                                if (node.Parent is TLTree)
                                {
                                    TLTree treeParent = node.Parent as TLTree;
                                    if (c == treeParent.Key)
                                        shouldRedraw = true; // We are a node of the tree
                                }
                            }

                            if (shouldRedraw)
                            {
                                // Carries properties over from the old sub-items and then compares
                                // cell heights; any height change means a rebuild is still needed.
                                node.ApplyCopiedProperties(subItemsBackup);
                                bool hasLinesChanged = false;
                                int backupCount = subItemsBackup.Length;
                                for (int i = 0; i < backupCount; i++)
                                {
                                    if (subItemsBackup[i].Height != node.GetSubItem(i).Height)
                                    {
                                        hasLinesChanged = true;
                                        break;
                                    }
                                }
                                if (!hasLinesChanged)
                                {
                                    pOutNeedRebuild = false;
                                    return;
                                }
                            }
                        }
                    }
                    else if (markup.InReplyTo == null)
                    {
                        // A visible top-level markup without a node gets a new one, and it is
                        // added to m_oAnnotationsAdded only once.
                        node = CreateTLNode(markup, true);
                        if (node != null)
                        {
                            bool shouldBeFiltered = ShouldAnnotationBeFiltered(m_rpdPDFPageViewer, markup);
                            node.Hidden = shouldBeFiltered;
                            SetAnnotationFiltered(markup, shouldBeFiltered);
                            tlView.AddAutoNode(node);
                        }
                        if (!m_oAnnotationsAdded.Contains(markup))
                            m_oAnnotationsAdded.Add(markup);
                    }
                }
            }
        }

        /// <summary>
        /// Formats the layout location, converted from points to application units, with four
        /// decimals and then the unit abbreviation after a space. Example: a converted X of 1.5
        /// gives '1.5000' followed by the abbreviation. Annotations that do not support
        /// LayoutLocation get empty strings.
        /// </summary>
        private void GetLocationStrings(AnnotationMarkup pAnnotation, out string pLocationX, out string pLocationY)
        {
            pLocationX = "";
            pLocationY = "";

            string strunits = " " + PreferenceKeg.UnitsEnuToStringAbbreviated(PreferenceKeg.ApplicationUnits);

            if (((pAnnotation).SupportedProperties & AnnotationArg.SupportedPropertiesEnu.LayoutLocation) == AnnotationArg.SupportedPropertiesEnu.LayoutLocation)
            {
                PointF pt = pAnnotation.LayoutLocation;

                float lx = m_oRedline.UnitConverter.ConvertPointsToUnits(pt.X);
                float ly = m_oRedline.UnitConverter.ConvertPointsToUnits(pt.Y);

                pLocationX = lx.ToString("0.0000") + strunits;
                pLocationY = ly.ToString("0.0000") + strunits;
            }
        }

        /// <summary>
        /// Same formatting for the layout size, or empty strings when LayoutSize is not supported.
        /// </summary>
        private void GetSizeStrings(AnnotationMarkup pAnnotation, out string pSizeX, out string pSizeY)
        {
            pSizeX = "";
            pSizeY = "";

            string strunits = " " + PreferenceKeg.UnitsEnuToStringAbbreviated(PreferenceKeg.ApplicationUnits);

            if (((pAnnotation).SupportedProperties & AnnotationArg.SupportedPropertiesEnu.LayoutSize) == AnnotationArg.SupportedPropertiesEnu.LayoutSize)
            {
                SizeF siz = pAnnotation.LayoutSize;

                float sizx = m_oRedline.UnitConverter.ConvertPointsToUnits(siz.Width);
                float sizy = m_oRedline.UnitConverter.ConvertPointsToUnits(siz.Height);

                pSizeX = sizx.ToString("0.0000") + strunits;
                pSizeY = sizy.ToString("0.0000") + strunits;
            }

        }

        /// <summary>
        /// Fills the length unit, converted value and precision for measure annotations. Lines and
        /// perimeters use their length, circles the rectangle width, and area measures only when
        /// CaptionEx is set. No measure, or any other type, leaves null, 0 and 0, which the measure
        /// cell and the filter receive unchanged.
        /// </summary>
        private void GetMeasureLengthStrings(AnnotationMarkup pAnnotation, out string pMeasureLength, out float pMeasureLengthValue, out int pMeasureLengthPrecision)
        {
            pMeasureLength = null;
            pMeasureLengthValue = 0;
            pMeasureLengthPrecision = 0;

            Measure measure = pAnnotation.Measure;
            if (measure != null)
            {
                if (pAnnotation is AnnotationLine)
                {
                    AnnotationLine line = pAnnotation as AnnotationLine;
                    pMeasureLength = measure.TargetDisplayUnit;
                    pMeasureLengthValue = measure.XFormat.Convert(line.GetLength());
                    pMeasureLengthPrecision = measure.RawDistancePrecision;
                }
                else if (pAnnotation is AnnotationMeasurePerimeter)
                {
                    AnnotationMeasurePerimeter lineMarkup = pAnnotation as AnnotationMeasurePerimeter;
                    pMeasureLength = measure.TargetDisplayUnit;
                    pMeasureLengthValue = measure.XFormat.Convert(lineMarkup.GetLength());
                    pMeasureLengthPrecision = measure.RawDistancePrecision;
                }
                else if (pAnnotation is AnnotationCircle)
                {
                    AnnotationCircle circle = pAnnotation as AnnotationCircle;
                    pMeasureLength = measure.TargetDisplayUnit; 
                    pMeasureLengthValue = measure.XFormat.Convert(circle.RectangleF.Width);
                    pMeasureLengthPrecision = measure.RawDistancePrecision;
                }
                else if (pAnnotation is AnnotationMeasureArea)
                {
                    AnnotationMeasureArea area = pAnnotation as AnnotationMeasureArea;
                    if (area.CaptionEx) 
                    {
                        pMeasureLength = measure.TargetDisplayUnit;
                        pMeasureLengthValue = measure.XFormat.Convert(area.GetLength());
                        pMeasureLengthPrecision = measure.RawDistancePrecision;
                    }
                }
            }
        }

        /// <summary>
        /// Area values come only from area measures whose intent is Area or whose CaptionEx is set,
        /// converted with the square conversion.
        /// </summary>
        private void GetMeasureAreaStrings( AnnotationMarkup pAnnotation, out string pMeasureArea, out float pMeasureAreaValue, out int pMeasureAreaPrecision )
        {
            pMeasureArea = null;
            pMeasureAreaValue = 0;
            pMeasureAreaPrecision = 0;

            Measure measure = pAnnotation.Measure;
            if (measure != null)
            {
                if (pAnnotation is AnnotationMeasureArea)
                {
                    AnnotationMeasureArea area = pAnnotation as AnnotationMeasureArea;
                    if (area.MeasureIntent == PolygonMeasureIntentEnum.Area || area.CaptionEx)
                    {
                        pMeasureArea = (pAnnotation as AnnotationMeasureArea).Measure.TargetDisplayUnit;
                        pMeasureAreaValue = measure.XFormat.ConvertSquare(area.GetArea()); 
                        pMeasureAreaPrecision = measure.RawAreaPrecision;
                    }
                }
            }
        }
        /// <summary>
        /// Volume is the converted area multiplied by Depth, and only for area measures with Volume
        /// intent. Example: a converted area of 4 with Depth 2.5 gives 10, with RawVolumePrecision
        /// as its precision.
        /// </summary>
        private void GetMeasureVolumeStrings(AnnotationMarkup pAnnotation, out string pMeasureVol, out float pMeasureVolValue, out int pMeasureVolPrecision)
        {
            pMeasureVol = null;
            pMeasureVolValue = 0;
            pMeasureVolPrecision = 0;

            Measure measure = pAnnotation.Measure;
            if (measure != null)
            {
                if (pAnnotation is AnnotationMeasureArea)
                {
                    AnnotationMeasureArea area = pAnnotation as AnnotationMeasureArea;
                    if (area.MeasureIntent == PolygonMeasureIntentEnum.Volume)
                    {
                        pMeasureVol = (pAnnotation as AnnotationMeasureArea).Measure.TargetDisplayUnit;
                        pMeasureVolValue = measure.XFormat.ConvertSquare(area.GetArea()) * area.Depth;
                        pMeasureVolPrecision = measure.RawVolumePrecision;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the node's sub items, one per column of the tree list view
        /// </summary>
        private void FillTLNodeSubItems(TLNode pNode, AnnotationMarkup pAnnotation)
        {
            // Adds one sub-item per column in tlView.TLColumns order, which keeps sub-item index
            // and column index aligned. Values that several columns need (location, size and
            // measures) are computed once before the loop. Each built-in column's branch is chosen
            // by instance, and any other column is handled as a user-defined column that reads
            // BSIColumnData by DisplayOrder.
            List<string> BSIColumnData = pAnnotation.BSIColumnData;

            string locationX = null, locationY = null,
                sizeX = null, sizeY = null;

            GetLocationStrings(pAnnotation, out locationX, out locationY);
            GetSizeStrings(pAnnotation, out sizeX, out sizeY);

            string measurelength = null,
                measurearea = null;

            string measureVol = null;

            float measureLengthValue = 0,
                measureAreaValue = 0;

            int measureLengthPrecision = 0,
                measureAreaPrecision = 0;

            float measureVolValue = 0;
            int measureVolPrecision = 0;

            GetMeasureLengthStrings(pAnnotation, out measurelength, out measureLengthValue, out measureLengthPrecision);
            GetMeasureAreaStrings(pAnnotation, out measurearea, out measureAreaValue, out measureAreaPrecision);
            GetMeasureVolumeStrings(pAnnotation, out measureVol, out measureVolValue, out measureVolPrecision);

            int state;
            AnnotationText at;
            TLSubItemColor color;

            foreach (TLColumn pColumn in tlView.TLColumns)
            {
                #region TLColumnGoody: Build our nodes...
                if (pColumn == ColumnSubject)
                {
                    pNode.AddSubItem(new TLSubItemTextbox((pAnnotation).Subject, false));
                }
                else if (pColumn == ColumnPage)
                {
                    pNode.AddSubItem(new TLSubItemPageBox( Resources.DockTabMarkup_Page + " " + pAnnotation.Page.PageLabel(true), (pAnnotation).Page.Index));
                }
                else if (pColumn == ColumnPageIndex)
                {
                    pNode.AddSubItem(new TLSubItemPageBox(((pAnnotation).Page.Index + 1).ToString(), (pAnnotation).Page.Index));
                }
                else if (pColumn == ColumnLock)
                {
                    // The lock box shows checked for locked or read-only markups; read-only is
                    // also passed on its own as the second argument.
                    pNode.AddSubItem(new TLSubItemLockBox((pAnnotation).Locked || (pAnnotation).ReadOnly, (pAnnotation).ReadOnly));
                }
                else if (pColumn == ColumnStatus)
                {
                    // Index into m_poStateContainer; 4 (None) also covers markups without history
                    // and state strings not listed in the switch.
                    state = 4;
                    at = pAnnotation.StateLatest;
                    if (at != null)
                    {
                        switch (at.State)
                        {
                            case "Accepted": state = 0; break;
                            case "Rejected": state = 1; break;
                            case "Cancelled": state = 2; break;
                            case "Completed": state = 3; break;
                            case "None": state = 4; break;
                        }
                    }
                    pNode.AddSubItem(new TLStatusHistoryCombobox(pAnnotation, m_poStateContainer, state));
                }
                else if (pColumn == ColumnChecked)
                {
                    pNode.AddSubItem( new TLSubItemCheckbox(pAnnotation.Checked));
                }
                else if (pColumn == ColumnAuthor)
                {
                    pNode.AddSubItem(new TLSubItemTextbox((pAnnotation).Title, false));
                }
                else if (pColumn == ColumnDate)
                {
                    pNode.AddSubItem(new TLSubItemDate((pAnnotation).ModDate));
                }
                else if (pColumn == ColumnDateCreation)
                {
                    pNode.AddSubItem(new TLSubItemDate(pAnnotation.CreationDate));
                }
                else if (pColumn == ColumnColor)
                {
                    color = new TLSubItemColor(pAnnotation.FilterColor);

                    // A count measure's color swatch takes the shape of its count symbol.
                    if (pAnnotation is AnnotationMeasureCount)
                    {
                        AnnotationMeasureCount amc = pAnnotation as AnnotationMeasureCount;

                        switch(amc.CountStyle)
                        {
                            case MeasureCountStyleEnum.Square:
                                color.Shape = TLSubItemColor.ColorShapeEnum.Square;
                                break;
                            case MeasureCountStyleEnum.Circle:
                                color.Shape = TLSubItemColor.ColorShapeEnum.Circle;
                                break;
                            case MeasureCountStyleEnum.Triangle:
                                color.Shape = TLSubItemColor.ColorShapeEnum.Triangle;
                                break;
                            case MeasureCountStyleEnum.Star:
                                color.Shape = TLSubItemColor.ColorShapeEnum.Star;
                                break;
                            case MeasureCountStyleEnum.Cross:
                                color.Shape = TLSubItemColor.ColorShapeEnum.Cross;
                                break;
                        }
                    }

                    pNode.AddSubItem(color);
                }
                else if (pColumn == ColumnX)
                {
                    pNode.AddSubItem(new TLSubItemTextbox(locationX, false));
                }
                else if (pColumn == ColumnY)
                {
                    pNode.AddSubItem(new TLSubItemTextbox(locationY, false));
                }
                else if (pColumn == ColumnWidth)
                {
                    pNode.AddSubItem(new TLSubItemTextbox(sizeX, false));
                }
                else if (pColumn == ColumnHeight)
                {
                    pNode.AddSubItem(new TLSubItemTextbox(sizeY, false));
                }
                else if (pColumn == ColumnComments)
                {
                    // The preference chooses a rich or plain Comments cell. ConvertFromType must
                    // read back the same class, and PreferencesUpdated rebuilds the list when the
                    // preference changes.
                    if (PreferenceKeg.MarkupTabUseRichText)
                    {
                        pNode.AddSubItem(new TLSubItemRichTextbox(pAnnotation.RichText));
                    }
                    else
                    {
                        // Default to original behavior.
                        pNode.AddSubItem(new TLSubItemTextbox((pAnnotation).Contents, true));
                    }
                }
                else if (pColumn == ColumnMeasureLength)
                {
                    pNode.AddSubItem(new TLSubItemMeasure(measurelength, measureLengthValue, measureLengthPrecision));
                }
                else if (pColumn == ColumnMeasureArea)
                {
                    pNode.AddSubItem(new TLSubItemMeasure(measurearea, measureAreaValue, measureAreaPrecision));
                }
                else if (pColumn == ColumnMeasureVolume)
                {
                    pNode.AddSubItem(new TLSubItemMeasure(measureVol, measureVolValue, measureVolPrecision));
                }
                else if (pColumn == ColumnLabel)
                {
                    // Only measures show and edit a label; other markups get a blank, read-only
                    // cell.
                    bool isMeasure = pAnnotation.IsMeasure;
                    TLSubItemTextbox sit = new TLSubItemTextbox((isMeasure ? pAnnotation.Label : ""), false);
                    pNode.AddSubItem(sit);
                    if (!isMeasure) { sit.SetReadonly(); }
                }
                else
                {
                    TLColumnUserDefined UDcolumn = pColumn as TLColumnUserDefined;
                    if (UDcolumn != null)
                    {
                        // A markup with fewer data entries than the column's slot gets an empty
                        // cell.
                        if (BSIColumnData != null && UDcolumn.DisplayOrder < BSIColumnData.Count)
                        {
                            pNode.AddSubItem(new TLSubItemTextbox(BSIColumnData[UDcolumn.DisplayOrder], UDcolumn.Multiline));
                        }
                        else
                        {
                            pNode.AddSubItem(new TLSubItemTextbox("", UDcolumn.Multiline));
                        }
                    }
                }
                #endregion
            }
        }

        private List<TLNode> FindTLNodes(List<Annotation> pAnnotations)
        {
            // Maps annotations to nodes, and skips any annotation that has no node.
            List<TLNode> nodes = new List<TLNode>();
            foreach (Annotation annotation in pAnnotations)
            {
                TLNode node = FindTLNode(annotation);
                if (node != null)
                    nodes.Add(node);
            }
            return nodes;
        }

        private TLNode FindTLNode(Annotation pAnnotation)
        {
            // Depth-first search through each node in AutoNodes and its descendants, matching the
            // node's Tag by reference; each lookup walks the tree, so FindTLNodes costs one walk
            // per annotation.
            TLNode node;
            foreach (TLNode item in tlView.AutoNodes)
            {
                node = FindTLNode(pAnnotation, item);
                if (node != null)
                    return node;
            }
            return null;
        }

        private TLNode FindTLNode(Annotation pAnnotation, TLNode parent)
        {
            if (parent.Tag == pAnnotation)
            {
                return parent;
            }

            TLNode tlnd;
            foreach (TLNode node in parent.Children)
            {
                tlnd = FindTLNode(pAnnotation, node);
                if (tlnd != null)
                    return tlnd;
            }
            return null;
        }
        #endregion
        //End: RebuildMarkupList

        #region ToolStrip / ContextMenu Methods
        /// <summary>
        /// 
        /// </summary>
        public void ReplyTo()
        {
            // With one node selected, adds a reply, shows its node selected and opens the
            // rich-text popup on its Comments cell. With several selected, asks once for text and
            // adds a reply with that text to each selected markup inside one batch, then scrolls
            // to the first selected node. With none selected it does nothing.
            List<TLNode> nodes = tlView.SelectedNodes;
            if (nodes.Count == 1)
            {
                TLNode node = nodes[0]; 
                AnnotationMarkup annotation = node.Tag as AnnotationMarkup;

                AnnotationText text = annotation.AddReplyTo();
                TLNode newNode = CreateTLNode(text, false);
                node.AddChild(newNode);

                tlView.Rebuild(false);
                tlView.ForceNodeVisible(newNode, true);
                tlView.SelectedNode = newNode;

                ATLSubItem subItem = newNode.GetSubItem(ColumnComments);
                if (subItem != null && PhantomRichTextControl_Start(subItem))
                {
                    PhantomRichTextControl_SetSelectState(0);
                }
            }
            else if (nodes.Count > 1)
            {
                DialogMultilineInputBox im = new DialogMultilineInputBox(m_oRedline, Resources.ReplyAllInputbox_title, string.Format(Resources.ReplyAllInputbox_description, nodes.Count));
                if (im.ShowDialog(m_oRedline) == DialogResult.OK)
                {
                    try
                    {
                        m_oRedline.BatchAnnManager.Begin(m_rpdPDFPageViewer.Document, Resources.ReplyAllInputbox_title, null);

                        foreach (TLNode node in nodes)
                        {
                            AnnotationMarkup annotation = node.Tag as AnnotationMarkup;

                            AnnotationText text = annotation.AddReplyTo();
                            text.Edit();
                            text.Contents = im.Value;
                            text.Rebuild();
                            TLNode newNode = CreateTLNode(text, false);
                            node.AddChild(newNode);
                        }
                    }
                    finally
                    {
                        m_oRedline.BatchAnnManager.End(m_rpdPDFPageViewer.Document);
                    }
                    tlView.ForceNodeVisible(nodes[0], true);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pState"></param>
        public void SetState(string pState)
        {
            // Sets a status on every selected markup inside one batch, adding a history entry only
            // when the latest state differs, then commits after the batch. Example: applying
            // Accepted to one Accepted and one Rejected markup adds an entry only to the second.
            // Does nothing without a displayed tab, with a null state or with an empty selection.
            if (m_rpdPDFPageViewer == null)
                return;

            if (pState != null)
            {
                if (tlView.SelectedNodes.Count > 0)
                {
                    try
                    {
                        m_oRedline.BatchAnnManager.Begin(m_rpdPDFPageViewer.Document, string.Format(Resources.DockTabMarkup_SetState, pState, null), null);

                        foreach (TLNode node in tlView.SelectedNodes)
                        {
                            AnnotationMarkup markup = node.Tag as AnnotationMarkup;
                            if (markup != null)
                            {
                                AnnotationText latest = markup.StateLatest;
                                if (latest == null || latest.State != pState)
                                {
                                    latest = markup.AddState(pState);
                                }
                            }
                        }
                    }
                    finally
                    {
                        m_oRedline.BatchAnnManager.End(m_rpdPDFPageViewer.Document);
                    }

                    m_oRedline.CommitAnnotationEdit(m_rpdPDFPageViewer.Document);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Delete()
        {
            // Delegates deletion to m_oRedline.MouseHandler.DeleteItem; this method removes no
            // nodes itself.
            m_oRedline.MouseHandler.DeleteItem();
        }

        /// <summary>
        /// 
        /// </summary>
        public void Export()
        {
            // Stops when the interaction mode cannot be reset or the registration check fails. The
            // save dialog starts in the document's folder with the document name minus its
            // extension, and comments are exported only on OK.
            if (m_oRedline.SetDefaultInteractionModeAndClearInputFlags() == false) return;

            if (m_oRedline.RegistrationManager.ShowInProcess(m_oRedline, false, Redline.PRODUCT_CODES, false))
            {
                if (m_rpdPDFPageViewer == null)
                    return;
                else
                {
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(m_rpdPDFPageViewer.Document.FileName);
                    saveFileDialog.FileName = Path.GetFileNameWithoutExtension(m_rpdPDFPageViewer.Document.FileName);
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.SupportMultiDottedExtensions = true;

                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        m_rpdPDFPageViewer.Document.ExportComments(saveFileDialog.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Import()
        {
            // After the same checks, imports every file picked in the multi-select dialog into the
            // displayed document. The array of file names is cloned before it is passed on, so the
            // dialog's own array is not shared.
            if (m_oRedline.SetDefaultInteractionModeAndClearInputFlags() == false)
                return;

            if (m_oRedline.RegistrationManager.ShowInProcess(m_oRedline, false, Redline.PRODUCT_CODES, false))
            {
                openFileDialog.FileName = "";
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    if (m_rpdPDFPageViewer != null)
                    {
                        Document doc = m_rpdPDFPageViewer.Document;
                        doc.ImportComments((string[])openFileDialog.FileNames.Clone(), false);
                        m_oRedline.RebuildView();
                    }
                }
            }
        }

        #region ComboBox Routines

        /// <summary>
        /// Opens the phantom combo over a combo cell when the cell is editable and the document
        /// allows comments, committing any open text edit first. m_bInternalEdit is held while the
        /// items and selection load, so the SelectedIndexChanged this causes does not end the edit
        /// at once.
        /// </summary>
        private bool ComboBox_Start(TLSubItemCombobox pSubItem)
        {
            if (m_rpdPDFPageViewer == null)
                return false;
            DocSecurityFlags docFlags = m_rpdPDFPageViewer.Document.DocSecurityFlags;

            if (!pSubItem.ReadOnly && docFlags.CanComment)
            {
                TextBoxRich_End(false);
                
                try
                {
                    m_bInternalEdit = true;
                    m_oActiveNodeForEditing = pSubItem.Parent;
                    m_iOldActiveControlIndexForEditing = pSubItem.Index;

                    PC_SetComboBoxPosition();
                    m_pcPhantomComboBox.Items.Clear();
                    m_pcPhantomComboBox.Items.AddRange(pSubItem.Items);
                    m_pcPhantomComboBox.SelectedItem = pSubItem.SelectedItem;
                    m_pcPhantomComboBox.Visible = true;
                }
                finally
                {
                    m_bInternalEdit = false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Aligns the combo with the edited cell. It is given the cell's height, but its Y is the
        /// larger of the cell's top and the cell's bottom minus the combo's actual height, so a
        /// combo that keeps its own height sits at the cell's bottom. Example: cell top 100, tool
        /// strip 25, cell height 40 and combo height 21 give max(125, 144) = 144.
        /// </summary>
        private void PC_SetComboBoxPosition()
        {
            if (m_oActiveNodeForEditing != null)
            {
                TLSubItemCombobox subItem = m_oActiveNodeForEditing.GetSubItem(m_iOldActiveControlIndexForEditing) as TLSubItemCombobox;
                if (subItem != null)
                {
                    m_pcPhantomComboBox.Width = subItem.Width;
                    m_pcPhantomComboBox.Height = subItem.Height;
                    Point locAdjust = subItem.Location;
                    int locY = Math.Max(locAdjust.Y + toolStrip.Height, locAdjust.Y + toolStrip.Height + subItem.Height - m_pcPhantomComboBox.Height);
                    m_pcPhantomComboBox.Location = new Point(subItem.Location.X, locY);
                }
            }
        }

        /// <summary>
        /// Closes the combo edit. Unless the edit is cancelled, the selected status becomes a new
        /// history entry when it differs from the latest one; with no history, picking None is not
        /// a change. The combo is always hidden and the shared editing state reset.
        /// </summary>
        private void ComboBox_End(bool pCancel)
        {
            if (m_oActiveNodeForEditing != null && !pCancel)
            {
                TLSubItemCombobox subItem = m_oActiveNodeForEditing.GetSubItem(m_iOldActiveControlIndexForEditing) as TLSubItemCombobox;
                if (subItem != null)
                {
                    AnnotationMarkup markup = subItem.Parent.Tag as AnnotationMarkup;
                    if (markup != null)
                    {
                        AnnotationText latest = markup.StateLatest;
                        string item = m_pcPhantomComboBox.SelectedItem.ToString();
                        if ((latest == null && item != "None") || (latest != null && latest.State != item))
                        {
                            latest = markup.AddState(item);
                            m_oRedline.CommitAnnotationEdit(markup.Doc);
                        }
                    }
                }
            }
            m_pcPhantomComboBox.Visible = false;
            m_oActiveNodeForEditing = null;
            m_iOldActiveControlIndexForEditing = -1;
            m_pcPhantomComboBox.Items.Clear();
        }
        #endregion //End ComboBox_

        #region Quickie TextBox Rich

        /// <summary>
        /// Puts the caret where the user double-clicked, converting the point from tlView
        /// coordinates to text-box coordinates through screen coordinates. A hit on the last
        /// character moves the caret after it. Example: in 'abc', index 2 becomes 3.
        /// </summary>
        private void TextBoxRich_SetMouseDown(Point pLocation)
        {
            
            Point ptScreenCoord = tlView.PointToScreen(pLocation);
            Point ptPhantomCoord = m_rcPhantomTextBox.PointToClient(ptScreenCoord);

            int charIndex = m_rcPhantomTextBox.GetCharIndexFromPosition(ptPhantomCoord);
            if (charIndex == m_rcPhantomTextBox.Text.Length - 1)
            {
                charIndex = m_rcPhantomTextBox.Text.Length;
            }

            m_rcPhantomTextBox.SelectionStart = charIndex;

            m_rcPhantomTextBox.Focus();
        }

        /// <summary>
        /// Opens the phantom text box over a text cell. It refuses read-only cells, documents
        /// without comment permission, and locked or read-only annotations, and it commits any open
        /// combo edit first. The text passes through ProcessTextIn. A single-line box is registered
        /// with the keyboard handler under the column's SerializationKey, and a multiline box is
        /// unregistered.
        /// </summary>
        private bool TextBoxRich_Start(TLSubItemTextbox pSubItem)
        {
            if (m_rpdPDFPageViewer == null)
                return false;
            DocSecurityFlags docFlags = m_rpdPDFPageViewer.Document.DocSecurityFlags;
            Annotation annotation = pSubItem.Parent.Tag as Annotation;

            if (!pSubItem.ReadOnly)
            {
                if (!docFlags.CanComment || annotation.Locked || annotation.ReadOnly) { return false; }
                ComboBox_End(false);

                m_oActiveNodeForEditing = pSubItem.Parent;
                m_iOldActiveControlIndexForEditing = pSubItem.Index;
                TextBoxRich_SetPositionandSize();
                m_rcPhantomTextBox.Multiline = pSubItem.Multiline;
                m_rcPhantomTextBox.Text = annotation.ProcessTextIn(pSubItem.Text);

                m_rcPhantomTextBox.Visible = true;

                if (m_rcPhantomTextBox.Multiline == false)
                {
                    // Uses the sub-item index as a column index, which works because every node
                    // has one sub-item per column, in column order.
                    TLColumn col = tlView.TLColumns[m_iOldActiveControlIndexForEditing];
                    string id = col.SerializationKey;
                    m_oRedline.KeyboardHandler.RegisterTextBox(m_rcPhantomTextBox, id);
                }
                else
                {
                    m_oRedline.KeyboardHandler.UnregisterTextBox(m_rcPhantomTextBox);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches the text box to the cell's bounds, shifted down by the tool strip height to
        /// convert from tlView coordinates.
        /// </summary>
        private void TextBoxRich_SetPositionandSize()
        {
            if (m_oActiveNodeForEditing != null)
            {
                TLSubItemTextbox subItem = m_oActiveNodeForEditing.GetSubItem(m_iOldActiveControlIndexForEditing) as TLSubItemTextbox;
                if (subItem != null)
                {
                    Point locAdjust = subItem.Location;
                    m_rcPhantomTextBox.Location = new Point(locAdjust.X, locAdjust.Y + toolStrip.Height);
                    m_rcPhantomTextBox.Width = subItem.Width;
                    m_rcPhantomTextBox.Height = subItem.Height;
                }
            }
        }


        /// <summary>
        /// Closes the text edit. Unless the edit is cancelled, the text passes through
        /// ProcessTextOut and goes to the field behind the column: Author writes Title, and
        /// Comments, Subject, Label or a user-defined slot write their own field. Each write has
        /// its own batch and undo text and happens only when the value changed.
        /// CommitAnnotationEdit runs whenever an annotation was found, changed or not, and the box
        /// is always hidden and the editing state reset.
        /// </summary>
        private void TextBoxRich_End(bool pCancel)
        {
            if (m_oActiveNodeForEditing != null && !pCancel)
            {
                TLSubItemTextbox subItem = m_oActiveNodeForEditing.GetSubItem(m_iOldActiveControlIndexForEditing) as TLSubItemTextbox;
                if (subItem != null)
                {
                    Annotation annotation = subItem.Parent.Tag as Annotation;
                    AnnotationMarkup markup = annotation as AnnotationMarkup;

                    if (annotation != null)
                    {
                        string newText = annotation.ProcessTextOut(m_rcPhantomTextBox.Text);
                        TLColumn pColumn = subItem.Column;
                        if (pColumn == ColumnAuthor)
                        {
                            if (markup != null && !AreEqual(markup.Title, newText))
                            {
                                try
                                {
                                    m_oRedline.BatchAnnManager.Begin(markup.Doc, Resources.UndoRedoText_AnnChangeTitle, null);
                                    annotation.Edit();
                                    markup.Title = newText;
                                    annotation.Rebuild();
                                }
                                finally
                                {
                                    m_oRedline.BatchAnnManager.End(markup.Doc);
                                }
                            }

                        }
                        else if (pColumn == ColumnComments)
                        {
                            if (!AreEqual(annotation.Contents, newText))
                            {
                                try
                                {
                                    m_oRedline.BatchAnnManager.Begin(markup.Doc, Resources.UndoRedoText_AnnChangeText, null);
                                    annotation.Edit();
                                    annotation.Contents = newText;
                                    annotation.Rebuild();
                                }
                                finally
                                {
                                    m_oRedline.BatchAnnManager.End(markup.Doc);
                                }
                            }
                        }
                        else if (pColumn == ColumnSubject)
                        {
                            if (markup != null && !AreEqual(markup.Subject, newText))
                            {
                                try
                                {
                                    m_oRedline.BatchAnnManager.Begin(markup.Doc, Resources.UndoRedoText_AnnChangeSubject, null);
                                    annotation.Edit();

                                    markup.Subject = newText;

                                    annotation.Rebuild();
                                }
                                finally
                                {
                                    m_oRedline.BatchAnnManager.End(markup.Doc);
                                }
                            }
                        }
                        else if (pColumn == ColumnLabel)
                        {
                            if (markup != null && !AreEqual(markup.Label, newText))
                            {
                                try
                                {
                                    m_oRedline.BatchAnnManager.Begin(markup.Doc, Resources.UndoRedoText_AnnChangeLabel, null);
                                    annotation.Edit();

                                    markup.Label = newText;

                                    annotation.Rebuild();
                                }
                                finally
                                {
                                    m_oRedline.BatchAnnManager.End(markup.Doc);
                                }
                            }
                        }
                        else
                        {
                            TLColumnUserDefined UDcolumn = subItem.Column as TLColumnUserDefined;
                            if (UDcolumn != null)
                            {
                                int i = UDcolumn.DisplayOrder;
                                bool areSame = false;
                                List<string> itemDatas = annotation.BSIColumnData;
                                if (itemDatas != null && i < itemDatas.Count)
                                {
                                    // A slot beyond the markup's data counts as changed, so even
                                    // an empty string is stored.
                                    areSame = (itemDatas[i] == newText);
                                }
                                if (!areSame)
                                {
                                    try
                                    {
                                        m_oRedline.BatchAnnManager.Begin(markup.Doc, Resources.UndoRedoText_BSIChange, null);
                                        annotation.Edit();
                                        annotation.SetBSIColumnData(i, newText);
                                        annotation.Rebuild();
                                    }
                                    finally
                                    {
                                        m_oRedline.BatchAnnManager.End(markup.Doc);
                                    }
                                }
                            }
                        }
                        m_oRedline.CommitAnnotationEdit(annotation.Doc);
                    }
                }
            }
            m_rcPhantomTextBox.Visible = false;
            m_oActiveNodeForEditing = null;
            m_iOldActiveControlIndexForEditing = -1;
        }

        private bool AreEqual(string pFirst, string pSecond)
        {
            // A null first value counts as empty, so AreEqual(null, "") is true and clearing an
            // already empty field is not a change; a null second value never compares equal.
            if (pFirst == null) { pFirst = ""; }
            return pFirst.Equals(pSecond);
        }
        #endregion End Regular TextBoxRich

        #region Event Handlers
        private void OnPhantomComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // A pick made by the user ends the edit at once; changes made while ComboBox_Start
            // loads the list are ignored through m_bInternalEdit.
            if (!m_bInternalEdit)
            {
                ComboBox_End(false);
            }
        }
        #region Context Menu Events

        // Tool Strip
        private void OnToolStripButtonDelete_Click(object sender, EventArgs e)
        {
            Delete();
        }

        private void OnToolStripButtonExpand_Click(object sender, EventArgs e)
        {
            tlView.UnCollapseAll();
        }

        private void OnToolStripButtonCollapse_Click(object sender, EventArgs e)
        {
            tlView.CollapseAll();
        }

        private void OnToolStripButtonPrevious_Click(object sender, EventArgs e)
        {
            tlView.Previous();
        }

        private void OnToolStripButtonNext_Click(object sender, EventArgs e)
        {
            tlView.Next();
        }

        private void OnToolStripButtonReply_Click(object sender, EventArgs e)
        {
            ReplyTo();
        }

        private void OnClearAllCheckmarksMenuItem_Click(object sender, EventArgs e)
        {
            // Clears the checkmark on every node, replies included, through ClearCheckHelper.
            foreach (TLNode node in tlView.AutoNodes)
            {
                ClearCheckHelper(node);
            }
        }

        private void ClearCheckHelper(TLNode node)
        {
            // Toggles this node's Checkmark cell off if it is on, then recurses into the replies;
            // the toolbar and view refresh runs once for each node visited.
            TLSubItemCheckbox sic = node.GetSubItem(ColumnChecked) as TLSubItemCheckbox;

            if (sic.Checked)
            {
                sic.Toggle();
            }

            foreach (TLNode child in node.Children)
            {
                ClearCheckHelper(child);
            }

            ToolStripsStateHasChanged();
        }

        private void OnCheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Checkmark(true);
        }

        private void OnUncheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Checkmark(false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pChecked"></param>
        public void Checkmark(bool pChecked)
        {
            // Sets or clears the checkmark on every selected markup in one batch with the
            // checkmark undo text; non-markup nodes are skipped.
            if (m_rpdPDFPageViewer == null)
                return;
            try
            {
                m_oRedline.BatchAnnManager.Begin(m_rpdPDFPageViewer.Document,Resources.TLSIC_CheckChanged, null);

                foreach (TLNode node in tlView.SelectedNodes)
                {
                    AnnotationMarkup markup = node.Tag as AnnotationMarkup;

                    if (markup != null)
                    {
                        markup.Checked = pChecked;
                    }
                }
            }
            finally
            {
                m_oRedline.BatchAnnManager.End(m_rpdPDFPageViewer.Document);
            }
        }

        private void OnStateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toolbar and context status items share this handler, and the sender decides the
            // state string. An unknown sender leaves the string null, which SetState ignores.
            string state = null;

            if (sender == acceptedToolStripMenuItem || sender == acceptedContextMenuToolStripMenuItem)
            {
                state = "Accepted";
            }
            else if (sender == rejectedToolStripMenuItem || sender == rejectedContextMenuToolStripMenuItem)
            {
                state = "Rejected";
            }
            else if (sender == cancelledToolStripMenuItem || sender == cancelledContextMenuToolStripMenuItem)
            {
                state = "Cancelled";
            }
            else if (sender == completedToolStripMenuItem || sender == completedContextMenuToolStripMenuItem)
            {
                state = "Completed";
            }
            else if (sender == noneToolStripMenuItem || sender == noneContextMenuToolStripMenuItem)
            {
                state = "None";
            }

            SetState(state);
        }

        private void OnCopyContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The text to copy was put in the item's Tag when the menu opened; an empty or missing
            // Tag copies nothing.
            string copyString = (sender as ToolStripMenuItem).Tag as string;
            if ((!string.IsNullOrEmpty(copyString)))
            {
                Clipboard.SetText(copyString);
            }
        }

        private void OnExpandContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tlView.SelectedNode != null)
                tlView.SelectedNode.Collapsed = !tlView.SelectedNode.Collapsed;
        }

        private void OnDeleteContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Delete();
        }

        private void OnLockContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ToolStripMenuItem.Checked is true for both Checked and Indeterminate, so a mixed
            // selection passes false to SetLock.
            m_oRedline.MarkupTools.SetLock(!lockContextMenuToolStripMenuItem.Checked);
        }

        private void OnReplyContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReplyTo();
        }

        private void OnPropertiesContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
        { 
            // Shows the properties dock tab on the right side when it exists.
            Mirilix.Redline.Dock.DockTab tab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabProperties));
            
            if (tab != null)
            {
                tab.ShowTab(Mirilix.Redline.Dock.DockSideEnu.Right);
            }
        }

        private void OnExpandTreeContextMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The group row's sub-item was stored in the tree menu's Tag when the menu opened, and
            // its row is toggled between collapsed and expanded.
            ATLSubItem subItem = contextMenuStripTree.Tag as ATLSubItem;
            subItem.Parent.Collapsed = !subItem.Parent.Collapsed;
        }

        private void OnToolStripButtonExport_Click(object sender, EventArgs e)
        {
            Export();
        }

        private void OnToolStripButtonImport_Click(object sender, EventArgs e)
        {
            Import();
        }
        #endregion 
        #endregion

        #region Phantom TextBox Rich
        private void OnPhantomRichTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter ends a single-line edit and is marked handled. Escape also ends the edit and
            // keeps the typed text, because it passes pCancel false.
            if (e.KeyCode == Keys.Return)
            {
                if (!m_rcPhantomTextBox.Multiline)
                {
                    TextBoxRich_End(false);
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                TextBoxRich_End(false);
            }
        }

        private void OnRichTextBoxLeave(object sender, EventArgs e)
        {
            // Losing focus ends the edit and keeps the text.
            TextBoxRich_End(false);
        }
        #endregion //End Phantom TextBox Rich

        /// <summary>
        /// Opens the column manager for the displayed document. When user-defined columns are
        /// showing but come from the active document rather than this local document, the user is
        /// first asked to copy them into this document inside a transaction, and No ends here. On
        /// OK, the dialog's order replaces m_oColumnDisplayOrder and its visibility list is applied
        /// by key; keys with no column yet are cached for columns created later. The list and the
        /// view are then rebuilt.
        /// </summary>
        private void OnToolStripButtonManageColumns_Click(object sender, EventArgs e)
        {
            if (m_rpdPDFPageViewer != null)
            {
                if (m_oColumnsUserDefined.Count > 0 && m_rpdPDFPageViewer.Document.DocCatalog.BSIColumns == null && !m_rpdPDFPageViewer.Document.IsRemote)
                {
                    if (m_oRedline.SetDefaultInteractionModeAndClearInputFlags() == false)
                        return;

                    DialogQuestion dial = new Mirilix.Redline.Dialogs.DialogQuestion();
                    dial.SetupQuestion(Resources.DialogManageColumns_Title, Resources.ManageColumns_warningDescription, DialogQuestion.DialogQuestionEnum.Yes_No);
                    dial.Image = Mirilix.Redline.Dialogs.Dialog.DialogBoxImageEnu.Warning;
                    if (dial.ShowDialog(m_oRedline) == DialogResult.Yes)
                    {
                        m_rpdPDFPageViewer.Document.TransactionStart(Resources.DialogManageColumns_Title, DocTransRebuildEnum.All, null);
                        try
                        {
                            GetFileAttachments(m_rpdPDFPageViewer.Document);
                        }
                        finally
                        {
                            m_rpdPDFPageViewer.Document.TransactionEnd();
                            m_oRedline.RebuildView();
                        }
                    }
                    else { return; }
                }

                DialogManageColumns dmc = new DialogManageColumns(m_oRedline, this, m_rpdPDFPageViewer.Document);

                if (dmc.ShowDialog(m_oRedline) == DialogResult.OK)
                {
                    m_oColumnDisplayOrder = dmc.ColumnDisplayOrder;
                    List<bool> newVisibility = dmc.ColumnVisibleOrder;

                    Dictionary<string, TLColumn> columnsByKey = new Dictionary<string, TLColumn>();
                    foreach (TLColumn c in tlView.TLColumns)
                    {
                        columnsByKey[c.SerializationKey] = c;
                    }

                    for (int i = 0; i < m_oColumnDisplayOrder.Count; i++)
                    {
                        string sKey = m_oColumnDisplayOrder[i];
                        // newVisibility[i] belongs to the key at position i of the new order.
                        bool v = newVisibility[i];
                        TLColumn col;
                        if (columnsByKey.TryGetValue(sKey, out col))
                        {
                            col.Visible = v;
                        }
                        else
                        {    
                            // Fill in BSI Cache Info
                            AddToColumnVisibilityLookup(sKey, v);
                        }

                    }

                    RebuildMarkupList(m_rpdPDFPageViewer);
                    m_oRedline.RebuildView();
                }
            }
        }

        private void OnToolStripButtonSearch_Click(object sender, EventArgs e)
        {
            // Setup a new search
            DockTabSearch2 search = (m_oDockContainer.FindDockTab(typeof(DockTabSearch2)) as DockTabSearch2);
            // Sets the search tab to search comments only, then shows it and focuses its text box.
            if (search != null)
            {
                search.SearchPages = false;
                search.SearchFormFields = false;
                search.SearchComments = true;
                search.ShowTab(search.DefaultDockSide);
                search.FocusTextBox();
            }
        }

        private void OnToolStripButtonFilter_Click(object sender, EventArgs e)
        {
            // Toggles filtering for the displayed tab without touching the stored filters; the
            // rebuild then reapplies or lifts them.
            if (m_rpdPDFPageViewer != null)
            {
                MarkupFilterInfo mfi = GetFilterInfo(m_rpdPDFPageViewer);
                mfi.FilteringEnabled = !mfi.FilteringEnabled;
            }
            RebuildMarkupList(m_rpdPDFPageViewer);
        }

        // Gives the tree list the focus when the tool strip is clicked.
        private void OnToolStripFocus(object sender, EventArgs e)
        {
            if (!tlView.Focused) { tlView.Focus(); }
        }

        private void OnToolStripButtonClearFilters_Click(object sender, EventArgs e)
        {
            // Drops every stored filter for the displayed tab and rebuilds.
            if (m_rpdPDFPageViewer != null)
            {
                MarkupFilterInfo mfi = GetFilterInfo(m_rpdPDFPageViewer);
                mfi.Clear();
                RebuildMarkupList(m_rpdPDFPageViewer);
            }
        }

        private void OnGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Groups the tab's active annotations in one batch when more than one is selected and
            // comments are allowed.
            if (m_rpdPDFPageViewer != null && m_rpdPDFPageViewer.Document.DocSecurityFlags.CanComment)
            {
                List<Annotation> annos = m_rpdPDFPageViewer.AnnotationProperties.ActiveAnnotations;

                if (annos.Count > 1)
                {
                    try
                    {
                        m_oRedline.BatchAnnManager.Begin(m_rpdPDFPageViewer.Document, Resources.UndoRedoText_AnnGroup, null);
                        Annotation.GroupAnnotations(annos);
                    }
                    finally
                    {
                        m_oRedline.BatchAnnManager.End(m_rpdPDFPageViewer.Document);
                    }

                    m_oRedline.FinalizeAnnotationsEdit();
                }
            }
        }
        private void OnUngroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Ungroups only when Annotation.IsGroupOnly accepts the selection, acting on the group
            // it returns.
            if (m_rpdPDFPageViewer != null && m_rpdPDFPageViewer.Document.DocSecurityFlags.CanComment)
            {
                List<Annotation> annos = m_rpdPDFPageViewer.AnnotationProperties.ActiveAnnotations;
                Annotation grp = null;
                List<AnnotationMarkup> children = null;
                bool onlyGroups = Annotation.IsGroupOnly(annos, out grp, out children);
                if (onlyGroups)
                {
                    try
                    {
                        m_oRedline.BatchAnnManager.Begin(m_rpdPDFPageViewer.Document, Resources.UndoRedoText_AnnUngroup, null);
                        grp.UngroupAnnotations();
                    }
                    finally
                    {
                        m_oRedline.BatchAnnManager.End(m_rpdPDFPageViewer.Document);
                    }

                    m_oRedline.FinalizeAnnotationsEdit();
                }
            }
        }

        private void OnCSVSummaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CSVSummary(null);
        }

        private void OnXMLSummaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            XMLSummary(null);
        }

        private void OnPDFSummaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
             PDFSummary(null);
        }

        private void OnPrintSummaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintSummary(null);
        }

        /// <summary>
        /// 
        /// </summary>
        public void CSVSummary(List<int> pSelectedPages)
        {
            // CSV and XML summaries pass a registration check first; a null page list is passed to
            // the dialog unchanged.
            if (m_oRedline.RegistrationManager.ShowInProcess(Handle, false, Redline.PRODUCT_CODES, false))
            {
            	ASummarizer summarizer;
            	Summarize(DialogMarkupSummary.SummaryTypeEnum.CSV, pSelectedPages, out summarizer);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void XMLSummary(List<int> pSelectedPages)
        {
            if (m_oRedline.RegistrationManager.ShowInProcess(Handle, false, Redline.PRODUCT_CODES, false))
            {
                ASummarizer summarizer;
                Summarize(DialogMarkupSummary.SummaryTypeEnum.XML, pSelectedPages, out summarizer);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void PDFSummary(List<int> pSelectedPages)
        {
            // No registration check is made here for PDF summaries.
            ASummarizer summarizer;
            Summarize(DialogMarkupSummary.SummaryTypeEnum.PDF, pSelectedPages, out summarizer);
        }

        /// <summary>
        /// 
        /// </summary>
        public void PrintSummary(List<int> pSelectedPages)
        {
            ASummarizer summarizer;
            // When the print summary returns OK, the summarizer's generated document is printed
            // and then closed.
            if (Summarize(DialogMarkupSummary.SummaryTypeEnum.Print, pSelectedPages, out summarizer) == DialogResult.OK)
            {
                PrintSummarizer pSummarizer = summarizer as PrintSummarizer;
                if (pSummarizer != null)
                {
                    m_oRedline.DocumentPrintPages(pSummarizer.PrintDocument,null);
                    m_oRedline.Documents.Close(pSummarizer.PrintDocument, false);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public DialogResult Summarize(DialogMarkupSummary.SummaryTypeEnum pSummaryType, List<int> pSelectedPages, out ASummarizer pSummarizer)
        {
            // Returns Cancel with a null summarizer when the interaction mode cannot be reset;
            // otherwise the summary dialog does the work and its result and summarizer are
            // returned.
            if (m_oRedline.SetDefaultInteractionModeAndClearInputFlags() == false)
            {
                pSummarizer = null;
                return DialogResult.Cancel;
            }

            return DialogMarkupSummary.ShowSummaryDialog(pSummaryType, m_oRedline, this, pSelectedPages, out pSummarizer);
        }
        #endregion End Event Handlers

        #region Phantom Rich Text Box
        private void OnTxtRichTextPhantomLeaveRichText()
        {
        }


        private void OnTxtRichTextPhantomKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Edits a cell through DialogRichTextPopup, centered on the cell in screen coordinates; a
        /// cell at (300, 40) sized 200 by 20 is centered at (400, 50) before conversion. It refuses
        /// with no tab, a read-only cell or non-markup row, no comment permission, or a locked or
        /// read-only markup, and it commits open combo and text edits first. For a Comments cell,
        /// an accepted popup refreshes Contents from the rich text's flat text in one batch.
        /// Returns true once the popup has been shown, accepted or not.
        /// </summary>
        private bool PhantomRichTextControl_Start(ATLSubItem pSubItem)
        {
            if (m_rpdPDFPageViewer == null)
                return false;
            DocSecurityFlags docFlags = m_rpdPDFPageViewer.Document.DocSecurityFlags;
            AnnotationMarkup annotation = pSubItem.Parent.Tag as AnnotationMarkup;

            if (annotation != null && !pSubItem.ReadOnly)
            {
                if (!docFlags.CanComment || annotation.Locked || annotation.ReadOnly) { return false; }
                ComboBox_End(false);
                TextBoxRich_End(false);
                m_oActiveNodeForEditing = pSubItem.Parent;
                m_iOldActiveControlIndexForEditing = pSubItem.Index;
                Point pt = pSubItem.Location;
                Point center = new Point(pt.X + pSubItem.Width / 2, pt.Y + pSubItem.Height / 2);
                center = tlView.PointToScreen(center);

                if (DialogRichTextPopup.ShowRichTextPopup(m_oRedline, tlView, m_oRedline, center, annotation))
                {
                    if (pSubItem.Column == ColumnComments)
                    {
                        try
                        {
                            m_oRedline.BatchAnnManager.Begin(annotation.Doc, Resources.UndoRedoText_AnnChangeText, null);
                            annotation.Edit();
                            annotation.UpdateContentsFromRichText(annotation.RichText.GetFlatText());
                            annotation.Rebuild();
                        }
                        finally
                        {
                            m_oRedline.BatchAnnManager.End(annotation.Doc);
                        }
                        m_oRedline.FinalizeAnnotationsEdit();
                    }
                }
                m_oActiveNodeForEditing = null;
                m_iOldActiveControlIndexForEditing = -1;
                return true;
            }
            return false;
        }

        private void PhantomRichTextControl_SetMouseDown(Point pLocation)
        {
        }

        private void PhantomRichTextControl_SetSelectState(int pCaretPosition)
        {
        }

        private void PhantomRichTextControl_SetPositionandSize()
        {
        }
        #endregion //End Phantom Rich Text Box
    }
}
