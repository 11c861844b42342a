/*
 * Provides markup summary dialogs: a base that owns a progress dialog and walks the markup tree,
 * and a CSV dialog that chooses the output file and configures a CSVSummarizer. ShowSummaryDialog
 * creates the subclass for the requested type, calls Init with the active document, shows it
 * modally and hands back the summarizer on OK. The subclass OK handler sets m_oSummarizer, saves
 * preferences and calls ProcessSummary. That shows the progress dialog, whose process callback
 * runs Begin, ProcessTree for each category, PostProcessTree and End. The fields m_bCanceled and
 * m_bSuccess are shared between the cancel and process callbacks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Framework.View;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup.Summary;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.TreeListView;
using Redline = Mirilix.Framework.View.Redline;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
    /// <summary>
    /// A dialog box for generating a summary of markups
    /// </summary>
    public class DialogMarkupSummary : DialogPageManBase, ISummaryCancelWatcher
    {
        #region Member Variables

        /// <summary>
        /// Summarizer object
        /// </summary>
        protected ASummarizer m_oSummarizer;

        /// <summary>
        /// Progress Dialog
        /// </summary>
        protected DialogProgress m_oDialogProgress;

        /// <summary>
        /// Tab
        /// </summary>
        protected DockTabMarkup m_oDockTabMarkup;

        /// <summary>
        /// Whether processing has been canceled
        /// </summary>
        private bool m_bCanceled;

        /// <summary>
        /// Whether processing completed successfully
        /// </summary>
        private bool m_bSuccess;

        #region Form Design

        /// <summary>
        /// Designer components
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// 	<para>Page Range group box</para>
        /// </summary>
        protected System.Windows.Forms.GroupBox groupBoxPageRange;
        /// <summary>
        /// 	<para>Summary options group box</para>
        /// </summary>
        protected System.Windows.Forms.GroupBox groupBoxSummaryOptions;
        /// <summary>
        /// Excludes filtered markups
        /// </summary>
        protected System.Windows.Forms.CheckBox checkBoxExcludeFilteredMarkups;
        /// <summary>
        /// Excludes hidden columns
        /// </summary>
        protected System.Windows.Forms.CheckBox checkBoxExcludeHiddenColumns;

        #endregion

        #endregion

        #region Static Methods

        /// <summary>
        /// Shows summary dialog
        /// </summary>
        /// <param name="pType">Summary type</param>
        /// <param name="pDockTabMarkup">Markup tab</param>
        /// <param name="pSelectedPages">Initial selected pages</param>
        /// <param name="pSummarizer">Summarizer created for the summary</param>
        /// <returns>Dialog return value</returns>
        public static DialogResult ShowSummaryDialog(SummaryTypeEnum pType, DockTabMarkup pDockTabMarkup,
            List<int> pSelectedPages, out ASummarizer pSummarizer)
        {
            // Any other summary type leaves d null, so the method returns DialogResult.None and
            // pSummarizer stays null.
            DialogMarkupSummary d = null;
            pSummarizer = null;

            switch (pType)
            {
            case SummaryTypeEnum.CSV:
                d = new DialogCSVSummary();
                break;

            case SummaryTypeEnum.XML:
                d = new DialogXMLSummary2();
                break;

            case SummaryTypeEnum.Print:
                d = new DialogPrintSummary();
                break;

            case SummaryTypeEnum.PDF:
                d = new DialogPDFSummary();
                break;
            }

            DialogResult result = DialogResult.None;

            if (d != null)
            {
                var docContext = Core.ActiveDocumentContext;
                // Init must run before ShowDialog, because it creates the progress dialog and
                // loads the checkbox settings.
                d.Init(docContext.Document, docContext.ActivePage.Index, pSelectedPages);
                result = d.ShowDialog(Core.ParentControl);

                // The summarizer is read before Dispose, and it is returned only when the result
                // is OK.
                if (DialogResult.OK == result)
                    pSummarizer = d.Summarizer;

                d.Dispose();
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Types of summaries
        /// </summary>
        public enum SummaryTypeEnum { CSV, XML, PDF, Print };

        /// <summary>
        /// Default constructor
        /// </summary>
        public DialogMarkupSummary()
        {
            // The fields are reset after InitializeComponent. The tab and the progress dialog are
            // obtained later, in Init.
            InitializeComponent();

            m_oDockTabMarkup = null;
            m_oSummarizer = null;

            m_bCanceled = false;
            m_bSuccess = false;
        }

        /// <summary>
        /// Load settings from preferences
        /// </summary>
        protected virtual void LoadSettings()
        {
            // Summary Options
            checkBoxExcludeFilteredMarkups.Checked = PreferenceKeg.MarkupSummaryExcludeFilteredMarkups;
            checkBoxExcludeHiddenColumns.Checked = PreferenceKeg.MarkupSummaryExcludeHiddenColumns;
        }
        /// <summary>
        /// Save settings
        /// </summary>
        protected virtual void SaveSettings()
        {
            // Summary Options
            PreferenceKeg.MarkupSummaryExcludeFilteredMarkups = checkBoxExcludeFilteredMarkups.Checked;
            PreferenceKeg.MarkupSummaryExcludeHiddenColumns = checkBoxExcludeHiddenColumns.Checked;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <returns></returns>
        public override bool Init(DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            // m_bRequiresSave is set before base.Init is called.
            m_bRequiresSave = false;
            base.Init(pActiveDocument, pActivePage, pSelectedPages);

            // Obtain Tab
            m_oDockTabMarkup = Core.DockTabs["Markups"] as DockTabMarkup;

            // Progress Dialog
            if (m_oDialogProgress != null)
            {
                // Init can run more than once on the same dialog, so an earlier progress dialog is
                // disposed before a new one replaces it.
                m_oDialogProgress.Dispose();
            }
            m_oDialogProgress = new DialogProgress();
            m_oDialogProgress.Abortable = false;

            // These three handlers connect the progress dialog to this dialog's processing, cancel
            // and cleanup. DoAsyncClose removes all three again.
            m_oDialogProgress.OnProgressProcess += new DialogProgress.ProgressProcess(DoAsyncProcess);
            m_oDialogProgress.OnProgressCancel += new DialogProgress.ProgressProcess(DoAsyncCancel);
            m_oDialogProgress.OnProgressClose += new DialogProgress.ProgressProcess(DoAsyncClose);

            // Settings are loaded last, so a subclass override of LoadSettings sees the tab and
            // the progress dialog already set up.
            LoadSettings();

            return true;
        }

		/// <summary>
		/// OnDialogProgressClose
		/// </summary>
		/// <param name="pDlg"></param>
		void DoAsyncClose(DialogProgress pDlg)
        {
            // Removal works with new delegate instances because delegates compare equal when
            // target and method match.
            pDlg.OnProgressProcess -= new DialogProgress.ProgressProcess(DoAsyncProcess);
            pDlg.OnProgressClose -= new DialogProgress.ProgressProcess(DoAsyncClose);
            pDlg.OnProgressCancel -= new DialogProgress.ProgressProcess(DoAsyncCancel);
		}

		/// <summary>
		/// OnDialogProgressCancel
		/// </summary>
		/// <param name="pDlg"></param>
		void DoAsyncCancel(DialogProgress pDlg)
        {
            // The flag is read between tree nodes in DoAsyncProcess, so work stops at the next
            // node rather than at once. The finally block there clears the wait cursor.
            m_bCanceled = true;
            Core.ParentControl.UseWaitCursor = true;
        }

        /// <summary>
        /// Create the Summary, with Progress.
        /// </summary>
        /// <param name="pDlg"></param>
        void DoAsyncProcess(DialogProgress pDlg)
        {
            TLView oTreeListView = m_oDockTabMarkup.ListView;
            // Success starts true, so with no summarizer set the run counts as successful and does
            // nothing.
            m_bSuccess = true;

            if (m_oSummarizer != null)
            {
                // Summarizer progress is forwarded to the progress dialog through
                // OnSummarizerProgress.
                m_oSummarizer.OnProgress += new ASummarizer.ProgressHandler(OnSummarizerProgress);

                try
                {
                    // Rebuilding the list is suspended during the walk. ResumeRebuild in the
                    // finally block undoes this even if an exception is thrown.
                    oTreeListView.SuspendRebuild();

                    // beginning
                    m_bSuccess = m_oSummarizer.Begin(oTreeListView);

                    // If Begin fails, no nodes are processed; the finally block still runs, but
                    // End is skipped.
                    if (m_bSuccess)
                    {
                        List<int> pages = m_oSummarizer.Pages;

                        // Top-level nodes are treated as categories and their children as
                        // individual markups.
                        List<TLNode> categories = oTreeListView.Nodes;
                        foreach (TLNode category in categories)
                        {
                            if (m_bCanceled)
                                break;

                            List<TLNode> kids = new List<TLNode>();
                            foreach (TLNode child in category.Children)
                            {
                                if (m_bCanceled)
                                    break;

                                // Children whose Tag is not an Annotation are skipped.
                                var oAnno = child.Tag as DradeZa.Annotations.Annotation;
                                if (oAnno != null)
                                {
                                    // For example, with Pages {0, 2} and exclusion on, a filtered
                                    // annotation on page 2 is dropped, while an unfiltered one on
                                    // page 2 is kept. Without exclusion, only the page decides.
                                    bool bPageMatch = pages.Contains(oAnno.Page.Index);
                                    bool bOkToAdd = m_oSummarizer.ExcludeFilteredMarkups ? !oAnno.Filtered : true;
                                    if (bPageMatch && bOkToAdd)
                                        kids.Add(child);
                                }
                            }
                            // Categories with no kept children are never handed to the summarizer.
                            if (kids.Count > 0 && !m_bCanceled)
                                m_oSummarizer.ProcessTree(oTreeListView, category as TLTree, kids, this);
                        }

                        // This also runs when a loop stopped because of cancel. The finally block
                        // then forces the outcome to cancelled.
                        m_bSuccess = m_oSummarizer.PostProcessTree(this);
                    }
                }
                finally
                {
                    // Cancel takes priority over success: the summarizer is told to cancel and
                    // this dialog's result becomes Cancel. End runs only for a run that is still
                    // successful.
                    if (m_bCanceled)
                    {
                        Core.ParentControl.UseWaitCursor = false;
                        m_bSuccess = false;
                        m_oSummarizer.Cancel();
                        DialogResult = DialogResult.Cancel;
                    }
                    else if (m_bSuccess)
                    {
                        // ending
                        m_bSuccess = m_oSummarizer.End();
                    }

                    oTreeListView.ResumeRebuild();
                    // Invoke runs the markup list rebuild on the thread that owns the parent
                    // control.
                    Core.ParentControl.Invoke(new HandlerDocumentContext(m_oDockTabMarkup.RebuildMarkupList), Core.ActiveDocumentContext);
                }
            }
        }

        /// <summary>
        /// Updates the progress of the progress dialog
        /// </summary>
        /// <param name="fProgress"></param>
        void OnSummarizerProgress(float fProgress)
        {
            // Summarizer progress is passed straight to the progress dialog.
            m_oDialogProgress.Progress = fProgress;
        }

        /// <summary>
        /// Processes the summary
        /// </summary>
        protected void ProcessSummary()
        {
            // The message is set before the dialog is shown. When RunProcessInit returns false,
            // the progress dialog is not shown and nothing is processed.
            m_oDialogProgress.Message = ProgressMessage;
            if (!RunProcessInit())
                return;
            // Modal; the summary work happens inside the progress dialog's process callback, and
            // this call returns once that dialog closes.
            m_oDialogProgress.ShowDialog(this);
        }

        /// <summary>
        /// Progress message
        /// </summary>
        protected virtual string ProgressMessage
        {
            get { return Mirilix.Properties.Resources.StrGeneratingSummary; }
        }

        /// <summary>
        /// Summarizer
        /// </summary>
        internal ASummarizer Summarizer
        {
            // Set by the subclass OK handler; ShowSummaryDialog reads it after an OK result.
            get { return m_oSummarizer; }
        }

        /// <summary>
        /// Whether processing has been canceled
        /// </summary>
        public bool Canceled
        {
            get { return m_bCanceled; }
        }

        #region Dispose & InitializeComponent

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The progress dialog is created in Init, not by the designer, so it is disposed
            // separately from components.
            if (disposing && (m_oDialogProgress != null))
            {
                m_oDialogProgress.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogMarkupSummary));
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.groupBoxSummaryOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxExcludeHiddenColumns = new System.Windows.Forms.CheckBox();
            this.checkBoxExcludeFilteredMarkups = new System.Windows.Forms.CheckBox();
            this.groupBoxPageRange.SuspendLayout();
            this.groupBoxSummaryOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // comboBoxPages
            // 
            resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // groupBoxSummaryOptions
            // 
            resources.ApplyResources(this.groupBoxSummaryOptions, "groupBoxSummaryOptions");
            this.groupBoxSummaryOptions.Controls.Add(this.checkBoxExcludeHiddenColumns);
            this.groupBoxSummaryOptions.Controls.Add(this.checkBoxExcludeFilteredMarkups);
            this.groupBoxSummaryOptions.Name = "groupBoxSummaryOptions";
            this.groupBoxSummaryOptions.TabStop = false;
            // 
            // checkBoxExcludeHiddenColumns
            // 
            resources.ApplyResources(this.checkBoxExcludeHiddenColumns, "checkBoxExcludeHiddenColumns");
            this.checkBoxExcludeHiddenColumns.Name = "checkBoxExcludeHiddenColumns";
            this.checkBoxExcludeHiddenColumns.UseVisualStyleBackColor = true;
            // 
            // checkBoxExcludeFilteredMarkups
            // 
            resources.ApplyResources(this.checkBoxExcludeFilteredMarkups, "checkBoxExcludeFilteredMarkups");
            this.checkBoxExcludeFilteredMarkups.Name = "checkBoxExcludeFilteredMarkups";
            this.checkBoxExcludeFilteredMarkups.UseVisualStyleBackColor = true;
            // 
            // DialogMarkupSummary
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxPageRange);
            this.Controls.Add(this.groupBoxSummaryOptions);
            this.Name = "DialogMarkupSummary";
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.groupBoxSummaryOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxSummaryOptions.ResumeLayout(false);
            this.groupBoxSummaryOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }

    /// <summary>
    /// CSV Summary Dialog 
    /// </summary>
    public class DialogCSVSummary : DialogMarkupSummary
    {
        /// <summary>
        /// Remembers the user's header choice so it can be restored onto the checkbox whenever the
        /// totals selection changes.
        /// </summary>
        private bool m_bIncludeColumnHeaders;

        System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxCSVOptions;
        private System.Windows.Forms.CheckBox checkBoxIncludeColumnHeaders;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.CheckBox checkBoxOpenFileAfterCreation;
        private System.Windows.Forms.CheckBox checkBoxIncludeIDColumns;
        private System.Windows.Forms.ComboBox comboBoxIncludeTotals;
        private System.Windows.Forms.Label labelInclude;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DialogCSVSummary() : base()
        {
            InitializeComponent();
            // Read from preferences before Init, so the first SelectedIndexChanged from Init
            // already has the saved value.
            m_bIncludeColumnHeaders = PreferenceKeg.MarkupSummaryIncludeColHeaders;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <returns></returns>
        public override bool Init(DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            // base.Init loads the settings through the LoadSettings override before the totals
            // list is filled.
            base.Init(pActiveDocument, pActivePage, pSelectedPages);
            Text = Resources.StrCSVSummary;
            // The item order fixes the meaning of the index that is saved to preferences and
            // passed as IncludeTotals: 0 = markups, 1 = totals, 2 = markups and totals.
            comboBoxIncludeTotals.Items.Add(Resources.StrMarkups);
            comboBoxIncludeTotals.Items.Add(Resources.StrTotals);
            comboBoxIncludeTotals.Items.Add(Resources.StrMarkupsAndTotals);
            // Setting SelectedIndex raises SelectedIndexChanged, which restores the header
            // checkbox. The saved value must lie between -1 and 2, otherwise ComboBox throws.
            comboBoxIncludeTotals.SelectedIndex = PreferenceKeg.MarkupSummaryIncludeTotalsStyle;

            return true;
        }

        /// <summary>
        /// Loads CSV Summary specific options from preferences
        /// </summary>
        protected override void LoadSettings()
        {
            // Summary Options
            base.LoadSettings();

            checkBoxOpenFileAfterCreation.Checked = PreferenceKeg.MarkupSummaryOpenFile;
            checkBoxIncludeColumnHeaders.Checked = PreferenceKeg.MarkupSummaryIncludeColHeaders;
            checkBoxIncludeIDColumns.Checked = PreferenceKeg.MarkupSummaryIncludeIDColumns;
        }
        /// <summary>
        /// Saves CSV Summary specific options to preferences
        /// </summary>
        protected override void SaveSettings()
        {
            // Summary Options
            base.SaveSettings();

            PreferenceKeg.MarkupSummaryOpenFile = checkBoxOpenFileAfterCreation.Checked;
            PreferenceKeg.MarkupSummaryIncludeColHeaders = checkBoxIncludeColumnHeaders.Checked;
            PreferenceKeg.MarkupSummaryIncludeIDColumns = checkBoxIncludeIDColumns.Checked;
            // Stores the index rather than the text, so it depends on the item order set in Init.
            PreferenceKeg.MarkupSummaryIncludeTotalsStyle = comboBoxIncludeTotals.SelectedIndex;
        }

        /// <summary>
        /// Progress Message
        /// </summary>
        protected override string ProgressMessage
        {
            get { return Mirilix.Properties.Resources.StrGeneratingCSVSummary; }
        }

        /// <summary>
        /// Handles the OK Button Click Event
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">Event Arguments</param>
        private void OnOKButton_Click(object sender, System.EventArgs e)
        {
            // Chooses the output file, checks that pages are selected, configures the summarizer
            // and runs it. Each early return sets DialogResult to None, which keeps the dialog
            // open.
            DradeZa.Document oDocument = CurrentDocItem.Document;

            string sFileToCreate = null;
            // A remote document gets only its file name with a .csv extension. A local one keeps
            // its path, so plans\a.pdf becomes plans\a.csv.
            if (oDocument.IsRemote)
            {
                sFileToCreate = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(oDocument.FileName), ".csv");
            }
            else
                sFileToCreate = System.IO.Path.ChangeExtension(oDocument.FileName, ".csv");

            // The local save dialog is prepared here but shown only when the document management
            // step returns Retry.
            saveFileDialog.FileName = sFileToCreate;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.SupportMultiDottedExtensions = true;

            Mirilix.Framework.DMS.ADMSDocument oDmsDoc;
            // OK means the document management step handled the choice, and its local file name is
            // used when it returned a document. Retry falls back to the local save dialog. Cancel
            // keeps this dialog open. Any other result continues with the default name.
            DialogResult eSaveAsDialogResult = Core.DMSManager.SaveAsDialog(oDocument, sFileToCreate, true, false, false, out oDmsDoc);

            switch (eSaveAsDialogResult)
            {
            case DialogResult.OK: // OK, handled
                if (oDmsDoc != null)
                    sFileToCreate = oDmsDoc.LocalFileName;
                break;
            case DialogResult.Retry:
                if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                {
                    DialogResult = DialogResult.None;
                    return;
                }

                sFileToCreate = saveFileDialog.FileName;
                break;
            case DialogResult.Cancel:
                DialogResult = DialogResult.None;
                return;
            }
            
            List<int> pages = GetPagesList();
            // An empty page selection shows a message, checks any document management document
            // back in, and keeps the dialog open.
            if (pages.Count == 0) {
                using (DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Msg) {
                    Statement = Resources.StrErrNoPagesToSummarize 
                })
                    msg.ShowDialog(this);

                if (oDmsDoc != null)
                    oDmsDoc.CheckInCommentDlg(-1);

                DialogResult = DialogResult.None;
                return;
            }
            
            // Every option is copied from the controls, so the summarizer does not depend on this
            // dialog staying open.
            CSVSummarizer oCSV = new CSVSummarizer(sFileToCreate, pages);
            oCSV.ExcludeFilteredMarkups = checkBoxExcludeFilteredMarkups.Checked;
            oCSV.ExcludeHiddenColumns = checkBoxExcludeHiddenColumns.Checked;
            oCSV.IncludeColumnHeaders = checkBoxIncludeColumnHeaders.Checked;
            oCSV.OpenFile = checkBoxOpenFileAfterCreation.Checked;
            oCSV.IncludeIDColumns = checkBoxIncludeIDColumns.Checked;
            oCSV.IncludeTotals = comboBoxIncludeTotals.SelectedIndex;
            // DoAsyncProcess reads m_oSummarizer, so it must be set before ProcessSummary.
            m_oSummarizer = oCSV;

            // Preferences are saved before processing, so they are kept whatever the run's
            // outcome.
            SaveSettings();
            ProcessSummary();
            

            // The document management check-in runs after processing, whether it succeeded or was
            // cancelled.
            if (oDmsDoc != null)
                oDmsDoc.CheckInCommentDlg(-1);
        }

        /// <summary>
        /// Handles the Check Box Check Changed Event
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">Event Arguments</param>
        private void CheckBoxIncludeTotals_Checked(object sender, System.EventArgs e)
        {
            // Wired to the totals combo's SelectedIndexChanged. It restores the remembered header
            // choice and re-enables the checkbox. Setting Checked raises CheckedChanged, which
            // stores the same value back.
            checkBoxIncludeColumnHeaders.Checked = m_bIncludeColumnHeaders;
            checkBoxIncludeColumnHeaders.Enabled = true;
        }

        /// <summary>
        /// Handles the Check Box Check Changed Event
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">Event Arguments</param>
        private void CheckBoxIncludeTotals_CheckChanged(object sender, System.EventArgs e)
        {
            // Wired to the header checkbox's CheckedChanged, so a user change is remembered for
            // the next totals change.
            m_bIncludeColumnHeaders = checkBoxIncludeColumnHeaders.Checked;
        }

        #region Dispose & InitializeComponent

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases this subclass's own designer container, then the base releases its own
            // container and the progress dialog.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCSVSummary));
            this.groupBoxCSVOptions = new System.Windows.Forms.GroupBox();
            this.comboBoxIncludeTotals = new System.Windows.Forms.ComboBox();
            this.labelInclude = new System.Windows.Forms.Label();
            this.checkBoxIncludeIDColumns = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenFileAfterCreation = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeColumnHeaders = new System.Windows.Forms.CheckBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBoxPageRange.SuspendLayout();
            this.groupBoxSummaryOptions.SuspendLayout();
            this.groupBoxCSVOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            // 
            // groupBoxSummaryOptions
            // 
            resources.ApplyResources(this.groupBoxSummaryOptions, "groupBoxSummaryOptions");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // comboBoxPages
            // 
            resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OnOKButton_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxCSVOptions
            // 
            resources.ApplyResources(this.groupBoxCSVOptions, "groupBoxCSVOptions");
            this.groupBoxCSVOptions.Controls.Add(this.comboBoxIncludeTotals);
            this.groupBoxCSVOptions.Controls.Add(this.labelInclude);
            this.groupBoxCSVOptions.Controls.Add(this.checkBoxIncludeIDColumns);
            this.groupBoxCSVOptions.Controls.Add(this.checkBoxOpenFileAfterCreation);
            this.groupBoxCSVOptions.Controls.Add(this.checkBoxIncludeColumnHeaders);
            this.groupBoxCSVOptions.Name = "groupBoxCSVOptions";
            this.groupBoxCSVOptions.TabStop = false;
            // 
            // comboBoxIncludeTotals
            // 
            this.comboBoxIncludeTotals.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIncludeTotals.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxIncludeTotals, "comboBoxIncludeTotals");
            this.comboBoxIncludeTotals.Name = "comboBoxIncludeTotals";
            this.comboBoxIncludeTotals.SelectedIndexChanged += new System.EventHandler(this.CheckBoxIncludeTotals_Checked);
            // 
            // labelInclude
            // 
            resources.ApplyResources(this.labelInclude, "labelInclude");
            this.labelInclude.Name = "labelInclude";
            // 
            // checkBoxIncludeIDColumns
            // 
            resources.ApplyResources(this.checkBoxIncludeIDColumns, "checkBoxIncludeIDColumns");
            this.checkBoxIncludeIDColumns.Name = "checkBoxIncludeIDColumns";
            this.checkBoxIncludeIDColumns.UseVisualStyleBackColor = true;
            // 
            // checkBoxOpenFileAfterCreation
            // 
            resources.ApplyResources(this.checkBoxOpenFileAfterCreation, "checkBoxOpenFileAfterCreation");
            this.checkBoxOpenFileAfterCreation.Name = "checkBoxOpenFileAfterCreation";
            this.checkBoxOpenFileAfterCreation.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeColumnHeaders
            // 
            resources.ApplyResources(this.checkBoxIncludeColumnHeaders, "checkBoxIncludeColumnHeaders");
            this.checkBoxIncludeColumnHeaders.Checked = true;
            this.checkBoxIncludeColumnHeaders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIncludeColumnHeaders.Name = "checkBoxIncludeColumnHeaders";
            this.checkBoxIncludeColumnHeaders.UseVisualStyleBackColor = true;
            this.checkBoxIncludeColumnHeaders.CheckedChanged += new System.EventHandler(this.CheckBoxIncludeTotals_CheckChanged);
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // DialogCSVSummary
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxCSVOptions);
            this.Name = "DialogCSVSummary";
            this.Controls.SetChildIndex(this.groupBoxCSVOptions, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.groupBoxSummaryOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxSummaryOptions.ResumeLayout(false);
            this.groupBoxSummaryOptions.PerformLayout();
            this.groupBoxCSVOptions.ResumeLayout(false);
            this.groupBoxCSVOptions.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
