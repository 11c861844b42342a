/*
 * Gathers redaction options and page ranges for one or more PDF documents, then redacts each
 * chosen page inside a per-document transaction while a progress dialog runs. Init subscribes the
 * progress and page-progress events and calls LoadOptions, which copies saved Keg values into the
 * checkboxes. RefreshDisplay keeps the checkboxes consistent and updates the document navigator,
 * and every checkbox handler routes through it. buttonOK_Click validates the ranges, calls
 * SaveOptions and starts the progress task, which calls ProcessRedaction and, for each document,
 * ApplyRedactions. Page-progress events carrying REDACTION_ID are turned into a single overall
 * fraction across all pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework;
using Mirilix.Core.Application;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.PDF;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.PDF;
using DradeZa;
using Mirilix.Revu.Model.Core;
using DradeZa.PDFGraphics.Cleanse;
using System.IO;
using static DradeZa.APreferences;

namespace Mirilix.Windows.Dialogs.Redaction
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;

    public partial class DialogApplyRedactions : Mirilix.Framework.Dialogs.PagesManagement.DialogPageManBase
    {
        /// <summary>
        /// Taken once for the type and passed to every RedactContent call, so
        /// Documents_OnProgressPage can ignore progress events raised by other page work.
        /// </summary>
        private static int REDACTION_ID = Core.Utilities.UniqueID.Get();

        #region Members

        /// <summary>
        /// Key under which the show-again manager records the answer to the modify-and-save
        /// question in buttonOK_Click.
        /// </summary>
        private const string KEY_REDACT_MULTI_MOD_MSG = "RedactMuiltiModMsg";

        /// <summary>
        /// Assigned only by the public constructor; the parameterless one leaves it null, so only
        /// instances built with a message manager can report the no-pages error.
        /// </summary>
        private readonly IShowMessage m_oMessageManager;
        private Dialogs.DialogProgressViewModel m_oDialogProgress;
        private Boolean m_bLoading;
        private Boolean m_bSuccess;
        /// <summary>
        /// Share of the overall progress that one page is worth, set to 1 / total pages before each
        /// run.
        /// </summary>
        float m_fFactor;
        /// <summary>
        /// Number of page changes seen in the page-progress events since the run started; together
        /// with the current page's own fraction it gives overall progress.
        /// </summary>
        int m_iCounter;
        /// <summary>
        /// Index of the page most recently reported, seeded with the first selected page so that
        /// page does not bump the counter.
        /// </summary>
        int m_iLastPage;
        RedactionOptions m_oRedactionOptions;

        // These will NOT be saved in preferences
        Boolean m_bRedactText;
        /// <summary>
        /// Like m_bRedactText these start as true in every Init, can be changed only through the
        /// advanced dialog, and reach RedactionOptions in SaveOptions.
        /// </summary>
        Boolean m_bRedactImage;
        Boolean m_bRedactVector;
        
        #endregion
        
        #region Construction

        /// <summary>
        /// Private so callers must use the overload that supplies a message manager; this one does
        /// the shared setup.
        /// </summary>
        private DialogApplyRedactions()
        {
            m_bLoading = false;
            m_bSuccess = false;
            m_fFactor = 1.0f;
            m_iCounter = 0;

            InitializeComponent();

            // Init toolstrip
            toolStripNavigation.BackColor = SystemColors.Control;
            // Replaces the tool strip's drawing with the program's own renderer on a plain control
            // background.
            toolStripNavigation.Renderer = new FormsUtil.NorraReltripRenderer();
        }

        /// <summary>
        /// The dialog's own messages are shown through the program's message manager.
        /// </summary>
        public DialogApplyRedactions(IShowMessage pMessageManager)
            : this()
        {
            m_oMessageManager = pMessageManager;
        }



        /// <summary>
        /// Queues one more document for batch redaction and refreshes so the file counter and
        /// navigation buttons include it.
        /// </summary>
        public void AddBatchDoc(PDF.Document pDoc)
        {
            DocItemList.Add(new PageRangeDocItem(pDoc, null, -1, true));
            RefreshDisplay();
        }

        public override Boolean Init(PDF.Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            // This is a special case where PageMan is used as a batch queuing dialog w.r.t.
            // the options apply, so we need to override default behavior.
            m_bRequiresSave = true;
            
            // Base initialisation builds the document item list that RefreshDisplay and
            // LoadOptions rely on, so it must run before LoadOptions.
            base.Init(pActiveDocument, pActivePage, pSelectedPages);

            // Init progress dialog
            m_oDialogProgress = new Dialogs.DialogProgressViewModel(Core.Localization.Properties.Resources.StrRedactionProgress, true, 0.0, 100.0);
            // The progress dialog calls ProcessRedaction as its work step; the cancel and close
            // handlers are wired here and removed again in m_oDialogProgress_OnProgressClose.
            m_oDialogProgress.OnProgressProcess += new Dialogs.DialogProgressViewModel.ProgressProcess(ProcessRedaction);
            m_oDialogProgress.OnProgressCancel += new Dialogs.DialogProgressViewModel.ProgressProcess(m_oDialogProgress_OnProgressCancel);
            m_oDialogProgress.OnProgressClose += new Dialogs.DialogProgressViewModel.ProgressProcess(m_oDialogProgress_OnProgressClose);
            // This subscribes to a static event, so the event keeps a reference to this dialog
            // until OnProgressClose or the closing of this dialog removes the handler.
            Redline.Core.Documents.OnProgressLoad += new HandlerPageProgress(Documents_OnProgressPage);

            m_bRedactText = true;
            m_bRedactImage = true;
            m_bRedactVector = true;

            // Runs last because it ends with RefreshDisplay, which needs the document items and
            // the progress setup above.
            LoadOptions();

            return true;
        }

        /// <summary>
        /// Rebuilds RedactionOptions from the saved values and mirrors them onto the checkboxes,
        /// with m_bLoading set so the CheckedChanged handlers do not call RefreshDisplay halfway
        /// and clear boxes whose parent box is still unchecked.
        /// </summary>
        private void LoadOptions()
        {
            try
            {
                m_bLoading = true;

                m_oRedactionOptions = new RedactionOptions();
                m_oRedactionOptions.DeleteMarkupMode = (RedactionOptions.DeleteModeEnum)Keg.RedactionDeleteMarkupMode;
                m_oRedactionOptions.DeleteFormFieldMode = (RedactionOptions.DeleteModeEnum)Keg.RedactionDeleteFormFieldMode;
                m_oRedactionOptions.DeleteBookmarks = Keg.RedactionDeleteBookmarks;
                m_oRedactionOptions.DeleteMetadata = Keg.RedactionDeleteMetadata;
                m_oRedactionOptions.DeleteHyperlinks = Keg.RedactionDeleteHyperlinks;
                m_oRedactionOptions.DeleteDocumentInfo = Keg.RedactionDeleteDocumentInfo;

                // A three-state mode is shown with two checkboxes: None clears both, Intersecting
                // checks only the intersecting box and All checks only the all box; a value
                // outside these cases leaves the boxes as they are.
                switch (m_oRedactionOptions.DeleteMarkupMode)
                {
                    case RedactionOptions.DeleteModeEnum.None:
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
                    case RedactionOptions.DeleteModeEnum.None:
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

                // Derived rather than saved: the parent box is checked when any whole-document
                // item is, so the RefreshDisplay call in the finally block keeps those items
                // instead of clearing them.
                checkBoxDeleteAdditionalCheckedItemsFromPDF.Checked = checkBoxAllMarkups.Checked
                    || checkBoxAllBookmarks.Checked
                    || checkBoxAllMetadata.Checked
                    || checkBoxAllHyperlinks.Checked
                    || checkBoxAllDocumentInfo.Checked
                    || checkBoxAllFormFields.Checked;
            }
            finally
            {
                m_bLoading = false;
                // m_bLoading is cleared before this call, so checkbox changes RefreshDisplay makes
                // from here on do reach the handlers.
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Reads the checkboxes back into m_oRedactionOptions for this run and stores the same
        /// values in Keg for the next dialog; the three redact-type flags go into the options but
        /// are not stored.
        /// </summary>
        private void SaveOptions()
        {
            RedactionOptions.DeleteModeEnum eDeleteMarkupMode = RedactionOptions.DeleteModeEnum.None;
            // If both boxes were somehow checked, Intersecting wins over All; RefreshDisplay
            // normally keeps them from being checked together.
            if (checkBoxDeleteIntersectingAnnotations.Checked)
            {
                eDeleteMarkupMode = RedactionOptions.DeleteModeEnum.Intersecting;
            }
            else if (checkBoxAllMarkups.Checked)
            {
                eDeleteMarkupMode = RedactionOptions.DeleteModeEnum.All;
            }

            RedactionOptions.DeleteModeEnum eDeleteFormFieldMode = RedactionOptions.DeleteModeEnum.None;
            if (checkBoxDeleteIntersectingFormFields.Checked)
            {
                eDeleteFormFieldMode = RedactionOptions.DeleteModeEnum.Intersecting;
            }
            else if (checkBoxAllFormFields.Checked)
            {
                eDeleteFormFieldMode = RedactionOptions.DeleteModeEnum.All;
            }

            m_oRedactionOptions.DeleteMarkupMode = eDeleteMarkupMode;
            m_oRedactionOptions.DeleteFormFieldMode = eDeleteFormFieldMode;
            m_oRedactionOptions.DeleteBookmarks = checkBoxAllBookmarks.Checked;
            m_oRedactionOptions.DeleteMetadata = checkBoxAllMetadata.Checked;
            m_oRedactionOptions.DeleteHyperlinks = checkBoxAllHyperlinks.Checked;
            m_oRedactionOptions.DeleteDocumentInfo = checkBoxAllDocumentInfo.Checked;

            m_oRedactionOptions.RedactText = m_bRedactText;
            m_oRedactionOptions.RedactImage = m_bRedactImage;
            m_oRedactionOptions.RedactVector = m_bRedactVector;

            Keg.RedactionDeleteMarkupMode = (int)m_oRedactionOptions.DeleteMarkupMode;
            Keg.RedactionDeleteFormFieldMode = (int)m_oRedactionOptions.DeleteFormFieldMode;
            Keg.RedactionDeleteBookmarks = m_oRedactionOptions.DeleteBookmarks;
            Keg.RedactionDeleteMetadata = m_oRedactionOptions.DeleteMetadata;
            Keg.RedactionDeleteHyperlinks = m_oRedactionOptions.DeleteHyperlinks;
            Keg.RedactionDeleteDocumentInfo = m_oRedactionOptions.DeleteDocumentInfo;
            
        }

        /// <summary>
        /// Updates the document navigator text and buttons and enforces the checkbox rules: the
        /// whole-document group is enabled and keeps its values only while the parent box is
        /// checked, and each intersecting box excludes the matching all box.
        /// </summary>
        protected override void RefreshDisplay()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Core.Localization.Properties.Resources.StrFile);
            // DocItemIndex is zero-based, so with index 1 and three items the label reads "[ 2 of
            // 3 ]" followed by the file name, with "of" taken from the localized resources.
            sb.Append(" [ "); sb.Append(DocItemIndex + 1);

            sb.Append(' '); sb.Append(Core.Localization.Properties.Resources.StrOf); sb.Append(' '); 
            sb.Append(DocItemListCount);
            sb.Append(" ] :  "); sb.Append(Path.GetFileName(CurrentDocItem.FileName));
            this.linkLabelPreviewPageRange.Text = PageRangeHelper.ParsePageListToRanges(CurrentDocItem.Pages, Core.Localization.Properties.Resources.StrPageRange, ")");
            this.labelPreviewFileName.Text = sb.ToString();
            // The label shows only the file name and may be cut short with an ellipsis, so the
            // full path is put in the tooltip.
            this.toolTip.SetToolTip(this.labelPreviewFileName, CurrentDocItem.Document.FileName);
            toolStripButtonFirst.Enabled = DocItemListCanGoPrevious;
            toolStripButtonLast.Enabled = DocItemListCanGoNext;

            // Captured before any Checked changes below, because those changes raise
            // CheckedChanged and re-enter this method.
            bool bIsSpecificMarkupDelete = checkBoxDeleteIntersectingAnnotations.Checked;
            bool bIsSpecificFormFieldDelete = checkBoxDeleteIntersectingFormFields.Checked;

            bool bCheckBoxEnabled = checkBoxDeleteAdditionalCheckedItemsFromPDF.Checked;

            this.groupBoxAdditionalItems.Enabled = bCheckBoxEnabled;

            // Unchecking the parent box clears every whole-document item, so turning it back on
            // does not bring back earlier choices.
            if (!bCheckBoxEnabled)
            {
                checkBoxAllBookmarks.Checked = checkBoxAllMarkups.Checked = checkBoxAllMetadata.Checked = checkBoxAllHyperlinks.Checked = checkBoxAllDocumentInfo.Checked = checkBoxAllFormFields.Checked = false;
            }
            else
            {
                // An intersecting-markup choice clears and locks the all-markups box; setting
                // Checked raises CheckedChanged only when the value really changes, so the nested
                // RefreshDisplay calls stop once the boxes settle.
                if (bIsSpecificMarkupDelete)
                {
                    checkBoxAllMarkups.Checked = false;
                    checkBoxAllMarkups.Enabled = false;
                }
                else
                {
                    checkBoxAllMarkups.Enabled = true;
                }

                if (bIsSpecificFormFieldDelete)
                {
                    checkBoxAllFormFields.Checked = false;
                    checkBoxAllFormFields.Enabled = false;
                }
                else
                {
                    checkBoxAllFormFields.Enabled = true;
                }
            }

            // The mirror rule: all-markups clears and locks the intersecting box, so at most one
            // of the pair is ever checked after a refresh.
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

        /// <summary>
        /// Each checkbox handler below does nothing during LoadOptions and otherwise re-applies the
        /// rules in RefreshDisplay.
        /// </summary>
        private void checkBoxDeleteAdditionalCheckedItemsFromPDF_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            RefreshDisplay();
        }

        private void checkBoxDeleteIntersectingAnnotations_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            RefreshDisplay();
        }

        private void checkBoxAllMarkups_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            RefreshDisplay();
        }

        private void checkBoxDeleteIntersectingFormFields_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            RefreshDisplay();
        }

        private void checkBoxAllFormFields_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            RefreshDisplay();
        }

        #endregion  //Construction


        #region Core Override Functions

        protected override void CleanUp()
        {
            base.CleanUp();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Page progress is a static event, so the handler is removed here even if the progress
            // close handler already did it; removing a handler that is no longer attached has no
            // effect.
            Redline.Core.Documents.OnProgressLoad -= new HandlerPageProgress(Documents_OnProgressPage);
            base.OnFormClosed(e);
        }

        #endregion


        #region ProgressDialog Events

        /// <summary>
        /// Removes every handler this dialog attached in Init, so the progress view model and the
        /// static document event no longer refer to it once the task finishes.
        /// </summary>
        void m_oDialogProgress_OnProgressClose(Dialogs.DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= new Dialogs.DialogProgressViewModel.ProgressProcess(ProcessRedaction);
            pDialogProgress.OnProgressCancel -= new Dialogs.DialogProgressViewModel.ProgressProcess(m_oDialogProgress_OnProgressCancel);
            pDialogProgress.OnProgressClose -= new Dialogs.DialogProgressViewModel.ProgressProcess(m_oDialogProgress_OnProgressClose);
            Redline.Core.Documents.OnProgressLoad -= new HandlerPageProgress(Documents_OnProgressPage);
        }

        /// <summary>
        /// The page at m_iLastPage is the one being drawn when cancel arrives, so aborting its
        /// drawing releases the priority lock taken in ApplyRedactions; m_bSuccess false makes
        /// ProcessRedaction cancel the current transaction.
        /// </summary>
        void m_oDialogProgress_OnProgressCancel(Dialogs.DialogProgressViewModel pDialogProgress)
        {
            // If cancelled, release the page lock.
            CurrentDocItem.Document.DocCatalog.Pages[m_iLastPage].AbortDrawing(/*clear the page will release the priority lock*/ true, true);
            this.DialogResult = DialogResult.Cancel;
            m_bSuccess = false;
        }

        /// <summary>
        /// Redaction progress arrives per page as a fraction; a new page index increments the
        /// counter and the result is scaled to the whole run. With 4 pages the factor is 0.25, so
        /// the second page at 0.5 gives (0.5 + 1) * 0.25 = 0.375.
        /// </summary>
        void Documents_OnProgressPage(Page pPage, float pProgress, int pProgressID)
        {
            if (pProgressID == REDACTION_ID)
            {
                if (pPage.Index != m_iLastPage)
                {
                    m_iLastPage = pPage.Index;
                    ++m_iCounter;
                }

                m_oDialogProgress.Progress = (pProgress + m_iCounter) * m_fFactor;
            }
        }

        #endregion


        #region ButtonClick Events

        /// <summary>
        /// Checks every queued document first: one with an empty page range shows an error, and
        /// setting DialogResult to None keeps the form open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            int iNumPages = 0;
            foreach (IPageRangeDocItem docItem in DocItemList)
            {
                if (docItem.Pages.Count == 0)
                {
                    m_oMessageManager.DoErrorMessage(Core.Localization.Properties.Resources.StrErrNoPagesToRedact, this);
                    this.DialogResult = DialogResult.None;
                    return;
                }
                iNumPages += docItem.Pages.Count;
            }

            // Options are stored before the confirmation question, so they are kept even if the
            // user declines.
            SaveOptions();
            
            // When TmpDocuments is not empty the user must confirm that documents will be changed
            // and saved; anything but OK keeps the dialog open.
            if (TmpDocuments.Count > 0)
            {
                if (Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel,
                    DialogMessage.DialogMessageEnum.ok,
                    Core.Localization.Properties.Resources.StrAreYouSureModAndSave,
                    KEY_REDACT_MULTI_MOD_MSG) != DialogResult.OK)
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }

            if (!RunProcessInit())
            {
                return;
            }

            m_bSuccess = false;
            // Total pages over all documents, already known to be at least one per document, so
            // the division cannot be by zero here.
            m_fFactor = 1.0f / iNumPages;
            m_iCounter = 0;

            if (DocItemList.Count > 0 && DocItemList[0].Pages.Count > 0)
            {
                // Seeds m_iLastPage so the first page's progress events do not count as a page
                // change.
                m_iLastPage = DocItemList[0].Pages[0];
            }
            
            m_oDialogProgress.RunProgressTask(false);

            CleanUp();
        }

        /// <summary>
        /// Runs inside the progress task: each document with pages gets its own transaction,
        /// committed when ApplyRedactions succeeds and cancelled otherwise, and the loop stops at
        /// the first failure, leaving documents before it committed.
        /// </summary>
        private void ProcessRedaction(Dialogs.DialogProgressViewModel pDialogProgress)
        {
            foreach (PageRangeDocItem docItem in DocItemList)
            {
                if (docItem.Pages.Count == 0)
                {
                    continue;
                }
                PDF.Document doc = docItem.Document;
                try
                {
                    doc.TransactionStart(Core.Localization.Properties.Resources.StrApplyRedaction, DradeZa.DocTransRebuildEnum.All);
                    // Reset before the call so that an exception thrown by ApplyRedactions leaves
                    // it false and the finally block cancels the transaction.
                    m_bSuccess = false;
                    m_bSuccess = ApplyRedactions(m_oRedactionOptions, doc, docItem.Pages);
                }
                finally
                {
                    if (m_bSuccess)
                    {
                        doc.TransactionEnd();
                    }
                    else
                    {
                        doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                    }
                }

                if (!m_bSuccess)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Takes the document's priority lock over all chosen pages before redacting any of them;
        /// if the lock cannot be had nothing is redacted and false is returned, so the caller
        /// cancels the transaction.
        /// </summary>
        private static Boolean ApplyRedactions(RedactionOptions pRedactionOptions, PDF.Document pDoc, List<int> pPages)
        {
            List<Page> PresenterPages = new List<Page>();

            foreach (int i in pPages)
            {
                // Entries in pPages are page indexes into the document catalog, in the order the
                // page range gives them.
                PresenterPages.Add(pDoc.DocCatalog.Pages[i]);
            }

            bool PriorityLocked = false;

            try
            {
                PriorityLocked = pDoc.PriorityLockEnter(1.0f, PresenterPages, true);
                if (PriorityLocked)
                {
                    foreach (Page onePage in PresenterPages)
                    {
                        // Report progress using the start, and coincidentally end of 
                        // progress, of redaction task.
                        onePage.RedactContent(pRedactionOptions, REDACTION_ID, System.Threading.CancellationToken.None);
                    }
                }
            }
            finally
            {
                // Exits the lock only when it was entered, including when RedactContent throws.
                if (PriorityLocked) pDoc.PriorityLockExit(1.0f);
            }

            return PriorityLocked;
        }

        /// <summary>
        /// Edits the text, image and vector flags in a separate dialog and copies them back only on
        /// OK, so Cancel keeps the previous values.
        /// </summary>
        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            DialogApplyRedactionsAdvanced adv = new DialogApplyRedactionsAdvanced();

            adv.RedactText = m_bRedactText;
            adv.RedactImage = m_bRedactImage;
            adv.RedactVector = m_bRedactVector;

            if (adv.ShowDialog(this) == DialogResult.OK)
            {
                m_bRedactText = adv.RedactText;
                m_bRedactImage = adv.RedactImage;
                m_bRedactVector = adv.RedactVector;
            }
        }

        /// <summary>
        /// Moves to the previous queued document and refreshes so the label, range link and enabled
        /// navigation buttons match it.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            DocItemPrevious();
            RefreshDisplay();
        }

        /// <summary>
        /// Moves to the next queued document and refreshes the same way.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            DocItemNext();
            RefreshDisplay();
        }

        /// <summary>
        /// Lets the user edit the current document's page range, then refreshes so the range link
        /// shows the new pages.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            base.ShowPageRange(this, false/*multi-select*/, false/*even-odd dropdown*/);
            this.RefreshDisplay();
        }

        private void buttonBatch_Click(object sender, EventArgs e)
        {
            // Opens the same page range editor in batch mode so more documents can be queued, then
            // refreshes the counter and navigation.
            base.ShowPageRange(this, true/*batch mode*/, false/*even-odd dropdown*/);
            this.RefreshDisplay();
        }


        #endregion

    }
}
