/*
 * Collects a page range over one or more documents plus redaction choices, then redacts those
 * pages while a progress dialog runs. Init wires the progress dialog and the shared document
 * progress event, and loads saved choices into the checkboxes. RefreshDisplay keeps each
 * intersecting/all checkbox pair exclusive and ties the additional-items group to its master
 * checkbox. buttonOK_Click checks the page count, stores the choices through CommitRedaction, and
 * shows the progress dialog, whose process callback runs ProcessProccess. Each document item is
 * redacted in its own transaction, which is kept only when RedactPdfContent got the page lock;
 * processing stops at the first document that is not kept.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using DradeZa;
    using DradeZa.PDFGraphics.Cleanse;
    using Mirilix.Redline.Dialogs.PagesManagement.Redaction;
    using Mirilix.Redline.Properties;
    using Mirilix.Utilities.GUI.Support;

    public class DialogApplyRedactions : DialogPageManBase
    {
        #region Private Members

        private DialogProgress m_oProgress;
        /// <summary>
        /// Despite its name, this holds the result of RedactPdfContent: true means the page lock
        /// was obtained and the pages were redacted, so the transaction is kept.
        /// </summary>
        private bool m_bStopRedaction;
        /// <summary>
        /// Share of overall progress for one page, 1 / total pages. It stays 1 until buttonOK_Click
        /// recomputes it.
        /// </summary>
        private float m_flPageIncrement;
        /// <summary>
        /// Counts page changes seen in progress events; it is added to the current page's fraction
        /// to get overall progress.
        /// </summary>
        private int m_nPagesProcess;
        /// <summary>
        /// Index of the page last reported by a progress event, and the page whose drawing
        /// ProcessCancel aborts.
        /// </summary>
        private int m_nCurrentPage2;
        /// <summary>
        /// Tag passed to RedactContent, so that only load-progress events raised by this dialog's
        /// redaction update the progress bar.
        /// </summary>
        private static int uniqueID = UniqueID.Get();
        private RedactionOptions m_oRedactionOptions;
        /// <summary>
        /// The text, image and vector flags start true in Init and change only through the advanced
        /// dialog; they are not stored in preferences.
        /// </summary>
        private bool m_bRedactText;
        private bool m_bRedactImage;
        private bool m_bRedactVector;
        private IContainer components;
        private GroupBox groupBoxPageRange;
        private GroupBox groupBoxRedactionOptions;
        private CheckBox checkBoxDeleteIntersectingAnnotations;
        private GroupBox groupBoxAdditionalItems;
        private CheckBox checkBoxDeleteAdditionalCheckedItemsFromPDF;
        private CheckBox checkBoxAllBookmarks;
        private CheckBox checkBoxAllMarkups;
        private CheckBox checkBoxAllMetadata;
        private PictureBox pictureBoxWarning;
        private Label labelWarning;
        private Label labelWarning2;
        private CheckBox checkBoxAllHyperlinks;
        private Button buttonAdvanced;
        private CheckBox checkBoxAllDocumentInfo;
        private Button buttonBatch;
        private ToolTip toolTip1;
        private LinkLabel linkLabelPreviewPageRange;
        private Panel panelNavigation;
        private Label labelPreviewFileName;
        private ToolStrip toolStripNavigation;
        private ToolStripButton toolStripButtonFirst;
        private ToolStripButton toolStripButtonLast;
        private CheckBox checkBoxDeleteIntersectingFormFields;
        private CheckBox checkBoxAllFormFields;
        #endregion

        public DialogApplyRedactions()
        {
            this.m_bStopRedaction = false;
            // Placeholder value; buttonOK_Click sets the real increment before any progress is
            // reported.
            this.m_flPageIncrement = 1;
            this.m_nPagesProcess = 0;
            InitializeComponent();

            toolStripNavigation.BackColor = SystemColors.Control;
            toolStripNavigation.Renderer = new FormsUtil.NorraReltripRenderer();
        }

        /// <summary>
        /// Add to list to process batch.
        /// </summary>
        /// <param name="pDoc"></param>
        public void AddBatchDoc(Document pDoc)
        {
            // Add that doc to our DocItemList
            DocItemList.Add(new PageRangeDocItem(pDoc, null, -1));
            // Redraws so the counter and navigation buttons include the new item.
            RefreshDisplay();
        }

        /// <summary>
        /// The result of base.Init is ignored, and this override always returns true.
        /// </summary>
        internal override bool Init(Redline pRedline, Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages);

            // With no selection passed in, the range defaults to all pages.
            if (pSelectedPages == null)
            {
                radioButtonAllPages2.Checked = true;
            }

            // Progress dialog
            m_oProgress = new DialogProgress();
            // The progress dialog calls back into this form: process runs the redaction, cancel
            // aborts it, and close detaches these handlers.
            m_oProgress.OnProgressProcess += ProcessProccess;
            m_oProgress.OnProgressCancel += ProcessCancel;
            m_oProgress.OnProgressClose += CleanUpProcessing;
            // The Documents collection is shared, so this handler stays attached until
            // CleanUpProcessing or the closing of this dialog removes it.
            m_oRedline.Documents.OnProgressLoad += m_oRedline_Documents_OnProgressLoad;

            // Every content type is redacted unless the advanced dialog turns it off.
            m_bRedactText = true;
            m_bRedactImage = true;
            m_bRedactVector = true;

            Init();

            return true;
        }

        /// <summary>
        /// Loads the saved delete options and mirrors each three-state mode onto its two
        /// checkboxes: Erase clears both, Intersecting checks only the intersecting box, All checks
        /// only the all box. A stored value outside the three cases matches no branch and leaves
        /// both checkboxes as they were.
        /// </summary>
        private void Init()
        {
            m_oRedactionOptions = new RedactionOptions();
            m_oRedactionOptions.DeleteMarkupMode = (RedactionOptions.DeleteModeEnum)PreferenceKeg.RedactionDeleteMarkupMode;
            m_oRedactionOptions.DeleteFormFieldMode = (RedactionOptions.DeleteModeEnum)PreferenceKeg.RedactionDeleteFormFieldMode;
            m_oRedactionOptions.DeleteBookmarks  = PreferenceKeg.RedactionDeleteBookmarks;
            m_oRedactionOptions.DeleteMetadata   = PreferenceKeg.RedactionDeleteMetadata;
            m_oRedactionOptions.DeleteHyperlinks = PreferenceKeg.RedactionDeleteHyperlinks;
            m_oRedactionOptions.DeleteDocumentInfo = PreferenceKeg.RedactionDeleteDocumentInfo;

            var deleteoption = m_oRedactionOptions.DeleteMarkupMode;
            switch (deleteoption)
            {
                case RedactionOptions.DeleteModeEnum.Erase:
                    checkBoxDeleteIntersectingAnnotations.Checked = false;
                    checkBoxAllMarkups.Checked = false;
                    break;
                case RedactionOptions.DeleteModeEnum.Intersecting:
                    checkBoxDeleteIntersectingAnnotations.Checked = true;
                    checkBoxAllMarkups.Checked = false;
                    break;
                case RedactionOptions.DeleteModeEnum.All:
                    checkBoxDeleteIntersectingAnnotations.Checked = false;
                    checkBoxAllMarkups.Checked = true;
                    break;
            }

            switch (m_oRedactionOptions.DeleteFormFieldMode)
            {
                case RedactionOptions.DeleteModeEnum.Erase:
                    checkBoxDeleteIntersectingFormFields.Checked = false;
                    checkBoxAllFormFields.Checked = false;
                    break;
                case RedactionOptions.DeleteModeEnum.Intersecting:
                    checkBoxDeleteIntersectingFormFields.Checked = true;
                    checkBoxAllFormFields.Checked = false;
                    break;
                case RedactionOptions.DeleteModeEnum.All:
                    checkBoxDeleteIntersectingFormFields.Checked = false;
                    checkBoxAllFormFields.Checked = true;
                    break;
            }

            checkBoxAllBookmarks.Checked = m_oRedactionOptions.DeleteBookmarks;
            checkBoxAllMetadata.Checked = m_oRedactionOptions.DeleteMetadata;
            checkBoxAllHyperlinks.Checked = m_oRedactionOptions.DeleteHyperlinks;
            checkBoxAllDocumentInfo.Checked = m_oRedactionOptions.DeleteDocumentInfo;
            // The master checkbox is checked when any all-items option was saved, so the
            // additional-items group opens enabled when it has something in it.
            checkBoxDeleteAdditionalCheckedItemsFromPDF.Checked = checkBoxAllMarkups.Checked || checkBoxAllBookmarks.Checked || checkBoxAllMetadata.Checked || checkBoxAllHyperlinks.Checked || checkBoxAllDocumentInfo.Checked || checkBoxAllFormFields.Checked;

            RefreshDisplay();
        }

        /// <summary>
        /// Reverses the mapping used by Init. Intersecting is tested first, so if both boxes of a
        /// pair were checked, Intersecting wins; RefreshDisplay normally keeps them exclusive. The
        /// delete options are saved to preferences, but the text, image and vector flags go only
        /// into the options object for this run.
        /// </summary>
        private void CommitRedaction()
        {
            RedactionOptions.DeleteModeEnum removeech = RedactionOptions.DeleteModeEnum.Erase;
            if (checkBoxDeleteIntersectingAnnotations.Checked)
                removeech = RedactionOptions.DeleteModeEnum.Intersecting;
            else if (this.checkBoxAllMarkups.Checked)
                removeech = RedactionOptions.DeleteModeEnum.All;

            RedactionOptions.DeleteModeEnum removeffech = RedactionOptions.DeleteModeEnum.Erase;
            if (checkBoxDeleteIntersectingFormFields.Checked)
                removeffech = RedactionOptions.DeleteModeEnum.Intersecting;
            else if (checkBoxAllFormFields.Checked)
                removeffech = RedactionOptions.DeleteModeEnum.All;         

            m_oRedactionOptions.DeleteMarkupMode = removeech;
            m_oRedactionOptions.DeleteFormFieldMode = removeffech;
            m_oRedactionOptions.DeleteBookmarks = checkBoxAllBookmarks.Checked;
            m_oRedactionOptions.DeleteMetadata = checkBoxAllMetadata.Checked;
            m_oRedactionOptions.DeleteHyperlinks = checkBoxAllHyperlinks.Checked;
            m_oRedactionOptions.DeleteDocumentInfo = checkBoxAllDocumentInfo.Checked;
            m_oRedactionOptions.RedactText = m_bRedactText;
            m_oRedactionOptions.RedactImage = m_bRedactImage;
            m_oRedactionOptions.RedactVector = m_bRedactVector;

            // save changes to preferences
            PreferenceKeg.RedactionDeleteMarkupMode     = (int)m_oRedactionOptions.DeleteMarkupMode;
            PreferenceKeg.RedactionDeleteFormFieldMode  = (int)m_oRedactionOptions.DeleteFormFieldMode;
            PreferenceKeg.RedactionDeleteBookmarks      = m_oRedactionOptions.DeleteBookmarks;
            PreferenceKeg.RedactionDeleteMetadata       = m_oRedactionOptions.DeleteMetadata;
            PreferenceKeg.RedactionDeleteHyperlinks     = m_oRedactionOptions.DeleteHyperlinks;
            PreferenceKeg.RedactionDeleteDocumentInfo   = m_oRedactionOptions.DeleteDocumentInfo;
        }

        #region Override Methods

        /// <summary>
        /// Besides the header text, this enforces the checkbox rules. Setting Checked on a box with
        /// a CheckedChanged handler calls this method again, but a CheckBox raises that event only
        /// when the value actually changes, so the nesting ends once the state settles.
        /// </summary>
        protected override void RefreshDisplay()
        {
            // Set the file name
            var sb = new StringBuilder();
            sb.Append(Resources.Page);
            sb.Append(" [ ");
            // DocItemIndex is zero-based, so the first of three items shows as 1 of 3.
            sb.Append(DocItemIndex + 1);
            sb.Append(' ');
            sb.Append(Resources.OF);
            sb.Append(' ');
            sb.Append(DocItemListCount);
            sb.Append(" ] :  ");
            sb.Append(Path.GetFileName(m_oCurrentDocItem.FileName));

            // also set the preview link =)
            linkLabelPreviewPageRange.Text =
                FormsUtil.ParsePageListToRanges(m_oCurrentDocItem.Pages, Resources.PageRange, ")");

            labelPreviewFileName.Text = sb.ToString();
            toolTip1.SetToolTip(labelPreviewFileName, m_oCurrentDocItem.FileName);

            // navigation
            toolStripButtonFirst.Enabled = this.DocItemListCanGoPrevious;
            toolStripButtonLast.Enabled = this.DocItemListCanGoNext;

            var bMarkupRedact = checkBoxDeleteIntersectingAnnotations.Checked;
            var bFormFileRedact = checkBoxDeleteIntersectingFormFields.Checked;
            var bDeleteAdditional = checkBoxDeleteAdditionalCheckedItemsFromPDF.Checked;
            // Enable the additional items group
            groupBoxAdditionalItems.Enabled = bDeleteAdditional;
            // Turning the master checkbox off clears every all-items option, so CommitRedaction
            // cannot save an option the user can no longer see enabled.
            if (!bDeleteAdditional)
            {
                checkBoxAllBookmarks.Checked = false;
                checkBoxAllMarkups.Checked = false;
                checkBoxAllMetadata.Checked = false;
                checkBoxAllHyperlinks.Checked = false;
                checkBoxAllDocumentInfo.Checked = false;
                
                checkBoxAllFormFields.Checked = false;
            }
            else
            {
                // An intersecting choice rules out the matching all option within the group; the
                // checks below apply the same rule the other way.
                if (bMarkupRedact)
                {
                    checkBoxAllMarkups.Checked = false;
                    checkBoxAllMarkups.Enabled = false;
                }
                else
                {
                    checkBoxAllMarkups.Enabled = true;
                }

                if (bFormFileRedact)
                {
                    checkBoxAllFormFields.Checked = false;
                    checkBoxAllFormFields.Enabled = false;
                }
                else
                {
                    checkBoxAllFormFields.Enabled = true;
                }
            }
            
            // This runs after the group logic, so an all option checked inside the group disables
            // its intersecting counterpart.
            if (checkBoxAllMarkups.Checked)              
            {
                checkBoxDeleteIntersectingAnnotations.Checked = false;
                checkBoxDeleteIntersectingAnnotations.Enabled = false;
            }
            else
            {
                checkBoxDeleteIntersectingAnnotations.Enabled = true;
            }

            if (checkBoxAllFormFields.Checked)
            {
                checkBoxDeleteIntersectingFormFields.Checked = false;
                checkBoxDeleteIntersectingFormFields.Enabled = false;
            }
            else
            {
                checkBoxDeleteIntersectingFormFields.Enabled = true;
            }
            
            base.RefreshDisplay();
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Each of these handlers only redraws, because RefreshDisplay holds all the checkbox
        /// rules.
        /// </summary>
        private void checkBoxAdditionalCheckedItemsFromPDF_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshDisplay();
        }

        private void checkBoxIntersectingCheckedItemsFromPDF_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshDisplay();
        }

        private void checkBoxAllIntersectingCheckedItemsFromPDF_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshDisplay();
        }

        private void checkBoxIntersectingFormFields_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshDisplay();
        }

        private void checkBoxAllFormFields_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshDisplay();
        }

        /// <summary>
        /// Disposes the progress dialog. This also runs right after a redaction run from
        /// buttonOK_Click, so the dialog built in Init is disposed after one use.
        /// </summary>
        protected override void CleanUp()
        {
            if (m_oProgress != null)
            {
                m_oProgress.Dispose();
            }

            base.CleanUp();
        }

        /// <summary>
        /// Detaching an event handler that is no longer attached has no effect, so this is harmless
        /// after CleanUpProcessing has already run.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (m_oRedline != null)
                m_oRedline.Documents.OnProgressLoad -= m_oRedline_Documents_OnProgressLoad;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Detaches everything Init attached. It runs when the progress dialog closes, so the
        /// shared Documents event holds no reference to this form afterwards.
        /// </summary>
        private void CleanUpProcessing()
        {
            // Progress dialog
            m_oProgress.OnProgressProcess -= ProcessProccess;
            m_oProgress.OnProgressCancel -= ProcessCancel;
            m_oProgress.OnProgressClose -= CleanUpProcessing;
            m_oRedline.Documents.OnProgressLoad -= m_oRedline_Documents_OnProgressLoad;
        }

        /// <summary>
        /// Aborts drawing on the page last reported, looked up in the document of the item
        /// currently shown, then sets the form result to Cancel.
        /// </summary>
        private void ProcessCancel()
        {
            // cancel the drawing
            m_oCurrentDocItem.Document.DocCatalog.Pages[m_nCurrentPage2].AbortDrawing(true);

            // Cancel ( Undo ) changes to the document
            DialogResult = DialogResult.Cancel;
            m_bStopRedaction = false;
        }

        /// <summary>
        /// Events carrying another tag come from other loads of the shared collection and are
        /// ignored. A new page index counts as one more finished page. Example with 4 pages in
        /// total (increment 0.25): halfway through the second page, (0.5 + 1) * 0.25 = 0.375.
        /// </summary>
        void m_oRedline_Documents_OnProgressLoad(Page pPage, float pProgress, int pLoadTag)
        {
            if (pLoadTag == uniqueID)
            {
                if (pPage.Index != m_nCurrentPage2)
                {
                    m_nCurrentPage2 = pPage.Index;
                    this.m_nPagesProcess++;
                }

                m_oProgress.Progress = (pProgress + m_nPagesProcess) * m_flPageIncrement;

            }
        }

        /// <summary>
        /// Resetting DialogResult to None on the early exits keeps this modal dialog open, so the
        /// user can fix the range or decline the confirmation without losing the settings.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Check to see that we have pages to process
            int totalCount = 0;
            foreach (var pgItem in this.DocItemList)
            {
                totalCount += pgItem.Pages.Count;
            }

            // make sure we have a doc to redact
            if (totalCount == 0)
            {
                new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Msg)
                {
                    Statement = Resources.NoDocumentHasBeenSelected
                }.ShowDialog((IWin32Window)this);

                DialogResult = DialogResult.None;
                return;
            }

            CommitRedaction();

            // When TmpDocuments has entries, the user must confirm with OK before anything is
            // changed.
            if (this.TmpDocuments.Count > 0)
            {
                if (m_oRedline.CommonDialogs.ShowDialog(DialogMessage.DialogMessageEnum.Msg, Resources.ApplyRedaction, "RedactMuiltiModMsg", true) != DialogResult.OK)
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }

            m_oProgress.Message = Resources.MovePagesToNewDocument;
            m_bStopRedaction = false;

            // totalCount is at least 1 here, so the division cannot be by zero.
            m_flPageIncrement = 1f / totalCount;

            this.m_nPagesProcess = 0;

            // Presetting the first page index means the first progress event for that page does
            // not count as a finished page.
            if (this.DocItemList.Count > 0 && this.DocItemList[0].Pages.Count > 0)
            {
                this.m_nCurrentPage2 = this.DocItemList[0].Pages[0];
            }

            // Start process
            m_oProgress.ShowDialog(this);

            CleanUp();
        }


        /// <summary>
        /// Runs each document item in turn and skips items with no pages. The flag is cleared
        /// before the call, so an exception in RedactPdfContent leaves it false and the finally
        /// block cancels that document's transaction. Documents already handled keep their ended
        /// transactions; a failure stops the loop before the remaining items.
        /// </summary>
        private void ProcessProccess()
        {
            foreach (var pgItem in this.DocItemList)
            {
                if (pgItem.Pages.Count == 0) 
                    continue;

                Document doc = pgItem.Document;
                try
                {
                    doc.TransactionStart(Resources.Redact, DocTransRebuildEnum.None);
                    this.m_bStopRedaction = false;
                    this.m_bStopRedaction = RedactPdfContent(m_oRedline, m_oRedactionOptions, doc, pgItem.Pages);

                }
                finally
                {
                    if (this.m_bStopRedaction)
                    {
                        doc.TransactionEnd();
                    } 
                    else
                    {
                        doc.TransactionCancelInvoke(m_oRedline, true);
                    }
                }

                if (!m_bStopRedaction)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Turns the page indexes into Page objects and tries to take a priority lock on them.
        /// Pages are redacted only when the lock is obtained, and the lock is released only in that
        /// case. The return value tells the caller whether to keep or cancel the transaction.
        /// </summary>
        private static bool RedactPdfContent(Redline redline, RedactionOptions redactOptions, Document oDoc, List<int> lstPageIndexes)
        {
            var pgList = new List<Page>();
            foreach (var pgIndx in lstPageIndexes)
            {
                pgList.Add(oDoc.DocCatalog.Pages[pgIndx]);
            }

            bool breaklock = false;
            try
            {
                breaklock = oDoc.PriorityLockEnter(1f, pgList, true);
                                    
                if (breaklock)
                {
                    foreach (Page oPage in pgList)
                    {
                        oPage.RedactContent(redactOptions, uniqueID); 
                    }
                }

            }
            finally
            {
                if (breaklock)
                    oDoc.PriorityLockExit(1f);
            }

            return breaklock;
        }

        /// <summary>
        /// The three content flags change only when the advanced dialog returns OK, and take effect
        /// at the next CommitRedaction.
        /// </summary>
        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            var rdacaDlg = new DialogApplyRedactionsAdvanced(m_oRedline);
            if (rdacaDlg.ShowDialog(this) == DialogResult.OK)
            {
                m_bRedactText = rdacaDlg.RedactText;
                m_bRedactImage = rdacaDlg.RedactImage;
                m_bRedactVector = rdacaDlg.RedactVector;
            }
        }

        /// <summary>
        /// Steps to the previous document item. RefreshDisplay then updates the header and enables
        /// each button only when movement in its direction is possible.
        /// </summary>
        private void toolStripButtonFirst_Click(object sender, EventArgs e)
        {
            this.DocItemPrevious();
            this.RefreshDisplay();

        }

        private void toolStripButtonLast_Click(object sender, EventArgs e)
        {
            this.DocItemNext();
            this.RefreshDisplay();
        }

        /// <summary>
        /// The range dialog may change the pages of the item shown, so the link text and header are
        /// rebuilt afterwards.
        /// </summary>
        private void linkLabelPreviewPageRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowPageRange(this, false, false);
            this.RefreshDisplay();
        }

        /// <summary>
        /// Opens the same range dialog in batch mode, so items may be added or changed; the display
        /// is rebuilt to match.
        /// </summary>
        private void buttonBatch_Click(object sender, EventArgs e)
        {
            ShowPageRange(this, true, false);
            this.RefreshDisplay();
        }

        #endregion
          
        #region Windows Forms Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the master checkbox and the two intersecting/all pairs get CheckedChanged handlers,
        /// because only they affect other controls; the bookmark, metadata, hyperlink and
        /// document-info boxes are read just in CommitRedaction.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogApplyRedactions));
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.labelPreviewFileName = new System.Windows.Forms.Label();
            this.linkLabelPreviewPageRange = new System.Windows.Forms.LinkLabel();
            this.panelNavigation = new System.Windows.Forms.Panel();
            this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
            this.groupBoxRedactionOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxDeleteIntersectingFormFields = new System.Windows.Forms.CheckBox();
            this.groupBoxAdditionalItems = new System.Windows.Forms.GroupBox();
            this.checkBoxAllFormFields = new System.Windows.Forms.CheckBox();
            this.checkBoxAllDocumentInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxAllHyperlinks = new System.Windows.Forms.CheckBox();
            this.checkBoxAllBookmarks = new System.Windows.Forms.CheckBox();
            this.checkBoxAllMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxAllMetadata = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteAdditionalCheckedItemsFromPDF = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteIntersectingAnnotations = new System.Windows.Forms.CheckBox();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.labelWarning = new System.Windows.Forms.Label();
            this.labelWarning2 = new System.Windows.Forms.Label();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.buttonBatch = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxPageRange.SuspendLayout();
            this.panelNavigation.SuspendLayout();
            this.toolStripNavigation.SuspendLayout();
            this.groupBoxRedactionOptions.SuspendLayout();
            this.groupBoxAdditionalItems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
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
            this.groupBoxPageRange.Controls.Add(this.labelPagesOf);
            this.groupBoxPageRange.Controls.Add(this.radioButtonAllPages2);
            this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
            this.groupBoxPageRange.Controls.Add(this.radioButtonPages);
            this.groupBoxPageRange.Controls.Add(this.textBoxStartPage);
            this.groupBoxPageRange.Controls.Add(this.labelPageTo);
            this.groupBoxPageRange.Controls.Add(this.textBoxEndPage);
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            this.groupBoxPageRange.Controls.SetChildIndex(this.textBoxEndPage, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.labelPageTo, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.textBoxStartPage, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonPages, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonAllPages2, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.panelNavigation, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.linkLabelPreviewPageRange, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.labelPreviewFileName, 0);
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
            this.toolStripButtonFirst.Image = global::Mirilix.Redline.Properties.Resources.PrevDoc;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripButtonFirst_Click);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLast.Image = global::Mirilix.Redline.Properties.Resources.NextDoc;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripButtonLast_Click);
            // 
            // groupBoxRedactionOptions
            // 
            resources.ApplyResources(this.groupBoxRedactionOptions, "groupBoxRedactionOptions");
            this.groupBoxRedactionOptions.Controls.Add(this.checkBoxDeleteIntersectingFormFields);
            this.groupBoxRedactionOptions.Controls.Add(this.groupBoxAdditionalItems);
            this.groupBoxRedactionOptions.Controls.Add(this.checkBoxDeleteAdditionalCheckedItemsFromPDF);
            this.groupBoxRedactionOptions.Controls.Add(this.checkBoxDeleteIntersectingAnnotations);
            this.groupBoxRedactionOptions.Name = "groupBoxRedactionOptions";
            this.groupBoxRedactionOptions.TabStop = false;
            // 
            // checkBoxDeleteIntersectingFormFields
            // 
            resources.ApplyResources(this.checkBoxDeleteIntersectingFormFields, "checkBoxDeleteIntersectingFormFields");
            this.checkBoxDeleteIntersectingFormFields.Name = "checkBoxDeleteIntersectingFormFields";
            this.checkBoxDeleteIntersectingFormFields.UseVisualStyleBackColor = true;
            this.checkBoxDeleteIntersectingFormFields.CheckedChanged += new System.EventHandler(this.checkBoxIntersectingFormFields_CheckedChanged);
            // 
            // groupBoxAdditionalItems
            // 
            resources.ApplyResources(this.groupBoxAdditionalItems, "groupBoxAdditionalItems");
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllFormFields);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllDocumentInfo);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllHyperlinks);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllBookmarks);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllMarkups);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllMetadata);
            this.groupBoxAdditionalItems.Name = "groupBoxAdditionalItems";
            this.groupBoxAdditionalItems.TabStop = false;
            // 
            // checkBoxAllFormFields
            // 
            resources.ApplyResources(this.checkBoxAllFormFields, "checkBoxAllFormFields");
            this.checkBoxAllFormFields.Name = "checkBoxAllFormFields";
            this.checkBoxAllFormFields.UseVisualStyleBackColor = true;
            this.checkBoxAllFormFields.CheckedChanged += new System.EventHandler(this.checkBoxAllFormFields_CheckedChanged);
            // 
            // checkBoxAllDocumentInfo
            // 
            resources.ApplyResources(this.checkBoxAllDocumentInfo, "checkBoxAllDocumentInfo");
            this.checkBoxAllDocumentInfo.Name = "checkBoxAllDocumentInfo";
            this.checkBoxAllDocumentInfo.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllHyperlinks
            // 
            resources.ApplyResources(this.checkBoxAllHyperlinks, "checkBoxAllHyperlinks");
            this.checkBoxAllHyperlinks.Name = "checkBoxAllHyperlinks";
            this.checkBoxAllHyperlinks.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllBookmarks
            // 
            resources.ApplyResources(this.checkBoxAllBookmarks, "checkBoxAllBookmarks");
            this.checkBoxAllBookmarks.Name = "checkBoxAllBookmarks";
            this.checkBoxAllBookmarks.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllMarkups
            // 
            resources.ApplyResources(this.checkBoxAllMarkups, "checkBoxAllMarkups");
            this.checkBoxAllMarkups.Name = "checkBoxAllMarkups";
            this.checkBoxAllMarkups.UseVisualStyleBackColor = true;
            this.checkBoxAllMarkups.CheckedChanged += new System.EventHandler(this.checkBoxAllIntersectingCheckedItemsFromPDF_CheckedChanged);
            // 
            // checkBoxAllMetadata
            // 
            resources.ApplyResources(this.checkBoxAllMetadata, "checkBoxAllMetadata");
            this.checkBoxAllMetadata.Name = "checkBoxAllMetadata";
            this.checkBoxAllMetadata.UseVisualStyleBackColor = true;
            // 
            // checkBoxDeleteAdditionalCheckedItemsFromPDF
            // 
            resources.ApplyResources(this.checkBoxDeleteAdditionalCheckedItemsFromPDF, "checkBoxDeleteAdditionalCheckedItemsFromPDF");
            this.checkBoxDeleteAdditionalCheckedItemsFromPDF.Name = "checkBoxDeleteAdditionalCheckedItemsFromPDF";
            this.checkBoxDeleteAdditionalCheckedItemsFromPDF.UseVisualStyleBackColor = true;
            this.checkBoxDeleteAdditionalCheckedItemsFromPDF.CheckedChanged += new System.EventHandler(this.checkBoxAdditionalCheckedItemsFromPDF_CheckedChanged);
            // 
            // checkBoxDeleteIntersectingAnnotations
            // 
            resources.ApplyResources(this.checkBoxDeleteIntersectingAnnotations, "checkBoxDeleteIntersectingAnnotations");
            this.checkBoxDeleteIntersectingAnnotations.Name = "checkBoxDeleteIntersectingAnnotations";
            this.checkBoxDeleteIntersectingAnnotations.UseVisualStyleBackColor = true;
            this.checkBoxDeleteIntersectingAnnotations.CheckedChanged += new System.EventHandler(this.checkBoxIntersectingCheckedItemsFromPDF_CheckedChanged);
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = global::Mirilix.Redline.Properties.Resources.icon32_alert;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            // 
            // labelWarning
            // 
            resources.ApplyResources(this.labelWarning, "labelWarning");
            this.labelWarning.Name = "labelWarning";
            // 
            // labelWarning2
            // 
            resources.ApplyResources(this.labelWarning2, "labelWarning2");
            this.labelWarning2.Name = "labelWarning2";
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // buttonBatch
            // 
            resources.ApplyResources(this.buttonBatch, "buttonBatch");
            this.buttonBatch.Name = "buttonBatch";
            this.buttonBatch.UseVisualStyleBackColor = true;
            this.buttonBatch.Click += new System.EventHandler(this.buttonBatch_Click);
            // 
            // DialogApplyRedactions
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonBatch);
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.pictureBoxWarning);
            this.Controls.Add(this.labelWarning2);
            this.Controls.Add(this.groupBoxRedactionOptions);
            this.Controls.Add(this.buttonAdvanced);
            this.Controls.Add(this.groupBoxPageRange);
            this.Name = "DialogApplyRedactions";
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentPage, 0);
            this.Controls.SetChildIndex(this.buttonAdvanced, 0);
            this.Controls.SetChildIndex(this.groupBoxRedactionOptions, 0);
            this.Controls.SetChildIndex(this.labelWarning2, 0);
            this.Controls.SetChildIndex(this.pictureBoxWarning, 0);
            this.Controls.SetChildIndex(this.labelWarning, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonBatch, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxPageRange.PerformLayout();
            this.panelNavigation.ResumeLayout(false);
            this.panelNavigation.PerformLayout();
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.groupBoxRedactionOptions.ResumeLayout(false);
            this.groupBoxRedactionOptions.PerformLayout();
            this.groupBoxAdditionalItems.ResumeLayout(false);
            this.groupBoxAdditionalItems.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
      
    }
}
