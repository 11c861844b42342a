/*
 * Coordinates crash recovery for one application instance. Setup picks a recovery folder (the
 * shared one for the primary instance, a numbered one otherwise) and opens the document and
 * transaction-item files there. RecoverDocuments lists recoverable entries in a dialog, reopens
 * each chosen document through Recover and replays its stored items. DocumentOpen, reached for
 * opened documents, binds the record being recovered or gives the document a fresh record.
 * Shutdown deletes the recovery files unless some step decided their data must be kept.
 */
namespace Mirilix.Windows.Support.Undo.Recovery
{
    using System;
    using System.Collections.Generic;
    using Mirilix.Common;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.IO;
    using DradeZa;
    using Mirilix.Windows.Dialogs;
    using Mirilix.Windows.DMS;
    using System.IO;

    class RecoverManager
    {
        // STATICS
        internal static RecoverManager ActiveRecoverManager;

        // CONSTS
        private const string RECOVERY_DOCUMENT_FILENAME = "RcvrDoc3.brf";
        private const string RECOVERY_ITEM_FILENAME = "RcvrItem3.brf";

        // MEMBERS
        private UndoManager m_oUndoManager;
        /// <summary>
        /// Record currently being reopened by Recover, so that DocumentOpen can bind it to the
        /// document the open produces. It is cleared once bound and when RecoverDocuments ends.
        /// </summary>
        private RecoverDocument m_oRecoverDocInProcess;
        /// <summary>
        /// Starts true. Any outcome that must keep recovery data for a later session sets it false,
        /// and Shutdown then leaves the files in place.
        /// </summary>
        private bool m_bDeleteOnShutdown;
        /// <summary>
        /// The primary instance uses the shared Recovery folder; other instances use numbered ones.
        /// </summary>
        private readonly bool m_bPrimary;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;

        // CONSTRUCT
        internal RecoverManager(UndoManager pUndoManager, bool pPrimary, IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            this._dmsManager = dmsManager;
            m_oUndoManager = pUndoManager;
            m_oRecoverDocInProcess = null;
            m_bDeleteOnShutdown = true;
            m_bPrimary = pPrimary;
            _messageManager = messageManager;
        }

        /// <summary>
        /// Must run before recovery or document tracking, because it opens the static streams
        /// behind both record files.
        /// </summary>
        internal void Setup()
        {
            ActiveRecoverManager = this;

            string sRecoverySaveFolder = Path.Combine(
                LocalDirectorySource.GetSpecialFolderPath(BBFolders.CommonAppData),
                "Recovery");
            if (!Directory.Exists(sRecoverySaveFolder))
            {
                Directory.CreateDirectory(sRecoverySaveFolder);
            }

            // If they are not in the default location, then find them in subfolders and move them up
            if (this.m_bPrimary)
            {
                String[] files = BBDirectory.GetFilesSafe(sRecoverySaveFolder);

                // if there are files in the Common folder then dont move file back to common app data folder
                if (files.Length == 0)
                {
                    // The pattern also matches the shared folder itself, which the loop skips.
                    // Only the first folder holding both files is moved, and the break ends the
                    // search.
                    string[] sDirs = Directory.GetDirectories(Path.GetDirectoryName(sRecoverySaveFolder), "Recovery*");

                    foreach (string s in sDirs)
                    {
                        if (s != sRecoverySaveFolder)
                        {
                            try
                            {
                                // move both the files from dated folder to CommonAppData/Recovery folder
                                // if this is successful then delete the folder.
                                string sDateRecoveryDocPath = Path.Combine(s, RECOVERY_DOCUMENT_FILENAME);
                                string sDateRecoveryItemPath = Path.Combine(s, RECOVERY_ITEM_FILENAME);

                                // Attemp to open them write (we need to delete the folders later)
                                if (File.Exists(sDateRecoveryDocPath) && File.Exists(sDateRecoveryItemPath))
                                {
                                    // Opening for read and write with FileShare.Read fails while
                                    // another process has the file open for writing, as
                                    // RecoverDocument.Setup leaves it. A folder still in use
                                    // therefore throws here and is skipped by the catch.
                                    File.Open(sDateRecoveryDocPath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read).Close();
                                    File.Open(sDateRecoveryItemPath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read).Close();

                                    string sRecoveryDocPath = Path.Combine(sRecoverySaveFolder, RECOVERY_DOCUMENT_FILENAME);
                                    string sRecoveryItemPath = Path.Combine(sRecoverySaveFolder, RECOVERY_ITEM_FILENAME);

                                    File.Copy(sDateRecoveryDocPath, sRecoveryDocPath);
                                    File.Copy(sDateRecoveryItemPath, sRecoveryItemPath);

                                    File.Delete(sDateRecoveryDocPath);
                                    File.Delete(sDateRecoveryItemPath);
                                    // Directory.Delete without recursion needs the folder to be
                                    // empty. If it fails, the catch swallows the error and the
                                    // search moves on to the next folder.
                                    Directory.Delete(s);
                                    break;
                                }
                            }
                            catch
                            {
                                // Do nothing - we're somewhere we don't belong
                            }

                        }
                    }
                }
            }
            else
            {
                // Finds the first numbered folder that is missing or empty. Example: if Recovery1
                // holds files and Recovery2 is empty, this instance uses Recovery2.
                int index = 1;
                while (Directory.Exists(sRecoverySaveFolder + index))
                {
                    String[] files = BBDirectory.GetFilesSafe(sRecoverySaveFolder + index);
                    if (files.Length == 0)
                    {
                        break;
                    }
                    ++index;
                }
                sRecoverySaveFolder = sRecoverySaveFolder + index;
                if (!Directory.Exists(sRecoverySaveFolder))
                {
                    Directory.CreateDirectory(sRecoverySaveFolder);
                }
            }

            string path1 = Path.Combine(sRecoverySaveFolder, RECOVERY_DOCUMENT_FILENAME);
            string path2 = Path.Combine(sRecoverySaveFolder, RECOVERY_ITEM_FILENAME);
            // Existing data is reopened only when both files are present. Otherwise both are
            // created, and FileMode.Create truncates whichever one already exists, so the two
            // files always start out as a pair.
            if (File.Exists(path1) && File.Exists(path2))
            {
                RecoverDocument.Setup(path1, FileMode.Open);
                RecoverTransactionItem.Setup(path2, FileMode.Open);
            }
            else
            {
                RecoverDocument.Setup(path1, FileMode.Create);
                RecoverTransactionItem.Setup(path2, FileMode.Create);
            }
        }

