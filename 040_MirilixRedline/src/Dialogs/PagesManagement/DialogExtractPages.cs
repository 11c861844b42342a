/*
 * Copies a chosen set of pages into new PDF files, either one multi-page file or one file per
 * page, and can delete the pages from the source and open the results. The OK handler checks the
 * inputs, asks for the target folder or file name and builds the output name list. It then shows a
 * progress dialog, whose process callback runs the extraction, optionally inside an undoable
 * transaction. Progress reports from the shared Documents collection are filtered by this dialog's
 * ID and scaled across the output files. When the form closes, it opens the new files if the run
 * succeeded and the user asked for that.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using DradeZa;
    using DradeZa.Util;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog to extract pages from Document
    /// </summary>
    public class DialogExtractPages : DialogPageManBase
    {
        /// <summary>
        /// Taken once per type, so every instance of this dialog shares the same progress ID.
        /// </summary>
        private static readonly int DlgID = UniqueID.Get(); // Identifies the progress events raised for this Dialog
        private DialogProgress mdlgProgress;
        private List<string> mlstImagesFileName;
        private Document mcurrentDocProcessing;
        private bool mblnProcessSuccess;
        /// <summary>
        /// The fraction of the whole bar that each output file takes, such as 0.25 for four files.
        /// </summary>
        private float mdblProgressPerImage;
        /// <summary>
        /// Counts changes of the document being reported. It starts at -1 before a run, so the
        /// first report brings it to 0.
        /// </summary>
        private int mintImageDocCountFromDocChange;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBoxDeletePages;
        private CheckBox checkBoxSeparateFiles;
        private CheckBox checkBoxOpenFiles;
        private SaveFileDialog saveFileDialog;
        private GroupBox groupBoxPageRange;
        private GroupBox groupBoxOptions;
        private Button buttonDefaults;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DialogExtractPages()
        {
            mblnProcessSuccess = false;
            mdblProgressPerImage = 1.0f;
            mcurrentDocProcessing = null;
            mintImageDocCountFromDocChange = 0;

            InitializeComponent();
        }

        /// <summary>
        /// Initialize and setup dialog
        /// </summary>
        /// <param name="pRedline">Reference to Redline form</param>
        /// <param name="pActiveDocument">Active Document</param>
        /// <param name="pActivePage">Active Page</param>
        /// <param name="pSelectedPages">Selected pages</param>
        /// <returns>True if initialized without error</returns>
        internal override bool Init(Redline pRedline, Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            this.Text = Mirilix.Redline.Properties.Resources.ExtractPages;
            base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages);

            if (pSelectedPages == null)
            {
                // With no selection passed in, the page-range radio button is chosen instead.
                radioButtonPages.Checked = true;
            }

            // This runs before the saved preference is applied below, so that restore can check
            // the box while it stays disabled. The OK handler's own check catches that case.
            SetCheckPageDelete();

            mdlgProgress = new DialogProgress();
            mdlgProgress.OnProgressProcess += new DialogProgress.ProgressProcess(DoApplyProgress);
            mdlgProgress.OnProgressCancel += new DialogProgress.ProgressProcess(DoCancelProgress);
            mdlgProgress.OnProgressClose += new DialogProgress.ProgressProcess(InternalCloseEvent);
            // Subscribes to the shared Documents progress event. InternalCloseEvent removes this
            // and the three progress-dialog handlers again.
            m_oRedline.Documents.OnProgressDoc += new Documents.ProgressDocHandler(InternalApplyProgress);

            checkBoxDeletePages.Checked = PreferenceKeg.ExtractPagesDeletePageActer;
            checkBoxSeparateFiles.Checked = PreferenceKeg.ExtractPagesAsSeparateFiles;
            checkBoxOpenFiles.Checked = PreferenceKeg.ExtractPagesOpenFiles;
            return true;
        }

        /// <summary>
        /// Clean up Dialog
        /// </summary>
        protected override void CleanUp()
        {
            if (mdlgProgress != null)
            {
                // The progress dialog is disposed here and reference-cleared nowhere, so a second
                // OK would reuse a disposed instance.
                mdlgProgress.Dispose();
            }
            mcurrentDocProcessing = null;
            base.CleanUp();
        }

        private void InternalCloseEvent()
        {
            mdlgProgress.OnProgressProcess -= new DialogProgress.ProgressProcess(DoApplyProgress);
            mdlgProgress.OnProgressCancel -= new DialogProgress.ProgressProcess(DoCancelProgress);
            mdlgProgress.OnProgressClose -= new DialogProgress.ProgressProcess(InternalCloseEvent);
            // Removing a newly built delegate works because delegates with the same target and
            // method compare equal.
            m_oRedline.Documents.OnProgressDoc -= new Documents.ProgressDocHandler(InternalApplyProgress);
        }

        private void SetCheckPageDelete()
        {
            List<int> aList = GetPagesList();
            // Deleting every page would leave the source with no pages, so the option is disabled
            // and cleared whenever the selection covers them all.
            if (aList.Count >= m_oCurrentDocItem.Document.DocCatalog.Pages.Count)
            {
                checkBoxDeletePages.Enabled = false;
                checkBoxDeletePages.Checked = false;
            }
            else
            {
                checkBoxDeletePages.Enabled = true;
            }
        }

        #region OK BUTTON EVENT AND PROCESSING
        private void InternalOKButton(object sender, EventArgs e)
        {
            Document aDoc = m_oCurrentDocItem.Document;

            // The user can go on after this warning. Only Cancel stops the operation.
            if (aDoc.SecurityEnabled)
            {
                DialogMessage dlgMassage = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Warn,
                    Mirilix.Redline.Properties.Resources.OperationsDisabledByDocumentSecurity);
                dlgMassage.EnableCancel = true;
                if (dlgMassage.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }

            // Stops without comment if the action-busy check refuses to start.
            if (!m_oRedline.ActionBusy.ShowInProcess(this.Handle, false, Redline.PRODUCT_CODES, false))
            {
                return;
            }

            mlstImagesFileName = new List<string>(); // Build the file names

            List<int> aList = GetPagesList();
            if (aList.Count == 0)
            {
                DialogMessage aMsg = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Msg);
                aMsg.Statement = Resources.NoPagesSelected;
                aMsg.ShowDialog(this);
                // Setting DialogResult back to None keeps this click from closing the dialog, so
                // the user can correct the range.
                this.DialogResult = DialogResult.None;
                return;
            }

            // Checked again here because the checkbox can arrive checked from saved preferences.
            if (checkBoxDeletePages.Checked &&
                aList.Count >= aDoc.DocCatalog.Pages.Count)
            {
                m_oRedline.DoErrorMessage(Resources.CannotDeleteAllPagesFromDoc);
                this.DialogResult = DialogResult.None;
                return;
            }

            //folder where the pages we'll be created
            string folder = System.IO.Path.GetDirectoryName(aDoc.FileName);
            //filename without the extension from the original document
            string strInputPathBase = System.IO.Path.GetFileNameWithoutExtension(aDoc.FileName);

            if (checkBoxSeparateFiles.Checked)
            {
                //Build the images list
                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                folderDialog.SelectedPath = folder;
                folderDialog.Description = Resources.SelectFolderForNewFiles;
                folderDialog.ShowNewFolderButton = true;
                if (folderDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                // DoEvents lets the form repaint after the folder browser closes, before more
                // dialogs appear.
                Application.DoEvents();
                DialogQuestion aDlgQuestion = new DialogQuestion();
                aDlgQuestion.SetRedline(m_oRedline);
                folder = folderDialog.SelectedPath;

                string strPathInput = System.IO.Path.Combine(folder, strInputPathBase);
                bool blnExistOverWriteAll = false;
                foreach (int pgNum in aList)
                {
                    // Page indexes are zero-based, so index 2 of source "Report" becomes "Report
                    // 3.pdf" in the chosen folder.
                    string strPathOutput = strPathInput + " " + (pgNum + 1).ToString() + ".pdf";
                    if (!blnExistOverWriteAll && System.IO.File.Exists(strPathOutput))
                    {
                        //Ask to overwrite the existing file
                        string Msg = string.Format(Mirilix.Redline.Properties.Resources.OverwriteFileNameQuestion, strPathOutput);
                        aDlgQuestion.SetupQuestion(aDlgQuestion.Text, Msg, DialogQuestion.DialogQuestionEnum.Yes_YesAll_Cancel);
                        DialogResult dlgRes = aDlgQuestion.ShowDialog(this);
                        switch (dlgRes)
                        {
                            case DialogResult.Yes:
                                break;
                            case DialogResult.Cancel:
                                return;
                            // The question dialog's Ignore result acts as Yes to all: it stops
                            // later prompts. Any result not listed here adds the file as well.
                            case DialogResult.Ignore:
                                blnExistOverWriteAll = true;
                                break;
                        }
                    }
                    mlstImagesFileName.Add(strPathOutput);
                }
            }
            else // extract pages into multi-page pdf
            {
                string outputFilebase = System.IO.Path.Combine(folder, String.Format(Mirilix.Redline.Properties.Resources.ExtractFileName, strInputPathBase));
                string strPathOutput = outputFilebase + ".pdf";
                int count = 1;
                // Finds the first free name: the base name with ".pdf", then "base 1.pdf", "base
                // 2.pdf" and so on. The user can still change it in the save dialog.
                while (System.IO.File.Exists(strPathOutput)) 
                {
                    strPathOutput = outputFilebase + " " + count + ".pdf";
                    count++;
                }
                saveFileDialog.FileName = strPathOutput;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.SupportMultiDottedExtensions = true;
                if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                Application.DoEvents();
                strPathOutput = saveFileDialog.FileName;

                mlstImagesFileName.Add(strPathOutput);
            }

            mdlgProgress.Message = Mirilix.Redline.Properties.Resources.ExtractingPages;
            mblnProcessSuccess = false;
            // At least one file name exists at this point, since an empty page list already
            // returned, so this never divides by zero.
            mdblProgressPerImage = 1.0f / mlstImagesFileName.Count;
            mcurrentDocProcessing = null;
            mintImageDocCountFromDocChange = -1;
            // This blocks while the progress dialog calls DoApplyProgress. The preferences and
            // CleanUp below run only once it closes.
            mdlgProgress.ShowDialog(this);

            PreferenceKeg.ExtractPagesDeletePageActer = checkBoxDeletePages.Checked;
            PreferenceKeg.ExtractPagesAsSeparateFiles = checkBoxSeparateFiles.Checked;
            PreferenceKeg.ExtractPagesOpenFiles = checkBoxOpenFiles.Checked;
            CleanUp();
        }

        void InternalCloseEvent(object sender, FormClosedEventArgs e)
        {
            // This unsubscribes the same handler again, in case the progress-close event did not.
            m_oRedline.Documents.OnProgressDoc -= new Documents.ProgressDocHandler(InternalApplyProgress);
            Application.DoEvents();

            // Opens the new files only after a successful run. An open that fails with a PDF
            // format error is reported, and the remaining files are still tried.
            if (mblnProcessSuccess && checkBoxOpenFiles.Checked)
            {
                Documents.DocumentOpenResultEnu pOpenResult;
                foreach (string imageFileName in mlstImagesFileName)
                {
                    try
                    {
                        m_oRedline.Documents.Open(imageFileName, out pOpenResult);
                    }
                    catch (PDFFileFormateException pdfEx)
                    {
                        PDFUtil.Report.Err(pdfEx);
                        m_oRedline.DoErrorMessage(pdfEx.Message);
                    }
                }
            }
        }

        private void DoApplyProgress()
        {
            Document aDoc = m_oCurrentDocItem.Document;
            List<int> aList = GetPagesList();
            if (checkBoxDeletePages.Checked)
            {
                // Deleting pages changes the source, so the whole step runs inside a transaction
                // that can be undone as one action.
                aDoc.TransactionStart(Resources.ExtractPages, DocTransRebuildEnum.Invisible, null);
                try
                {
                    // Setting false before the call makes an exception leave it false, so the
                    // finally block cancels the transaction instead of committing it.
                    mblnProcessSuccess = false;
                    mblnProcessSuccess = ApplyExtractPages(m_oRedline, aDoc, aList, mlstImagesFileName, true, DlgID);
                }
                finally
                {
                    if (mblnProcessSuccess)
                    {
                        aDoc.TransactionEnd();
                    }
                    else
                    {
                        aDoc.TransactionCancelInvoke(m_oRedline, true);
                    }
                }
            }
            else
            {
                mblnProcessSuccess = ApplyExtractPages(m_oRedline, aDoc, aList, mlstImagesFileName, false, DlgID);
            }
        }

        private void DoCancelProgress()
        {
            // This only marks the result. ApplyExtractPages has no check of this flag, so a
            // running extraction is not interrupted.
            this.DialogResult = DialogResult.Cancel;
            mblnProcessSuccess = false;
        }

        private void InternalApplyProgress(Document pDoc, float pDocProgress, int pID)
        {
            // Ignores progress from other operations that share the Documents event.
            if (pID == DlgID)
            {
                if (pDoc != mcurrentDocProcessing)
                {
                    string aMsg = string.Format(Mirilix.Redline.Properties.Resources.ProgressDocumentName, System.IO.Path.GetFileName(pDoc.FileName));
                    mdlgProgress.Message = aMsg;
                    mcurrentDocProcessing = pDoc;
                    ++mintImageDocCountFromDocChange;
                }
                // Combines per-file progress into the whole bar. With four files and the third
                // file half done, this gives (0.5 + 2) × 0.25 = 0.625.
                mdlgProgress.Progress = (pDocProgress + mintImageDocCountFromDocChange) * mdblProgressPerImage;
            }
        }

        #endregion

        #region IMAGE PROCESSING
        /// <summary>
        /// Extract a selection of pages either to a new PDF (single filename) or to one PDF per page (multiple filenames)
        /// </summary>
        public static bool ApplyExtractPages(Redline pRedline, Document pDoc, List<int> pages, List<string> filenames, 
            bool pDeletePages, int pProgressID)
        {
            Document aPDFDoc = null;
            try
            {

                // Returns false when inputs are missing; nothing is created and no error is shown.
                if (pDoc == null || pages == null || filenames == null || filenames.Count == 0)
                {
                    return false;
                }

                // Choosing separate files for a single page produces one name and takes the
                // single-file branch, which gives the same result.
                if (filenames.Count > 1) // if we have more than 1 filename, they have chosen to extract pages into separate pdf files
                {
                    // Each page is matched to the file name at the same index, so the two lists
                    // must be the same length.
                    if (filenames.Count != pages.Count)
                    {
                        return false;
                    }

                    for (int i = 0; i < pages.Count; i++)
                    {
                        string strNewFilename = filenames[i];
                        // Create single page list
                        List<int> aPageList = new List<int>();
                        aPageList.Add(pages[i]);

                        aPDFDoc = pRedline.Documents.CreateNewDocument(strNewFilename);
                        aPDFDoc.CopyDocInfo(pDoc);
                        aPDFDoc.DocCatalog.PageInsert(0, pDoc, aPageList, false, false, false, pProgressID);

                        // Save and Close run through Invoke, on the thread that owns the Redline
                        // form, whatever thread calls this method.
                        pRedline.Invoke(new Documents.DocumentSaveHandler(aPDFDoc.Save), new object[] { PreferenceKeg.DocumentSaveMode, -1 });
                        pRedline.Invoke(new Documents.DocumentHandlerBool(pRedline.Documents.Close), new object[] { aPDFDoc, true });
                        // Cleared after each save so the catch block closes only a document that
                        // has not been saved.
                        aPDFDoc = null;
                    }
                }
                else
                {
                    // Save the document to the file
                    string strNewFilename = filenames[0];


                    aPDFDoc = pRedline.Documents.CreateNewDocument(strNewFilename);
                    aPDFDoc.CopyDocInfo(pDoc);
                    aPDFDoc.DocCatalog.PageInsert(0, pDoc, pages, false, false, false, pProgressID);

                    pRedline.Invoke(new Documents.DocumentSaveHandler(aPDFDoc.Save), new object[] { PreferenceKeg.DocumentSaveMode, -1 });
                    pRedline.Invoke(new Documents.DocumentHandlerBool(pRedline.Documents.Close), new object[] { aPDFDoc, true });
                    aPDFDoc = null;
                }


                if (pDeletePages)
                {
                    // This runs after the new files are saved. On this return the extracted files
                    // exist, but nothing is deleted from the source.
                    if (pages.Count >= pDoc.DocCatalog.Pages.Count)
                    {
                        return false;
                    }
                    if (DialogDeletePages.ApplyDelete(pDoc, pages))
                    {
                        // The source view is refreshed only when the deletion succeeded.
                        pRedline.Invoke(new Documents.DocumentHandler(pRedline.RefreshDocument), new object[] { pDoc });
                        return true;
                    }
                    return false;
                }
                return true;
            }
            catch (Exception anEe)
            {
                // Files already saved by earlier loop steps stay on disk. Only the unfinished
                // document is closed.
                DradeZa.Util.PDFUtil.Report.Err(anEe);
                pRedline.Invoke(new Redline.RedlineHandlerString(pRedline.DoErrorMessage), new object[] { anEe.Message });
                if (aPDFDoc != null)
                {
                    pRedline.Invoke(new Documents.DocumentHandlerBool(pRedline.Documents.Close), new object[] { aPDFDoc, true });
                }
                return false;
            }
        }
        #endregion


        private void InternalRevertToDefault(object sender, EventArgs e)
        {
            // Only the checkboxes return to their defaults. The saved preferences change when OK
            // completes a run.
            checkBoxDeletePages.Checked = PreferenceKeg.ExtractPagesDeletePageActer_Default;
            checkBoxSeparateFiles.Checked = PreferenceKeg.ExtractPagesAsSeparateFiles_Default;
            checkBoxOpenFiles.Checked = PreferenceKeg.ExtractPagesOpenFiles_Default;
        }


        #region For Visual Studio Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogExtractPages));
            this.checkBoxDeletePages = new System.Windows.Forms.CheckBox();
            this.checkBoxSeparateFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenFiles = new System.Windows.Forms.CheckBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.buttonDefaults = new System.Windows.Forms.Button();
            this.groupBoxOptions.SuspendLayout();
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
            this.buttonOK.Click += new System.EventHandler(this.InternalOKButton);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // checkBoxDeletePages
            // 
            resources.ApplyResources(this.checkBoxDeletePages, "checkBoxDeletePages");
            this.checkBoxDeletePages.Name = "checkBoxDeletePages";
            this.checkBoxDeletePages.UseVisualStyleBackColor = true;
            // 
            // checkBoxSeparateFiles
            // 
            resources.ApplyResources(this.checkBoxSeparateFiles, "checkBoxSeparateFiles");
            this.checkBoxSeparateFiles.Name = "checkBoxSeparateFiles";
            this.checkBoxSeparateFiles.UseVisualStyleBackColor = true;
            // 
            // checkBoxOpenFiles
            // 
            resources.ApplyResources(this.checkBoxOpenFiles, "checkBoxOpenFiles");
            this.checkBoxOpenFiles.Checked = true;
            this.checkBoxOpenFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOpenFiles.Name = "checkBoxOpenFiles";
            this.checkBoxOpenFiles.UseVisualStyleBackColor = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "pdf";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.checkBoxSeparateFiles);
            this.groupBoxOptions.Controls.Add(this.checkBoxOpenFiles);
            this.groupBoxOptions.Controls.Add(this.checkBoxDeletePages);
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // buttonDefaults
            // 
            resources.ApplyResources(this.buttonDefaults, "buttonDefaults");
            this.buttonDefaults.Name = "buttonDefaults";
            this.buttonDefaults.UseVisualStyleBackColor = true;
            this.buttonDefaults.Click += new System.EventHandler(this.InternalRevertToDefault);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxPageRange);
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.buttonDefaults);
            this.Name = "DialogExtractPages";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.InternalCloseEvent);
            this.Controls.SetChildIndex(this.buttonDefaults, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentPage, 0);
            this.Controls.SetChildIndex(this.radioButtonAllPages2, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.radioButtonPages, 0);
            this.Controls.SetChildIndex(this.textBoxStartPage, 0);
            this.Controls.SetChildIndex(this.labelPageTo, 0);
            this.Controls.SetChildIndex(this.textBoxEndPage, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
