/*
 * Shows a dialog that checks a document against a PDF archive format, converts it and saves it,
 * then lists the results in a tree. The caller must call Initialize with the document and an
 * optional target path before showing the dialog. If that path is non-empty, OnShown starts the
 * save at once. Otherwise the user starts it with buttonOK. buttonAnalyze runs
 * FormatterPDFA1b.Validate and leaves the document unchanged. buttonSave_Click unlocks and
 * validates the document, picks a target through the DMS save-as dialog or a local SaveFileDialog,
 * and runs Format inside a document transaction. It then saves with SaveAsPDFA, may switch the
 * document's DMS document, and records the outcome that Success reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.View;
using Mirilix.Framework.Support;
using DradeZa;
using DradeZa.ArchiveFormats;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Utilities;

namespace Mirilix.Framework.Dialogs
{
    public class DialogPDFA : Dialog
    {
        /// <summary>
        /// Base saving document path.
        /// </summary>
        private string baseSavingPath;

        /// <summary>
        /// Set by Initialize, and every button handler dereferences it, so Initialize must run
        /// before the user can click anything.
        /// </summary>
        private Document theDocument;

        /// <summary>
        /// Written only by buttonSave_Click, which resets it to false at the start of each attempt
        /// and sets it to the return value of SaveAsPDFA.
        /// </summary>
        private bool m_bSuccess;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelFormat;
        private System.Windows.Forms.Label labelArchiveDescription;
        private System.Windows.Forms.ComboBox comboBoxFormat;
        private System.Windows.Forms.Button buttonAnalyze;
        private System.Windows.Forms.TreeView treeViewArchiveReport;
        private System.Windows.Forms.Button buttonOptions;
        private System.Windows.Forms.ImageList imageList;
        private PictureBox pictureBoxPDFA;
        private Label labelDescription;

        /// <summary>
        /// The 800-pixel width is applied only when Redline.Core exists and the working area of the
        /// screen holding its parent window is at least 800 pixels wide; otherwise the designer
        /// width stays.
        /// </summary>
        public DialogPDFA()
        {
            InitializeComponent();

            m_bSuccess = false;

            if (Redline.Core != null)
            {
                if (System.Windows.Forms.Screen.FromHandle(Redline.Core.ParentWindow.Handle).WorkingArea.Width >= 800)
                    this.Width = 800;
            }
        }

        /// <summary>
        /// Always returns true. It copies the target path and document, selects the preferred
        /// format and fills the two status labels from the document catalog. When the catalog has
        /// no archive format, the label shows PDF/A-1b.
        /// </summary>
        internal bool Initialize(Document doc, string localPath)
        {
            m_bSuccess = false; // Don't save any information for success, this is a one-shot dialog.
            baseSavingPath = localPath;
            // Assigning SelectedIndex raises comboBoxFormat_SelectedIndexChanged when the index
            // changes. The combo box holds two items, so the preference value must be -1, 0 or 1
            // or the assignment throws ArgumentOutOfRangeException.
            comboBoxFormat.SelectedIndex = APreferences.Keg.PDFAFormat;
            theDocument = doc;

            if (!string.IsNullOrEmpty(theDocument.DocCatalog.PDFArchiveFormat))
            {
                labelFormat.Text = Mirilix.Properties.Resources.StrFormat + " " + theDocument.DocCatalog.PDFArchiveFormat;
            }
            else
            {
                labelFormat.Text = Mirilix.Properties.Resources.StrFormat + " PDF/A-1b";
            }

            if (theDocument.DocCatalog.PDFArchiveFormatIsLocked)
            {
                labelDescription.Text = Mirilix.Properties.Resources.StrFileIsLockedReadonly;
            }
            else
            {
                labelDescription.Text = Mirilix.Properties.Resources.StrFileIsUnlocked;
            }

            return true;
        }

        /// <summary>
        /// Hides the report tree so the format description takes its place again. Index 1 picks the
        /// 2B text and any other index, including -1, picks the 1B text.
        /// </summary>
        private void comboBoxFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            labelArchiveDescription.Visible = true;
            treeViewArchiveReport.Visible = false;
            switch (comboBoxFormat.SelectedIndex)
            {
                case 1:
                    labelArchiveDescription.Text = Mirilix.Properties.Resources.StrPDFArchive2B;
                    break;
                default:
                    labelArchiveDescription.Text = Mirilix.Properties.Resources.StrPDFArchive1B;
                    break;
            }
        }

        /// <summary>
        /// On international builds, the OK and Cancel buttons are widened to their localized
        /// captions and realigned. After that, the icon is fixed at 32 by 32 and both labels are
        /// stretched across the gap between the icon and the combo box.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (LocalizationUtil.IsInternational)
            {
                int height, otherHeight;
                height = buttonCancel.PreferredSize.Width;
            
                otherHeight = buttonOK.PreferredSize.Width;

                // Cancel is widened only past 75 pixels. For example, a preferred width of 90 sets
                // Width to 90, and the next line places its left edge 90 pixels before the tree's
                // right edge.
                if (height > 75)
                    buttonCancel.Width = height;

                buttonCancel.Left = treeViewArchiveReport.Right - buttonCancel.Width;

                if (otherHeight > buttonOK.Width)
                    buttonOK.Width = otherHeight;

                // OK sits to the left of Cancel, separated by both margins. With OK 80 wide and
                // margins of 3 each, OK.Left is Cancel.Left minus 86.
                buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);
            }

            pictureBoxPDFA.Size = new Size(32, 32);

            labelFormat.Left = pictureBoxPDFA.Right + pictureBoxPDFA.Margin.Right + labelFormat.Margin.Left;
            // The label runs from its own left edge to the combo box's left edge, less the combo's
            // left margin and the label's right margin.
            labelFormat.Width = comboBoxFormat.Left - comboBoxFormat.Margin.Left - labelFormat.Margin.Right - labelFormat.Left;
            labelDescription.Left = labelFormat.Left;
            labelDescription.Width = labelFormat.Width;
        }

        /// <summary>
        /// A non-empty path from Initialize triggers the save as soon as the dialog appears, with
        /// no click. buttonSave_Click then skips the path prompt and saves to that path.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!String.IsNullOrEmpty(baseSavingPath))
            {
                buttonSave_Click(buttonOK, e);
            }
        }

        /// <summary>
        /// Validates without formatting and replaces the tree contents with one root node. That
        /// node is either a warning holding every issue as an expanded child, or a single verified
        /// node.
        /// </summary>
        private void buttonAnalyze_Click(object sender, System.EventArgs e)
        {
            treeViewArchiveReport.Nodes.Clear();
            labelArchiveDescription.Visible = false;
            treeViewArchiveReport.Visible = true;
            
            FormatterPDFA1b pdfA1b = new FormatterPDFA1b(theDocument);

            List<IMessageItem> validationErrors = pdfA1b.Validate();

            // A null list and an empty list are both reported as verified.
            if (validationErrors != null && validationErrors.Count > 0)
            {
                Mirilix.Framework.Dependencies.FormatterMessage errMessage = new FormatterMessage(FormatterMessageType.Warning, string.Format(Mirilix.Properties.Resources.StrIssuesVerifingPDFA, Path.GetFileName(theDocument.FileName)));
                errMessage.AddRange(validationErrors);
                errMessage.Expand();
                treeViewArchiveReport.Nodes.Add(errMessage);
            }
            else
            {
                treeViewArchiveReport.Nodes.Add(new Mirilix.Framework.Dependencies.FormatterMessage(FormatterMessageType.Verified, string.Format(Mirilix.Properties.Resources.StrVerifiedPDFA, Path.GetFileName(theDocument.FileName))));
            }

            // Finish is called once the validation results have been placed in the tree.
            pdfA1b.Finish();
        }

        /// <summary>
        /// DialogResult is cleared so the dialog stays open to show the report. A locked document
        /// must be unlocked first. If PDFAUnlock or ValidateDocumentToSave returns false, the
        /// method returns without changing anything.
        /// </summary>
        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            m_bSuccess = false;
            DialogResult = DialogResult.None;
			
			if (theDocument.DocCatalog.PDFArchiveFormatIsLocked && !Redline.Core.PDFAUnlock(theDocument, true))
				return;
			
			if (Redline.Core.ValidateDocumentToSave(theDocument))
			{
                // dmsDoc starts as the document's current DMS document when it is an ADMSDocument,
                // and null otherwise. The out parameters of SaveAsDialog or SaveIfSharePoint may
                // replace it. It is later compared with theDocument.DMSDocument to decide whether
                // to switch DMS documents.
                ADMSDocument dmsDoc = theDocument.DMSDocument as ADMSDocument;
                using SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                // Starts as the document's current file name. It stays that way when the DMS
                // dialog returns an unlisted result, and the code at 229 replaces it when
                // baseSavingPath is set.
                string strFilename = theDocument.FileName;

                saveFileDialog1.DefaultExt = Path.GetExtension(strFilename);
                saveFileDialog1.FileName = Path.GetFileName(strFilename);
                saveFileDialog1.InitialDirectory = Path.GetDirectoryName(strFilename);
                saveFileDialog1.OverwritePrompt = true;
                saveFileDialog1.Filter = Mirilix.Properties.Resources.StrFilterPDFA;

                // Get the path first for saving
                if (String.IsNullOrEmpty(baseSavingPath))
                {
                    // The new-version choices are offered only when the document has a DMS
                    // document that can be edited.
                    bool bCanUseNewVersion = theDocument.DMSDocument != null && theDocument.DMSDocument.CanEdit(false);

                    // OK uses the DMS target, and a null dmsDoc aborts. Retry falls back to a
                    // local SaveFileDialog. Cancel aborts. Any other result continues with the
                    // current file name.
                    switch (Redline.Core.DMSManager.SaveAsDialog(theDocument, theDocument.LocalFileName, bCanUseNewVersion, bCanUseNewVersion, false, DMSFileFilterType.PDF, out dmsDoc))
                    {
                        case DialogResult.OK:
                            if (dmsDoc != null)
                            { strFilename = dmsDoc.LocalFileName; }
                            else
                            { return; }
                            break;
                        case DialogResult.Retry:
                            // For a DMS-backed document, the local dialog opens in the personal
                            // documents folder with the local file name. Otherwise it opens beside
                            // the existing file.
                            if (theDocument.DMSDocument != null)
                            {
                                saveFileDialog1.FileName = Path.GetFileName(theDocument.LocalFileName);
                                saveFileDialog1.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                            }
                            else
                            {
                                saveFileDialog1.FileName = theDocument.FileName;
                                saveFileDialog1.InitialDirectory = Path.GetDirectoryName(theDocument.FileName);
                            }
                            if (saveFileDialog1.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                            {
                                // The SharePoint check runs only when the preference is on. If it
                                // handles the path, the DMS document's local file name is used
                                // when dmsDoc is non-null; otherwise the chosen file path is used.
                                if (APreferences.Keg.DMSTestIfSharePointPath && Redline.Core.DMSManager.SaveIfSharePoint(saveFileDialog1.FileName, theDocument, true, true, out dmsDoc))
                                {
                                    if (dmsDoc != null)
                                    { strFilename = dmsDoc.LocalFileName; }
                                }
                                else
                                { strFilename = saveFileDialog1.FileName; }
                            }
                            else
                            { return; }
                            break;
                        case DialogResult.Cancel:
                            DialogResult = DialogResult.None;
                            return;
                    }
                }

                // Continues when either path is present, and baseSavingPath takes precedence over
                // any name picked above.
                if (!string.IsNullOrEmpty(baseSavingPath) || !string.IsNullOrEmpty(strFilename))
                {
                    if (!string.IsNullOrEmpty(baseSavingPath))
                    {
                        strFilename = baseSavingPath;
                    }
                    treeViewArchiveReport.Nodes.Clear();
                    labelArchiveDescription.Visible = false;
                    treeViewArchiveReport.Visible = true;

                    // Set when any format result reports errors or when formatting throws. It
                    // decides whether the transaction is committed or cancelled and whether the
                    // save is attempted.
                    bool hadFormatError = false;

                    FormatterPDFA1b pdfA1b = new FormatterPDFA1b(theDocument);

                    List<IMessageItem> formatResults = null;

                    try
                    {
                        // Format changes the document inside a transaction. The finally block
                        // commits it when there are no errors, and otherwise cancels it and
                        // rebuilds the document.
                        theDocument.TransactionStart(Mirilix.Properties.Resources.StrPDFA1B, DocTransRebuildEnum.FullRefresh);
                        formatResults = pdfA1b.Format();

                        if (formatResults != null)
                        {
                            foreach (IMessageItem result in formatResults)
                            {
                                hadFormatError |= result.CheckForErrors();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception becomes a single error message, so it appears in the tree
                        // like any other format result.
                        PDFUtil.Report.Err(ex);
                        formatResults = new List<IMessageItem>();
                        formatResults.Add(new Mirilix.Framework.Dependencies.FormatterMessage(FormatterMessageType.Error, ex.Message));
                        hadFormatError = true;
                    }
                    finally
                    {
                        if (!hadFormatError)
                        {
                            theDocument.TransactionEnd();
                        }
                        else
                        {
                            Redline.Core.TransactionCancelAndRebuildDocEvent(theDocument);
                        }
                    }

                    if (!hadFormatError)
                    {
                        DocumentContext dc = Redline.Core.FindDocumentContext(theDocument);
                        Mirilix.Framework.Dependencies.FormatterMessage resultMessage;
                        // m_bSuccess receives the save result directly. The progress ID comes from
                        // the document's canvas, or is -1 when no document context is found.
                        if (m_bSuccess = theDocument.SaveAsPDFA(strFilename, Document.SaveTypeEnum.Publish, (dc != null) ? dc.DocumentCanvas.ProgressID : -1))
                        {
                            resultMessage = new FormatterMessage(FormatterMessageType.Saved, string.Format(Mirilix.Properties.Resources.StrSavedAsPDFA, Path.GetFileName(theDocument.FileName)));

                            // After a successful save, OK is hidden and Cancel is relabeled as the
                            // close button, so the same document cannot be saved twice from this
                            // dialog.
                            this.buttonOK.Visible = false;
                            this.buttonCancel.Text = Mirilix.Properties.Resources.StrButtonClose;

                            if (LocalizationUtil.IsInternational == true)
                            {
                                this.buttonCancel.Width = this.buttonCancel.PreferredSize.Width;
                                this.buttonCancel.Left = treeViewArchiveReport.Right - buttonCancel.Width;
                            }

                            // When dmsDoc is the document's current DMS document, nothing is
                            // switched. When it is a different object, FinalizeSaveAs decides
                            // bSaved. When it is null, bSaved stays true, so the old DMS document
                            // is closed and SetDMSDocument receives null.
                            bool bSaved = true;
                            bool bDMSMatch = false;

                            if (dmsDoc != null)
                            {
                                bDMSMatch = dmsDoc == theDocument.DMSDocument;
                                if (!bDMSMatch)
                                    bSaved = dmsDoc.FinalizeSaveAs(false, -1);
                            }

                            if (bSaved && !bDMSMatch)
                            {
                                if ((theDocument.DMSDocument != null) && (dmsDoc != theDocument.DMSDocument))
                                { theDocument.DMSDocument.Closed(); }

                                // Switching the DMS Document also sets the path for the document
                                theDocument.SetDMSDocument(dmsDoc);
                            }
                        }
                        else
                        {
                            resultMessage = new Mirilix.Framework.Dependencies.FormatterMessage(FormatterMessageType.Error, string.Format(Mirilix.Properties.Resources.StrErrorSavingAsPDFA, Path.GetFileName(theDocument.FileName)));
                        }

                        // Format results become children of the result node so the user sees them
                        // under the saved or failed entry.
                        if (formatResults != null && formatResults.Count > 0)
                        {
                            resultMessage.AddRange(formatResults);
                            resultMessage.Expand();
                        }

                        treeViewArchiveReport.Nodes.Add(resultMessage);

                        // The document and tabs are refreshed whenever formatting succeeded,
                        // whether or not SaveAsPDFA returned true.
                        Redline.Core.RefreshDocumentAndTabs(theDocument);
                    }
                    else
                    {
                        // On a format error no save is attempted. The error node lists whatever
                        // format results were gathered.
                        Mirilix.Framework.Dependencies.FormatterMessage resultMessage = new FormatterMessage(FormatterMessageType.Error, string.Format(Mirilix.Properties.Resources.StrErrorSavingAsPDFA, Path.GetFileName(theDocument.FileName)));
                        if (formatResults != null)
                        {
                            resultMessage.AddRange(formatResults);
                            resultMessage.Expand();
                        }
                        treeViewArchiveReport.Nodes.Add(resultMessage);
                    }

                    // Finish is called after the report node is added, on both the success and
                    // error paths.
                    pdfA1b.Finish();
                }
            }
		}

        private void buttonOptions_Click(object sender, System.EventArgs e)
        {
            Redline.Core.ShowPreferences("PDFArchive");
        }

        /// <summary>
        /// Copies the node's normal image to SelectedImageIndex so a selected node keeps its
        /// warning, error or check icon. SelectedNode is set when AfterSelect fires.
        /// </summary>
        private void treeViewArchiveReport_AfterSelect(object sender, TreeViewEventArgs e)
        {
            treeViewArchiveReport.SelectedImageIndex = treeViewArchiveReport.SelectedNode.ImageIndex;
        }

		#region GET/SET
        /// <summary>
        /// True only if the most recent save attempt's SaveAsPDFA returned true; any later attempt
        /// resets it first.
        /// </summary>
        public bool Success
        {
            get
            {
                return m_bSuccess;
            }
        }
		#endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPDFA));
            this.labelFormat = new System.Windows.Forms.Label();
            this.labelArchiveDescription = new System.Windows.Forms.Label();
            this.comboBoxFormat = new System.Windows.Forms.ComboBox();
            this.buttonAnalyze = new System.Windows.Forms.Button();
            this.treeViewArchiveReport = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.buttonOptions = new System.Windows.Forms.Button();
            this.pictureBoxPDFA = new System.Windows.Forms.PictureBox();
            this.labelDescription = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPDFA)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += buttonSave_Click;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelFormat
            // 
            resources.ApplyResources(this.labelFormat, "labelFormat");
            this.labelFormat.Name = "labelFormat";
            // 
            // labelArchiveDescription
            // 
            resources.ApplyResources(this.labelArchiveDescription, "labelArchiveDescription");
            this.labelArchiveDescription.Name = "labelArchiveDescription";
            // 
            // comboBoxFormat
            // 
            this.comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFormat.FormattingEnabled = true;
            this.comboBoxFormat.Items.AddRange(new object[] {
            resources.GetString("comboBoxFormat.Items"),
            resources.GetString("comboBoxFormat.Items1")});
            resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
            this.comboBoxFormat.Name = "comboBoxFormat";
            this.comboBoxFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxFormat_SelectedIndexChanged);
            // 
            // buttonAnalyze
            // 
            resources.ApplyResources(this.buttonAnalyze, "buttonAnalyze");
            this.buttonAnalyze.Name = "buttonAnalyze";
            this.buttonAnalyze.UseVisualStyleBackColor = true;
            this.buttonAnalyze.Click += new System.EventHandler(this.buttonAnalyze_Click);
            // 
            // treeViewArchiveReport
            // 
            resources.ApplyResources(this.treeViewArchiveReport, "treeViewArchiveReport");
            this.treeViewArchiveReport.ImageList = this.imageList;
            this.treeViewArchiveReport.Name = "treeViewArchiveReport";
            this.treeViewArchiveReport.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewArchiveReport_AfterSelect);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "pdf-a-comments.png");
            this.imageList.Images.SetKeyName(1, "pdf-a-warning.png");
            this.imageList.Images.SetKeyName(2, "pdf-a-error.png");
            this.imageList.Images.SetKeyName(3, "pdf-a-checkmark.png");
            this.imageList.Images.SetKeyName(4, "save.png");
            // 
            // buttonOptions
            // 
            resources.ApplyResources(this.buttonOptions, "buttonOptions");
            this.buttonOptions.Name = "buttonOptions";
            this.buttonOptions.UseVisualStyleBackColor = true;
            this.buttonOptions.Click += new System.EventHandler(this.buttonOptions_Click);
            // 
            // pictureBoxPDFA
            // 
            this.pictureBoxPDFA.Image = global::Mirilix.Properties.Resources.pdfa_32x32;
            resources.ApplyResources(this.pictureBoxPDFA, "pictureBoxPDFA");
            this.pictureBoxPDFA.Name = "pictureBoxPDFA";
            this.pictureBoxPDFA.TabStop = false;
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // DialogPDFA
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.pictureBoxPDFA);
            this.Controls.Add(this.buttonOptions);
            this.Controls.Add(this.labelFormat);
            this.Controls.Add(this.comboBoxFormat);
            this.Controls.Add(this.buttonAnalyze);
            this.Controls.Add(this.labelArchiveDescription);
            this.Controls.Add(this.treeViewArchiveReport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogPDFA";
            this.Controls.SetChildIndex(this.treeViewArchiveReport, 0);
            this.Controls.SetChildIndex(this.labelArchiveDescription, 0);
            this.Controls.SetChildIndex(this.buttonAnalyze, 0);
            this.Controls.SetChildIndex(this.comboBoxFormat, 0);
            this.Controls.SetChildIndex(this.labelFormat, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOptions, 0);
            this.Controls.SetChildIndex(this.pictureBoxPDFA, 0);
            this.Controls.SetChildIndex(this.labelDescription, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPDFA)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
