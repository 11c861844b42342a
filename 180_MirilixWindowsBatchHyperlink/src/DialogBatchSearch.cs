/*
 * Runs a modal dialog for editing a batch hyperlink job held by a BatchSearchController. A grid
 * bound to the controller's Data.SearchActions lists each action with a DoAction check box, its
 * query and its destination, and the dialog's handlers pass edits, check changes, context-menu
 * commands, import, export and auto-scan back to the controller. Run is enabled only while at
 * least one action is checked, unique and has a skeleton. Callers use ShowDialogWithRetry:
 * choosing a page region closes the dialog with Retry, the loop reopens it in page-region mode,
 * and the data binding is released once a final result comes back.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Linq;

using RevuFixed = Mirilix.Framework.Redline;
using Mirilix.Core.PDF;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Framework;
using Mirilix.Windows.Dialogs;
using Mirilix.Framework.Support.Search;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.Support;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.BatchHyperlink;
using System.IO;
using DialogMessage = Mirilix.Framework.Dialogs.DialogMessage;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;

namespace Mirilix.Windows.BatchHyperlink
{
    public partial class DialogBatchSearch : Form
    {
        /// <summary>
        /// Grid whose copy puts only the current cell's text on the clipboard. Without it, the
        /// designer's FullRowSelect mode would copy every selected row.
        /// </summary>
        internal class CellCopyDataGridView : DataGridView
        {
            public override System.Windows.Forms.DataObject GetClipboardContent()
            {
                if (CurrentCell == null || CurrentCell.Value == null)
                {
                    // With no current cell or no value, there is no content to copy.
                    return null;
                }
                return new DataObject(CurrentCell.Value.ToString());
            }
        }

        /// <summary>
        /// Owns the action list, the scan mode, the region manager and the link logic; almost every
        /// handler below forwards to it.
        /// </summary>
        private BatchSearchController m_oController;
        /// <summary>
        /// Folder and file name of the last CSV import or export, used to preset the export dialog.
        /// Init starts them from the controller's OpenDirectory and an empty name.
        /// </summary>
        private String m_sImportDirectory;
        private String m_sImportFile;
        /// <summary>
        /// Created once in the constructor and reused each time Advanced Scan is pressed.
        /// </summary>
        private DialogAutoScan m_oDialogAutoScan;
        /// <summary>
        /// Font currently assigned to labelExampleString. It is kept here so that
        /// SetExampleStringFontStyle can dispose it when a replacement is made.
        /// </summary>
        private System.Drawing.Font m_oExampleFont;
        /// <summary>
        /// Null unless the three-argument constructor set it; the auto-scan error message then goes
        /// to RevuFixed.Core instead.
        /// </summary>
        private IShowMessage m_oMessageManager;

        /// <summary>
        /// Set by CellContextMenuStripNeeded and overwritten by the menu's Opening handler; "Add
        /// item" inserts the new action just after this row.
        /// </summary>
        private int m_iClickedRow;      //!< tracks the clicked row in the datagridview so we can properly react to right click actions
        /// <summary>
        /// One-shot flag that OnShown consumes on the first showing, so later reopenings from the
        /// Retry loop keep the user's ordering.
        /// </summary>
        private bool m_bSortToShowErrors;

        /// <summary>
        /// False for an empty list. True as soon as any one action is checked, has a unique query
        /// and has a skeleton; this alone decides whether Run is enabled.
        /// </summary>
        private bool HasValidActions
        {
            get
            {
                return this.m_oController.Data.SearchActions.Any(x => x.IsUnique && x.HasSkeleton && x.DoAction);
            }
        }

        /// <summary>
        /// The order matters here. The auto-scan dialog needs the controller, Init needs the
        /// controls that InitializeComponent creates, and the title and preview read controller
        /// state. In Init, checking a radio button fires its CheckedChanged handler, which writes
        /// the same mode back to the controller and refreshes the preview.
        /// </summary>
        public DialogBatchSearch(BatchSearchController pController, Boolean pSortToShowErrors)
        {
            this.m_oController = pController;
            this.m_oDialogAutoScan = new DialogAutoScan(this.m_oController);
            this.InitializeComponent();
            this.Init();
            this.UpdateText();
            this.UpdateFilterPreview();

            this.m_bSortToShowErrors = pSortToShowErrors;

            if (pController.UsingSet)
            {
                //The default width of the Export button is width of Save + width of Export + 10, but in L10n cases, the Export 
                //button looks more like Save to Set, that is why we need change the width of Save button.
                int iSaveButtonWidth = this.buttonSave.Width + FormsUtil.ScaleUIHiRes(10);
                this.buttonSave.SetBounds(this.buttonSave.Location.X, this.buttonSave.Location.Y, iSaveButtonWidth, this.buttonSave.Height);
                this.buttonSave.Text = Mirilix.Core.Localization.Properties.Resources.StrSaveToSet;

                // can't go back to the toolbar from this dialog
                this.buttonBack.Enabled = false;
            }

            // Enables Run from the initial data and focuses either Run or Auto Scan.
            this.UpdateButtonStates(true);
        }

        /// <summary>
        /// Error messages of the dialog go to the given message manager instead of the main window.
        /// </summary>
        public DialogBatchSearch(BatchSearchController pController, Boolean pSortToShowErrors, IShowMessage pMessageManager)
            : this(pController, pSortToShowErrors)
        {
            // Assigned only after the chained constructor finishes, so nothing called during
            // construction sees it.
            this.m_oMessageManager = pMessageManager;
        }

        /// <summary>
        /// The cell recorded by CellBeginEdit; -1 means no edit is in progress. CellEndEdit acts
        /// only when its cell matches, then resets both fields to -1.
        /// </summary>
        private int m_iLastCellEditRow = -1;
        private int m_iLastCellEditColumn = -1;

        private void Init()
        {
            // Index 4 is selectFileToolStripMenuItem, following the designer's item order. It
            // stays hidden until a right-clicked action has an unresolved destination.
            this.dataGridViewSearchActions.ContextMenuStrip.Items[4].Visible = false;
            // The check column and the header are sized to 1.25 times the icon size. For example,
            // a 16x16 icon size gives a column width of 20 and a header height of 20.
            this.dataGridViewSearchActions.Columns[0].Width = (int)(FormsUtil.ImageScalingSize.Width * 1.25f);
            this.dataGridViewSearchActions.ColumnHeadersHeight = (int)(FormsUtil.ImageScalingSize.Height * 1.25f);

            // Centres the "check all" box over the check column inside the header, plus a small
            // nudge. Example: grid at (10,30), column 20 wide, header 20 high, box 15x14 gives X =
            // 10+10-7.5+2 = 14.5, truncated to 14, and Y = 30+10-7+1 = 34.
            this.checkBoxCheckAllActions.Location = new System.Drawing.Point(
                (int)((float)this.dataGridViewSearchActions.Location.X + this.doActionDataGridViewCheckBoxColumn.Width / 2.0f - this.checkBoxCheckAllActions.Width / 2.0f + 2),
                (int)((float)this.dataGridViewSearchActions.Location.Y + this.dataGridViewSearchActions.ColumnHeadersHeight / 2.0f - this.checkBoxCheckAllActions.Height / 2.0f + 1));

            // Shows the controller's saved mode. For any other mode, the designer's default
            // (Filename checked) stays.
            switch (this.m_oController.AutoScanMode)
            {
                case AutoScanMode.PageLabel: this.radioButtonPageLabel.Checked = true; break;
                case AutoScanMode.PageRegion: this.radioButtonPageRegion.Checked = true; break;
                case AutoScanMode.Filename: this.radioButtonFilename.Checked = true; break;
            }

            // Makes Data the single item of the outer binding source. searchActionsBindingSource,
            // whose DataMember is SearchActions, then feeds the grid from it. ReleaseBinding
            // undoes this.
            this.batchSearchDataBindingSource.Add(this.m_oController.Data);
            this.m_sImportDirectory = this.m_oController.OpenDirectory;
            this.m_sImportFile = "";
        }

        private void ReleaseBinding()
        {
            this.batchSearchDataBindingSource.Remove(this.m_oController.Data);
        }

        /// <summary>
        /// Reopens the dialog for as long as it closes with Retry, which
        /// buttonSelectPageRegion_Click sets after activating a page. Before each reopening, the
        /// region button reads "Edit…" if the region manager has regions, and page-region mode is
        /// selected. Any other result ends the loop and releases the binding, so the dialog should
        /// not be shown again afterwards.
        /// </summary>
        public DialogResult ShowDialogWithRetry(IWin32Window pOwner)
        {
            DialogResult iResult = DialogResult.None;

            do
            {
                if (iResult == DialogResult.Retry)
                {
                    if (this.m_oController.RegionManager.GetRegions())
                    {
                        this.buttonSelectPageRegion.Text = Mirilix.Core.Localization.Properties.Resources.StrEditEllipses;
                    }

                    if (!this.radioButtonPageRegion.Checked)
                    {
                        // Checking this radio button runs its handler, which stores PageRegion
                        // mode on the controller.
                        this.radioButtonPageRegion.Checked = true;
                    }

                    // Refreshes the preview even when the radio button was already checked and its
                    // handler therefore did not fire.
                    this.UpdateFilterPreview();
                }

                iResult = this.ShowDialog(pOwner);
            }
            while (iResult == DialogResult.Retry);

            this.ReleaseBinding();
            return iResult;
        }

        protected override void OnShown(EventArgs e)
        {
            // base.OnShown raises the Shown event, so DialogBatchSearch_Shown runs before the
            // error sort below.
            base.OnShown(e);

            if (this.m_bSortToShowErrors)
            {
                this.SortToShowErrors();
                this.m_bSortToShowErrors = false;
            }
        }

        /// <summary>
        /// Handlers that run while the user works in the grid pass false, so that focus is not
        /// pulled out of the grid.
        /// </summary>
        void UpdateButtonStates(bool pDoFocus = true)
        {
            this.buttonRun.Enabled = this.HasValidActions;
            if (pDoFocus == true)
            {
                if (!this.buttonRun.Enabled)
                {
                    this.buttonAutoScan.Focus();
                }
                else
                {
                    this.buttonRun.Focus();
                }
            }
        }

        /// <summary>
        /// Shows a sample string for the current scan mode and the result of the controller's
        /// filter on it. For example, a sample abc shows as "abc" above the quoted output of
        /// FilterString("abc"). A null or empty sample shows the gray italic "no results" text and
        /// clears the filtered label.
        /// </summary>
        void UpdateFilterPreview()
        {
            string sExample = this.m_oController.GetSampleScanString();

            if (string.IsNullOrEmpty(sExample))
            {
                this.SetExampleStringFontStyle(System.Drawing.FontStyle.Italic);
                this.labelExampleString.ForeColor = System.Drawing.Color.Gray;
                this.labelExampleString.Text = Mirilix.Core.Localization.Properties.Resources.StrNoResultsFound;
                this.labelFilteredString.Text = "";
                return;
            }

            this.SetExampleStringFontStyle(System.Drawing.FontStyle.Regular);
            this.labelExampleString.ForeColor = System.Drawing.Color.Black;

            string sFiltered = this.m_oController.FilterString(sExample);

            this.labelExampleString.Text = "\"" + sExample + "\"";
            this.labelFilteredString.Text = "\"" + sFiltered + "\"";
        }

        /// <summary>
        /// Builds a new font from the label's current font with the given style. The previous owned
        /// font is disposed only after the label has switched, so the label never holds a disposed
        /// font. On the first call there is no owned font, and the designer's font is left alone.
        /// </summary>
        private void SetExampleStringFontStyle(System.Drawing.FontStyle pStyle)
        {
            System.Drawing.Font oOldFont = this.m_oExampleFont;
            this.m_oExampleFont = new System.Drawing.Font(this.labelExampleString.Font, pStyle);
            this.labelExampleString.Font = this.m_oExampleFont;
            if (oOldFont != null)
            {
                oOldFont.Dispose();
            }
        }

        /// <summary>
        /// Passes the chosen colour to the controller.
        /// </summary>
        void OnHighlightColorSelected(System.Drawing.Color pColor)
        {
            this.m_oController.SetHighlightColor(pColor);
        }

        private void checkBoxCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            // Also runs when DoAutoScan sets Checked to true, but only if the box was unchecked
            // before.
            this.m_oController.CheckAllActions(this.checkBoxCheckAllActions.Checked);
            this.dataGridViewSearchActions.Invalidate();  //In some odd cases it leaves the checkboxes unchecked still.
            this.UpdateButtonStates(false);
        }

        /// <summary>
        /// The designer gives this button the OK result. Setting DialogResult to None here keeps
        /// the dialog open when the user declines to continue or when no DMS token is given.
        /// Example: two equivalent queries and no invalid actions build a message with only the
        /// equivalent-query line, followed by the "continue anyway" line.
        /// </summary>
        private void buttonRun_Click(object sender, EventArgs e)
        {
            List<BatchSearchAction> InvalidActions = null;
            List<BatchSearchAction> EquivQueryActions = null;

            this.m_oController.GetInvalidActions(out EquivQueryActions, out InvalidActions);


            // Both lists are used without a null check; the controller is expected to fill both
            // out parameters.
            if (InvalidActions.Count > 0 || EquivQueryActions.Count > 0)
            {
                StringBuilder sb = new StringBuilder();

                if (EquivQueryActions.Count > 0)
                {
                    sb.AppendLine(string.Format(Core.Localization.Properties.Resources.StrEquivalentQueriesScheduled, EquivQueryActions.Count));
                }

                if (InvalidActions.Count > 0)
                {
                    sb.AppendLine(string.Format(Core.Localization.Properties.Resources.StrInvalidActionsScheduled, InvalidActions.Count));
                }

                sb.AppendLine(Core.Localization.Properties.Resources.StrContinueAnyway);

                Mirilix.Framework.Dialogs.DialogQuestion DQ = new Mirilix.Framework.Dialogs.DialogQuestion();

                DQ.SetupQuestion(Core.Localization.Properties.Resources.StrBatchLink, sb.ToString(), Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.OK_Cancel);

                if (DQ.ShowDialog(RevuFixed.Core.ParentWindow) != System.Windows.Forms.DialogResult.OK)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }
            }

            int iCount = 0;
            // Counts the checked-in DMS documents that the search needs and that are not open. A
            // nonzero count prompts once for a single token covering all of them, and the token is
            // stored on the controller for the run.
            if ((iCount = this.m_oController.CountSearchingUnopenedCheckedInDMSDocuments()) > 0)
            {
                DMSCheckInToken token = RevuFixed.Core.DMSManager.PromptForCheckInToken(iCount);
                if (token == null)
                {
                    // If the token is null, that means we don't want to continue for DMS reasons
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }
                this.m_oController.CheckInToken = token;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// The window title is "Batch Link", followed by " - " and the file name when the
        /// controller has an open file.
        /// </summary>
        void UpdateText()
        {
            if (string.IsNullOrEmpty(this.m_oController.OpenFilename))
            {
                this.Text = Core.Localization.Properties.Resources.StrBatchLink;
            }
            else
            {
                this.Text = Core.Localization.Properties.Resources.StrBatchLink + " - " + this.m_oController.OpenFilename;
            }
        }

        /// <summary>
        /// When the job belongs to a page set, saves into the set and reports success or failure in
        /// a message box instead of showing a file dialog. Otherwise, saves to an XML file chosen
        /// by the user and refreshes the title from the controller's OpenFilename.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (this.m_oController.Data.PageSet != null)
            {
                DialogMessage dlgNotify;

                if (this.m_oController.SaveDataToSet())
                {
                    dlgNotify = new DialogMessage(DialogMessage.DialogMessageEnum.ok, String.Format(Mirilix.Core.Localization.Properties.Resources.StrAddedBatchLinkConfig, this.m_oController.Data.PageSet.DisplayFileName));
                }
                else
                {
                    dlgNotify = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, String.Format(Mirilix.Core.Localization.Properties.Resources.StrCannotAddBatchLinkConfig, this.m_oController.Data.PageSet.DisplayFileName));
                }

                dlgNotify.ShowDialog();

                return;
            }

            SaveFileDialog popupFiles = new SaveFileDialog();
            popupFiles.AddExtension = true;
            popupFiles.DefaultExt = "xml";
            popupFiles.InitialDirectory = this.m_oController.OpenDirectory;
            popupFiles.FileName = this.m_oController.OpenFilename;
            popupFiles.Filter = Mirilix.Core.Localization.Properties.Resources.StrFilterXML;

            if ((popupFiles.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) && (popupFiles.FileName != ""))
            {
                this.m_oController.SaveData(popupFiles.FileName);
                this.UpdateText();
            }
        }

        /// <summary>
        /// Replaces or merges the actions from a CSV file through the controller, rebuilds the
        /// skeletons, and sorts errors to the top when DoUpdateSkeletons reports that it sorted.
        /// The chosen folder and file become the defaults for export. Button states are refreshed
        /// and the grid is repainted even when the file dialog is cancelled.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog popupFiles = new OpenFileDialog();
            popupFiles.CheckFileExists = true;
            popupFiles.Filter = Mirilix.Core.Localization.Properties.Resources.StrFilterCSV;

            if ((popupFiles.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) && (popupFiles.FileName != ""))
            {
                this.m_oController.Data.CacheSearchActions();   //It is OK if we cannot add to the cache.
                                                                //ImportCSV is a separate step to avoid calling UpdateSkeletons twice
                this.m_oController.ImportCSV(popupFiles.FileName);

                //autosort after updating skeletons
                bool bWasSortedToShowErrors = BatchHyperlinkManager.DoUpdateSkeletons(this.m_oController, true);
                if (bWasSortedToShowErrors)
                {
                    this.SortToShowErrors();
                }
                this.m_oController.Data.ResetSearchActionsCache(!bWasSortedToShowErrors);  //If it was sorted to show errors, don't lose that ordering.

                this.m_sImportDirectory = Path.GetDirectoryName(popupFiles.FileName);
                this.m_sImportFile = Path.GetFileName(popupFiles.FileName);
            }
            this.UpdateButtonStates(true);
            this.dataGridViewSearchActions.Invalidate();
        }

        /// <summary>
        /// Writes the actions to a CSV file. The dialog is preset to the last imported or exported
        /// file, and the choice is remembered for the next time.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog popupFiles = new SaveFileDialog();
            popupFiles.AddExtension = true;
            popupFiles.DefaultExt = "csv";
            popupFiles.InitialDirectory = this.m_sImportDirectory;
            popupFiles.FileName = this.m_sImportFile;
            popupFiles.Filter = Mirilix.Core.Localization.Properties.Resources.StrFilterCSV;

            if ((popupFiles.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) && (popupFiles.FileName != ""))
            {
                this.m_oController.ExportCSV(popupFiles.FileName);

                this.m_sImportDirectory = Path.GetDirectoryName(popupFiles.FileName);
                this.m_sImportFile = Path.GetFileName(popupFiles.FileName);
            }
        }

        /// <summary>
        /// Sorts by the destination column (index 2) in ascending order, and only when some action
        /// is invalid or has an equivalent query. With no problems, the current order stays.
        /// </summary>
        public void SortToShowErrors()
        {
            List<BatchSearchAction> InvalidActions = null;
            List<BatchSearchAction> EquivQueryActions = null;

            this.m_oController.GetInvalidActions(out EquivQueryActions, out InvalidActions);

            if ((InvalidActions.Any()) || (EquivQueryActions.Any()))
            {
                this.dataGridViewSearchActions.Sort(this.dataGridViewSearchActions.Columns[2], ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Refreshes the auto-scan dialog's example before showing it, then re-reads the preview
        /// once it closes.
        /// </summary>
        private void buttonAdvancedScan_Click(object sender, EventArgs e)
        {
            this.m_oDialogAutoScan.UpdateExampleString();
            this.m_oDialogAutoScan.ShowDialog(this);
            this.UpdateFilterPreview();
        }

        private void buttonAutoScan_Click(object sender, EventArgs e)
        {
            // Page-region mode with no defined region has nothing to scan, so an error is shown
            // and no scan runs.
            if (this.m_oController.AutoScanMode == AutoScanMode.PageRegion && this.m_oController.RegionManager.IsEmpty)
            {
                (this.m_oMessageManager ?? RevuFixed.Core).DoErrorMessage(Mirilix.Core.Localization.Properties.Resources.ErrStrPleaseChooseRectangleWithText);
                return;
            }
            this.DoAutoScan();
        }

        /// <summary>
        /// Runs the controller's AutoScan inside a progress dialog on a 0 to 100 scale, with the
        /// controller's cancel callback attached. Afterwards, it applies the results, repaints the
        /// grid, updates Run and its focus, and ticks "check all". Ticking "check all" checks every
        /// action only if the box was unticked before.
        /// </summary>
        private void DoAutoScan()
        {
            DialogProgressViewModel dialogProgressViewModel = new DialogProgressViewModel(Core.Localization.Properties.Resources.StrAutoScan, true, 0.0, 100.0);
            dialogProgressViewModel.Message = Core.Localization.Properties.Resources.StrParsingSearchPathsForActions;
            dialogProgressViewModel.OnProgressProcess += this.m_oController.AutoScan;
            dialogProgressViewModel.OnProgressCancel += this.m_oController.OnProgressCancel;
            dialogProgressViewModel.RunProgressTask(false);

            this.m_oController.ApplyAutoScan();
            this.dataGridViewSearchActions.Invalidate();
            this.UpdateButtonStates(true);
            this.checkBoxCheckAllActions.Checked = true;
        }

        private void dataGridViewSearchActions_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Gives each newly added row, including every row of a bulk add, the same 1.25 times
            // icon height used for the header.
            for (int iIndex = 0; iIndex < e.RowCount; ++iIndex)
            {
                this.dataGridViewSearchActions.Rows[e.RowIndex + iIndex].Height = (int)(FormsUtil.ImageScalingSize.Height * 1.25f);
            }
        }

        /// <summary>
        /// Draws a warning icon at the right of two kinds of cells. A destination cell (column 2)
        /// gets one when the action has no skeleton or its skeleton has no full path. A query cell
        /// (column 1) gets one when the action is checked but its query is not unique. The
        /// background is painted first, the icon over it, and the text last. Handled stops the
        /// default painting from covering the icon.
        /// </summary>
        private void dataGridViewSearchActions_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex >= 0 &&
                e.ColumnIndex == 2 &&
                e.Value != null)
            {
                DataGridViewCell CurrCell = this.dataGridViewSearchActions.Rows[e.RowIndex].Cells[e.ColumnIndex];
                BatchSearchAction ParentAction = CurrCell.OwningRow.DataBoundItem as BatchSearchAction;
                AHyperlinkSkeleton Skeleton = ParentAction.GetSkeleton();

                if ((null == Skeleton || null == Skeleton.FullPathDestination))
                {
                    // Get the regular cell formatting done
                    System.Drawing.Bitmap BadDestinationImage = Mirilix.Windows.Properties.Resources.pdf_a_warning;
                    e.PaintBackground(e.ClipBounds, CurrCell.Selected);

                    // Draw the image
                    System.Drawing.Rectangle Rect = new System.Drawing.Rectangle(e.CellBounds.Right - FormsUtil.ImageScalingSize.Width - 3,
                        (e.CellBounds.Top + e.CellBounds.Bottom) / 2 - FormsUtil.ImageScalingSize.Height / 2,
                        FormsUtil.ImageScalingSize.Width, FormsUtil.ImageScalingSize.Height);
                    e.Graphics.DrawImage(BadDestinationImage, Rect);

                    e.PaintContent(e.ClipBounds);
                    e.Handled = true;
                }
            }
            else if (e.RowIndex >= 0 &&
                e.ColumnIndex == 1 &&
                e.Value != null)
            {
                DataGridViewCell CurrCell = this.dataGridViewSearchActions.Rows[e.RowIndex].Cells[e.ColumnIndex];
                BatchSearchAction ParentAction = CurrCell.OwningRow.DataBoundItem as BatchSearchAction;

                if (ParentAction.DoAction &&
                   !ParentAction.IsUnique)
                {
                    // Get the regular cell formatting done
                    System.Drawing.Bitmap BadDestinationImage = Mirilix.Windows.Properties.Resources.pdf_a_warning;
                    e.PaintBackground(e.ClipBounds, CurrCell.Selected);

                    // Draw the image
                    System.Drawing.Rectangle Rect = new System.Drawing.Rectangle(e.CellBounds.Right - FormsUtil.ImageScalingSize.Width - 3,
                        (e.CellBounds.Top + e.CellBounds.Bottom) / 2 - FormsUtil.ImageScalingSize.Height / 2,
                        FormsUtil.ImageScalingSize.Width, FormsUtil.ImageScalingSize.Height);
                    e.Graphics.DrawImage(BadDestinationImage, Rect);

                    e.PaintContent(e.ClipBounds);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Sets tooltips that match the warning icons drawn in CellPainting. Rows whose action is
        /// unchecked get a light gray background in every column.
        /// </summary>
        private void dataGridViewSearchActions_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridViewCell CurrCell = this.dataGridViewSearchActions.Rows[e.RowIndex].Cells[e.ColumnIndex];
            BatchSearchAction ParentAction = CurrCell.OwningRow.DataBoundItem as BatchSearchAction;

            if (e.ColumnIndex == 2 &&
                e.Value != null)
            {
                String strToolTip = ParentAction.GetActionTooltip();
                if (strToolTip != null)
                {
                    CurrCell.ToolTipText = strToolTip;
                }
                else
                {
                    // Not sure why it couldn't come up with a tooltip but try to give user information
                    CurrCell.ToolTipText = Core.Localization.Properties.Resources.StrInvalidDestination;
                }
            }
            else if (e.ColumnIndex == 1 &&
                e.Value != null &&
                ParentAction.DoAction &&
                !ParentAction.IsUnique)
            {
                CurrCell.ToolTipText = Core.Localization.Properties.Resources.StrQueryNotUnique;
            }

            // gray out if it's unchecked
            if (null != ParentAction && !ParentAction.DoAction)
            {
                e.CellStyle.BackColor = System.Drawing.Color.LightGray;
            }
        }

        /// <summary>
        /// Records which cell is being edited for CellEndEdit. When a query is edited, the action
        /// is first taken out of the uniqueness tracking so that its old query no longer counts.
        /// CellEndEdit adds it back.
        /// </summary>
        private void dataGridViewSearchActions_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            this.m_iLastCellEditRow = e.RowIndex;
            this.m_iLastCellEditColumn = e.ColumnIndex;

            if (e.ColumnIndex == 1) //The Quety column
            {
                DataGridViewCell CurrCell = this.dataGridViewSearchActions.Rows[e.RowIndex].Cells[e.ColumnIndex];
                BatchSearchAction ParentAction = CurrCell.OwningRow.DataBoundItem as BatchSearchAction;
                if (ParentAction != null)
                {
                    this.m_oController.RemoveQueryUniqueness(ParentAction);
                }
            }
        }

        private void dataGridViewSearchActions_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Acts only when the edit that ends is the one CellBeginEdit recorded.
            if (this.m_iLastCellEditRow == e.RowIndex && this.m_iLastCellEditColumn == e.ColumnIndex)
            {
                if (e.ColumnIndex == 2)
                {
                    DataGridViewCell CurrCell = this.dataGridViewSearchActions.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    BatchSearchAction ParentAction = CurrCell.OwningRow.DataBoundItem as BatchSearchAction;
                    if (ParentAction != null)
                    {
                        // A changed destination needs a new skeleton, which can add or remove the
                        // warning icon.
                        this.m_oController.UpdateSkeleton(ParentAction);
                        this.dataGridViewSearchActions.Invalidate();    //To fix whether a warning icon is shown.
                    }
                }
                else if (e.ColumnIndex == 1)
                {
                    DataGridViewCell CurrCell = this.dataGridViewSearchActions.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    BatchSearchAction ParentAction = CurrCell.OwningRow.DataBoundItem as BatchSearchAction;
                    if (ParentAction != null)
                    {
                        // An unchecked action stays out of the uniqueness tracking, matching
                        // CellValueChanged.
                        if (ParentAction.DoAction)
                        {
                            this.m_oController.AddAndCheckQueryUniqueness(ParentAction);
                        }
                        this.dataGridViewSearchActions.Invalidate();    //To fix whether a warning icon is shown.
                    }

                }
                this.UpdateButtonStates(false);
            }

            this.m_iLastCellEditRow = -1;
            this.m_iLastCellEditColumn = -1;
        }

        //onLy the DoAction column needs to update immediately when building the skeletons.
        private void dataGridViewSearchActions_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits the check box at once, so CellValueChanged fires on the click itself rather
            // than when the cell loses focus.
            if (this.dataGridViewSearchActions.IsCurrentCellDirty && this.dataGridViewSearchActions.CurrentCell.ColumnIndex == 0)
            {
                this.dataGridViewSearchActions.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Keeps the uniqueness tracking in step with the check box: a checked action is added and
        /// tested, an unchecked one is removed.
        /// </summary>
        private void dataGridViewSearchActions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0) //The DoAction Column
            {
                DataGridViewCell CurrCell = this.dataGridViewSearchActions.Rows[e.RowIndex].Cells[e.ColumnIndex];
                BatchSearchAction ParentAction = CurrCell.OwningRow.DataBoundItem as BatchSearchAction;
                if (ParentAction != null)
                {
                    if (ParentAction.DoAction)
                    {
                        this.m_oController.AddAndCheckQueryUniqueness(ParentAction);
                    }
                    else
                    {
                        this.m_oController.RemoveQueryUniqueness(ParentAction);
                    }
                    this.dataGridViewSearchActions.Invalidate();    //To fix whether a warning icon is shown.
                    this.UpdateButtonStates(false);
                }
            }
        }

        /// <summary>
        /// Only actions that are actually unchecked are changed, so no action is added to the
        /// uniqueness tracking twice.
        /// </summary>
        private void checkToolStripMenuItemSearchActions_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in this.dataGridViewSearchActions.SelectedRows)
            {
                if (!dr.IsNewRow)
                {
                    BatchSearchAction ParentAction = dr.DataBoundItem as BatchSearchAction;
                    if (ParentAction != null && !ParentAction.DoAction)
                    {
                        ParentAction.DoAction = true;
                        this.m_oController.AddAndCheckQueryUniqueness(ParentAction);
                    }
                }
            }

            this.dataGridViewSearchActions.Invalidate();
            this.UpdateButtonStates(false);
        }

        /// <summary>
        /// Only actions that are actually checked are changed, mirroring the check command.
        /// </summary>
        private void uncheckToolStripMenuItemSearchActions_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in this.dataGridViewSearchActions.SelectedRows)
            {
                if (!dr.IsNewRow)
                {
                    BatchSearchAction ParentAction = dr.DataBoundItem as BatchSearchAction;
                    if (ParentAction != null && ParentAction.DoAction)
                    {
                        ParentAction.DoAction = false;
                        this.m_oController.RemoveQueryUniqueness(ParentAction);
                    }
                }
            }
            this.dataGridViewSearchActions.Invalidate();
            this.UpdateButtonStates(false);
        }

        private void removeToolStripMenuItemSearchActions_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in this.dataGridViewSearchActions.SelectedRows)
            {
                //to avoid error on delete a selected empty row that have not appended to DataGridView
                if (!dr.IsNewRow)
                {
                    // The grid is data-bound, so removing the row removes the action from the
                    // bound list.
                    this.dataGridViewSearchActions.Rows.Remove(dr);
                }
            }

            this.dataGridViewSearchActions.Invalidate();
            this.UpdateButtonStates(false);
        }

        /// <summary>
        /// Example: right-clicking row 3 inserts the new action at index 4. A click on the header
        /// leaves the row at -1, so the new action goes to index 0. A click on empty space makes
        /// Opening set the row to Count-1, so the new action is appended.
        /// </summary>
        private void addItemToolStripMenuItemSearchActions_Click(object sender, EventArgs e)
        {
            this.m_oController.InsertNewSearchAction(this.m_iClickedRow + 1);
            this.dataGridViewSearchActions.Invalidate();
        }

        /// <summary>
        /// Records the clicked row and makes it the selection unless it is already part of the
        /// selection. For a single action whose skeleton has no full path, it fills the "select
        /// file" submenu with the skeleton's possible destinations. The submenu is cleared first so
        /// that items do not pile up across openings.
        /// </summary>
        private void dataGridViewSearchActions_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            this.m_iClickedRow = e.RowIndex;
            if (this.m_iClickedRow < 0)
            {
                return;
            }
            if (!this.dataGridViewSearchActions.SelectedRows.Contains(this.dataGridViewSearchActions.Rows[e.RowIndex]))
            {
                this.dataGridViewSearchActions.ClearSelection();
                this.dataGridViewSearchActions.Rows[e.RowIndex].Selected = true;
            }

            // Populate the context menu with the right options for the filename
            this.selectFileToolStripMenuItem.Visible = false;
            // With several rows selected, the code stops here, so the file submenu stays hidden.
            if (this.dataGridViewSearchActions.SelectedRows.Count > 1)
            {
                this.addItemToolStripMenuItem.Visible = false;
                return;
            }
            else
            {
                this.addItemToolStripMenuItem.Visible = true;
            }

            BatchSearchAction ParentActon = this.dataGridViewSearchActions.Rows[e.RowIndex].DataBoundItem as BatchSearchAction;
            if (null != ParentActon && ParentActon.HasSkeleton)
            {
                AHyperlinkSkeleton Skeleton = ParentActon.GetSkeleton();
                if (null == Skeleton.FullPathDestination)
                {
                    this.selectFileToolStripMenuItem.Visible = true;
                    this.selectFileToolStripMenuItem.DropDownItems.Clear();

                    foreach (String strPossible in Skeleton.PossibleDestinations)
                    {
                        this.selectFileToolStripMenuItem.DropDownItems.Add(strPossible).Click += this.SelectFileDropdown_Click;
                    }
                }
            }
        }

        private void SelectFileDropdown_Click(Object sender, EventArgs e)
        {
            // The item's text is the destination path, and it is applied only when exactly one row
            // is selected.
            ToolStripMenuItem Menu = sender as ToolStripMenuItem;
            if (null != Menu && this.dataGridViewSearchActions.SelectedRows.Count == 1)
            {
                BatchSearchAction Action = this.dataGridViewSearchActions.SelectedRows[0].DataBoundItem as BatchSearchAction;
                Action.SetFullPath(Menu.Text);
                this.dataGridViewSearchActions.Invalidate();
            }
        }

        private void buttonSelectPageRegion_Click(object sender, EventArgs e)
        {
            // When the controller can activate a page, Retry closes the dialog so the user can
            // draw a region. ShowDialogWithRetry then reopens the dialog.
            this.m_oController.AutoScanMode = AutoScanMode.PageRegion;
            if (this.m_oController.ActivatePageInSearchList())
            {
                this.DialogResult = DialogResult.Retry;
            }
        }

        private void radioButtonPageLabel_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for both the button that was checked and the one that was
            // unchecked. Only the checked button updates the mode and the preview.
            if (this.radioButtonPageLabel.Checked)
            {
                this.m_oController.AutoScanMode = AutoScanMode.PageLabel;
                this.UpdateFilterPreview();
            }
        }

        private void radioButtonPageRegion_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonPageRegion.Checked)
            {
                this.m_oController.AutoScanMode = AutoScanMode.PageRegion;
                this.UpdateFilterPreview();
            }
        }

        private void radioButtonFilename_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonFilename.Checked)
            {
                this.m_oController.AutoScanMode = AutoScanMode.Filename;
                this.UpdateFilterPreview();
            }
        }

        private void buttonLinkOptions_Click(object sender, EventArgs e)
        {
            // Modal options dialog on the same controller, disposed as soon as it closes.
            DialogLinkOptions Dialog = new DialogLinkOptions(this.m_oController);

            Dialog.ShowDialog();
            Dialog.Dispose();
        }

        private void dataGridViewSearchActions_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.dataGridViewSearchActions.ClearSelection();
            }
        }

        /// <summary>
        /// True only when a left press lands outside every row and column. MouseUp then clears the
        /// current cell and the selection only if the release also lands there, so dragging from a
        /// cell out into empty space does not clear anything.
        /// </summary>
        private bool m_bMouseDownInEmpty = false;
        private void dataGridViewSearchActions_MouseDown(object sender, MouseEventArgs e)
        {
            this.m_bMouseDownInEmpty = false;
            if (e.Button == MouseButtons.Left)
            {
                DataGridView.HitTestInfo HitInfo;
                HitInfo = this.dataGridViewSearchActions.HitTest(e.X, e.Y);
                if (HitInfo.Type == DataGridViewHitTestType.None) //Either this or RowHeader with RowIndex=-1
                {
                    this.m_bMouseDownInEmpty = true;
                }
            }
        }

        private void dataGridViewSearchActions_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                DataGridView.HitTestInfo HitInfo;
                HitInfo = this.dataGridViewSearchActions.HitTest(e.X, e.Y);
                if (HitInfo.Type == DataGridViewHitTestType.None && this.m_bMouseDownInEmpty == true)
                {
                    if (this.dataGridViewSearchActions.IsCurrentCellInEditMode)
                    {
                        this.dataGridViewSearchActions.EndEdit();
                    }
                    this.dataGridViewSearchActions.CurrentCell = null;
                    this.dataGridViewSearchActions.ClearSelection();
                }
                else if (HitInfo.Type == DataGridViewHitTestType.Cell)
                {
                    // A release on a cell makes that cell current.
                    this.dataGridViewSearchActions.CurrentCell = this.dataGridViewSearchActions.Rows[HitInfo.RowIndex].Cells[HitInfo.ColumnIndex];
                }
            }
        }

        /// <summary>
        /// Shows every item again, then hides some based on where the pointer is. Outside every row
        /// (RowIndex -1), only "Add item" remains, the selection is cleared, and a new action is
        /// appended at the end. On a row, "Add item" shows only for a single selection.
        /// </summary>
        private void contextMenuStripSearchActions_Opening(object sender, CancelEventArgs e)
        {
            this.uncheckToolStripMenuItem.Visible = true;
            this.checkToolStripMenuItem.Visible = true;
            this.removeToolStripMenuItem.Visible = true;
            this.addItemToolStripMenuItem.Visible = true;
            ContextMenuStrip CM = sender as ContextMenuStrip;
            if (null != CM)
            {
                System.Drawing.Point Pt = CM.PointToClient(Control.MousePosition);
                if (CM.ClientRectangle.Contains(Pt))
                {
                    System.Drawing.Point Client = this.dataGridViewSearchActions.PointToClient(Control.MousePosition);
                    DataGridView.HitTestInfo Hit = this.dataGridViewSearchActions.HitTest(Client.X, Client.Y);
                    if (Hit.RowIndex == -1)
                    {
                        this.m_iClickedRow = this.m_oController.Data.SearchActions.Count - 1;
                        this.uncheckToolStripMenuItem.Visible = false;
                        this.checkToolStripMenuItem.Visible = false;
                        this.removeToolStripMenuItem.Visible = false;
                        this.dataGridViewSearchActions.ClearSelection();
                    }
                    else
                    {
                        this.addItemToolStripMenuItem.Visible = (this.dataGridViewSearchActions.SelectedRows.Count == 1);
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicking any data row outside the check column ends the current edit and starts a
        /// new one on the clicked cell.
        /// </summary>
        private void dataGridViewSearchActions_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 &&
                e.ColumnIndex > 0) //Check and Query should not be changed.  The Query is Read Only.
            {
                this.dataGridViewSearchActions.CurrentCell = this.dataGridViewSearchActions.Rows[e.RowIndex].Cells[e.ColumnIndex];
                this.dataGridViewSearchActions.EndEdit();
                this.dataGridViewSearchActions.BeginEdit(true);
            }
        }

        /// <summary>
        /// Runs once the form is visible and repeats the button-state update with focus, before
        /// OnShown does its error sort.
        /// </summary>
        private void DialogBatchSearch_Shown(object sender, EventArgs e)
        {
            this.UpdateButtonStates(true);
        }
    }
}
