/*
 * Dialog that cleanses the content of chosen pages across one or more documents, with options
 * taken from check boxes. Init wires a progress dialog and a document progress event. The OK
 * button counts the pages, builds the options and shows the progress dialog, which runs
 * DoCleansePages. Each document is cleansed inside its own transaction, which is ended on success
 * or cancelled on failure or abort. A static abort flag set by the cancel handler stops the page
 * loop. Progress reports are filtered by an ID so only this cleanse moves the bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Util;
using Mirilix.Utilities;
using System.IO;
using DradeZa.PDFGraphics.Cleanse;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    public class DialogCleanseContent : DialogPageManBase
    {
        private delegate void AbortTransEvent(bool pUndoEdit);

        /// <summary>
        /// Created once per process. It is passed to each page's cleanse call and checked in
        /// Documents_OnProgressPage, so progress reports from other operations are ignored.
        /// </summary>
        private static int gCleansePageProgID = UniqueID.Get();
        private DialogProgress mDiagProgress;
        private bool mProcessing;
        /// <summary>
        /// Share of the progress bar per page, set to 1 divided by the total page count before each
        /// run.
        /// </summary>
        private float mProgressStep;
        /// <summary>
        /// Number of pages whose progress reports have finished. It is advanced when reports move
        /// on to a new page.
        /// </summary>
        private int mPageCounter;
        /// <summary>
        /// Page whose progress was last reported. The cancel handler aborts its drawing.
        /// </summary>
        private Page mCurrentProcessingPage;
        private PDFContentCleanseOptions mCleanseOptions;
        /// <summary>
        /// Static because the static ApplyCleansePages reads it. It is reset to false in
        /// buttonOK_Click before each run, so an earlier cancel does not block the next run.
        /// </summary>
        private static bool mCleansePagesAbort = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxPageRange;
        private System.Windows.Forms.GroupBox groupBoxCleanseOptions;
        private System.Windows.Forms.CheckBox checkBoxProcessWipeoutsTextmasksOLEObj;
        private System.Windows.Forms.CheckBox checkBoxRemoveTextClipping;
        private System.Windows.Forms.CheckBox checkBoxRemoveSolidColorImages;
        private System.Windows.Forms.CheckBox checkBoxFixStripedImageTransparency;
        private System.Windows.Forms.Label labelPreviewFileName;
        private System.Windows.Forms.Panel panelNavigation;
        private System.Windows.Forms.ToolStrip toolStripNavigation;
        private System.Windows.Forms.ToolStripButton toolStripButtonFirst;
        private System.Windows.Forms.ToolStripButton toolStripButtonLast;
        private System.Windows.Forms.Button buttonBatch;
        private System.Windows.Forms.ToolTip mToolTip;
        private System.Windows.Forms.LinkLabel linkLabelPreviewPageRange;
        private System.Windows.Forms.CheckBox checkBoxCombineStripedImages;



        public DialogCleanseContent()
        {
            InitializeComponent();
            toolStripNavigation.BackColor = SystemColors.Control;
            toolStripNavigation.Renderer = new FormsUtil.NorraReltripRenderer();
        }

        /// <summary>
        /// Returns false and releases resources if the base initialisation fails. Otherwise it
        /// hooks the progress dialog's process, cancel and close events and the documents' progress
        /// event before the first display refresh.
        /// </summary>
        internal override bool Init(Redline pRedline, 
            Document pActiveDocument, 
            int pActivePage,
            List<int> pSelectedPages)
        {
            this.Text = Properties.Resources.CLEANSE_TITLE;

            if (!base.Init(pRedline, pActiveDocument, pActivePage,pSelectedPages))
            {
                CleanUp();
                return false;
            }

            // prepare the progress dialog box
            mDiagProgress = new DialogProgress();
            mDiagProgress.Abortable = false;
            mDiagProgress.OnProgressProcess += new DialogProgress.ProgressProcess(DoCleansePages);
            mDiagProgress.OnProgressCancel += new DialogProgress.ProgressProcess(mDiagProgress_OnProgressCancel);
            mDiagProgress.OnProgressClose += new DialogProgress.ProgressProcess(mDiagProgress_OnProgressClose);
            // This subscription is removed both when the progress dialog closes and when this form
            // closes. Removing a handler that is no longer attached has no effect, so running both
            // removals is harmless.
            m_oRedline.Documents.OnProgressLoad += new Documents.ProgressPageHandler(Documents_OnProgressPage);

            RefreshDisplay();

            return true;
        }

        /// <summary>
        /// Builds the file label from the zero-based item index plus one. For example, index 1 of 3
        /// items shows "[ 2 … 3 ]" followed by the file name only, and the tooltip holds the full
        /// path. The navigation buttons are enabled only when a previous or next item exists.
        /// </summary>
        protected override void RefreshDisplay()
        {
            // refreshes the display to show the selected pages
            StringBuilder sb = new StringBuilder();
            sb.Append(Properties.Resources.CURRENT_FILE);
            sb.Append(" [ ");
            sb.Append(DocItemIndex + 1);
            sb.Append(' ');
            sb.Append(Properties.Resources.TEXT_DOCUMENTS_OF);
            sb.Append(' ');
            sb.Append(DocItemListCount);
            sb.Append(" ] :  ");
            sb.Append(Path.GetFileName(m_oCurrentDocItem.FileName));

            linkLabelPreviewPageRange.Text = FormsUtil.ParsePageListToRanges(
                m_oCurrentDocItem.Pages, Properties.Resources.PAGES_IN_DOCUMENT, ")");
            labelPreviewFileName.Text = sb.ToString();
            mToolTip.SetToolTip(labelPreviewFileName, m_oCurrentDocItem.FileName);

            toolStripButtonFirst.Enabled = DocItemListCanGoPrevious;
            toolStripButtonLast.Enabled = DocItemListCanGoNext;

            base.RefreshDisplay();
        }

        /// <summary>
        /// Disposes the progress dialog if Init created one. This is called after a failed Init and
        /// after processing returns in buttonOK_Click.
        /// </summary>
        protected override void CleanUp()
        {
            if (mDiagProgress != null)
                mDiagProgress.Dispose();

            base.CleanUp();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // m_oRedline is checked because the form can close without Init having set it.
            if (m_oRedline != null)
                m_oRedline.Documents.OnProgressLoad -= new Documents.ProgressPageHandler(Documents_OnProgressPage);
            base.OnFormClosed(e);
        }

        #region Events

        /// <summary>
        /// Detaches every handler Init attached once the progress dialog closes, so later document
        /// progress events no longer reach this dialog.
        /// </summary>
        private void mDiagProgress_OnProgressClose()
        {
            mDiagProgress.OnProgressProcess -= new DialogProgress.ProgressProcess(DoCleansePages);
            mDiagProgress.OnProgressCancel -= new DialogProgress.ProgressProcess(mDiagProgress_OnProgressCancel);
            mDiagProgress.OnProgressClose -= new DialogProgress.ProgressProcess(mDiagProgress_OnProgressClose);
            m_oRedline.Documents.OnProgressLoad -= new Documents.ProgressPageHandler(Documents_OnProgressPage);
        }

        /// <summary>
        /// Setting DialogResult to None keeps the dialog open. This happens when no page is
        /// selected in any document, or when the user does not confirm the warning shown while
        /// temporary documents exist.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            int pages = 0;
            foreach (PageRangeDocItem pr in DocItemList)
                pages += pr.Pages.Count;

            if (pages == 0)
            {
                DialogMessage msg = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Msg);
                msg.Statement = Properties.Resources.MSG_NOTHING_TO_PROCESS;
                msg.ShowDialog(this);

                this.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }

            if (base.TmpDocuments.Count > 0)
            {
                string msg = Properties.Resources.MSG_MULIT_MOD_OF_SAME_DOC;
                if (this.m_oRedline.m_oMsg.ShowDialog(DialogMessage.DialogMessageEnum.Msg, msg, "CleanseMuiltiModMsg", true) != DialogResult.OK)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }
            }

            mDiagProgress.Message = Properties.Resources.MSG_PROCESSING;
            mProcessing = false;
            // pages is at least 1 here because zero returned earlier, so the division is defined.
            // For example, 4 pages give a step of 0.25.
            mProgressStep = 1.0F / pages;
            mPageCounter = 0;
            mCleansePagesAbort = false;
            // Options are copied from the check boxes once, before processing starts, so the
            // cleanse uses the settings as they were when OK was pressed.
            mCleanseOptions = new PDFContentCleanseOptions();
            mCleanseOptions.ProcessMasks = checkBoxProcessWipeoutsTextmasksOLEObj.Checked;
            mCleanseOptions.FixStripedImageTransparency = checkBoxFixStripedImageTransparency.Checked;
            mCleanseOptions.CombineStripedImages = checkBoxCombineStripedImages.Checked;
            mCleanseOptions.OptimizeSolidColorImages = checkBoxRemoveSolidColorImages.Checked;
            mCleanseOptions.RemoveTextClipping = checkBoxRemoveTextClipping.Checked;
            mDiagProgress.ShowDialog(this);

            // Runs after the modal progress dialog returns, which is after DoCleansePages has
            // finished.
            CleanUp();
        }

        /// <summary>
        /// Called by the progress dialog. Items with no pages are skipped. The loop stops at the
        /// first document whose cleanse fails or is aborted, so later documents are not touched,
        /// while earlier documents keep their ended transactions.
        /// </summary>
        private void DoCleansePages()
        {
            mCurrentProcessingPage = null;
                    
            foreach (PageRangeDocItem pr in DocItemList)
            {
                if (pr.Pages.Count == 0)
                    continue;

                Document doc = pr.Document;
                List<int> pages = pr.Pages;

                doc.TransactionStart(
                    Properties.Resources.CLEANSE_PAGES,
                    DocTransRebuildEnum.TransRebuildPagePositionAndMetric,
                    null);

                try
                {
                    // Resetting the flag before the call means an exception escaping
                    // ApplyCleansePages leaves it false, and the finally block then cancels the
                    // transaction instead of ending it.
                    mProcessing = false;
                    mProcessing = ApplyCleansePages(m_oRedline, doc, pages,
                        gCleansePageProgID, mCleanseOptions);
                }
                finally
                {
                    if (mProcessing)
                    {
                        doc.TransactionEnd();
                    }
                    else
                    {
                        doc.TransactionCancelInvoke(m_oRedline, true);
                    }
                }

                if (!mProcessing)
                    break;
            }
        }



        /// <summary>
        /// Aborts drawing of the page in progress and sets the static flag. ApplyCleansePages then
        /// skips the remaining pages and returns false, and DoCleansePages cancels that document's
        /// transaction.
        /// </summary>
        private void mDiagProgress_OnProgressCancel()
        {
            if (mCurrentProcessingPage != null)
                mCurrentProcessingPage.AbortDrawing(true);

            mCleansePagesAbort = true;
            mProcessing = false;
        }

        /// <summary>
        /// When reports switch to a new page, the counter advances, except for the very first page.
        /// With 4 pages, a report of 0.5 while the counter is 2 sets the bar to (0.5 + 2) × 0.25 =
        /// 0.625.
        /// </summary>
        private void Documents_OnProgressPage(Page pPage, float pProgress, int pID)
        {
            if (pID != gCleansePageProgID)
                return;

            if (pPage != mCurrentProcessingPage)
            {
                if (mCurrentProcessingPage != null)
                    mPageCounter++;
                mCurrentProcessingPage = pPage;
            }
            mDiagProgress.Progress = (pProgress + mPageCounter) * mProgressStep;
        }

        /// <summary>
        /// Cleanses the listed page indices of pDoc in order. The abort flag is checked before each
        /// page, so a cancel skips all later pages. The method returns false on a null document, on
        /// abort or on any exception. Exceptions are reported to the log and shown as an error
        /// message through pRedline.Invoke.
        /// </summary>
        public static bool ApplyCleansePages(Redline pRedline, 
            Document pDoc, List<int> pages, 
            int pProgressID,
            PDFContentCleanseOptions cleanseOptions)
        {
            try
            {
                if (pDoc == null)
                    return false;

                for (int j = 0; j < pages.Count; j++)
                {
                    if (!mCleansePagesAbort)
                    {
                        // The values in pages are used directly as indices into the document's
                        // page collection.
                        Page page = pDoc.DocCatalog.Pages[pages[j]];

                        page.CleansContent(cleanseOptions, pProgressID);
                    }
                }

                return !mCleansePagesAbort;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                pRedline.Invoke(new Redline.RedlineHandlerString(pRedline.DoErrorMessage), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Despite the button's name, this moves to the previous document item, then refreshes the
        /// label and button states.
        /// </summary>
        private void toolStripButtonFirst_Click(object sender, EventArgs e)
        {
            DocItemPrevious();
            RefreshDisplay();
        }

        /// <summary>
        /// Despite the button's name, this moves to the next document item, then refreshes the
        /// label and button states.
        /// </summary>
        private void toolStripButtonLast_Click(object sender, EventArgs e)
        {
            DocItemNext();
            RefreshDisplay();
        }

        /// <summary>
        /// Calls ShowPageRange with its first flag set, unlike the link label handler, then
        /// refreshes so the label shows the edited page lists.
        /// </summary>
        private void buttonBatch_Click(object sender, EventArgs e)
        {
            ShowPageRange(this, true, false);
            RefreshDisplay();
        }

        private void linkLabelPreviewPageRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowPageRange(this, false, false);
            RefreshDisplay();
        }
        #endregion

        #region Initialize
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every cleanse option starts checked except text clipping removal. The method also
        /// applies resources to controls inherited from the base dialog and sets their stacking
        /// order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCleanseContent));
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.labelPreviewFileName = new System.Windows.Forms.Label();
            this.linkLabelPreviewPageRange = new System.Windows.Forms.LinkLabel();
            this.panelNavigation = new System.Windows.Forms.Panel();
            this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
            this.groupBoxCleanseOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxCombineStripedImages = new System.Windows.Forms.CheckBox();
            this.checkBoxRemoveSolidColorImages = new System.Windows.Forms.CheckBox();
            this.checkBoxFixStripedImageTransparency = new System.Windows.Forms.CheckBox();
            this.checkBoxRemoveTextClipping = new System.Windows.Forms.CheckBox();
            this.checkBoxProcessWipeoutsTextmasksOLEObj = new System.Windows.Forms.CheckBox();
            this.buttonBatch = new System.Windows.Forms.Button();
            this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxPageRange.SuspendLayout();
            this.panelNavigation.SuspendLayout();
            this.toolStripNavigation.SuspendLayout();
            this.groupBoxCleanseOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // textBoxEndPage
            // 
            resources.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
            // 
            // labelPageTo
            // 
            resources.ApplyResources(this.labelPageTo, "labelPageTo");
            // 
            // textBoxStartPage
            // 
            resources.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonAllPages2
            // 
            resources.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Controls.Add(this.labelPreviewFileName);
            this.groupBoxPageRange.Controls.Add(this.linkLabelPreviewPageRange);
            this.groupBoxPageRange.Controls.Add(this.panelNavigation);
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // labelPreviewFileName
            // 
            this.labelPreviewFileName.AutoEllipsis = true;
            resources.ApplyResources(this.labelPreviewFileName, "labelPreviewFileName");
            this.labelPreviewFileName.Name = "labelPreviewFileName";
            // 
            // linkLabelPreviewPageRange
            // 
            resources.ApplyResources(this.linkLabelPreviewPageRange, "linkLabelPreviewPageRange");
            this.linkLabelPreviewPageRange.Name = "linkLabelPreviewPageRange";
            this.linkLabelPreviewPageRange.TabStop = true;
            this.linkLabelPreviewPageRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelPreviewPageRange_LinkClicked);
            // 
            // panelNavigation
            // 
            this.panelNavigation.Controls.Add(this.toolStripNavigation);
            resources.ApplyResources(this.panelNavigation, "panelNavigation");
            this.panelNavigation.Name = "panelNavigation";
            // 
            // toolStripNavigation
            // 
            resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
            this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.toolStripButtonFirst,
                this.toolStripButtonLast});
            this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripNavigation.Name = "toolStripNavigation";
            this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFirst.Image = Properties.Resources.NavigateFirst;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripButtonFirst_Click);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLast.Image = Properties.Resources.NavigateLast;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripButtonLast_Click);
            // 
            // groupBoxCleanseOptions
            // 
            resources.ApplyResources(this.groupBoxCleanseOptions, "groupBoxCleanseOptions");
            this.groupBoxCleanseOptions.Controls.Add(this.checkBoxCombineStripedImages);
            this.groupBoxCleanseOptions.Controls.Add(this.checkBoxRemoveSolidColorImages);
            this.groupBoxCleanseOptions.Controls.Add(this.checkBoxFixStripedImageTransparency);
            this.groupBoxCleanseOptions.Controls.Add(this.checkBoxRemoveTextClipping);
            this.groupBoxCleanseOptions.Controls.Add(this.checkBoxProcessWipeoutsTextmasksOLEObj);
            this.groupBoxCleanseOptions.Name = "groupBoxCleanseOptions";
            this.groupBoxCleanseOptions.TabStop = false;
            // 
            // checkBoxCombineStripedImages
            // 
            resources.ApplyResources(this.checkBoxCombineStripedImages, "checkBoxCombineStripedImages");
            this.checkBoxCombineStripedImages.Checked = true;
            this.checkBoxCombineStripedImages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCombineStripedImages.Name = "checkBoxCombineStripedImages";
            this.checkBoxCombineStripedImages.UseVisualStyleBackColor = true;
            // 
            // checkBoxRemoveSolidColorImages
            // 
            resources.ApplyResources(this.checkBoxRemoveSolidColorImages, "checkBoxRemoveSolidColorImages");
            this.checkBoxRemoveSolidColorImages.Checked = true;
            this.checkBoxRemoveSolidColorImages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRemoveSolidColorImages.Name = "checkBoxRemoveSolidColorImages";
            this.checkBoxRemoveSolidColorImages.UseVisualStyleBackColor = true;
            // 
            // checkBoxFixStripedImageTransparency
            // 
            resources.ApplyResources(this.checkBoxFixStripedImageTransparency, "checkBoxFixStripedImageTransparency");
            this.checkBoxFixStripedImageTransparency.Checked = true;
            this.checkBoxFixStripedImageTransparency.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFixStripedImageTransparency.Name = "checkBoxFixStripedImageTransparency";
            this.checkBoxFixStripedImageTransparency.UseVisualStyleBackColor = true;
            // 
            // checkBoxRemoveTextClipping
            // 
            resources.ApplyResources(this.checkBoxRemoveTextClipping, "checkBoxRemoveTextClipping");
            this.checkBoxRemoveTextClipping.Name = "checkBoxRemoveTextClipping";
            this.checkBoxRemoveTextClipping.UseVisualStyleBackColor = true;
            // 
            // checkBoxProcessWipeoutsTextmasksOLEObj
            // 
            resources.ApplyResources(this.checkBoxProcessWipeoutsTextmasksOLEObj, "checkBoxProcessWipeoutsTextmasksOLEObj");
            this.checkBoxProcessWipeoutsTextmasksOLEObj.Checked = true;
            this.checkBoxProcessWipeoutsTextmasksOLEObj.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxProcessWipeoutsTextmasksOLEObj.Name = "checkBoxProcessWipeoutsTextmasksOLEObj";
            this.checkBoxProcessWipeoutsTextmasksOLEObj.UseVisualStyleBackColor = true;
            // 
            // buttonBatch
            // 
            resources.ApplyResources(this.buttonBatch, "buttonBatch");
            this.buttonBatch.Name = "buttonBatch";
            this.buttonBatch.UseVisualStyleBackColor = true;
            this.buttonBatch.Click += new System.EventHandler(this.buttonBatch_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonBatch);
            this.Controls.Add(this.groupBoxCleanseOptions);
            this.Controls.Add(this.groupBoxPageRange);
            this.Name = "DialogCleanseContent";
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentPage, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.labelPageTo, 0);
            this.Controls.SetChildIndex(this.textBoxStartPage, 0);
            this.Controls.SetChildIndex(this.radioButtonPages, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.radioButtonAllPages2, 0);
            this.Controls.SetChildIndex(this.textBoxEndPage, 0);
            this.Controls.SetChildIndex(this.groupBoxCleanseOptions, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonBatch, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.panelNavigation.ResumeLayout(false);
            this.panelNavigation.PerformLayout();
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.groupBoxCleanseOptions.ResumeLayout(false);
            this.groupBoxCleanseOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Initialize
    }
}