        /// <summary>
        /// The folder is read before RecoverDocument.Shutdown sets the stored file name to null.
        /// The item file is shut only when the document file was actually released. A numbered
        /// folder is then removed so that a later secondary instance finds the number free.
        /// </summary>
        internal void Shutdown()
        {
            if (m_bDeleteOnShutdown)
            {
                string sRecoveryFolder = Path.GetDirectoryName(RecoverDocument.RECOVER_DOC_FILENAME);
                if (RecoverDocument.Shutdown())
                {
                    RecoverTransactionItem.Shutdown();
                }
                if (!m_bPrimary)
                {
                    Directory.Delete(sRecoveryFolder);
                }
            }
        }

        /// <summary>
        /// Runs RecoverDocuments through the application's invoker rather than calling it directly.
        /// </summary>
        public void CheckRecoveryDialog()
        {
            Redline.Core.GetInvoker().Invoke(new DradeZa.Handler(this.RecoverDocuments));
        }

        /// <summary>
        /// Shows nothing when no document record and no temp save is recoverable. After the dialog,
        /// each entry acts on the status it now has: document records go through Recover and
        /// successes are collected by ID, while temp saves run their own action. Transaction items
        /// are then read for the collected IDs only. A reopened document with no stored items gets
        /// no replay.
        /// </summary>
        private void RecoverDocuments()
        {
            try
            {
                // If things are not right, then enable recovery
                var recoverable = RecoverDocument.ReadAll();
                recoverable.AddRange(RecoverSaveDocument.ReadAll());

                if (recoverable.Count > 0)
                {
                    var viewModel = new DialogRecoverDocumentsViewModel(recoverable);

                    if (viewModel.DialogService.ShowModal(viewModel, Redline.Core.ParentWindow) == Core.Utilities.GUI.BBDialogResult.Cancel)
                    {
                        return;
                    }

                    //Create the list of recover documents to which recover information will be applied.
                    Dictionary<int, RecoverDocument> dictRecoverDocs = new Dictionary<int, RecoverDocument>();

                    try
                    {
                        foreach (var rdoc in recoverable)
                        {
                            var recoverDoc = rdoc as RecoverDocument;
                            if (recoverDoc != null)
                            {
                                if (this.Recover(recoverDoc))
                                {
                                    dictRecoverDocs.Add(recoverDoc.ID, recoverDoc);
                                }
                            }

                            var recoverSaveDoc = rdoc as RecoverSaveDocument;
                            recoverSaveDoc?.ExecuteRecoverStatusAction();
                        }
                    }
                    catch (System.Exception loadException)
                    {
                        PDF.Util.PDFUtil.Report.Err(loadException);
                        // Documents after the failing one were not restored, so keep their data.
                        m_bDeleteOnShutdown = false;
                    }

                    var dictRecoverTransactionItems = RecoverTransactionItem.ReadAll(dictRecoverDocs,_messageManager);

                    //Apply the recover list to each of the documents.
                    foreach (RecoverDocument recoverDoc in dictRecoverDocs.Values)
                    {
                        List<RecoverTransactionItem> recoverList = null;
                        if (dictRecoverTransactionItems.TryGetValue(recoverDoc.ID, out recoverList))
                        {
                            recoverDoc.ApplyRecoverList(recoverList);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when recovery throws, so later opens are not bound to a stale record.
                m_oRecoverDocInProcess = null;
            }
        }

        /// <summary>
        /// Reopens the document a record refers to and prepares its undo history for replay,
        /// returning true only when that succeeded. During the open, DocumentOpen can bind this
        /// record, held in m_oRecoverDocInProcess, to the new document.
        /// </summary>
        private bool Recover(RecoverDocument rdoc)
        {
            m_oRecoverDocInProcess = rdoc;

            switch (rdoc.Status)
            {
                case RecoverDocumentStatus.Found:

                    Documents.DocumentOpenResultEnu openResult;
                    Document newDoc = null;

                    // if the DMS path is set, open the remote file
                    if (!string.IsNullOrEmpty(rdoc.DMSPath))
                    {
                        newDoc = _dmsManager.Open(rdoc.DMSPath, true, false, out openResult, null, false, true, true);
                    }
                    else
                    {
                        newDoc = Redline.Core.Documents.Open(rdoc.FileName, true, out openResult);
                    }
                    

                    if ((openResult == Documents.DocumentOpenResultEnu.FailedEncrypted) ||
                        (openResult == Documents.DocumentOpenResultEnu.FailedNoOpenPrivilege) ||
                        (openResult == Documents.DocumentOpenResultEnu.FailedReject))
                    {
                        //Sometimes we get "SecurityException: Can not load..." even though file is accessable.
                        //In order to work around this case, we will not remove a docment that fails to open
                        //but will simply move on.
                        m_bDeleteOnShutdown = false;
                        return false;
                    }
                    else if (newDoc == null)
                    {
                        return false;
                    }
                    else if (newDoc.BaseFileName != newDoc.LocalFileName)
                    {
                        // if the file is use elsewhere and not downloaded locally, we need to leave the recovery
                        // alone for now so its still there when its downloaded
                        m_bDeleteOnShutdown = false;
                        return false;
                    }

                    // Prepares the reopened document so that ApplyRecoverList can later replay
                    // items into it.
                    newDoc.RecoverSetup();
                    m_oUndoManager.DocumentRecoverInit(newDoc);
                    break;

                case RecoverDocumentStatus.New:

                    // Substring(5) strips the tag, because FileName returns the stored tagged path
                    // while no undo document is attached.
                    Document newDoc2 = Redline.Core.Documents.CreateNewDocument(rdoc.FileName.Substring(5), true);
                    newDoc2.RecoverSetup();
                    m_oUndoManager.DocumentRecoverInit(newDoc2);
                    break;

                case RecoverDocumentStatus.NotFound:
                case RecoverDocumentStatus.Later:
                    // if the file is not found on this workstation, dont delete the recovery info
                    m_bDeleteOnShutdown = false;
                    return false;

                // Remove, Invalid and any other status skip the record. The delete flag is
                // untouched, so the data is deleted at shutdown.
                default:
                    return false;
            }

            return true;
        }

        // Note: All documentes that are open in this instance of the appliation are added ny RecoverManager.DocumentOpen()
        // This function is called from Documents.OpenFromSourceInternal()
        internal void DocumentOpen(UndoDocument pUndoDocument)
        {
            if (pUndoDocument == null)
            {
                return;
            }

            Document pDoc = pUndoDocument.Document;

            if (pDoc.IsTemp || pDoc.IsRemote)
            {
                return;
            }

            if (m_oRecoverDocInProcess != null)
            {
                if (m_oRecoverDocInProcess.Status == RecoverDocumentStatus.New &&
                    m_oRecoverDocInProcess.FileName.Substring(5) == pDoc.FullFileName ||
                    m_oRecoverDocInProcess.FileName == pDoc.LocalFileName)
                {
                    pUndoDocument.RecoverDocumentAttach(m_oRecoverDocInProcess);
                    m_oRecoverDocInProcess.UndoDocumentAttach(pUndoDocument);
                    m_oRecoverDocInProcess = null;
                    return;
                }
            }

            var recoverDoc = new RecoverDocument(pUndoDocument);
            pUndoDocument.RecoverDocumentAttach(recoverDoc);
        }
    }
}
