/*
 * Extends the markup list dock tab with its toolbar, its context menu and in-place editing of list
 * cells. DoCreate builds the tab and four hidden editor controls (textbox, combobox, numeric
 * up/down and date picker), and a double-click lays one of them over the clicked cell; comment and
 * rich-text cells open a popup instead. m_oEditNode and m_nEditColumn identify the cell under edit
 * and are shared by all the editors. The Begin methods for the inline editors and the popup first
 * end the other editors, and each EndEdit method writes its value back to the annotation unless
 * aborted, then clears the shared pair and hides its control. Changes go through the batch
 * annotation manager or SetColumnMarkupData, and a value equal to the stored one is usually not
 * written again.
 */
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.Markup.Column;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Fonts.RichText;
using DradeZa.Security;
using Mirilix.Studio.Client;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.Interop;
using Mirilix.Windows.Dialogs.Markup;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs
{
    using static Mirilix.Framework.Redline;
    using User32 = Mirilix.Core.Utilities.Interop.User32;
    using DialogColorProcessing2 = Mirilix.Windows.Dialogs.DialogColorProcessing2;
    using DialogMultiAnnotationColorChanger = Mirilix.Redline.DockTabs.PropertyPanels.Multi.DialogMultiAnnotationColorChanger;

    /// <summary>
    /// The automated tab for markup.
    /// </summary>
    public class DockTabMarkupEx : ADockTabExtender
    {
        /// <summary>
        /// Toolbar buttons built in BuildToolStrip. m_oBtnManageColumns, m_oBtnManageStatus and
        /// m_oBtnSummary are created only outside reader mode, so in reader mode they stay null and
        /// the code that touches them checks for null first.
        /// </summary>
        private ToolStripButton m_oBtnManageColumns;
        private NorraReltripDropDownButton m_oBtnStatus;
        private NorraReltripDropDownButton m_oBtnCheckmarks;
        private NorraReltripDropDownButton m_oBtnExport;
        private NorraReltripDropDownButton m_oBtnSummary;
        private ToolStripButton m_oBtnManageStatus;
        /// <summary>
        /// The four in-place editors are created hidden in DoCreate. Their Visible flag is how the
        /// handlers tell which kind of edit is active, and the Begin methods end the other editors
        /// so that only one is meant to show at a time.
        /// </summary>
        private TextBox m_oTbxEdit;
        private ComboBox m_oCbxEdit;
        private NumericUpDown m_oNudEdit;
        private DateTimePicker m_oDtpEdit;
        /// <summary>
        /// Drop-down that BeginStatusEdit shows under a status cell. It is registered with the
        /// annotation state manager when DoCreate creates it.
        /// </summary>
        private ContextMenuStrip m_oCmsStatus;
        /// <summary>
        /// Index of the column being edited, or -1 when no edit is active. It is always set and
        /// reset together with m_oEditNode.
        /// </summary>
        private int m_nEditColumn;
        /// <summary>
        /// Row of the cell being edited, or null when no edit is active. The selection, delete,
        /// document-switch and closing handlers test it to decide whether an edit or the rich-text
        /// popup has to be ended.
        /// </summary>
        private TLNode m_oEditNode;
        /// <summary>
        /// Row whose color drop-down was opened by a double-click. OnTLSubItemColorDropDownChange
        /// reads it back when the user picks a color.
        /// </summary>
        private TLNode m_oColorNode;
        /// <summary>
        /// Context menu item for clearing a date. OnBeforeContextMenuShowHandler stores the date
        /// sub item under the mouse in its Tag, and OnClearDateHandler reads it back.
        /// </summary>
        private ToolStripMenuItem m_oClearDateMenuItem;
        /// <summary>
        /// Set-status menu item. OnBeforeContextMenuShowHandler disables it for a group parent that
        /// is treated as a group when the row carries no GroupTag.
        /// </summary>
        private ToolStripMenuItem m_oSetStatus;
        /// <summary>
        /// Layer menu item. Its drop-down is rebuilt from the Layers tab each time the context menu
        /// opens.
        /// </summary>
        private ToolStripMenuItem m_oLayer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DockTabMarkupEx"/> class.
        /// </summary>
        public DockTabMarkupEx()
            : base()
        {
            // Starts with no edit in progress: null nodes and -1 for the column, the same state
            // every EndEdit method restores.
            m_oEditNode = null;
            m_oColorNode = null;
            m_nEditColumn = -1;
        }

        /// <summary>
        /// Gets the DockTabMarkup.
        /// </summary>
        public DockTabMarkup DockTabMarkup => m_oDockTab as DockTabMarkup;

        /// <summary>
        /// Gets whether the textbox edit is active.
        /// </summary>
        public override bool IsPhantomTextEdit => m_oTbxEdit.Visible;

        /// <summary>
        /// Gets the automated DockTab for this extender and handles additional initialization of the DockTab.
        /// </summary>
        /// <returns>The markup DockTab.</returns>
        protected override DockTab DoCreate()
        {
            // Builds the markup tab, wires its events and adds the hidden editors as its child
            // controls. The returned tab is what DockTabMarkup later reads back from m_oDockTab.
            DockTabMarkup oDockTabMarkup = new DockTabMarkup();

            // Attach events to the DockTabMarkup.
            if (Mirilix.Framework.Redline.Core != null)
            {
                // Core-level events are wired only when the core exists. These handlers end, abort
                // or guard an active edit when the active annotations, the document context or the
                // closing state change.
                Core.OnAnnotationsSwitch += new HandlerAnnotationList(OnAnnotationsSwitchHandler);
                Core.OnDocumentContextSwitch += new HandlerDocumentContext(OnDocumentContextSwitchHandler);
                Core.OnBeforeCheckClosingDocuments += new HandlerCheckClosing(OnBeforeCheckClosingHandler);
            }
            // Tab and TLView events drive the editing flow: deletion aborts edits, a sub item
            // double-click starts one, and column resize or scroll moves the visible textbox or
            // combobox to follow its cell.
            oDockTabMarkup.OnProcessDelete += new Handler(OnDocmarkupProcessDeleteHandler);
            oDockTabMarkup.OnBeforeSelectedNodesChangedProcessed += new Handler(BeforeSelectedNodesChangedProcessedHandler);
            oDockTabMarkup.OnBeforeContextMenuShow += new TLView.TLSubItemMouseHandler(OnBeforeContextMenuShowHandler);
            oDockTabMarkup.OnCheckBoxCheckChanged += new TLView.TLSubItemCheckBoxHandler(OnCheckBoxCheckChangedHandler);
            oDockTabMarkup.TLView.MouseDown += new MouseEventHandler(OnTLViewMouseDownHandler);
            oDockTabMarkup.TLView.OnColumnResize += new TLView.TLHandler(OnTLViewColumnResizeHandler);
            oDockTabMarkup.TLView.OnVorHScroll += new TLView.TLHandler(OnTLViewVorHScrollHandler);
            oDockTabMarkup.TLView.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(OnTLViewSubItemMouseDown);

            // Textbox edit.
            m_oTbxEdit = new TextBox();
            // Inline textbox. Return in single-line mode and loss of focus both commit the edit
            // through TbxEndEdit.
            m_oTbxEdit.Visible = false;
            m_oTbxEdit.KeyDown += new KeyEventHandler(OnTbxEditKeyDownHandler);
            m_oTbxEdit.Leave += new EventHandler(OnTbxEditLeaveHandler);

            // Combobox edit.
            m_oCbxEdit = new ComboBox();
            m_oCbxEdit.Visible = false;
            // Starts as DropDownList, and BeginComboboxEdit switches the style per sub item
            // depending on whether custom text is allowed.
            m_oCbxEdit.DropDownStyle = ComboBoxStyle.DropDownList;
            // SelectionChangeCommitted commits a picked item. DropDownClosed resets the editor
            // when a DropDownList closes without a pick.
            m_oCbxEdit.SelectionChangeCommitted += new EventHandler(OnCbxEditSCCHandler);
            m_oCbxEdit.DropDownClosed += new EventHandler(OnCbxEditDropDownClosedHandler);
            m_oCbxEdit.KeyDown += new KeyEventHandler(OnCbxEditKeyDownHandler);

            // Number edit.
            m_oNudEdit = new NumericUpDown();
            m_oNudEdit.Visible = false;
            // Two decimals is only the starting value; BeginNumberEdit replaces DecimalPlaces with
            // the sub item's precision on every edit.
            m_oNudEdit.DecimalPlaces = 2;
            m_oNudEdit.Increment = 1;
            m_oNudEdit.InterceptArrowKeys = true;
            m_oNudEdit.UpDownAlign = LeftRightAlignment.Left;
            m_oNudEdit.TextAlign = HorizontalAlignment.Right;
            // Losing focus and Return both commit the number through NudEndEdit.
            m_oNudEdit.Leave += new EventHandler(OnNudEditLeave);
            m_oNudEdit.KeyDown += new KeyEventHandler(OnNudEditKeyDown);

            // Date edit.
            m_oDtpEdit = new DateTimePicker();
            m_oDtpEdit.Visible = false;
            // The custom format lets BeginDateEdit apply each sub item's own format string.
            m_oDtpEdit.Format = DateTimePickerFormat.Custom;
            m_oDtpEdit.Leave += new EventHandler(OnDtpEditLeave);
            // Leaving the picker and closing its calendar both commit. If both fire, the second
            // call finds m_oEditNode already cleared and writes nothing.
            m_oDtpEdit.CloseUp += new EventHandler(OnDtpEditCloseUp);

            // Status drop-down menu
            m_oCmsStatus = new ContextMenuStrip();
            m_oCmsStatus.Renderer = ColorUtil.BB_RENDERER;
            // The status menu is registered with the annotation state manager, the same way as the
            // status toolbar button and the set-status menu item.
            Revu.Application.AnnotationStateManager.Register(m_oCmsStatus);

            // DockTab controls.
            oDockTabMarkup.Controls.Add(m_oTbxEdit);
            oDockTabMarkup.Controls.Add(m_oCbxEdit);
            oDockTabMarkup.Controls.Add(m_oNudEdit);
            oDockTabMarkup.Controls.Add(m_oDtpEdit);
            // Child indices 0 to 3 move the editors to the front of the z-order, so whichever one
            // is shown draws over the list cell beneath it.
            oDockTabMarkup.Controls.SetChildIndex(m_oTbxEdit, 0);
            oDockTabMarkup.Controls.SetChildIndex(m_oCbxEdit, 1);
            oDockTabMarkup.Controls.SetChildIndex(m_oNudEdit, 2);
            oDockTabMarkup.Controls.SetChildIndex(m_oDtpEdit, 3);

            return oDockTabMarkup;
        }

        /// <summary>
        /// Called when Mirilix UI color changes.
        /// </summary>
        public override void OnColorUpdate()
        {
            // Recolors only the drop-down buttons that exist; m_oBtnSummary is null in reader
            // mode, and all of them are null before BuildToolStrip has run.
            if (m_oBtnStatus != null)
            {
                ColorUtil.UpdateDropDownButton(m_oBtnStatus);
            }
            if (m_oBtnCheckmarks != null)
            {
                ColorUtil.UpdateDropDownButton(m_oBtnCheckmarks);
            }
            if (m_oBtnExport != null)
            {
                ColorUtil.UpdateDropDownButton(m_oBtnExport);
            }
            if (m_oBtnSummary != null)
            {
                ColorUtil.UpdateDropDownButton(m_oBtnSummary);
            }
        }

        /// <summary>
        /// Update the clickable states for the buttons.
        /// </summary>
        public override void RefreshDisplay()
        {
            // Enables toolbar buttons from the security flags of the tab's document. The flags are
            // read only once its annotations have finished loading.
            DockTabMarkup docTab = DockTabMarkup;
            DocumentContext docContext = docTab.DocumentContext;
            bool loaded = false;
            // Without a document context, or while the load status is anything but Complete,
            // loaded stays false and the flags below stay SECURITY_FLAGS_NONE.
            if (docContext != null)
            {
                loaded =
                    Core.AnnotationManager.GetLoadStatus(docContext.Document) ==
                    Mirilix.Framework.Support.Annotations.AnnotationManager.LoadStatus.Complete;
            }

            DocSecurityFlags securityFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;
            if (loaded)
            {
                securityFlags = docContext.Document.DocSecurityFlags;
            }
            if (m_oBtnManageColumns != null)
            {
                // Managing columns needs comment permission; managing status needs both edit and
                // remote-save permission.
                m_oBtnManageColumns.Enabled = securityFlags.CanComment;
            }
            if (m_oBtnManageStatus != null)
            {
                m_oBtnManageStatus.Enabled = securityFlags.CanEdit && securityFlags.CanSaveRemote;
            }
            // No null check here: this relies on BuildToolStrip having created m_oBtnCheckmarks,
            // which it does in both reader and full mode.
            m_oBtnCheckmarks.Enabled = securityFlags.CanComment;

            if (m_oBtnSummary != null)
            {
                // Summary reports need both copy and comment permission.
                m_oBtnSummary.Enabled = securityFlags.CanCopy && securityFlags.CanComment;
            }
        }

        /// <summary>
        /// Builds a MirilixToolStrip for this DockTabExtender.
        /// </summary>
        /// <returns>The ToolStrip to use.</returns>
        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            // Extends the tab's own toolstrip with markup buttons. The layout depends on whether
            // the application runs as a reader.
            DockTabMarkup oDockTabMarkup = DockTabMarkup;
            FeatureManager oFeatureManager = Core.FeatureManager;

            bool reader = Revu.Application.Reader;

            // The base items come from the tab itself, and the items built below are appended
            // after them.
            ColorUtil.MirilixToolStrip oToolStrip = oDockTabMarkup.BuildToolStrip();

            if (!reader)
            {
                // Buttons that manage columns, manage status or produce summaries are built only
                // outside reader mode, so their fields stay null in reader mode.
                m_oBtnManageColumns = new ToolStripButton(Properties.Resources.properties);
                m_oBtnManageColumns.ToolTipText = Properties.Resources.StrManageColumns;
                m_oBtnManageColumns.Click += new EventHandler(OnManageColumnsButtonClickHandler);
            }
            m_oBtnStatus = new NorraReltripDropDownButton(Properties.Resources.status);
            m_oBtnStatus.ToolTipText = Properties.Resources.StrStatus;

            // The status button is registered with the annotation state manager, as are
            // m_oCmsStatus and the set-status menu item.
            Revu.Application.AnnotationStateManager.Register(m_oBtnStatus);
            if (!reader)
            {
                m_oBtnManageStatus = new ToolStripButton(Properties.Resources.properties);
                m_oBtnManageStatus.ToolTipText = Properties.Resources.StrManageStatus;
                m_oBtnManageStatus.Click += new EventHandler(OnManageStatusButtonClickHandler);
            }

            m_oBtnCheckmarks = new NorraReltripDropDownButton(Properties.Resources.checkmark);
            m_oBtnCheckmarks.ToolTipText = Properties.Resources.StrCheckmark;
            // The checkmark and export buttons are drop-downs whose entries come from named
            // features in the feature manager.
            m_oBtnCheckmarks.DropDownItems.AddRange(new ToolStripItem[] {
                oFeatureManager["Markup.Check"].BuildMenuItemAllowInvisible(),
                oFeatureManager["Markup.Uncheck"].BuildMenuItemAllowInvisible(),
                oFeatureManager["Markup.ClearAllCheckmarks"].BuildMenuItem(),
            });

            m_oBtnExport = new NorraReltripDropDownButton(Properties.Resources.export);
            m_oBtnExport.ToolTipText = Properties.Resources.StrExport;
            m_oBtnExport.DropDownItems.AddRange(new ToolStripItem[] {
                oFeatureManager["Markup.Export"].BuildMenuItem(),
                oFeatureManager["Markup.ExportCaptures"].BuildMenuItem()
            });

            if (!reader)
            {
                m_oBtnSummary = new NorraReltripDropDownButton(Properties.Resources.StrSummary, Properties.Resources.summary);
                m_oBtnSummary.AutoToolTip = false;
                m_oBtnSummary.DropDownItems.AddRange(new ToolStripItem[] {
                oFeatureManager["Document.SummaryCSV"].BuildMenuItem(),
                oFeatureManager["Document.SummaryXML"].BuildMenuItem(),
                oFeatureManager["Document.SummaryPDF"].BuildMenuItem(),
                oFeatureManager["Document.SummaryPrint"].BuildMenuItem(),
                oFeatureManager["Markup.GenerateCaptureMediaReport"].BuildMenuItem()
            });
            }
            // The reader toolbar holds four items: Delete, Reply, Status and Checkmarks. The full
            // toolbar adds manage columns, manage status, import, export and summary, with
            // separators between the groups.
            if (reader)
            {
                oToolStrip.Items.AddRange(new ToolStripItem[] {
                    oFeatureManager["Delete"].BuildToolbarButton(),
                    oFeatureManager["Markup.Reply"].BuildToolbarButton(),
                    m_oBtnStatus,
                    m_oBtnCheckmarks
                });
            }
            else
            {
                oToolStrip.Items.AddRange(new ToolStripItem[] {
                    m_oBtnManageColumns,
                    new ToolStripSeparator(),
                    oFeatureManager["Delete"].BuildToolbarButton(),
                    oFeatureManager["Markup.Reply"].BuildToolbarButton(),
                    m_oBtnStatus,
                    m_oBtnManageStatus,
                    m_oBtnCheckmarks,
                    new ToolStripSeparator(),
                    oFeatureManager["Markup.Import"].BuildToolbarButton(),
                    m_oBtnExport,
                    m_oBtnSummary
                });
            }


            // Applies the current UI colors to the new drop-down buttons, the same step
            // OnColorUpdate repeats when the colors change.
            if (m_oBtnStatus != null)
            {
                ColorUtil.UpdateDropDownButton(m_oBtnStatus);
            }
            if (m_oBtnCheckmarks != null)
            {
                ColorUtil.UpdateDropDownButton(m_oBtnCheckmarks);
            }
            if (m_oBtnExport != null)
            {
                ColorUtil.UpdateDropDownButton(m_oBtnExport);
            }
            if (m_oBtnSummary != null)
            {
                ColorUtil.UpdateDropDownButton(m_oBtnSummary);
            }


            return oToolStrip;
        }

        /// <summary>
        /// Builds the ContextMenuStrip for this DockTabExtender.
        /// </summary>
        /// <returns>The ContextMenuStrip to use.</returns>
        public override ContextMenuStrip BuildContextMenu()
        {
            // Extends the tab's context menu with date, group, paint, layer, reply, status,
            // checkmark, alert, delete and properties entries.
            DockTabMarkup oDockTabMarkup = DockTabMarkup;
            FeatureManager oFeatureManager = Core.FeatureManager;

            ContextMenuStrip oContextMenu = oDockTabMarkup.BuildContextMenu();

            // The clear-date item starts hidden. OnBeforeContextMenuShowHandler shows it only over
            // an editable, non-empty date cell.
            m_oClearDateMenuItem = new ToolStripMenuItem(Properties.Resources.StrClearDate, null, new EventHandler(OnClearDateHandler));
            m_oClearDateMenuItem.Visible = false;

            m_oLayer = new ToolStripMenuItem(Properties.Resources.StrFeatureLayer);
            m_oSetStatus = new ToolStripMenuItem(Properties.Resources.StrFeatureSetStatus);
            // The set-status item is registered with the annotation state manager, and the
            // attendee-alert item with the studio client's markup alert manager.
            Revu.Application.AnnotationStateManager.Register(m_oSetStatus);
            ToolStripMenuItem oAttendingToStudioFeature = oFeatureManager["Markup.AlertAttendee"].BuildMenuItemAllowInvisible();
            StudioManager.Client.MarkupAlertManager.Register(oAttendingToStudioFeature);
            oContextMenu.Items.AddRange(new ToolStripItem[] {
                m_oClearDateMenuItem,
                new ToolStripSeparator(),
                oFeatureManager["Markup.Group"].BuildMenuItemAllowInvisible(),
                oFeatureManager["Markup.UnGroup"].BuildMenuItemAllowInvisible(),
                oFeatureManager["Markup.RemoveFromGroup"].BuildMenuItemAllowInvisible(),
                oFeatureManager["Markup.RemoveGroupNesting"].BuildMenuItemAllowInvisible(),
                oFeatureManager.BuildSeparator(
                    "Markup.Group",
                    "Markup.UnGroup",
                    "Markup.RemoveFromGroup"),

                oFeatureManager["Markup.Paint"].BuildMenuItemAllowInvisible(),
                oFeatureManager.BuildSeparator("Markup.Paint"),
                m_oLayer,
                oFeatureManager["Markup.ToggleLock"].BuildMenuItem(),
                new ToolStripSeparator(),
                oFeatureManager["Markup.Reply"].BuildMenuItem(),
                m_oSetStatus,
                oFeatureManager["Markup.Check"].BuildMenuItemAllowInvisible(),
                oFeatureManager["Markup.Uncheck"].BuildMenuItemAllowInvisible(),
                oAttendingToStudioFeature,
                new ToolStripSeparator(),
                oFeatureManager["Delete"].BuildMenuItem(),
                oFeatureManager["ShowPropertiesTab"].BuildMenuItem()
            });

            return oContextMenu;
        }

        /// <summary>
        /// The event on clear date menu item clicked handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnClearDateHandler(object sender, EventArgs e)
        {
            // The Tag comes from OnBeforeContextMenuShowHandler. Each guard returns without change
            // when the row is not a markup or the column is not user-defined.
            TLSubItemDate oSubItemDate = m_oClearDateMenuItem.Tag as TLSubItemDate;
            if (oSubItemDate == null) {
                return;
            }

            AnnotationMarkup oAnnotation = oSubItemDate.Parent.Tag as AnnotationMarkup;
            if (oAnnotation == null)
            {
                return;
            }
            TLColumnUserDefined oColumn = oSubItemDate.Column
                as TLColumnUserDefined;
            if (oColumn == null)
            {
                return;
            }
            // DisplayOrder indexes the annotation's BSIColumnData list: a column with order 2
            // reads and writes data2[2].
            int nOrder = oColumn.DisplayOrder;
            string data = string.Empty;

            // bNeedsData is true when the stored value already equals the empty string, and then
            // nothing is written. With data2 = ["a", "", "b"] and nOrder 1 the write is skipped;
            // with nOrder 5, or a null list, the empty value is written.
            bool bNeedsData = false;
            List<string> data2 = oAnnotation.BSIColumnData;
            if (data2 != null && nOrder < data2.Count)
            {
                bNeedsData = data2[nOrder] == data;
            }
            if (!bNeedsData)
            {
                // Stores the cleared value with the custom-column edit label.
                DockTabMarkup oDockTabMarkup = this.m_oDockTab as DockTabMarkup;
                oDockTabMarkup.SetColumnMarkupData(
                    oAnnotation,
                    Properties.Resources.StrEditCustomColumn,
                    nOrder,
                    data,
                    true);
            }
        }

        /// <summary>
        /// Called on Active annotations switch handler.
        /// </summary>
        /// <param name="lstAnnotations">The list of annotations.</param>
        private void OnAnnotationsSwitchHandler(List<Annotation> lstAnnotations)
        {
            // Commits any open inline edit when the active annotations change, so the typed value
            // lands on the annotation it belongs to.
            DockTabMarkup oDockTabMarkup = DockTabMarkup;
            // Switches that arrive while the tab has events disabled, or while batch work is
            // queued, leave the edit open.
            if (oDockTabMarkup.DisableEvents || Core.BatchAnnotationManager.AnyQueing)
            {
                return;
            }

            // Passes false to each EndEdit method, so visible editors write their values; the
            // delete handler passes true instead.
            if (m_oEditNode != null)
            {
                if (m_oTbxEdit.Visible)
                {
                    TbxEndEdit(false);
                }
                if (m_oCbxEdit.Visible)
                {
                    CbxEndEdit(false);
                }
                if (m_oNudEdit.Visible)
                {
                    NudEndEdit(false);
                }
                if (m_oDtpEdit.Visible)
                {
                    DtpEndEdit(false);
                }
                // The rich-text popup is closed as well when an edit is active.
                if (DialogRichTextPopup.RichTextPopupVisible)
                {
                    DialogRichTextPopup.ClosePopup();
                }
            }
        }

        /// <summary>
        /// Called when the document context should switch.
        /// </summary>
        /// <param name="oDocContext">The new document context.</param>
        private void OnDocumentContextSwitchHandler(DocumentContext oDocContext)
        {
            // A document switch closes only the rich-text popup and leaves the inline editors as
            // they are.
            if (m_oEditNode != null && DialogRichTextPopup.RichTextPopupVisible)
            {
                DialogRichTextPopup.ClosePopup();
            }
        }

        /// <summary>
        /// Called when markup is about to be checked for closing.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        private void OnBeforeCheckClosingHandler(EventArgsCheckClosing args)
        {
            // Cancels the closing check while any edit is active. Cancel is set even when no popup
            // is visible.
            if (m_oEditNode != null)
            {
                args.Cancel = true;
                if (DialogRichTextPopup.RichTextPopupVisible)
                {
                    DialogRichTextPopup.ClosePopup();
                }
            }
        }

        /// <summary>
        /// Called on before delete handler for annotations.
        /// </summary>
        private void OnDocmarkupProcessDeleteHandler()
        {
            // Aborts every visible editor before markups are deleted. With true, each EndEdit
            // method writes nothing but still clears the shared edit state and hides its control.
            if (m_oEditNode != null)
            {
                if (m_oTbxEdit.Visible)
                {
                    TbxEndEdit(true);
                }
                if (m_oCbxEdit.Visible)
                {
                    CbxEndEdit(true);
                }
                if (m_oNudEdit.Visible)
                {
                    NudEndEdit(true);
                }
                if (m_oDtpEdit.Visible)
                {
                    DtpEndEdit(true);
                }
                if (DialogRichTextPopup.RichTextPopupVisible)
                {
                    DialogRichTextPopup.ClosePopup();
                }
            }
        }

        /// <summary>
        /// Represents the BeforeSelectedNodesChangedProcessed event.
        /// </summary>
        private void BeforeSelectedNodesChangedProcessedHandler()
        {
            // When a selection change is about to be processed, an add-annotation tool other than
            // free text is switched back to the default interaction, unless temporary sticky mode
            // is on.
            if (Core.InputManager.CurrentInteraction is IAddAnnotation &&
                !(Core.InputManager.CurrentInteraction is AddFreeText) &&
                !Core.InputManager.TempStickyInteractionMode)
            {
                Core.InputManager.SetCurrentInteractionChecked(Core.InputManager.DefaultInterractionMode);
            }
        }

        /// <summary>
        /// Called before the context menu will be shown to allow features to be updated.
        /// </summary>
        /// <param name="oSubItem">The sub item that is under the mouse.</param>
        /// <param name="oArgs">The mouse event args.</param>
        private void OnBeforeContextMenuShowHandler(ATLSubItem oSubItem, MouseEventArgs oArgs)
        {
            // Shows Clear Date only for a date cell that is editable and shows text, and stores
            // that cell in the item's Tag for OnClearDateHandler.
            TLSubItemDate oSubItemDate = oSubItem as TLSubItemDate;
            if (oSubItemDate != null && !oSubItemDate.ReadOnly && !String.IsNullOrEmpty(oSubItemDate.ToString()))
            {
                m_oClearDateMenuItem.Visible = true;
                m_oClearDateMenuItem.Tag = oSubItem;
            }
            else
            {
                m_oClearDateMenuItem.Visible = false;
            }
            // The layer item starts disabled each time. It is enabled only with comment permission
            // and when no active annotation is read-only or locked; an empty or null active list
            // leaves it enabled.
            m_oLayer.Enabled = false;
            DocumentContext docContext = Core.ActiveDocumentContext;
            if (docContext != null)
            {
                bool hasComment = docContext.Document.DocSecurityFlags.CanComment;
                if (hasComment)
                {
                    List<Annotation> oAnnotations = docContext.ActiveAnnotations;

                    bool oneOrMoreLocked = false;
                    if (oAnnotations != null) {
                        foreach (Annotation oAnnot in oAnnotations)
                        {
                            if (oAnnot.ReadOnly || oAnnot.Locked) {
                                oneOrMoreLocked = true;
                            }
                        }
                    }

                    m_oLayer.Enabled = !oneOrMoreLocked;
                    // Old items are cleared, and the DropDown is replaced with one built by the
                    // Layers tab at the item's height, when that tab exists.
                    m_oLayer.DropDownItems.Clear();
                    if (Core.ActiveDocumentContext != null && m_oLayer.Enabled)
                    {
                        DockTabLayers oDockLayers = Core.DockTabs["Layers"] as DockTabLayers;
                        if (oDockLayers != null)
                        {
                            m_oLayer.DropDown = oDockLayers.BuildContextMenuDropDown(m_oLayer.Height);
                        }
                    }
                    AnnotationMarkup oMarkup = oSubItem.Parent.Tag as AnnotationMarkup;
                    // A grouped parent that is treated as a group, on a row without a GroupTag,
                    // disables the set-status item.
                    if (oMarkup != null && oMarkup.IsGrouped && oMarkup.TreatAsGroup && oSubItem.Parent.GroupTag == null)
                    {
                        m_oSetStatus.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Called when a checkbox changes.
        /// </summary>
        /// <param name="oSubItem">The sub item that was checked.</param>
        /// <param name="oArgs">The event args.</param>
        private void OnCheckBoxCheckChangedHandler(TLSubItemCheckbox oSubItem, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs oArgs)
        {
            // Cancelling through oArgs rejects the checkbox change for rows that are not markups,
            // documents without comment permission, temporary remote documents, and read-only
            // markups on remote documents that cannot checkmark others' markups.
            AnnotationMarkup oAnnotation = oSubItem.Parent.Tag as AnnotationMarkup;
            if (oAnnotation == null)
            {
                oArgs.Cancel = true;
                return;
            }

            DockTabMarkup oDockTab = DockTabMarkup;

            DocSecurityFlags secureFlags = oAnnotation.Document.DocSecurityFlags;
            if (!secureFlags.CanComment)
            {
                oArgs.Cancel = true;
                return;
            }

            if (oAnnotation.Document.IsTempRemote)
            {
                oArgs.Cancel = true;
                return;
            }

            if (oAnnotation.Document.RemoteDocument != null &&
                !oAnnotation.Document.RemoteDocument.SupportsCheckmarkOthersMarkups &&
                oAnnotation.ReadOnly)
            {
                oArgs.Cancel = true;
                return;
            }

            // Three kinds of checkbox columns are handled: the checkmark column, the lock column,
            // and user-defined checkbox columns.
            if (oSubItem.Column == oDockTab.ColumnChecked)
            {
                // Checkmark column.
                try
                {
                    // The undo label depends on the new state: StrCheck when checked, StrUncheck
                    // when unchecked. The page position is null when there is no active document
                    // context.
                    string opType = oSubItem.Checked ? Resources.StrCheck : Resources.StrUncheck;
                    DocumentContext oDocContext = Core.ActiveDocumentContext;
                    DocumentContext.PagePosition soPagePosition = oDocContext != null ? oDocContext.GetPagePosition() : null;
                    Core.BatchAnnotationManager.Begin(oAnnotation.Document, opType, soPagePosition);

                    oAnnotation.Checked = oSubItem.Checked;
                }
                finally
                {
                    // End runs in finally, so the batch is closed even if setting Checked throws.
                    // The display refresh follows only after a normal return.
                    Core.BatchAnnotationManager.End(oAnnotation.Document);
                }
                oDockTab.RefreshDisplay();
                Core.DoViewRefresh(oAnnotation.Document);
            }
            else if (oSubItem.Column == oDockTab.ColumnLock)
            {
                // Lock column.
                if (!oAnnotation.ReadOnly)
                {
                    // A group parent locks or unlocks itself and all its group children in one
                    // batch labelled StrEditMarkups, each one bracketed by Edit and Rebuild.
                    if (oAnnotation.IsGroupedParent)
                    {
                        try
                        {
                            DocumentContext oDocContext = Core.ActiveDocumentContext;
                            DocumentContext.PagePosition soPagePosition = oDocContext != null ? oDocContext.GetPagePosition() : null;
                            Core.BatchAnnotationManager.Begin(oAnnotation.Document, Resources.StrEditMarkups, soPagePosition);

                            List<AnnotationMarkup> children = new List<AnnotationMarkup>();
                            children.Add(oAnnotation);
                            children.AddRange(oAnnotation.GetGroupChildren());
                            foreach (AnnotationMarkup child in children)
                            {
                                child.Edit();
                                child.Locked = oSubItem.Checked;
                                child.Rebuild();
                            }
                        }
                        finally
                        {
                            Core.BatchAnnotationManager.End(oAnnotation.Document);
                        }
                    }
                    else
                    {
                        // A single annotation is edited directly, without a batch.
                        oAnnotation.Edit();
                        oAnnotation.Locked = oSubItem.Checked;
                        oAnnotation.Rebuild();
                    }

                    oDockTab.RefreshDisplay();
                    Core.DoViewRefresh(oAnnotation.Document);
                }
            }
            else
            {
                TLColumnUserDefined oUserDefinedColumn = oSubItem.Column as TLColumnUserDefined;
                if (oUserDefinedColumn != null)
                {
                    // bool.ToString stores "True" or "False" as the cell text, which is compared
                    // with the stored value so that an unchanged state is not written again.
                    string data = oSubItem.Checked.ToString();
                    int nOrder = oUserDefinedColumn.DisplayOrder;
                    bool bNeedsData = false;
                    List<String> data2 = oAnnotation.BSIColumnData;
                    if (data2 != null && nOrder < data2.Count)
                    {
                        bNeedsData = data2[nOrder] == data;
                    }
                    if (!bNeedsData)
                    {
                        // The undo label is the check or uncheck format string filled with the
                        // column's header text.
                        string order = String.Format(oSubItem.Checked ? Resources.StrCheckBlank : Resources.StrUncheckBlank, oUserDefinedColumn.Text);
                        oDockTab.SetColumnMarkupData(
                            oAnnotation,
                            order,
                            nOrder,
                            data,
                            true);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the TL View has a mouse down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnTLViewMouseDownHandler(object sender, MouseEventArgs e)
        {
            // Any mouse down in the list closes an open rich-text popup.
            if (DialogRichTextPopup.RichTextPopupVisible)
            {
                DialogRichTextPopup.ClosePopup();
            }
        }

        /// <summary>
        /// Called when the TL View finishes a column resize.
        /// </summary>
        private void OnTLViewColumnResizeHandler()
        {
            if (m_oTbxEdit.Visible)
            {
                // Moves the visible textbox or combobox so that it stays over its cell after the
                // columns resize or the list scrolls.
                TbxSetPosition();
            }
            if (m_oCbxEdit.Visible)
            {
                CbxSetPosition();
            }
        }

        /// <summary>
        /// Called when the TL View finishes a scroll.
        /// </summary>
        private void OnTLViewVorHScrollHandler()
        {
            if (m_oTbxEdit.Visible)
            {
                TbxSetPosition();
            }
            if (m_oCbxEdit.Visible)
            {
                CbxSetPosition();
            }
        }

        /// <summary>
        /// Called when a sub item receives a mouse down.
        /// </summary>
        /// <param name="oSubItem">The sub item.</param>
        /// <param name="oArgs">The event args.</param>
        private void OnTLViewSubItemMouseDown(ATLSubItem oSubItem, MouseEventArgs oArgs)
        {
            // Only a left double-click starts editing. The sub item's type decides which editor
            // opens.
            if (oArgs.Button == MouseButtons.Left && oArgs.Clicks == 2)
            {
                DockTabMarkup oDockTabMarkup = DockTabMarkup;
                if (oSubItem is TLSubItemTextbox)
                {
                    TLSubItemTextbox oSubItemTextbox = oSubItem as TLSubItemTextbox;
                    // Comment cells are textbox sub items, but they open the multiline rich-text
                    // popup instead of the inline textbox.
                    if (oSubItemTextbox.Column == oDockTabMarkup.ColumnComments)
                    {
                        // Multiline comment edit.
                        BeginMultiLineEditing(oSubItemTextbox);
                    }
                    else
                    {
                        // Regular textbox edit.
                        if (BeginTextboxEdit(oSubItemTextbox))
                        {
                            // The caret is placed at the clicked point only when the textbox edit
                            // actually began.
                            TbxEditSelectAt(oArgs.Location);
                        }
                    }
                }
                else if (oSubItem is TLSubItemCombobox)
                {
                    // Combobox edit.
                    TLSubItemCombobox oSubItemCombobox = oSubItem as TLSubItemCombobox;
                    BeginComboboxEdit(oSubItemCombobox);
                }
                else if (oSubItem is TLStatusHistoryCombobox)
                {
                    // Status edit.
                    TLStatusHistoryCombobox oSubItemColor = oSubItem as TLStatusHistoryCombobox;
                    BeginStatusEdit(oSubItemColor);
                }
                else if (oSubItem is TLSubItemDate)
                {
                    // Date edit.
                    TLSubItemDate oSubItemDate = oSubItem as TLSubItemDate;
                    BeginDateEdit(oSubItemDate);
                }
                else if (oSubItem is TLSubItemNumber)
                {
                    // NumericUpDown edit.
                    TLSubItemNumber oSubItemNumber = oSubItem as TLSubItemNumber;
                    BeginNumberEdit(oSubItemNumber);
                }
                else if (oSubItem is TLSubItemRichTextbox)
                {
                    TLSubItemRichTextbox oSubItemRichTextbox = oSubItem as TLSubItemRichTextbox;
                    BeginMultiLineEditing(oSubItemRichTextbox);
                }
                else if (oSubItem is TLSubItemColor)
                {
                    // Color edit.
                    TLSubItemColor oSubItemColor = oSubItem as TLSubItemColor;
                    AnnotationMarkup oMarkup = oSubItemColor.Parent.Tag as AnnotationMarkup;
                    // A color edit needs an editable cell, comment permission, and a markup that
                    // is neither locked nor read-only.
                    if (oMarkup != null && !oSubItemColor.ReadOnly && oMarkup.Document.DocSecurityFlags.CanComment &&
                        !oMarkup.Locked && !oMarkup.ReadOnly)
                    {
                        // Look for group matches.
                        if (oMarkup.IsGroupedParent && !(oMarkup is AnnotationMeasureCount))
                        {
                            List<Annotation> oCorrespondingAnnotations = new List<Annotation>();
                            oCorrespondingAnnotations.Add(oMarkup);
                            foreach (Annotation oChild in oMarkup.GetGroupChildren())
                            {
                                oCorrespondingAnnotations.Add(oChild);
                            }
                            // The Windows Forms timer raises Tick on the UI thread once this mouse
                            // handler has returned. GroupColorTimerTick stops it on its first
                            // tick, so it fires only once.
                            Timer oTimer = new Timer();
                            oTimer.Interval = 10;
                            oTimer.Tick += new EventHandler(GroupColorTimerTick);
                            oTimer.Tag = oCorrespondingAnnotations;
                            oTimer.Start();
                            return;
                        }

                        // Remembers the row, so the drop-down's callback can find the annotation
                        // whose color is changed.
                        m_oColorNode = oSubItemColor.Parent;
                        ColorDropDown.Show(oDockTabMarkup.TLView, oArgs.Location, false, true, true,
                            oSubItemColor.Color, OnTLSubItemColorDropDownChange);
                    }
                }
                else if (oSubItem is TLSubItemLayer)
                {
                    // Layer edit.
                    TLSubItemLayer oSubItemLayer = oSubItem as TLSubItemLayer;

                    // Don't continue if a checkmark was hit.
                    Rectangle oCheckRect = oSubItemLayer.CheckRectangle;
                    // Clicks inside the check rectangle are left to the layer cell's checkbox and
                    // open no layer drop-down.
                    if (!oCheckRect.Contains(oArgs.Location))
                    {
                        if (!oSubItemLayer.ReadOnly && !oSubItemLayer.ReadOnly)
                        {
                            if (Core.ActiveDocumentContext != null)
                            {
                                // The layer drop-down needs an active annotation that is neither
                                // read-only nor locked.
                                Annotation oActiveMarkup = Core.ActiveDocumentContext.ActiveAnnotation;
                                if (oActiveMarkup == null || oActiveMarkup.ReadOnly || oActiveMarkup.Locked)
                                {
                                    return;
                                }
                                DockTabLayers oDockLayers = Core.DockTabs["Layers"] as DockTabLayers;
                                if (oDockLayers != null)
                                {
                                    LayersDropDown oLayerDropDown = oDockLayers.BuildContextMenuDropDown(24);
                                    if (oLayerDropDown != null)
                                    {
                                        // The drop-down opens at the column's left edge, just
                                        // below the clicked cell.
                                        oLayerDropDown.Show(DockTabMarkup.TLView, oSubItemLayer.Column.X, oSubItemLayer.Rectangle.Bottom);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the timer tick for showing the color popup for a group.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void GroupColorTimerTick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once, even though the dialogs below are shown
            // from inside the tick.
            Timer oTimer = sender as Timer;
            oTimer.Stop();
            List<Annotation> annots = oTimer.Tag as List<Annotation>;
            if (annots != null)
            {
                // A list holding a single stamp annotation opens the color-processing dialog. Any
                // other list opens the multi-annotation color changer.
                if (annots.Count == 1 && annots[0] is AnnotationBRXStamp)
                {
                    AnnotationBRXStamp oBRXStamp = annots[0] as AnnotationBRXStamp;
                    if (oBRXStamp != null)
                    {
                        DialogColorProcessing2 oDlg = new DialogColorProcessing2();
                        // When Init fails the dialog is not shown; it is disposed either way.
                        bool didInit = oDlg.Init(oBRXStamp);
                        if (didInit && oDlg.ShowDialog(Revu.Application.ParentWindow) == DialogResult.OK)
                        {
                            oBRXStamp.Rebuild();
                            Core.DoViewRefresh();
                        }
                        oDlg.Dispose();
                    }
                }
                else
                {
                    DialogMultiAnnotationColorChanger oDlg = new DialogMultiAnnotationColorChanger(annots, Revu.Application);
                    if (oDlg.ShowDialog(Core.ParentWindow) == DialogResult.OK)
                    {
                        Core.DoViewRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Called when the color for a markup is changed.
        /// </summary>
        /// <param name="oColor">The new color.</param>
        private void OnTLSubItemColorDropDownChange(System.Drawing.Color oColor)
        {
            // Applies a color picked in the drop-down to the markup in m_oColorNode, and to its
            // group children when it is a group parent.
            if (m_oColorNode != null)
            {
                AnnotationMarkup oAnnotation = m_oColorNode.Tag as AnnotationMarkup;
                if (oAnnotation != null)
                {
                    // All changes share one batch labelled StrEditMarkups with no page position.
                    // End runs in finally, so a throwing annotation still closes the batch.
                    Core.BatchAnnotationManager.Begin(oAnnotation.Document, Resources.StrEditMarkups, null);
                    try
                    {
                        List<AnnotationMarkup> lstAnnotations = new List<AnnotationMarkup>();
                        lstAnnotations.Add(oAnnotation);
                        if (oAnnotation.IsGroupedParent)
                        {
                            lstAnnotations.AddRange(oAnnotation.GetGroupChildren());
                        }

                        bool bClickAnnotHasIcon = false;
                        foreach (AnnotationMarkup oCarrier in lstAnnotations)
                        {
                            // Annotations with a session status color are left unchanged, and one
                            // error message is shown after the loop. Example: in a group of three
                            // where one has such a color, two are recolored, one is skipped, and
                            // one message appears.
                            if (oCarrier.HasSessionStateHistoryColor)
                            {
                                bClickAnnotHasIcon = true;
                            }
                            else if (oCarrier is AnnotationFreeText && (oCarrier as AnnotationFreeText).FreeTextType != AnnotationFreeText.FreeTextTypeEnu.StampTextBox)
                            {
                                AnnotationFreeText oAnnotationFreeText = oCarrier as AnnotationFreeText;
                                oAnnotationFreeText.Edit();
                                oAnnotationFreeText.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, oColor.ToBBColor());
                                oAnnotationFreeText.Rebuild();
                            }
                            else
                            {
                                oCarrier.Edit();
                                oCarrier.Color = oColor.ToBBColor();
                                oCarrier.Rebuild();
                            }
                        }
                        if (bClickAnnotHasIcon)
                        {
                            Core.DoErrorMessage(Resources.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
                        }
                    }
                    finally
                    {
                        Core.BatchAnnotationManager.End(oAnnotation.Document);
                    }
                    Core.DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// Called when the manage column button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnManageColumnsButtonClickHandler(object sender, EventArgs e)
        {
            // Opens the manage-columns dialog and applies its result. A document must first get a
            // column template when the tab has user-defined columns but the document has none.
            DockTabMarkup oDockTab = DockTabMarkup;
            DocumentContext oDocContext = oDockTab.DocumentContext;
            if (oDocContext == null)
            {
                return;
            }
            // Deselects all annotations before any dialog opens.
            oDocContext.ActiveAnnotation = null; // Deselect annotations.

            // The template prompt appears only for a local document without BSIColumns while the
            // tab has user-defined columns.
            if (oDockTab.UserDefinedColumns.Count > 0 && oDocContext.Document.DocCatalog.BSIColumns == null && !oDocContext.Document.IsRemote)
            {
                // If the input manager cannot return to the default interaction, the whole action
                // stops.
                if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                    return;
                DialogQuestion oQuestionDlg = new DialogQuestion();
                oQuestionDlg.SetupQuestion(
                    Resources.StrApplyColumnTemplate,
                    Resources.WarnStrMustApplyColumnTempateBeforeContinuing,
                    DialogQuestion.DialogQuestionEnum.Yes_No);
                oQuestionDlg.Image = Dialog.DialogBoxImageEnu.Message;

                if (oQuestionDlg.ShowDialog(Core.ParentWindow) == DialogResult.Yes)
                {
                    // The template is applied inside a deferred-rebuild transaction.
                    // TransactionEnd and the display refresh run in finally, so a throwing apply
                    // still ends the transaction.
                    oDocContext.Document.TransactionStart(
                        Resources.StrApplyColumnTemplate,
                        DocTransRebuildEnum.REBUILD_DEFERRED,
                        null);
                    try
                    {
                        oDockTab.ApplyDefaultColumns(oDocContext.Document);
                    }
                    finally
                    {
                        oDocContext.Document.TransactionEnd();
                        Core.RefreshDisplay();
                    }
                }
                else
                {
                    // Declining the template cancels the column dialog as well.
                    return;
                }
            }

            DialogManageColumns oDialog = new DialogManageColumns(oDockTab, oDocContext.Document);
            if (oDialog.ShowDialog(Core.ParentWindow) == DialogResult.OK)
            {
                // Only OK applies the edited column data to the tab.
                oDockTab.SetColumnData(oDialog.ColumnData);
            }
        }

        /// <summary>
        /// Called when the manage status button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnManageStatusButtonClickHandler(object sender, EventArgs e)
        {
            // Opens the manage-status dialog for the tab's document, after making sure the
            // JavaScript preference is on.
            DockTabMarkup oDockTab = DockTabMarkup;
            DocumentContext oDocContext = oDockTab.DocumentContext;
            if (oDocContext == null)
            {
                return;
            }

            if (!DradeZa.APreferences.Keg.EnableJavaScript)
            {
                DialogQuestion oQuestionDlg = new DialogQuestion();
                oQuestionDlg.SetupQuestion(
                    Resources.StrJavaScriptDisabled,
                    Resources.StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable,
                    DialogQuestion.DialogQuestionEnum.Yes_No);
                // Only an explicit No stops here; any other answer turns the JavaScript preference
                // on.
                if (oQuestionDlg.ShowDialog(Core.ParentWindow) == DialogResult.No)
                    return;
                DradeZa.APreferences.Keg.EnableJavaScript = true;
            }

            // The default state configuration is applied to the document before its StateModels
            // are handed to the dialog.
            Revu.Application.AnnotationStateManager.ApplyDefaultConfiguration(oDocContext.Document);

            DialogManageStatus oDialog = new DialogManageStatus(oDocContext.Document.StateModels);
            var result = oDialog.ShowDialog(Core.ParentWindow);
            if (result == DialogResult.OK)
            {
                // After OK the markup list is rebuilt for the document context.
                oDockTab.RebuildMarkupList(oDocContext);
            }
        }

        /// <summary>
        /// Put the application in reply to mode.
        /// </summary>
        public void ReplyTo()
        {
            // Starts a reply for the selected rows. A single target opens the comment popup on the
            // new reply; several targets share one reply text entered in a dialog.
            DockTabMarkup oDockTab = DockTabMarkup;
            TLView oTLView = oDockTab.TLView;
            List<TLNode> nodes = oTLView.SelectedNodes;

            // processedNodes becomes the final list of reply targets, and processedAnnotations
            // keeps any annotation from being counted twice.
            List<TLNode> processedNodes = new List<TLNode>();
            List<AnnotationMarkup> processedAnnotations = new List<AnnotationMarkup>();

            // First pass: rows inside a group are reduced to one row per group parent, and that
            // parent and all its children are marked processed. Example: selecting group children
            // A1 and A2 of parent G keeps only the A1 row and marks G, A1 and A2.
            foreach (TLNode node in nodes)
            {
                if (node.GroupTag != null)
                {
                    // Grouped annotations must reply to the parent groups.
                    AnnotationMarkup parentGroup = node.GroupTag as AnnotationMarkup;
                    if (parentGroup != null && parentGroup.IsGroupedParent &&
                        !processedAnnotations.Contains(parentGroup))
                    {
                        processedAnnotations.Add(parentGroup);
                        if (!processedNodes.Contains(node))
                        {
                            processedNodes.Add(node);
                        }

                        foreach (AnnotationMarkup child in parentGroup.GetGroupChildren())
                        {
                            if (!processedAnnotations.Contains(child))
                            {
                                processedAnnotations.Add(child);
                            }
                        }
                    }
                }
            }
            // Second pass: any remaining row whose markup is not yet processed becomes its own
            // target. Continuing the example, a separately selected markup B is added, giving two
            // targets and the multi-reply dialog.
            foreach (TLNode node in nodes)
            {
                AnnotationMarkup annot = node.Tag as AnnotationMarkup;
                if (annot != null && !processedAnnotations.Contains(annot) && !processedNodes.Contains(node))
                {
                    processedAnnotations.Add(annot);
                    processedNodes.Add(node);
                }
            }
            nodes = processedNodes;

            // do reply
            if (nodes.Count == 1)
            {
                // With one target, the reply goes to the group parent in GroupTag when there is
                // one, otherwise to the row's own markup.
                TLNode node = nodes[0];
                AnnotationMarkup oAnnot = null;
                if (node.GroupTag != null)
                {
                    oAnnot = node.GroupTag as AnnotationMarkup;
                }
                else
                {
                    oAnnot = node.Tag as AnnotationMarkup;
                }
                AnnotationText oReply = oAnnot.AddReplyTo();

                TLNode nodeReply = oDockTab.FindNode(oReply);
                // The editor opens only when the new reply's row is found and is tagged with that
                // reply.
                if (nodeReply != null && nodeReply.Tag == oReply)
                {
                    // Expands every ancestor row, so the reply row can be scrolled into view and
                    // selected.
                    for (TLNode group = nodeReply.Parent; group != null && group != null; group = group.Parent)
                    {
                        group.Collapsed = false;
                    }

                    oTLView.ForceNodeVisible(nodeReply, true);
                    oTLView.SelectedNode = nodeReply;

                    ATLSubItem oSubItem = nodeReply.GetSubItem(oDockTab.ColumnComments);
                    if (oSubItem != null)
                    {
                        // Opens the rich-text popup on the reply's comment cell.
                        BeginMultiLineEditing(oSubItem);
                    }
                }
            }
            else if (nodes.Count > 1)
            {
                // The prompt text includes the number of targets, and the same text becomes the
                // contents of every reply.
                DialogMultilineInputBox oDialog = new DialogMultilineInputBox(Resources.StrReply, String.Format(Resources.StrEnterReplyTextForTheSelectedMarkup, nodes.Count));
                if (oDialog.ShowDialog(Core.ParentWindow) == DialogResult.OK)
                {
                    try
                    {
                        // All replies are added in one batch labelled StrReply. End runs in
                        // finally.
                        Core.BatchAnnotationManager.Begin(oDockTab.DocumentContext.Document, Resources.StrReply, null);
                        foreach (TLNode node in nodes)
                        {
                            AnnotationMarkup oAnnot = node.Tag as AnnotationMarkup;
                            AnnotationText oReply = oAnnot.AddReplyTo();
                            oReply.Edit();
                            oReply.Contents = oDialog.Value;
                            oReply.Rebuild();

                            // If the markup appears in the visible list open the group nodes to see the markup(s).
                            TLNode nodeReply = oDockTab.FindNode(oAnnot);
                            if (nodeReply != null)
                            {
                                nodeReply.Collapsed = false;

                                for (TLNode group = nodeReply.Parent; group != null && group != null; group = group.Parent)
                                {
                                    group.Collapsed = false;
                                }
                            }
                        }
                    }
                    finally
                    {
                        Core.BatchAnnotationManager.End(oDockTab.DocumentContext.Document);
                    }
                    // Scrolls the first target into view after the batch ends.
                    oTLView.ForceNodeVisible(nodes[0], true);
                }
            }
        }

        /// <summary>
        /// Begin the numeric up/down edit.
        /// </summary>
        /// <param name="oSubItem">The TL sub item to edit.</param>
        private bool BeginNumberEdit(TLSubItemNumber oSubItem)
        {
            // Starts a numeric edit and returns whether it began. It returns false without
            // touching any state when there is no document context or the cell, permissions or
            // annotation forbid editing.
            DockTabMarkup oDockTab = DockTabMarkup;
            DocumentContext oDocContext = oDockTab.DocumentContext;
            if (oDocContext == null)
            {
                return false;
            }

            DocSecurityFlags oSecurity = oDocContext.Document.DocSecurityFlags;
            TLNode oNode = oSubItem.Parent;
            Annotation oAnnotation = oNode.Tag as Annotation;
            if (!oSubItem.ReadOnly && oSecurity.CanComment && oAnnotation != null && !oAnnotation.Locked && !oAnnotation.ReadOnly)
            {
                // The other inline editors are committed first, because they share m_oEditNode and
                // m_nEditColumn with this one.
                TbxEndEdit(false);
                CbxEndEdit(false);
                DtpEndEdit(false);
                try
                {
                    // DisableEvents stays on while the editor is set up and is turned off in
                    // finally.
                    oDockTab.DisableEvents = true;

                    // Set the starting point for editing.
                    m_oEditNode = oNode;
                    m_nEditColumn = oSubItem.Index;

                    // NudSetPosition reads m_oEditNode and m_nEditColumn, so they have to be set
                    // before this call.
                    NudSetPosition();

                    // Set the up/down stuff.
                    if (oSubItem.HasMin)
                    {
                        m_oNudEdit.Minimum = oSubItem.Min;
                    }
                    else
                    {
                        m_oNudEdit.Minimum = decimal.MinValue;
                    }
                    if (oSubItem.HasMax)
                    {
                        m_oNudEdit.Maximum = oSubItem.Max;
                    }
                    else
                    {
                        m_oNudEdit.Maximum = decimal.MaxValue;
                    }
                    decimal value = oSubItem.Value;
                    // The value is clamped to the bounds because NumericUpDown throws when Value
                    // falls outside Minimum and Maximum. Example: with Min 0, Max 10 and a stored
                    // 12, the editor shows 10.
                    if (value < m_oNudEdit.Minimum)
                    {
                        value = m_oNudEdit.Minimum;
                    }
                    if (value > m_oNudEdit.Maximum)
                    {
                        value = m_oNudEdit.Maximum;
                    }

                    // Precision is set before Value, so the value is shown with the sub item's
                    // decimals.
                    m_oNudEdit.DecimalPlaces = oSubItem.Precision;
                    m_oNudEdit.Value = value;

                    // Edit mode.
                    m_oNudEdit.Visible = true;
                    m_oNudEdit.Focus();
                    // Selecting the whole text makes typing replace the old value.
                    m_oNudEdit.Select(0, m_oNudEdit.Text.Length);
                }
                finally
                {
                    oDockTab.DisableEvents = false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set the numeric up/down position.
        /// </summary>
        private void NudSetPosition()
        {
            if (m_oEditNode != null)
            {
                // Sizes the editor to the cell and places it at the cell's X position. The Y
                // position adds the toolbar height because the editor is a child of the dock tab.
                TLSubItemNumber oSubItemNumber = m_oEditNode.GetSubItem(m_nEditColumn) as TLSubItemNumber;
                if (oSubItemNumber != null)
                {
                    m_oNudEdit.Width = oSubItemNumber.Width;
                    m_oNudEdit.Height = oSubItemNumber.Height;

                    Point oPoint = oSubItemNumber.Location;
                    DockTabMarkup oDockMarkup = DockTabMarkup;
                    // Takes the larger of a top-aligned and a bottom-aligned Y. Example: cell Y
                    // 40, toolbar 25, cell height 20: a control 23 high gives max(65, 62) = 65,
                    // top-aligned, while a control 18 high gives max(65, 67) = 67, bottom-aligned.
                    int nY = Math.Max(oPoint.Y + oDockMarkup.ToolStrip.Height,
                        oPoint.Y + oDockMarkup.ToolStrip.Height + oSubItemNumber.Height - m_oNudEdit.Height);
                    m_oNudEdit.Location = new Point(oSubItemNumber.Location.X, nY);
                }
            }
        }

        /// <summary>
        /// End the numeric up/down edit.
        /// </summary>
        /// <param name="bAbort">Indicates if the edit mode was aborted.</param>
        private void NudEndEdit(bool bAbort)
        {
            // An abort, or no active edit, skips straight to the reset at the end.
            if (m_oEditNode != null && !bAbort)
            {
                TLSubItemNumber oSubItemNumber = m_oEditNode.GetSubItem(m_nEditColumn) as TLSubItemNumber;
                if (oSubItemNumber != null)
                {
                    AnnotationMarkup oAnnotation = oSubItemNumber.Parent.Tag as AnnotationMarkup;
                    if (oAnnotation != null)
                    {
                        DockTabMarkup oDockTabMarkup = DockTabMarkup;
                        TLColumn oColumn = oSubItemNumber.Column;

                        // Two kinds of numeric columns are handled: user-defined numeric columns
                        // are stored through SetColumnMarkupData, and the depth column is written
                        // to the annotation's Depth.
                        if (oColumn is TLColumnUserDefined)
                        {
                            TLColumnUserDefined oUserDefined = oSubItemNumber.Column as TLColumnUserDefined;
                            BSIColumnItemNumeric userDefinedNumeric = oUserDefined.ColumnItem as BSIColumnItemNumeric;
                            if (userDefinedNumeric != null)
                            {
                                int nOrder = oUserDefined.DisplayOrder;
                                // The column item encodes the decimal into the text stored in
                                // BSIColumnData, and that text is also what gets compared with the
                                // stored value.
                                string data = userDefinedNumeric.EncodeNumberForPDF(m_oNudEdit.Value);
                                bool bNeedsData = false;
                                List<string> data2 = oAnnotation.BSIColumnData;
                                if (data2 != null && nOrder < data2.Count)
                                {
                                    bNeedsData = data2[nOrder] == data;
                                }
                                if (!bNeedsData)
                                {
                                    oDockTabMarkup.SetColumnMarkupData(
                                        oAnnotation,
                                        Resources.StrEditCustomColumn,
                                        nOrder,
                                        data,
                                        true);
                                }
                            }
                        }
                        else if (oColumn == oDockTabMarkup.ColumnDepth)
                        {
                            // The comparison is done in float, so decimals that map to the same
                            // float count as unchanged and are not written.
                            if ((float)decimal.ToDouble(m_oNudEdit.Value) != oAnnotation.Depth)
                            {
                                try
                                {
                                    Core.BatchAnnotationManager.Begin(oAnnotation.Document, Resources.StrEditDepth, null);
                                    // The row's annotation is bracketed by Edit and Rebuild around
                                    // the depth change, and the measurement is reformatted with
                                    // the new depth before the rebuild.
                                    Annotation oParent = oSubItemNumber.Parent.Tag as Annotation;
                                    oParent.Edit();
                                    oAnnotation.Depth = (float)decimal.ToDouble(m_oNudEdit.Value);
                                    oAnnotation.ReformatMeasure();
                                    oParent.Rebuild();
                                }
                                finally
                                {
                                    Core.BatchAnnotationManager.End(oAnnotation.Document);
                                    // The view refresh is in finally, so it runs even when the
                                    // depth update throws.
                                    Core.DoViewRefresh();
                                }
                            }
                        }
                    }
                }
            }

            // The reset always runs, whether the edit was written, unchanged or aborted.
            m_oEditNode = null;
            m_nEditColumn = -1;
            m_oNudEdit.Visible = false;
        }

        /// <summary>
        /// Called when the numeric up/down leaves focus.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args for the event.</param>
        private void OnNudEditLeave(object sender, EventArgs e)
        {
            NudEndEdit(false);
        }

        /// <summary>
        /// Called when a key is down in the numeric up/down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnNudEditKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // SuppressKeyPress keeps the Return key press from reaching the control before the
                // value is committed.
                e.SuppressKeyPress = true;
                NudEndEdit(false);
            }
        }

        /// <summary>
        /// Begin the date edit.
        /// </summary>
        /// <param name="oSubItem">The TL sub item to edit.</param>
        private bool BeginDateEdit(TLSubItemDate oSubItem)
        {
            // Starts a date edit under the same guards and the same setup order as
            // BeginNumberEdit, and returns whether it began.
            DockTabMarkup oDockTab = DockTabMarkup;
            DocumentContext oDocContext = oDockTab.DocumentContext;
            if (oDocContext == null)
            {
                return false;
            }

            DocSecurityFlags oSecurity = oDocContext.Document.DocSecurityFlags;
            TLNode oNode = oSubItem.Parent;
            Annotation oAnnotation = oNode.Tag as Annotation;
            if (!oSubItem.ReadOnly && oSecurity.CanComment && oAnnotation != null && !oAnnotation.Locked && !oAnnotation.ReadOnly)
            {
                TbxEndEdit(false);
                CbxEndEdit(false);
                NudEndEdit(false);
                try
                {
                    oDockTab.DisableEvents = true;

                    // Set the starting point for editing.
                    m_oEditNode = oNode;
                    m_nEditColumn = oSubItem.Index;

                    DtpSetPosition();

                    // Use the format of the sub item; show up/down when minutes are part of it.
                    string format = oSubItem.Format;
                    if (!string.IsNullOrEmpty(format))
                    {
                        // Case-sensitive "mm" means minutes in .NET formats, and then the picker
                        // uses up/down arrows. Example: "yyyy-MM-dd HH:mm" shows the arrows, while
                        // "MM/dd/yyyy" contains only "MM" and shows the calendar.
                        bool bShowUpDown = format.Contains("mm");
                        m_oDtpEdit.CustomFormat = format;
                        m_oDtpEdit.ShowUpDown = bShowUpDown;
                    }
                    // DateTime.MinValue marks an empty cell, and then the picker keeps whatever
                    // value it had before.
                    if (oSubItem.DateTime != DateTime.MinValue)
                    {
                        m_oDtpEdit.Value = oSubItem.DateTime;
                    }

                    // Edit mode.
                    m_oDtpEdit.Visible = true;
                    m_oDtpEdit.Focus();
                }
                finally
                {
                    oDockTab.DisableEvents = false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set the date picker position.
        /// </summary>
        private void DtpSetPosition()
        {
            if (m_oEditNode != null)
            {
                // Places the picker over the date cell using the same top-or-bottom alignment as
                // NudSetPosition.
                TLSubItemDate oSubItemDate = m_oEditNode.GetSubItem(m_nEditColumn) as TLSubItemDate;
                if (oSubItemDate != null)
                {
                    m_oDtpEdit.Width = oSubItemDate.Width;
                    m_oDtpEdit.Height = oSubItemDate.Height;

                    Point oPoint = oSubItemDate.Location;
                    DockTabMarkup oDockMarkup = DockTabMarkup;
                    int nY = Math.Max(oPoint.Y + oDockMarkup.ToolStrip.Height,
                        oPoint.Y + oDockMarkup.ToolStrip.Height + oSubItemDate.Height - m_oDtpEdit.Height);
                    m_oDtpEdit.Location = new Point(oSubItemDate.Location.X, nY);
                }
            }
        }

        /// <summary>
        /// End the date edit.
        /// </summary>
        /// <param name="bAbort">Indicates if the edit mode was aborted.</param>
        private void DtpEndEdit(bool bAbort)
        {
            // Only user-defined date columns are stored. An abort, a missing edit, or any other
            // column just resets the editor.
            if (m_oEditNode != null && !bAbort)
            {
                TLSubItemDate oSubItemDate = m_oEditNode.GetSubItem(m_nEditColumn) as TLSubItemDate;
                if (oSubItemDate != null)
                {
                    DockTabMarkup oDockTabMarkup = DockTabMarkup;
                    AnnotationMarkup oAnnotation = oSubItemDate.Parent.Tag as AnnotationMarkup;
                    if (oAnnotation != null)
                    {
                        TLColumnUserDefined oUserDefined = oSubItemDate.Column as TLColumnUserDefined;
                        if (oUserDefined != null)
                        {
                            BSIColumnItemDate userDefinedDate = oUserDefined.ColumnItem as BSIColumnItemDate;
                            if (userDefinedDate != null)
                            {
                                int nOrder = oUserDefined.DisplayOrder;
                                // The picked date is encoded to the stored text form first, so the
                                // comparison with the existing value uses the same encoding.
                                string data = BSIColumnItemDate.EncodeDate(m_oDtpEdit.Value);
                                bool bNeedsData = false;
                                List<string> data2 = oAnnotation.BSIColumnData;
                                if (data2 != null && nOrder < data2.Count)
                                {
                                    bNeedsData = data2[nOrder] == data;
                                }
                                if (!bNeedsData)
                                {
                                    oDockTabMarkup.SetColumnMarkupData(
                                        oAnnotation,
                                        Resources.StrEditCustomColumn,
                                        nOrder,
                                        data,
                                        true);
                                }
                            }
                        }
                    }
                }
            }

            // The reset runs in every case and also hides the picker.
            m_oEditNode = null;
            m_nEditColumn = -1;
            m_oDtpEdit.Visible = false;
        }

        /// <summary>
        /// Called when the date picker leaves focus.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args for the event.</param>
        private void OnDtpEditLeave(object sender, EventArgs e)
        {
            DtpEndEdit(false);
        }

        /// <summary>
        /// Called when the date picker calendar closes.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args for the event.</param>
        private void OnDtpEditCloseUp(object sender, EventArgs e)
        {
            DtpEndEdit(false);
        }

        /// <summary>
        /// Begin the textbox edit.
        /// </summary>
        /// <param name="oSubItem">The TL sub item to edit.</param>
        private bool BeginTextboxEdit(TLSubItemTextbox oSubItem)
        {
            // Starts an inline textbox edit and returns whether it began. Unlike the number, date
            // and combobox editors, this one does not switch DisableEvents during setup.
            DockTabMarkup oDockTab = DockTabMarkup;
            DocumentContext oDocContext = oDockTab.DocumentContext;
            if (oDocContext == null)
            {
                return false;
            }

            DocSecurityFlags oSecurity = oDocContext.Document.DocSecurityFlags;
            Annotation oAnnotation = oSubItem.Parent.Tag as Annotation;
            if (!oSubItem.ReadOnly)
            {
                if (oSecurity.CanComment && oAnnotation != null && !oAnnotation.Locked && !oAnnotation.ReadOnly)
                {
                    // Commits the other inline editors before taking over the shared edit state.
                    CbxEndEdit(false);
                    NudEndEdit(false);
                    DtpEndEdit(false);

                    m_oEditNode = oSubItem.Parent;
                    m_nEditColumn = oSubItem.Index;

                    TbxSetPosition();

                    m_oTbxEdit.Multiline = oSubItem.Multiline;
                    // ProcessTextIn converts the cell's text into the editable form; TbxEndEdit
                    // applies ProcessTextOut to turn it back.
                    m_oTbxEdit.Text = oAnnotation.ProcessTextIn(oSubItem.Text);
                    m_oTbxEdit.Visible = true;

                    #region Autocomplete
                    if (!m_oTbxEdit.Multiline)
                    {
                        // Autocomplete history is keyed by the column's serialization key. Keys
                        // starting with "UserDefined" become "UserDefined_" plus the column key,
                        // so each custom column keeps its own history.
                        TLColumn oColumn = oDockTab.TLView.TLColumns[this.m_nEditColumn];
                        string key = oColumn.SerializationKey;

                        // Keep user-defined column keys apart from other keys by appending the column key.
                        if (key.StartsWith("UserDefined"))
                        {
                            key = String.Format("{0}_{1}", "UserDefined", oColumn.Key);
                        }

                        Core.AutoCompleteManager.RegisterTextBox(m_oTbxEdit, key);
                    }
                    else
                    {
                        // Multiline editing turns autocomplete off for the shared textbox.
                        Core.AutoCompleteManager.UnregisterTextBox(m_oTbxEdit);
                    }
                    #endregion
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Begin the multi-line rich textbox edit.
        /// </summary>
        /// <param name="oSubItem">The TL sub item to edit.</param>
        private bool BeginMultiLineEditing(ATLSubItem oSubItem)
        {
            // Opens the rich-text popup for a comment or rich-text cell and returns whether
            // editing was allowed. Comment permission and an unlocked, writable markup whose
            // contents can be edited are required.
            DockTabMarkup oDockTab = DockTabMarkup;
            DocumentContext oDocContext = oDockTab.DocumentContext;
            if (oDocContext == null)
            {
                return false;
            }

            DocSecurityFlags oSecurity = oDocContext.Document.DocSecurityFlags;
            AnnotationMarkup oAnnotation = oSubItem.Parent.Tag as AnnotationMarkup;
            if (oAnnotation != null && !oSubItem.ReadOnly)
            {
                if (!oSecurity.CanComment ||
                    oAnnotation.Locked ||
                    oAnnotation.ReadOnly ||
                    !oAnnotation.CanEditContents)
                    return false;

                // Current input is edit freetext, return.
                if (Core.InputManager.CurrentInteraction is EditFreeTextRichTextContent)
                {
                    EditFreeTextRichTextContent currentInput = Core.InputManager.CurrentInteraction as EditFreeTextRichTextContent;

                    // We want to deactivate edit free text, initialize by clicking on a row.
                    if (currentInput.DeleteMarkupOnReset)
                    {
                        Core.InputManager.SetDefaultInteraction();
                        return false;
                    }
                }

                // All four inline editors are committed first.
                CbxEndEdit(false);
                TbxEndEdit(false);
                NudEndEdit(false);
                DtpEndEdit(false);

                m_oEditNode = oSubItem.Parent;
                m_nEditColumn = oSubItem.Index;

                Point oPoint = oSubItem.Location;
                // The popup anchor is the cell's center, turned into screen coordinates. Example:
                // a cell at (100, 40), 80 wide and 20 high, gives (140, 50) in TLView coordinates
                // before conversion.
                Point oScreenPoint = new Point(oPoint.X + oSubItem.Width / 2, oPoint.Y + oSubItem.Height / 2); // point is the center of current sub item
                oScreenPoint = oDockTab.TLView.PointToScreen(oScreenPoint);
                if(DialogRichTextPopup.ShowRichTextPopup(Core.ParentWindow, oDockTab.TLView, oScreenPoint, oAnnotation))
                {
                    // The view is refreshed only when ShowRichTextPopup returns true.
                    Core.DoViewRefresh();
                }

                // Reset variables after ending editing.
                m_oEditNode = null;
                m_nEditColumn = -1;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set the textbox position.
        /// </summary>
        private void TbxSetPosition()
        {
            if (m_oEditNode != null)
            {
                // Places the textbox at the cell's position, moved down by the toolbar height, at
                // the cell's exact size, with no height alignment as in the other editors.
                TLSubItemTextbox oSubItemTextbox = m_oEditNode.GetSubItem(m_nEditColumn) as TLSubItemTextbox;
                if (oSubItemTextbox != null)
                {
                    Point oPoint = oSubItemTextbox.Location;
                    m_oTbxEdit.Location = new Point(oPoint.X, oPoint.Y + DockTabMarkup.ToolStrip.Height);
                    m_oTbxEdit.Width = oSubItemTextbox.Width;
                    m_oTbxEdit.Height = oSubItemTextbox.Height;
                }
            }
        }

        /// <summary>
        /// End the textbox edit.
        /// </summary>
        /// <param name="bAbort">Indicates if the edit mode was aborted.</param>
        private void TbxEndEdit(bool bAbort)
        {
            // Writes the textbox value back by column: author, comments, subject, label, or a
            // user-defined column. An abort or a missing edit only resets.
            if (m_oEditNode != null && !bAbort)
            {
                TLSubItemTextbox oSubItemTextbox = m_oEditNode.GetSubItem(m_nEditColumn) as TLSubItemTextbox;
                if (oSubItemTextbox != null)
                {
                    AnnotationMarkup oAnnotation = oSubItemTextbox.Parent.Tag as AnnotationMarkup;
                    if (oAnnotation != null)
                    {
                        DockTabMarkup oDockTabMarkup = DockTabMarkup;
                        TLView oTLView = oDockTabMarkup.TLView;
                        // The scroll offset is saved so it can be restored after the annotation
                        // changes, which keeps the list at the same place.
                        int nVScrollOffset = oTLView.VScrollOffset;
                        uint WM_SETREDRAW = 0x0B;
                        try
                        {
                            // WM_SETREDRAW false suspends painting of the TLView during the
                            // update. The finally block turns painting back on and invalidates the
                            // view so that it repaints once.
                            User32.SendMessage(oTLView.Handle, WM_SETREDRAW, false, IntPtr.Zero);

                            // ProcessTextOut undoes the conversion applied by ProcessTextIn when
                            // the edit began.
                            string value = oAnnotation.ProcessTextOut(m_oTbxEdit.Text.ToString());
                            TLColumn oColumn = oSubItemTextbox.Column;

                            #region Author
                            // The author column is stored in the markup's Title, in its own batch,
                            // only when the text differs.
                            if (oColumn == oDockTabMarkup.ColumnAuthor)
                            {
                                AnnotationMarkup oAnnotStuff = oAnnotation as AnnotationMarkup;
                                if (oAnnotStuff != null && !OtherDengsIsEqual(oAnnotStuff.Title, value))
                                {
                                    try
                                    {
                                        Core.BatchAnnotationManager.Begin(oAnnotStuff.Document, Resources.StrEditAuthor, null);
                                        oAnnotStuff.Edit();
                                        oAnnotStuff.Title = value;
                                        oAnnotStuff.Rebuild();
                                    }
                                    finally
                                    {
                                        Core.BatchAnnotationManager.End(oAnnotStuff.Document);
                                    }
                                }
                            }
                            #endregion
                            #region Comments
                            else if (oColumn == oDockTabMarkup.ColumnComments)
                            {
                                // The comments column is stored in Contents when it differs, in a
                                // batch labelled StrEditComments.
                                if (!OtherDengsIsEqual(oAnnotation.Contents, value))
                                {
                                    try
                                    {
                                        Core.BatchAnnotationManager.Begin(
                                            (oAnnotation as AnnotationMarkup).Document,
                                            Resources.StrEditComments,
                                            null);
                                        oAnnotation.Edit();
                                        oAnnotation.Contents = value;
                                        oAnnotation.Rebuild();
                                    }
                                    finally
                                    {
                                        Core.BatchAnnotationManager.End((oAnnotation as AnnotationMarkup).Document);
                                    }
                                }
                            }
                            #endregion
                            #region SubjectAndGroup
                            else if (oColumn == oDockTabMarkup.ColumnSubject)
                            {
                                // A subject cell on a group nesting row is compared with the
                                // node's subject rather than the markup's own.
                                GroupNestingNode oGroupNode = oSubItemTextbox.Parent.NestingNode as GroupNestingNode;
                                AnnotationMarkup oAnnotStuff = oAnnotation as AnnotationMarkup;
                                if (oGroupNode != null && oAnnotStuff != null)
                                {
                                    if (!OtherDengsIsEqual(oGroupNode.NodeSubject, value))
                                    {
                                        AnnotationMarkup oMarkup = null;
                                        // A group child gets the new subject, and its group parent
                                        // is also bracketed by Edit and Rebuild in the same batch.
                                        if (oAnnotStuff.IsGroupedChild)
                                        {
                                            oMarkup = null;
                                            try
                                            {
                                                Core.BatchAnnotationManager.Begin(oAnnotStuff.Document, Resources.StrEditSubject, null);
                                                oAnnotation.Edit();
                                                oAnnotStuff.Subject = value;
                                                oAnnotation.Rebuild();
                                                oAnnotStuff.GroupParent.Edit();
                                                oAnnotStuff.GroupParent.Rebuild();
                                            }
                                            finally
                                            {
                                                Core.BatchAnnotationManager.End(oAnnotStuff.Document);
                                            }
                                        }
                                        else if (oAnnotStuff.IsGroupedParent)
                                        {
                                            // A group parent is handled in the block below. A
                                            // markup that is neither child nor parent leaves
                                            // oMarkup null, and nothing is written.
                                            oMarkup = oAnnotStuff;
                                        }
                                        if (oMarkup != null)
                                        {
                                            try
                                            {
                                                Core.BatchAnnotationManager.Begin(oMarkup.Document, Resources.StrEditSubject, null);
                                                oMarkup.Edit();
                                                // When the group node is tied to a markup, that
                                                // markup's Subject changes; otherwise only the
                                                // node's NodeSubject does.
                                                if (oGroupNode.Markup != null)
                                                {
                                                    oMarkup.Subject = value;
                                                }
                                                else
                                                {
                                                    oGroupNode.NodeSubject = value;
                                                }
                                                oMarkup.Rebuild();
                                            }
                                            finally
                                            {
                                                Core.BatchAnnotationManager.End(oMarkup.Document);
                                            }
                                        }
                                    }
                                }
                                else if (oAnnotStuff != null && !OtherDengsIsEqual(oAnnotStuff.Subject, value))
                                {
                                    try
                                    {
                                        Core.BatchAnnotationManager.Begin(oAnnotStuff.Document, Resources.StrEditSubject, null);
                                        oAnnotation.Edit();
                                        oAnnotStuff.Subject = value;
                                        oAnnotation.Rebuild();
                                    }
                                    finally
                                    {
                                        Core.BatchAnnotationManager.End(oAnnotStuff.Document);
                                    }
                                }
                            }
                            #endregion
                            #region Label
                            else if (oColumn == oDockTabMarkup.ColumnLabel)
                            {
                                // The label column is stored in Label when it differs, in a batch
                                // labelled StrEditLabel.
                                if (oAnnotation != null && !OtherDengsIsEqual(oAnnotation.Label, value))
                                {
                                    try
                                    {
                                        Core.BatchAnnotationManager.Begin(oAnnotation.Document, Resources.StrEditLabel, null);
                                        oAnnotation.Edit();
                                        oAnnotation.Label = value;
                                        oAnnotation.Rebuild();
                                    }
                                    finally
                                    {
                                        Core.BatchAnnotationManager.End(oAnnotation.Document);
                                    }
                                }
                            }
                            #endregion
                            #region Default
                            else
                            {
                                // Any other column is written only when it is user-defined and the
                                // value differs from the stored entry at its DisplayOrder.
                                TLColumnUserDefined oUserDefined = oSubItemTextbox.Column as TLColumnUserDefined;
                                if (oUserDefined != null)
                                {
                                    int nOrder = oUserDefined.DisplayOrder;
                                    bool bNeedsData = false;
                                    List<string> data2 = oAnnotation.BSIColumnData;
                                    if (data2 != null && nOrder < data2.Count)
                                    {
                                        bNeedsData = data2[nOrder] == value;
                                    }
                                    if (!bNeedsData)
                                    {
                                        oDockTabMarkup.SetColumnMarkupData(
                                            oAnnotation,
                                            Resources.StrEditCustomColumn,
                                            nOrder,
                                            value,
                                            false);
                                    }
                                }
                            }
                            #endregion

                            // Restores the saved offset: the scroll bar gets the negated value and
                            // the view gets the original one.
                            oTLView.VScrollBar.Value = -nVScrollOffset;
                            oTLView.VScrollOffset = nVScrollOffset;
                        }
                        finally
                        {
                            User32.SendMessage(oTLView.Handle, WM_SETREDRAW, true, IntPtr.Zero);
                            oTLView.Invalidate();
                        }

                        // The document view is refreshed after painting of the list is restored.
                        Core.DoViewRefresh((oAnnotation as AnnotationMarkup).Document);
                    }
                }
            }

            // The reset runs in every case and also hides the textbox.
            m_oTbxEdit.Visible = false;
            m_oEditNode = null;
            m_nEditColumn = -1;
        }

        /// <summary>
        /// Method to check if two strings are equal, treating a null first string as empty.
        /// </summary>
        /// <param name="stringA">First string to be compared</param>
        /// <param name="stringB">Second string to be compared</param>
        /// <returns>True if the strings are equal, with a null first string taken as empty. False otherwise.</returns>
        private bool OtherDengsIsEqual(string stringA, string stringB)
        {
            // Treats a null first string as empty before the ordinal Equals comparison. Examples:
            // (null, "") is true, ("a", "a") is true, and ("a", null) and (null, null) are both
            // false.
            if (stringA == null)
            {
                stringA = "";
            }

            return stringA.Equals(stringB);
        }

        /// <summary>
        /// Called when the textbox leaves focus.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnTbxEditLeaveHandler(object sender, EventArgs e)
        {
            // Losing focus commits the text.
            TbxEndEdit(false);
        }

        /// <summary>
        /// Called when a key is down in the textbox.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnTbxEditKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return's key press is suppressed in both modes, but only single-line mode ends
                // the edit on Return.
                e.SuppressKeyPress = true;
                if (m_oTbxEdit.Multiline == false)
                {
                    TbxEndEdit(false);
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                TbxEndEdit(false);
            }
            else if (e.Control)
            {
                // Ctrl+A selects all text in a multiline box, and the key is marked handled.
                if (e.KeyCode == Keys.A && m_oTbxEdit.Multiline)
                {
                    e.Handled = true;
                    m_oTbxEdit.SelectAll();
                }
            }
        }

        /// <summary>
        /// Begin the combobox edit.
        /// </summary>
        /// <param name="oSubItem">The TL sub item to edit.</param>
        private bool BeginComboboxEdit(TLSubItemCombobox oSubItem)
        {
            // Starts a combobox edit under the same guards and setup order as BeginNumberEdit, and
            // returns whether it began.
            DockTabMarkup oDockTab = DockTabMarkup;
            DocumentContext oDocContext = oDockTab.DocumentContext;
            if (oDocContext == null)
            {
                return false;
            }

            DocSecurityFlags oSecurity = oDocContext.Document.DocSecurityFlags;
            TLNode oNode = oSubItem.Parent;
            Annotation oAnnotation = oNode.Tag as Annotation;
            if (!oSubItem.ReadOnly && oSecurity.CanComment && oAnnotation != null && !oAnnotation.Locked && !oAnnotation.ReadOnly)
            {
                TbxEndEdit(false);
                NudEndEdit(false);
                DtpEndEdit(false);
                try
                {
                    oDockTab.DisableEvents = true;

                    // Set the starting point for editing.
                    m_oEditNode = oNode;
                    m_nEditColumn = oSubItem.Index;

                    CbxSetPosition();

                    // Set the combo box up.
                    m_oCbxEdit.Items.Clear();
                    // The items are copied from the sub item on every edit. Custom text switches
                    // the style to an editable DropDown; otherwise the combobox is a pick-only
                    // DropDownList.
                    m_oCbxEdit.Items.AddRange(oSubItem.Items);
                    if (oSubItem.AllowCustomText)
                    {
                        m_oCbxEdit.DropDownStyle = ComboBoxStyle.DropDown;
                    }
                    else
                    {
                        m_oCbxEdit.DropDownStyle = ComboBoxStyle.DropDownList;
                    }
                    // The matching item is selected first, and then Text is set, so a custom value
                    // that matches no item still appears in DropDown mode.
                    m_oCbxEdit.SelectedItem = oSubItem.SelectedItem;
                    m_oCbxEdit.Text = oSubItem.Text;

                    // Edit mode.
                    m_oCbxEdit.Visible = true;
                    // A DropDownList opens its list at once for a pick; an editable DropDown gets
                    // focus for typing instead.
                    if (m_oCbxEdit.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        m_oCbxEdit.DroppedDown = true;
                    }
                    else
                    {
                        m_oCbxEdit.Focus();
                    }
                }
                finally
                {
                    oDockTab.DisableEvents = false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set the combobox position.
        /// </summary>
        private void CbxSetPosition()
        {
            if (m_oEditNode != null)
            {
                // Sizes and places the combobox over its cell with the same top-or-bottom
                // alignment as NudSetPosition.
                TLSubItemCombobox oSubItemCombobox = m_oEditNode.GetSubItem(m_nEditColumn) as TLSubItemCombobox;
                if (oSubItemCombobox != null)
                {
                    m_oCbxEdit.Width = oSubItemCombobox.Width;
                    m_oCbxEdit.Height = oSubItemCombobox.Height;

                    Point oPoint = oSubItemCombobox.Location;
                    DockTabMarkup oDockMarkup = DockTabMarkup;
                    int nY = Math.Max(oPoint.Y + oDockMarkup.ToolStrip.Height,
                        oPoint.Y + oDockMarkup.ToolStrip.Height + oSubItemCombobox.Height - m_oCbxEdit.Height);
                    m_oCbxEdit.Location = new Point(oSubItemCombobox.Location.X, nY);
                }
            }
        }

        /// <summary>
        /// End the combobox edit.
        /// </summary>
        /// <param name="bAbort">Indicates if the edit mode was aborted.</param>
        private void CbxEndEdit(bool bAbort)
        {
            // Only user-defined columns are written. An abort, a missing edit, or any other column
            // just resets.
            if (m_oEditNode != null && bAbort == false)
            {
                TLSubItemCombobox oSubItemCombobox = m_oEditNode.GetSubItem(m_nEditColumn) as TLSubItemCombobox;
                if (oSubItemCombobox != null)
                {
                    AnnotationMarkup oAnnotation = oSubItemCombobox.Parent.Tag as AnnotationMarkup;
                    if (oAnnotation != null)
                    {
                        DockTabMarkup oDockTabMarkup = DockTabMarkup;
                        TLColumn oColumn = oSubItemCombobox.Column;

                        #region Userdefinded
                        TLColumnUserDefined oUserDefined = oColumn as TLColumnUserDefined;
                        if (oUserDefined != null)
                        {
                            int nOrder = oUserDefined.DisplayOrder;
                            // The stored text is the selected item's string, or the typed text
                            // when no item is selected in DropDown mode, or an empty string
                            // otherwise.
                            string data = string.Empty;
                            if (m_oCbxEdit.SelectedItem != null)
                            {
                                data = m_oCbxEdit.SelectedItem.ToString();
                            }
                            else if (m_oCbxEdit.DropDownStyle == ComboBoxStyle.DropDown)
                            {
                                data = m_oCbxEdit.Text;  // custom value
                            }
                            bool bNeedsData = false;
                            List<string> data2 = oAnnotation.BSIColumnData;
                            if (data2 != null && nOrder < data2.Count)
                            {
                                bNeedsData = data2[nOrder] == data;
                            }
                            if (!bNeedsData)
                            {
                                oDockTabMarkup.SetColumnMarkupData(
                                    oAnnotation,
                                    Resources.StrEditCustomColumn,
                                    nOrder,
                                    data,
                                    true);
                            }
                        }
                        #endregion
                    }
                }
            }

            // The reset also empties the item list, so items from one cell never carry over to the
            // next edit.
            m_oEditNode = null;
            m_nEditColumn = -1;
            m_oCbxEdit.Items.Clear();
            m_oCbxEdit.Visible = false;
        }

        /// <summary>
        /// Called when the combobox dropdown closes.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args for the event.</param>
        private void OnCbxEditDropDownClosedHandler(object sender, EventArgs e)
        {
            // Closing events raised during setup are ignored because DisableEvents is on then.
            if (DockTabMarkup.DisableEvents == false)
            {
                // On DropDownList editing will end on SelectionChangeCommitted, so just abort here.
                if (m_oCbxEdit.DropDownStyle == ComboBoxStyle.DropDownList && m_oEditNode != null)
                {
                    m_oEditNode = null;
                    m_nEditColumn = -1;
                    m_oCbxEdit.Items.Clear();
                    m_oCbxEdit.Visible = false;
                }
            }
        }

        /// <summary>
        /// Called when the combobox selection change is committed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args for the event.</param>
        private void OnCbxEditSCCHandler(object sender, EventArgs e)
        {
            // Selection commits raised during setup are ignored; otherwise the pick is written at
            // once.
            if (!DockTabMarkup.DisableEvents)
            {
                CbxEndEdit(false);
            }
        }

        /// <summary>
        /// Called when a key is down in the combobox.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnCbxEditKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return commits the current selection or the typed text without passing the key
                // press on.
                e.SuppressKeyPress = true;
                CbxEndEdit(false);
            }
        }

        /// <summary>
        /// Begin the status edit.
        /// </summary>
        /// <param name="oSubItem">The TL sub item to edit.</param>
        private void BeginStatusEdit(TLStatusHistoryCombobox oSubItem)
        {
            // A status edit only opens the status menu below the cell. It neither ends other
            // editors nor sets m_oEditNode.
            if (!oSubItem.ReadOnly)
            {
                DockTabMarkup oDockTab = DockTabMarkup;
                // The menu's position is the cell's left edge, moved down by the toolbar height
                // plus the cell's height, in dock tab coordinates.
                m_oCmsStatus.Show(oDockTab, new Point(oSubItem.Location.X, oDockTab.ToolStrip.Height + oSubItem.Location.Y + oSubItem.Height));
            }
        }

        /// <summary>
        /// Place the textbox caret at the given point.
        /// </summary>
        /// <param name="oPoint">Point of the values.</param>
        private void TbxEditSelectAt(Point oPoint)
        {
            // The click point is converted from TLView coordinates to screen coordinates and then
            // into the textbox's own client coordinates.
            Point oScreenPoint = DockTabMarkup.TLView.PointToScreen(oPoint);
            Point oToolStripPoint = m_oTbxEdit.PointToClient(oScreenPoint);
            int nIndex = m_oTbxEdit.GetCharIndexFromPosition(oToolStripPoint);
            // A click that maps to the last character moves the caret past it to the end. Example:
            // for "abc" a hit at index 2 becomes 3, so typing appends.
            if (nIndex == m_oTbxEdit.Text.Length - 1)
            {
                nIndex = m_oTbxEdit.Text.Length;
            }
            m_oTbxEdit.SelectionStart = nIndex;
            m_oTbxEdit.Focus();
        }
    }
}
