/*
 * Provides the shared base for the markup summary dialogs. ShowSummaryDialog picks the concrete
 * dialog for a SummaryTypeEnum, initializes it with the active document and page, shows it, and
 * hands back its summarizer on OK. Derived dialogs set m_oSummarizer and call ProcessSummary,
 * which shows a progress dialog whose events reach ProgressHandle, ProgressCancelHandle and
 * ProgressCloseHandle. ProgressHandle walks the markup tree view, feeds each top-level group's
 * matching annotations to the summarizer, and then ends or cancels it. m_bCanceled, m_bSuccess and
 * the progress values are shared among these handlers, the public progress methods and the derived
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util.Report;
using Mirilix.Properties;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Markup.Summary;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
    /// <summary>
    /// Summary Wrapper.
    /// </summary>
    public class DialogMarkupSummary : DialogPageManBase, IReportTracker
    {
        /// <summary>
        /// Summary types.
        /// </summary>
        public enum SummaryTypeEnum
        {
            /// <summary>
            /// These values select the concrete dialog in ShowSummaryDialog.
            /// </summary>
            CSV = 0,
            XML = 1,
            PDF = 2,
            Print = 3
        }

        private delegate bool FocusHandler();

        #region Shared Functions

        /// <summary>
        /// Returns the Summary resulting from the dialog.
        /// </summary>
        /// <param name="pType">Summary Type.</param>
        /// <param name="pDockTabMarkup">Markup Dock Tab.</param>
        /// <param name="pSelectedPages">List of selected pages indexes.</param>
        /// <param name="pSummarizer">The Summarizer setup for this summary.</param>
        /// <returns>The resulting dialog result.</returns>
        public static DialogResult ShowSummaryDialog(SummaryTypeEnum pType, DockTabMarkup pDockTabMarkup, List<int> pSelectedPages, out ASummarizer pSummarizer)
        {
            DialogMarkupSummary dlg = null;
            pSummarizer = null;

            // A value outside the enum creates no dialog, so the method returns DialogResult.None
            // and pSummarizer stays null.
            switch (pType)
            {
            case SummaryTypeEnum.CSV:   dlg = new DialogCSVSummary(); break;
            case SummaryTypeEnum.XML:   dlg = new DialogXMLSummary2(); break;
            case SummaryTypeEnum.PDF:   dlg = new DialogPDFSummary(); break;
            case SummaryTypeEnum.Print: dlg = new DialogPrintSummary(); break;
            }

            DialogResult toReturn = DialogResult.None;
            if (dlg != null)
            {
                DocumentContext context = Redline.Core.ActiveDocumentContext;
                // The document and the index of its active page come from the core's active
                // context.
                dlg.Init(context.Document, context.ActivePage.Index, pSelectedPages);

                toReturn = dlg.ShowDialog(Redline.Core.ParentWindow);

                // The summarizer is handed out only on OK and is read before Dispose.
                if (toReturn == DialogResult.OK)
                {
                    pSummarizer = dlg.Summarizer;
                }
                // Dispose also disposes the progress dialog through this class's override.
                dlg.Dispose();
            }

            return toReturn;
        }

        #endregion

        #region Members

        /// <summary>Reference to the Summarizer.</summary>
        protected ASummarizer m_oSummarizer;

        /// <summary>Returns the Summarizer created.</summary>
        internal ASummarizer Summarizer { get { return m_oSummarizer; } }

        /// <summary>Dialog with progress indicator.</summary>
        protected DialogProgress m_oDialogProgress;

        /// <summary>Reference to Markup dock tab.</summary>
        protected DockTabMarkup m_oDockTabMarkup;

        /// <summary>Keep track of cancel state.</summary>
        private bool m_bCanceled = false;
        
        /// <summary>Progress indicator values.</summary>
        private float m_fProgressFactor = 0.0f;
        /// <summary>Progress indicator values.</summary>
        private float m_fProgress = 0.0f;

        /// <summary>
        /// Returns true if summary was canceled by user.
        /// </summary>
        public bool Canceled { get { return m_bCanceled; } }

        /// <summary>Progress success state.</summary>
        protected bool m_bSuccess = false;

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Page range group.</summary>
        protected GroupBox groupBoxPageRange;
        /// <summary>Summary options group.</summary>
        protected GroupBox groupBoxSummaryOptions;
        /// <summary>Exclude filtered markups option.</summary>
        protected CheckBox checkBoxExcludeFilteredMarkups;
        /// <summary>Exclude hidden columns option.</summary>
        protected CheckBox checkBoxExcludeHiddenColumns;
        /// <summary>Format numbers option, created by derived classes.</summary>
        protected CheckBox checkBoxFormatNumbers;

        #endregion

        #region Properties

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogMarkupSummary() : base()
        {
            // Creates only the shared controls; checkBoxFormatNumbers is left to derived classes.
            InitializeComponent();
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Loads settings from the preferences.
        /// </summary>
        protected virtual void LoadSettings()
        {
            // Load summary preferences.
            checkBoxExcludeFilteredMarkups.Checked    = DradeZa.APreferences.Keg.MarkupSummaryExcludeFilteredMarkups;
            checkBoxExcludeHiddenColumns.Checked      = DradeZa.APreferences.Keg.MarkupSummaryExcludeHiddenColumns;

            // Keep this here for backwards compatibility.
            if (checkBoxFormatNumbers != null)
            {
                // checkBoxFormatNumbers is created only by derived dialogs, so the guard lets a
                // dialog without it load the other settings.
                checkBoxFormatNumbers.Checked = DradeZa.APreferences.Keg.MarkupSummaryFormatNumbers;
            }
        }

        /// <summary>Saves Preference.</summary>
        protected virtual void SaveSettings()
        {
            DradeZa.APreferences.Keg.MarkupSummaryExcludeFilteredMarkups = checkBoxExcludeFilteredMarkups.Checked;
            DradeZa.APreferences.Keg.MarkupSummaryExcludeHiddenColumns   = checkBoxExcludeHiddenColumns.Checked;

            // Keep this here for backwards compatibility.
            if (checkBoxFormatNumbers != null)
            {
                // Same guard as in LoadSettings, for dialogs that have no format-numbers checkbox.
                DradeZa.APreferences.Keg.MarkupSummaryFormatNumbers = checkBoxFormatNumbers.Checked;
            }
        }

        /// <summary>
        /// Initialize method called from base class.
        /// </summary>
        /// <param name="pActiveDocument">Active Document.</param>
        /// <param name="pActivePage">Active Page.</param>
        /// <param name="pSelectedPages">Selected Pages.</param>
        public override bool Init(Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            m_bRequiresSave = false;

            base.Init(pActiveDocument, pActivePage, pSelectedPages);

            // ProgressHandle reads this tab's TLView, so the tab supplies the tree that is
            // summarized.
            m_oDockTabMarkup = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
            // If Init runs again, the previous progress dialog is disposed before a new one gets
            // its handlers.
            if (m_oDialogProgress != null)
            {
                m_oDialogProgress.Dispose();
            }
            m_oDialogProgress = new DialogProgress();
            m_oDialogProgress.Abortable = false;
            m_oDialogProgress.OnProgressProcess += new DialogProgress.ProgressProcess(ProgressHandle);
            m_oDialogProgress.OnProgressCancel  += new DialogProgress.ProgressProcess(ProgressCancelHandle);
            m_oDialogProgress.OnProgressClose   += new DialogProgress.ProgressProcess(ProgressCloseHandle);

            // Runs last, after base.Init; virtual dispatch reaches the derived override, whose
            // controls already exist from its constructor.
            LoadSettings();

            return true;
        }

        /// <summary>
        /// Progress indicator close handler.
        /// </summary>
        private void ProgressCloseHandle(DialogProgress pDialog)
        {
            // Removal works with new delegate instances because delegates compare by target and
            // method, so the progress dialog keeps no reference to this form's handlers.
            pDialog.OnProgressProcess -= new DialogProgress.ProgressProcess(ProgressHandle);
            pDialog.OnProgressClose   -= new DialogProgress.ProgressProcess(ProgressCloseHandle);
            pDialog.OnProgressCancel  -= new DialogProgress.ProgressProcess(ProgressCancelHandle);
        }

        /// <summary>
        /// Progress indicator cancel handler.
        /// </summary>
        private void ProgressCancelHandle(DialogProgress pDialog)
        {
            // The flag is only polled inside ProgressHandle's loops, so cancelling takes effect at
            // the next node, not at once.
            m_bCanceled = true;

            // Code to Set Wait cursor from a non-UI thread on Form.
            if (Redline.Core.ParentWindow is Control)
            {
                ((Control)Redline.Core.ParentWindow).UseWaitCursor = true;
            }
        }

        /// <summary>
        /// Progress indicator callback routine.
        /// </summary>
        private void ProgressHandle(DialogProgress pDialog)
        {
            TLView oView = m_oDockTabMarkup.TLView;

            // With no summarizer the handler does nothing else and leaves m_bSuccess true.
            m_bSuccess = true;

            if (m_oSummarizer != null)
            {
                try
                {
                    // Paired with ResumeRebuild in the finally block, so the view resumes even if
                    // the summarizer throws.
                    oView.SuspendRebuild();

                    // If Begin fails, the loop, PostProcess and End are skipped; the finally block
                    // still resumes the view and rebuilds the list.
                    m_bSuccess = m_oSummarizer.Begin(oView);
                    if (m_bSuccess)
                    {
                        List<int> oPages = m_oSummarizer.Pages;

                        // Process each top-level item separately. This will allow the
                        // summarizer to put distinguish the groups.
                        List<TLNode> children = oView.Nodes;
                        // Each top-level node is one group and is passed to the summarizer on its
                        // own.
                        foreach (TLNode tlNode in children)
                        {
                            if (m_bCanceled)
                            {
                                break;
                            }

                            List<TLNode> toAdd = new List<TLNode>();

                            // Add each child in the tree.
                            foreach (TLNode child in tlNode.Children)
                            {
                                if (m_bCanceled)
                                {
                                    break;
                                }
                                // Children whose Tag is not an Annotation are skipped.
                                Annotation annot = child.Tag as Annotation;
                                if (annot != null)
                                {
                                    // Only annotations on the summarizer's pages count, e.g. with
                                    // Pages [0, 2] an annotation on page index 1 is left out.
                                    bool bInSelectedPages = oPages.Contains(annot.Page.Index);
                                    // False only when exclusion is on and the annotation is
                                    // filtered; otherwise filtered markups are kept.
                                    bool bNotFiltered = !(m_oSummarizer.ExcludeFilteredMarkups && annot.Filtered);

                                    if (bInSelectedPages && bNotFiltered)
                                    {
                                        toAdd.Add(child);
                                    }
                                }
                            }

                            // A group with no matching children is not sent to the summarizer, and
                            // a cancel during collection drops the partial group.
                            if ((toAdd.Count > 0) && (!m_bCanceled))
                            {
                                // UseInternationalVersion chooses which of the summarizer's two
                                // tree methods receives the group.
                                if (!m_oSummarizer.UseInternationalVersion)
                                {
                                    m_oSummarizer.ProcessTree(oView, tlNode as TLTree, toAdd);
                                }
                                else
                                {
                                    m_oSummarizer.ProcessTreeInternationalized(oView, tlNode as TLTree, toAdd);
                                }
                            }
                        }

                        // PostProcess's result replaces the success flag; it also runs after a
                        // cancel broke the loop, and the finally block then overrides it.
                        m_bSuccess = m_oSummarizer.PostProcess();
                    }
                }
                finally
                {
                    // Code to Set Wait cursor from a non-UI thread on Form.
                    if (m_bCanceled)
                    {
                        // The cancel handler set the wait cursor on the parent window; here it is
                        // cleared through the control found from that window's handle.
                        Control oControl = Control.FromHandle(Redline.Core.ParentWindow.Handle);
                        if (oControl != null)
                        {
                            oControl.UseWaitCursor = false;
                        }

                        m_bSuccess = false;
                        // Success is forced false before the summarizer is told to cancel.
                        m_oSummarizer.Cancel();

                        // End on the same thread as the main form so we can rollback any changes.
                        DialogResult = DialogResult.Cancel;
                    }
                    else if (m_bSuccess)
                    {
                        // On a run that was not cancelled, End's result is the final outcome the
                        // derived dialog reads.
                        m_bSuccess = m_oSummarizer.End();
                    }

                    oView.ResumeRebuild();
                    // The markup list is rebuilt for the active document context through the core
                    // invoker, whatever the outcome.
                    Redline.Core.GetInvoker().Invoke(new HandlerDocumentContext(m_oDockTabMarkup.RebuildMarkupList), new object[] { Redline.Core.ActiveDocumentContext});
                }
            }
        }
        #endregion

        #region Base Methods

        /// <summary>
        /// Processes the summary request.
        /// </summary>
        protected void ProcessSummary()
        {
            // The message comes from the virtual ProgressMessage, so each derived dialog shows its
            // own text.
            m_oDialogProgress.Message = ProgressMessage;

            // A false result returns without showing the progress dialog, leaving m_bSuccess at
            // its previous value.
            if (!RunProcessInit())
            {
                return;
            }

            // Modal, so this call returns only after the progress dialog closes.
            m_oDialogProgress.ShowDialog(this);
        }

        /// <summary>Overriden by derived classes.</summary>
        protected virtual string ProgressMessage { get { return Mirilix.Properties.Resources.StrGeneratingSummary; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the progress dialog.
        /// </summary>
        public void UpdateProgress()
        {
            // Progress grows by the factor set in ResetProgress, e.g. ResetProgress(0.25f)
            // followed by four calls gives 0.25, 0.5, 0.75 and 1.0.
            m_fProgress += m_fProgressFactor;
            m_oDialogProgress.Progress = m_fProgress;
        }

        /// <summary>
        /// Resets the Progress.
        /// </summary>
        public void ResetProgress(float pFactor)
        {
            // Sets the step for later UpdateProgress calls and restarts the running total from
            // zero.
            m_fProgressFactor = pFactor;
            m_fProgress = 0.0f;
        }

        /// <summary>
        /// Sets the progress text.
        /// </summary>
        public void SetProgressText(string pText)
        {
            // Replaces the message first set from ProgressMessage in ProcessSummary.
            m_oDialogProgress.Message = pText;
        }

        #endregion

        #region Dispose

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The progress dialog is created in Init, not by the designer, so it is disposed here
            // separately.
            if (disposing && (m_oDialogProgress != null))
            {
                m_oDialogProgress.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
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
    }
}
