/*
 * Backs the extract-pages dialog, which writes a chosen page range of the active document either
 * to one new PDF or to one PDF per page, and can delete those pages from the source afterwards.
 * OnOkExecute checks the selection and the document's security, asks for a destination through the
 * DMS manager or a local file dialog, and builds the output paths and matching SplitItems. It then
 * checks that existing targets can be written and runs the progress dialog, whose process callback
 * ProcessExtraction performs the extraction. Progress events from the static document collection
 * are filtered by EXTRACTION_ID and turned into one overall progress value using m_fFactor and
 * m_iCounter. Once the task returns, handlers are detached, preferences are stored, the document
 * is refreshed and the outputs may be opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using static DradeZa.Documents;
using DradeZa.Forms.Signature;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.Dialogs;

#pragma warning disable 1591

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;
    using SplitItem = Mirilix.Framework.Redline.SplitItem;
    using UniqueID = DradeZa.UniqueID;

    public class DialogExtractPagesViewModel : WindowViewModel
    {
        /// <summary>
        /// This ID is used in progresses to recognize the right event.
        /// </summary>
        private static readonly int EXTRACTION_ID = UniqueID.Get();

        /// <summary>
        /// Key under which DialogShowAgainManager tracks the invalid-filename-characters warning
        /// shown after extraction.
        /// </summary>
        private const string KEY_INVALID_CHARS_MSG = "ExtractPagesInvalidCharsMsg";

        /// <summary>
        /// Created once in the constructor and reused for every OK; its process and cancel events
        /// call ProcessExtraction and OnProgressCancel.
        /// </summary>
        private DialogProgressViewModel m_oDialogProgress;

        /// <summary>
        /// Target paths in output order, rebuilt on each OK; read by ProcessExtraction and
        /// DoOpenFiles, and their count sets m_fFactor.
        /// </summary>
        private List<string> m_oOutFiles;
        /// <summary>
        /// Document most recently reported by OnProgressDoc; a different document there means the
        /// next output file has started.
        /// </summary>
        private DradeZa.Document m_oLastDoc;
        /// <summary>
        /// Set only by the save-as dialog in single-file mode; when it is not null, its remote path
        /// replaces the proposed file name.
        /// </summary>
        private ADMSDocument m_oDMSDocument;
        /// <summary>
        /// Destination DMS folder, reset to null on each OK; when null, paths are joined with
        /// Path.Combine and existing files are checked with CheckFileAccess instead of through the
        /// DMS.
        /// </summary>
        private ADMSFolder m_oDMSFolder;
        /// <summary>
        /// Result of ExtractPages; decides whether the delete transaction is committed and whether
        /// DoOpenFiles opens anything.
        /// </summary>
        private bool m_bSuccess;
        /// <summary>
        /// Share of the overall progress that one output file covers, 1 divided by the number of
        /// output files.
        /// </summary>
        private float m_fFactor;
        /// <summary>
        /// Zero-based index of the output file being written; set to -1 before the task so the
        /// first reported document brings it to 0.
        /// </summary>
        private int m_iCounter;
        /// <summary>
        /// Passed by ref into ExtractPages and set by OnProgressCancel, which is how a cancel
        /// reaches the running extraction.
        /// </summary>
        private bool m_bCancelExtraction;
        /// <summary>
        /// One entry per output file, pairing the source document, destination folder, target path
        /// and the pages that file receives.
        /// </summary>
        private List<SplitItem> m_oSplitItems;
        /// <summary>
        /// Copy of UpdateHyperLinksRelativePath taken when OK is pressed, so ProcessExtraction
        /// reads the value chosen at that moment.
        /// </summary>
        private bool m_bUpdateHyperLinksRelativePath;
        /// <summary>
        /// True if user has checked to overwrite existing file with a file with the same name when saving the extracted pages. 
        /// </summary>
        private bool m_bOverwriteExistingFiles;
        /// <summary>
        /// Supplies the folder and save-as dialogs, creates a DMS folder for local paths and opens
        /// the outputs at the end.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;

        /// <summary>
        /// Gets or sets the <see cref="PageRangeViewModel"/> currently being used.
        /// </summary>
        public PageRangeViewModel CurrentPageRangeViewModel { get; private set; }

        /// <summary>
        /// Passed to the ShowDialogQuestion handler when a per-page target already exists; this
        /// class sets only SelectedPath and reads back DialogResult.
        /// </summary>
        public class ShowDialogEventArgs
        {
            /// <summary>
            /// If set in the E this is the result you return to this class as DialogResult
            /// </summary>
            public BBDialogResult DialogResult { get; set; }

            /// <summary>
            /// Set in input and output
            /// </summary>
            public string SelectedPath { get; set; }

            /// <summary>
            /// Input only the initial directory.
            /// </summary>
            public string InitialDirectory { get; set; }
        }

        public delegate void HandlerShowDialog(ShowDialogEventArgs pShowDialogEventArgs);

        /// <summary>
        /// When no handler is attached, existing target files raise no question and are added
        /// anyway; Yes continues, Ignore stops further questions, Cancel aborts the OK, and any
        /// other result continues like Yes.
        /// </summary>
        public HandlerShowDialog ShowDialogQuestion;

        /// <summary>
        /// Creates a new instance of the Extract Pages <see cref="WindowViewModel"/>.
        /// </summary>
        /// <param name="pActiveDocument">The active <see cref="PDF.Document"/>.</param>
        /// <param name="pActivePage">The active page.</param>
        /// <param name="pSelectedPages">The selected pages.</param>
        /// <param name="dmsManager">DMS Manager</param>
        public DialogExtractPagesViewModel(DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            m_oDMSDocument = null;
            m_oDMSFolder = null;
            m_bSuccess = false;
            m_fFactor = 1;
            m_oLastDoc = null;
            m_iCounter = 0;
            m_bCancelExtraction = false;
            // Holds the document and page selection; every page list used later comes from
            // GetPagesList on this instance.
            CurrentPageRangeViewModel = new PageRangeViewModel(true, pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default, _dmsManager)
            {
                RequiresSave = false
            };

            // The progress range is 0 to 100 and the bool argument is passed as given.
            m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrExtractingPages, true, 0, 100);
            m_oDialogProgress.OnProgressProcess += this.ProcessExtraction;
            m_oDialogProgress.OnProgressCancel += this.OnProgressCancel;
            // A static event holds this instance until CleanUpProgress detaches it after the
            // progress task runs, or OnWindowClosed does.
            Redline.Core.Documents.OnProgressDoc += OnProgressDoc;

            // Options start from the stored preferences.
            DeletePages = DradeZa.APreferences.Keg.ExtractPagesDeletePageAfter;
            SeparateFiles = DradeZa.APreferences.Keg.ExtractPagesAsSeparateFiles;
            // Setting SeparateFiles to true above already sets UsePageLabel from
            // ExtractPagesUsePageLabel_Default through its setter; these lines replace that with
            // the saved values, and single-file mode forces both to false.
            if (SeparateFiles)
            {
                UsePageLabel = APreferences.Keg.ExtractPagesUsePageLabel;
                OverwriteExistingFiles = APreferences.Keg.ExtractPagesOverwriteExistingFile;
            }
            else
            {
                UsePageLabel = false;
                OverwriteExistingFiles = false;
            }

            OpenFiles = DradeZa.APreferences.Keg.ExtractPagesOpenFiles;
            UpdateHyperLinksRelativePath = true;
            // Must follow the DeletePages load, because it may force DeletePages back to false.
            CheckSelectedPages();
        }

        /// <summary>
        /// Gets the window title.
        /// </summary>
        public override string Title
        {
            get { return CoreLoc.Translated.StrExtractPages; }
        }

        /// <summary>
        /// Provides an opportunity to write the necessary files.
        /// </summary>
        /// <param name="arg">The command argument.</param>
        protected override void OnOkExecute(object arg)
        {
            if (!CurrentPageRangeViewModel.ValidateNonZeroPagesSingleDoc(Title)) { return; }

            // OverwriteExistingFiles is copied here because single-file mode later forces the copy
            // to true without touching the bound property.
            m_bUpdateHyperLinksRelativePath = UpdateHyperLinksRelativePath;
            m_bOverwriteExistingFiles = OverwriteExistingFiles;

            DradeZa.Document tmpDoc = CurrentPageRangeViewModel.CurrentDocItem.Document;
            String currfile = null;
            // Extracted pages lose the source's security, so the user must confirm first; Cancel
            // leaves the dialog open.
            if (tmpDoc.SecurityEnabled)
            {
                if (DialogService.ShowAlert(Title, CoreLoc.Translated.StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings,
                    AlertButtons.OkCancel, AlertIcons.Question) == BBDialogResult.Cancel)
                {
                    return;
                }
            }

            m_oOutFiles = new List<string>();
            bool invalidCharactersFound = false;
            List<int> lPageArr = CurrentPageRangeViewModel.GetPagesList();
            var certificate = tmpDoc.DocCatalog.PermsDocMDP;
            // A certification signature on the source blocks extraction entirely.
            if (certificate?.IsCertification == true)
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.ErrExtractWithCertificates, AlertButtons.Ok, AlertIcons.Error);
                return;
            }

            // Deleting every page would leave the source empty; for example a 10-page document
            // with 10 selected pages is refused.
            if (DeletePages && lPageArr.Count >= tmpDoc.DocCatalog.Pages.Count)
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.StrCanNotDeleteAllPages, AlertButtons.Ok, AlertIcons.Error);
                return;
            }

            string dir;
            try
            {
                // A path too long to parse leaves dir empty, so later combines produce names
                // without a directory.
                dir = Path.GetDirectoryName(tmpDoc.LocalFileName);
            }
            catch (PathTooLongException)
            {
                dir = string.Empty;
            }

            string oldfile = Path.GetFileNameWithoutExtension(tmpDoc.LocalFileName);
            m_oDMSFolder = null;
            m_oSplitItems = new List<SplitItem>();
            if (SeparateFiles)
            {
                // The folder dialog starts in the document's own DMS folder, or in a DMS folder
                // created from the local directory when the document has no DMS document.
                ADMSFolder startDmsFolder = (CurrentPageRangeViewModel.CurrentDocItem.Document.DMSDocument != null) ?
                    (CurrentPageRangeViewModel.CurrentDocItem.Document.DMSDocument as ADMSDocument).GetDMSFolder() : _dmsManager.CreateDMSFolder(dir,true);

                var tmp = _dmsManager.SelectFolderDialog(startDmsFolder, false, CoreLoc.Translated.StrSelectFolderToExtractFilesTo, out m_oDMSFolder).ToBB();
                // OK takes the DMS folder's path; Retry falls back to a local folder picker and
                // uses its first path; Cancel aborts; any other result keeps dir unchanged.
                switch (tmp)
                {
                    case BBDialogResult.OK:
                        dir = m_oDMSFolder.Path;
                        break;
                    case BBDialogResult.Retry:
                        var oPaths=DialogService.ShowOpenFolder(null, dir, false);
                        if (oPaths.Result == BBDialogResult.Cancel)
                        {
                            return;
                        }
                        dir = oPaths.Paths[0];
                        break;
                    case BBDialogResult.Cancel:
                        return;
                }

                // Base for numbered names: with oldfile "Report", page index 2 becomes "Report 3"
                // plus the PDF suffix, because page numbers here are zero-based.
                string tmpDestPath = m_oDMSFolder != null ? m_oDMSFolder.Combine(dir, oldfile) : Path.Combine(dir, oldfile);

                bool SkipDialogQuestion = false;
                foreach (int pageNum in lPageArr)
                {
                    if (UsePageLabel)
                    {
                        // The page label is made into a file name; invalid characters are removed
                        // and the flag is OR-ed so one warning covers all pages.
                        String file = tmpDoc.DocCatalog.Pages[pageNum].PageLabel(true) + CoreLoc.Regional.StrPDFSuffix;
                        invalidCharactersFound |= Win32Util.RemoveInvalidFilenameCharacters(ref file);
                        currfile = m_oDMSFolder != null ? m_oDMSFolder.Combine(dir, file) : Path.Combine(dir, file);

                        // Two pages with the same label would collide; the later one gets the
                        // localized page word and its one-based number appended, so label "A" at
                        // page index 4 becomes "A (Page 5)" plus the suffix.
                        if (m_oOutFiles.Contains(currfile))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(Path.GetFileNameWithoutExtension(file));
                            sb.Append(" (");
                            sb.Append(CoreLoc.Translated.StrPage);
                            sb.Append(' ');
                            sb.Append(pageNum + 1);
                            sb.Append(')');
                            sb.Append(CoreLoc.Regional.StrPDFSuffix);
                            currfile = m_oDMSFolder != null ? m_oDMSFolder.Combine(dir, sb.ToString()) : Path.Combine(dir, sb.ToString());
                        }

                    }
                    else
                        currfile = tmpDestPath + " " + (pageNum + 1) + CoreLoc.Regional.StrPDFSuffix;

                    // Once the user chooses Ignore, remaining pages are added without asking even
                    // if their files exist.
                    if (SkipDialogQuestion == false && File.Exists(currfile))
                    {
                        var showDialogEventArgs = new ShowDialogEventArgs();
                        showDialogEventArgs.SelectedPath = currfile;
                        if (ShowDialogQuestion != null)
                        {
                            ShowDialogQuestion(showDialogEventArgs);

                            var tmpResult = showDialogEventArgs.DialogResult;
                            switch (tmpResult)
                            {
                                case BBDialogResult.Yes:
                                    break;
                                case BBDialogResult.Cancel:
                                    return;
                                case BBDialogResult.Ignore:
                                    SkipDialogQuestion = true;
                                    break;
                            }
                        }
                    }
                    m_oOutFiles.Add(currfile);
                    // Separate-files mode gives each page its own output path and a SplitItem
                    // holding only that page.
                    m_oSplitItems.Add(new SplitItem(tmpDoc, m_oDMSFolder, currfile, new List<int> { pageNum }));
                }
            }
            else
            {
                // Single-file mode always passes overwrite to ExtractPages, which also skips the
                // DMS lock check below.
                m_bOverwriteExistingFiles = true;
                String basedestfile = Path.Combine(dir, string.Format(CoreLoc.Translated.StrPagesFrom, oldfile));

                currfile = basedestfile + CoreLoc.Regional.StrPDFSuffix;
                int curr = 1;
                // Only local documents get a free name proposed: if "X.pdf" and "X 1.pdf" both
                // exist, the loop ends at "X 2.pdf".
                if (tmpDoc.DMSDocument == null)
                {
                    while (File.Exists(currfile))
                    {
                        currfile = basedestfile + " " + curr + CoreLoc.Regional.StrPDFSuffix;
                        ++curr;
                    }
                }

                // OK with a DMS document switches to its remote path and folder; OK without one
                // keeps the proposed name; Retry opens a local save dialog; Cancel aborts.
                var tmp = _dmsManager.SaveAsDialog(tmpDoc, currfile, true, false, false, DMSFileFilterType.PDF, out m_oDMSDocument).ToBB();
                switch (tmp)
                {
                    case BBDialogResult.OK:
                        if (m_oDMSDocument != null)
                        {
                            currfile = m_oDMSDocument.RemoteFilePathDisplay;
                            m_oDMSFolder = m_oDMSDocument.GetDMSFolder();
                        }
                        break;
                    case BBDialogResult.Retry: 
                        var oFilters = new[] {new FileDialogFilter(CoreLoc.Translated.StrPDFFiles, CoreLoc.Regional.StrPDFSuffix) };
                        SaveFileClosedEventArgs tmpEventArgs = null;
                        try
                        {
                            tmpEventArgs = DialogService.ShowSaveFile(null, currfile, oFilters);
                        }
                        catch (Exception)
                        {
                            // If the proposed path makes the save dialog throw, it is shown again
                            // with no initial path.
                            tmpEventArgs = DialogService.ShowSaveFile(null, null, oFilters); //In case it failed because of bad path. Try to use the initial directory.
                        }

                        if (tmpEventArgs.Result == BBDialogResult.Cancel)
                        {
                            return;
                        }

                        currfile = tmpEventArgs.Path;
                        break;
                    case BBDialogResult.Cancel:
                        return;
                }
                m_oOutFiles.Add(currfile);
                // Single-file mode yields one output path and one SplitItem holding all selected
                // pages.
                m_oSplitItems.Add(new SplitItem(tmpDoc, m_oDMSFolder, currfile, lPageArr));
            }

            //Precheck if the user really wants to overwrite a physical file. Only existing files will be checked.
            bool result = true;
            if (m_oDMSFolder == null)
            {
                // Every file is checked even after one fails, because &= does not stop the loop,
                // so each problem file shows its own alert.
                foreach (string file in m_oOutFiles)
                {
                    result &= CheckFileAccess(file);
                }
            }
            else
            {
                foreach (var file in m_oOutFiles)
                {
                    // Only existing files are checked, and only when overwriting is off; the first
                    // locked one shows an alert and aborts the OK.
                    if (m_oDMSFolder.FileExists(file) && !m_bOverwriteExistingFiles)
                    {
                        var remoteFile = m_oDMSFolder.DMS.OpenFileDMSDocument(file, false);
                        if (remoteFile != null && !(remoteFile.IsAvailable(false)))
                        {
                            DialogService.ShowAlert(Path.GetFileName(file), CoreLoc.Translated.ErrStrFileExistsAndIsLocked,
                                                             AlertButtons.Ok, AlertIcons.Error);
                            return;
                        }
                    }
                }

            }
            if (!result)
                return;

            CurrentPageRangeViewModel.RunProcessInit(false);
            m_bSuccess = false;
            // For example 4 output files give a factor of 0.25, so each file covers a quarter of
            // the progress bar.
            m_fFactor = 1.0f / m_oOutFiles.Count;
            m_oLastDoc = null;
            m_iCounter = -1;
            // The progress task raises OnProgressProcess, which runs ProcessExtraction;
            // CleanUpProgress detaches the handlers right after it returns.
            m_oDialogProgress.RunProgressTask(false);

            CleanUpProgress(m_oDialogProgress);

            // Shown after the extraction if any page label had characters removed.
            if (invalidCharactersFound)
            {
                Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK,
                                                               DialogMessage.DialogMessageEnum.Warn,
                                                               CoreLoc.Translated.StrExtractPagesComplete,
                                                               CoreLoc.Translated.StrWarningPageLabelInvalidCharactersSubstituted, KEY_INVALID_CHARS_MSG);

            }

            // Preferences are stored once the progress task has run, whatever its result;
            // page-label and overwrite choices are stored only in separate-files mode.
            APreferences.Keg.ExtractPagesDeletePageAfter = DeletePages;
            APreferences.Keg.ExtractPagesAsSeparateFiles = SeparateFiles;
            if (APreferences.Keg.ExtractPagesAsSeparateFiles)
            {
                APreferences.Keg.ExtractPagesUsePageLabel = UsePageLabel;
                APreferences.Keg.ExtractPagesOverwriteExistingFile = OverwriteExistingFiles;
            }
            APreferences.Keg.ExtractPagesOpenFiles = OpenFiles;

            // DoOpenFiles runs last and still reads m_oOutFiles and m_bSuccess, which CleanUp
            // leaves untouched.
            CleanUp(PageRangeViewModel.DlgResult.OK);
            Redline.Core.RefreshDocument();
            base.OnOkExecute(arg);
            DoOpenFiles();
        }

        /// <summary>
        /// Does the extraction. That is what is executed by the progress dialog.
        /// </summary>
        /// <param name="pDialogProgress"></param>
        private void ProcessExtraction(DialogProgressViewModel pDialogProgress)
        {
            // Reads the document and pages again from the page-range view model, which is the same
            // source OnOkExecute used.
            DradeZa.Document tmpDoc = CurrentPageRangeViewModel.CurrentDocItem.Document;
            List<int> lPageArr = CurrentPageRangeViewModel.GetPagesList();

            if (DeletePages)
            {
                // Deleting pages changes the source, so the work runs in a transaction that is
                // ended only when extraction succeeds and cancelled otherwise.
                tmpDoc.TransactionStart(CoreLoc.Translated.StrExtractPages, DocTransRebuildEnum.none, null);
                try
                {
                    // Cleared first so that if ExtractPages throws, the finally block sees failure
                    // and cancels the transaction.
                    m_bSuccess = false;
                    m_bSuccess = Revu.Application.ExtractPages(tmpDoc, lPageArr, m_oDMSFolder, m_oOutFiles, true, EXTRACTION_ID, ref m_bCancelExtraction,
                        m_oSplitItems, m_bUpdateHyperLinksRelativePath, true, m_bOverwriteExistingFiles, false, true, true);
                }
                finally
                {
                    if (m_bSuccess)
                    {
                        // Measurements referencing the "Page Index" column are updated before the
                        // transaction ends.
                        MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(tmpDoc, "Page Index");
                        tmpDoc.TransactionEnd();
                    }
                    else
                        tmpDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                }
            }
            else
            {
                // Without deletion the source is not changed, so no transaction is opened; the
                // call differs only in the delete flag and one later flag.
                m_bSuccess = Revu.Application.ExtractPages(tmpDoc, lPageArr, m_oDMSFolder, m_oOutFiles, false, EXTRACTION_ID, ref m_bCancelExtraction,
                    m_oSplitItems, m_bUpdateHyperLinksRelativePath, true, m_bOverwriteExistingFiles, false, false, true);
            }
        }

        /// <summary>
        /// Detaches the handlers attached in the constructor; it runs only after the progress task,
        /// so early returns in OnOkExecute keep them attached.
        /// </summary>
        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= this.ProcessExtraction;
            pDialogProgress.OnProgressCancel -= this.OnProgressCancel;
            Redline.Core.Documents.OnProgressDoc -= OnProgressDoc;
        }

        /// <summary>
        /// Detaches the static handler when the window closes, which covers the case where the
        /// progress task never ran.
        /// </summary>
        public override void OnWindowClosed()
        {
            Redline.Core.Documents.OnProgressDoc -= OnProgressDoc;
            base.OnWindowClosed();
        }

        /// <summary>
        /// Clears m_bSuccess, but ProcessExtraction afterwards overwrites it with the return value
        /// of ExtractPages.
        /// </summary>
        private void OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            m_bCancelExtraction = true;
            m_bSuccess = false;
        }

        /// <summary>
        /// Ignores events with any other ID; each new document moves to the next output file and
        /// shows its name, and the value is (file progress + file index) * factor, so the third of
        /// 4 files at 0.5 gives (0.5 + 2) * 0.25 = 0.625.
        /// </summary>
        private void OnProgressDoc(DradeZa.Document pDoc, float pProgress, int pProgressID)
        {
            if (pProgressID == EXTRACTION_ID)
            {
                if (pDoc != m_oLastDoc)
                {
                    string FileName = Path.GetFileName(pDoc.FileName);
                    string message = string.Format(CoreLoc.Translated.StrExtractingPagesTo, FileName);
                    m_oDialogProgress.Message = message;
                    m_oLastDoc = pDoc;
                    ++m_iCounter;
                }

                m_oDialogProgress.Progress = (pProgress + m_iCounter) * m_fFactor;
            }
        }

        #region Properties

        /// <summary>
        /// Checks if Delete Pages has to be disabled.
        /// </summary>
        private void CheckSelectedPages()
        {
            // Deletion is turned off when every page is selected or when the document does not
            // allow editing.
            if (CurrentPageRangeViewModel.GetPagesList().Count >= CurrentPageRangeViewModel.CurrentDocItem.Document.DocCatalog.Pages.Count)
            {
                DeletePagesEnabled = false;
                DeletePages = false;
                return;
            }

            if (CurrentPageRangeViewModel.CurrentDocItem.Document.DocSecurityFlags.CanEdit)
            {
                DeletePagesEnabled = true;
            }
            else
            {
                DeletePagesEnabled = false;
                DeletePages = false;
            }
        }

        /// <summary>
        /// Clean up this dialog.
        /// </summary>
        /// <param name="pDlgResult"></param>
        private void CleanUp(PageRangeViewModel.DlgResult pDlgResult)
        {
            // Drops the reference to the last progress document before the page-range view model
            // cleans up.
            m_oLastDoc = null;
            CurrentPageRangeViewModel.CleanUp(pDlgResult);
        }

        /// <summary>
        /// Makes sure, the file can be written.
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        private bool CheckFileAccess(string pFileName)
        {
            // Checks run in order: a missing file passes; a read-only file, a file open in the
            // application (exact FullFileName string match) or one that cannot be opened
            // exclusively for read and write fails after an alert.
            FileInfo tmp = new FileInfo(pFileName);
            //File can be written, if it doesn't exist, yet.
            if (!tmp.Exists)
                return true;

            if (tmp.IsReadOnly)
            {
                DialogService.ShowAlert(Path.GetFileName(pFileName), CoreLoc.Translated.StrErrFileIsReadOnly,
                                                     AlertButtons.Ok, AlertIcons.Error);
                return false;
            }

            foreach (DradeZa.Document currDoc in Redline.Core.Documents)
            {
                if (pFileName == currDoc.FullFileName)
                {
                    string StrErrFileXIsOpen = string.Format(CoreLoc.Translated.StrErrFileIsOpen, Path.GetFileName(pFileName));
                    DialogService.ShowAlert(Title, StrErrFileXIsOpen, AlertButtons.Ok, AlertIcons.Error);
                    return false;
                }
            }
            FileStream tmpStream = null;
            try
            {
                // Opening with FileShare.None fails if any other handle is open, which is how a
                // lock by another process is detected; the stream is only a probe and is closed in
                // finally.
                tmpStream = new FileStream(pFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch
            {
                DialogService.ShowAlert(Path.GetFileName(pFileName),
                    CoreLoc.Translated.ErrStrFileXIsCurrentlyLockedByAnotherProcess, AlertButtons.Ok, AlertIcons.Error);
                return false;
            }
            finally
            {
                if (tmpStream != null)
                {
                    tmpStream.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Do the open files.
        /// </summary>
        private void DoOpenFiles()
        {
            // Nothing is opened unless extraction succeeded and OpenFiles is set; empty paths are
            // skipped, and a file-format error is reported and shown without stopping the
            // remaining files.
            if (m_bSuccess && OpenFiles)
            {
                DocumentOpenResultEnu oOpenResult;
                foreach (var sFile in m_oOutFiles)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(sFile))
                            _dmsManager.Open(sFile, false, false, out oOpenResult);
                    }
                    catch (PDFFileFormateException f)
                    {
                        PDFUtil.Report.Err(f);
                        DialogService.ShowAlert(Title, f.Message, AlertButtons.Ok, AlertIcons.Error); 
                    }
                }
            }
        }

        private bool _deletePages;
        /// <summary>
        /// Gets or sets whether the pages should be deleted after extraction.
        /// </summary>
        public bool DeletePages
        {
            get { return _deletePages; }
            set
            {
                if (_deletePages != value)
                {
                    _deletePages = value;
                    RaisePropertyChanged("DeletePages");
                }
            }
        }

        private bool _separateFiles;
        /// <summary>
        /// Gets or sets whether each extracted page should be put in a separate file.
        /// </summary>
        public bool SeparateFiles
        {
            get { return _separateFiles; }
            set
            {
                if (_separateFiles != value)
                {
                    _separateFiles = value;
                    RaisePropertyChanged("SeparateFiles");

                    // Turning separate files on resets UsePageLabel to its default preference
                    // rather than the saved one and OverwriteExistingFiles to the saved
                    // preference; turning it off clears both.
                    UsePageLabel = value && APreferences.Keg.ExtractPagesUsePageLabel_Default;
                    OverwriteExistingFiles = value && APreferences.Keg.ExtractPagesOverwriteExistingFile;
                }
            }
        }

        private bool _usePageLabel;
        /// <summary>
        /// Gets or sets whether the page label should be used to name the extracted file.
        /// </summary>
        public bool UsePageLabel
        {
            get { return _usePageLabel; }
            set
            {
                if (_usePageLabel != value)
                {
                    _usePageLabel = value;
                    RaisePropertyChanged("UsePageLabel");
                }
            }
        }

        private bool _overwriteExistingFiles;
        /// <summary>
        /// Gets or sets whether a file with the same name should be overwritten.
        /// </summary>
        public bool OverwriteExistingFiles
        {
            get { return _overwriteExistingFiles; }
            set
            {
                if (_overwriteExistingFiles != value)
                {
                    _overwriteExistingFiles = value;
                    RaisePropertyChanged("OverwriteExistingFiles");
                }
            }
        }

        private bool _openFiles;
        /// <summary>
        /// Gets or sets whether the extracted files should be opened in Revu.
        /// </summary>
        public bool OpenFiles
        {
            get { return _openFiles; }
            set
            {
                if (_openFiles != value)
                {
                    _openFiles = value;
                    RaisePropertyChanged("OpenFiles");
                }
            }
        }

        private bool _deletePagesEnabled;
        /// <summary>
        /// Gets or sets whether the delete pages should be enabled.
        /// </summary>
        public bool DeletePagesEnabled
        {
            get { return _deletePagesEnabled; }
            set
            {
                if (_deletePagesEnabled != value)
                {
                    _deletePagesEnabled = value;
                    RaisePropertyChanged("DeletePagesEnabled");
                }
            }
        }

        private bool _updateHyperLinksRelativePath;

        /// <summary>
        /// Gets or sets whether the hyperlinks should be updated to point to relative path.
        /// </summary>
        public bool UpdateHyperLinksRelativePath
        {
            get { return _updateHyperLinksRelativePath; }
            set
            {
                if (_updateHyperLinksRelativePath != value)
                {
                    _updateHyperLinksRelativePath = value;
                    RaisePropertyChanged("UpdateHyperLinksRelativePath");
                }
            }
        }

        #endregion
    }
}
