/*
 * Carries out SharePoint save-as, open, download, check-out and check-in for the document
 * management layer. Opening turns a path into a prefixed document key and reuses a document that
 * is already open. Otherwise it compares the local draft's write time with the server's modified
 * time, downloads only when needed, then may check the file out and open it. Saving goes through
 * SaveAsDlg, which may ask before overwriting, shows the save-as dialog unless silent, fixes the
 * file extension and checks out an existing remote file. It then returns a DMSSharePointDocument
 * to the caller. Open, check-out, check-in and template download call Login first and stop when it
 * fails, and the instance's library contents cache, download filter and credentials are shared by
 * these steps.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net;
using System.Data;
using System.Linq;

using Microsoft.Win32;
using Mirilix;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Utilities;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;
using WebUtilInfo = Mirilix.Utilities.WebUtilInfo;

namespace Mirilix.Framework.DMS.SharePoint
{
    /// <summary>
    /// Provide document management functions for SharePoint
    /// </summary>
    public partial class DMSSharePoint : ADMS
    {
        #region DMS Dialog procedures

        /// <summary>
        /// Decides where a document will be saved and returns a DMSSharePointDocument in
        /// pDMSDocument; nothing is uploaded here. OK means pDMSDocument is ready. Retry means
        /// login or check-out failed and the caller may try again. Cancel covers a user cancel, a
        /// file locked by another user, a file already open elsewhere and any exception. With
        /// pSilent true no dialog is shown and pNewFileName itself is used as the remote path.
        /// </summary>
        internal static DialogResult SaveAsDlg(DMSSharePoint pDMS, IDMSSaveable pDocument, String pNewFileName,
                                               Boolean pPromptOverwrite,
                                               Boolean pUseDocumentNameForOverwrite,
                                               DMSFileFilterType pDMSFileFilter,
                                               out ADMSDocument pDMSDocument,
                                               out ADMSConfig pDMSConfig,
                                               Boolean pSilent)
        {
            // Both outputs start as null, so every early return, including the exception path,
            // leaves them defined.
            pDMSConfig = null;
            pDMSDocument = null;
            try
            {
                // Login is tried only when a DMS with a configured site is given; a failed login
                // returns Retry before any prompt is shown.
                if (pDMS != null && !string.IsNullOrEmpty(pDMS.DMSConfig.Site) && !pDMS.Login())
                {
                    return DialogResult.Retry;
                }

                string currentFileName = string.Empty;
                if (pDocument != null && pDocument.DMSDocument != null)
                {
                    currentFileName = pDocument.DMSDocument.LocalFileName;
                    // The overwrite prompt applies only when the current document already belongs
                    // to SharePoint and the caller asked for prompting.
                    if (pDMS != null && pPromptOverwrite && pDocument.DMSDocument is DMSSharePointDocument)
                    {
                        DMSSharePointDocument currentDocument = pDocument.DMSDocument as DMSSharePointDocument;
                        string overwriteName = pUseDocumentNameForOverwrite ? pDocument.LocalFileName : pNewFileName;
                        // Prompts only when saving back into the same DMS under the name the
                        // document already has locally, compared case-insensitively; any other
                        // name goes straight to the save-as dialog.
                        if (pDMS == currentDocument.DMS && string.Compare(pNewFileName, currentFileName, true) == 0)
                        {
                            DialogQuestion question = new DialogQuestion();
                            // The resource text holds escaped line breaks, and Replace turns them
                            // into real CR LF pairs before display.
                            string message = string.Format(Resources.StrOverwriteExitingFileQuestionSharePoint,
                                Path.GetFileName(overwriteName)).Replace("\\r\\n", "\r\n");
                            question.SetupQuestion(Resources.StrSharePointOverwrite, message,
                                DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                            DialogResult answer = question.ShowDialog(pDMS.ParentForm);
                            // Yes reuses the current document in place: unless
                            // pUseDocumentNameForOverwrite is set, it must not be open under its
                            // remote key, and it must then be checked out to this user. No falls
                            // through to the save-as dialog.
                            if (answer == DialogResult.Yes)
                            {
                                if (!pUseDocumentNameForOverwrite && Redline.Core.Documents[currentDocument.RemoteFilePath] != null)
                                {
                                    Redline.Core.DoErrorMessage(string.Format(Resources.StrErrorFileIsCurrentlyOpened,
                                        Path.GetFileName(overwriteName)));
                                    return DialogResult.Cancel;
                                }
                                // Check-out shows errors and does not sync the modified date; a
                                // failure returns Retry rather than Cancel.
                                if (!pDMS.CheckOutDocument(currentDocument, true, false, false))
                                {
                                    return DialogResult.Retry;
                                }
                                pDMSDocument = currentDocument;
                                pDMSConfig = pDMS.DMSConfig;
                                return DialogResult.OK;
                            }
                            if (answer == DialogResult.Cancel)
                            {
                                return DialogResult.Cancel;
                            }
                        }
                    }
                }
                else if (pDocument != null)
                {
                    // For a document that has no DMS document, its full file name is what gets
                    // compared with the chosen local draft path further down.
                    currentFileName = pDocument.FullFileName;
                }

                DialogSharePointSaveAs saveAsDialog = new DialogSharePointSaveAs();
                saveAsDialog.ActiveDMS = pDMS;
                saveAsDialog.FileName = Path.GetFileName(pNewFileName);
                // The current filter is saved so that a temporary Custom filter can be rolled back
                // once the dialog closes.
                DMSFileFilterType previousFilter = pDMS.DownloadFileFilter;
                string extension = string.Empty;
                try
                {
                    extension = Path.GetExtension(pNewFileName);
                    // Filter choice, for example: "a.docx" with a Custom request gets a filter on
                    // "docx"; "a.docx" otherwise falls to All (index 1); "a.pdf" keeps the
                    // existing filter unless it is already All. Errors while setting the filter
                    // are swallowed and the dialog still opens.
                    if (pDMSFileFilter == DMSFileFilterType.Custom && !string.IsNullOrEmpty(extension))
                    {
                        pDMS.DownloadFileFilter = DMSFileFilterType.Custom;
                        pDMS.m_oDownloadFileFilterString = extension.ToLower().Trim('.');
                        saveAsDialog.SetFilesFilter(extension);
                    }
                    else if (extension.ToLower() != ".pdf" || pDMS.DownloadFileFilter == DMSFileFilterType.All)
                    {
                        saveAsDialog.SetFilesFilter(1);
                        pDMS.DownloadFileFilter = DMSFileFilterType.All;
                    }
                }
                catch
                {
                }

                DialogResult result = DialogResult.OK;
                // In silent mode result stays OK and no dialog appears, but saveAsDialog still
                // supplies the FileName used for the local draft path.
                if (!pSilent)
                {
                    // Starting folder is the folder of pNewFileName when the document has a
                    // default save path, otherwise the last accessed folder when that preference
                    // is on.
                    if (pDocument != null && !string.IsNullOrEmpty(pDocument.DefaultSavePath))
                    {
                        saveAsDialog.LibraryFolder = Path.GetDirectoryName(pNewFileName);
                    }
                    else if (APreferences.Keg.DMSStoreLastAccessedFolder && pDMS != null
                        && !string.IsNullOrEmpty(pDMS.DMSConfig.LastAccessedFolder))
                    {
                        saveAsDialog.LibraryFolder = pDMS.DMSConfig.LastAccessedFolder;
                    }
                    result = saveAsDialog.ShowDialog(pDMS.ParentForm);
                }

                // Only a Custom filter is rolled back; a switch to All made above is kept on the
                // DMS.
                if (pDMS.DownloadFileFilter == DMSFileFilterType.Custom)
                {
                    pDMS.DownloadFileFilter = previousFilter;
                }

                if (result == DialogResult.OK)
                {
                    // The user can switch server in the dialog, so everything after this point
                    // works on the dialog's ActiveDMS and its config.
                    pDMS = saveAsDialog.ActiveDMS;
                    if (pDMS == null)
                    {
                        return DialogResult.Cancel;
                    }
                    pDMSConfig = pDMS.DMSConfig;
                    if (APreferences.Keg.DMSStoreLastAccessedFolder && !pSilent)
                    {
                        pDMSConfig.LastAccessedFolder = saveAsDialog.LibraryFolder;
                        // Configs with ID -1 only get the in-memory folder; any other ID also
                        // writes it to the preferences.
                        if (pDMSConfig.ID != -1)
                        {
                            APreferences.Keg.DMSItemLastAccessedFolderSet(pDMSConfig.ID, pDMSConfig.LastAccessedFolder);
                        }
                    }

                    // Extension repair when the typed name lacks the expected one, with extension
                    // ".pdf": "deal" becomes "deal.pdf" and "deal." becomes "deal.pdf". With a
                    // Custom or PDF filter, "deal.docx" becomes "deal.docx.pdf". Under other
                    // filters a typed extension of 3 or 4 letters or digits is kept ("deal.docx"
                    // stays), but "deal.v2" has only 2 characters and becomes "deal.v2.pdf".
                    if (!string.IsNullOrEmpty(extension) && !saveAsDialog.FileName.ToLower().EndsWith(extension.ToLower()))
                    {
                        if (pDMS.DownloadFileFilter == DMSFileFilterType.Custom || pDMS.DownloadFileFilter == DMSFileFilterType.PDF)
                        {
                            saveAsDialog.FileName = saveAsDialog.FileName.TrimEnd('.') + extension;
                        }
                        else if (saveAsDialog.FileName.Contains("."))
                        {
                            string typedExtension = saveAsDialog.FileName.Substring(saveAsDialog.FileName.LastIndexOf(".") + 1);
                            if (typedExtension.Length < 3 || typedExtension.Length > 4 || !typedExtension.All(char.IsLetterOrDigit))
                            {
                                saveAsDialog.FileName = saveAsDialog.FileName.TrimEnd('.') + extension;
                            }
                        }
                        else
                        {
                            saveAsDialog.FileName = saveAsDialog.FileName + extension;
                        }
                    }

                    string libraryFolder;
                    string remoteFilePath;
                    // Silent saves take the remote path from pNewFileName and derive its library
                    // folder; interactive saves take both from the dialog, including its hidden
                    // segment.
                    if (pSilent)
                    {
                        libraryFolder = pDMS.GetLibraryFolder(pNewFileName);
                        remoteFilePath = pNewFileName;
                    }
                    else
                    {
                        libraryFolder = saveAsDialog.LibraryFolderPlusHiddenSegment;
                        remoteFilePath = saveAsDialog.FullFilePath;
                    }

                    DateTime onlineLastModified;
                    bool fileExists;
                    // The server is asked for the target's checkout state, modified time and
                    // existence; a file checked out by another user stops the save with an error.
                    ADMSCheckoutState checkoutState = pDMS.GetCheckedOutState(remoteFilePath, libraryFolder,
                        out onlineLastModified, out fileExists);
                    if (checkoutState == ADMSCheckoutState.NotMe)
                    {
                        Redline.Core.DoErrorMessage(Resources.StrErrorFileLockedByAnotherUser);
                        return DialogResult.Cancel;
                    }

                    // The local draft path comes from the library folder plus the final file name,
                    // so it is what must match currentFileName for the in-place case below.
                    string localFilePath = pDMS.GetLocalDraftPath(libraryFolder, saveAsDialog.FileName);
                    string localFolder = Path.GetDirectoryName(localFilePath);
                    // If the target maps to the local file the document already uses, the existing
                    // DMS document is kept and only checked out. The same open-document and
                    // check-out rules as the overwrite prompt apply.
                    if (pDocument != null && pDocument.DMSDocument != null && string.Compare(localFilePath, currentFileName, true) == 0)
                    {
                        DMSSharePointDocument existingDocument = pDocument.DMSDocument as DMSSharePointDocument;
                        string existingName = pUseDocumentNameForOverwrite ? pDocument.LocalFileName : pNewFileName;
                        if (!pUseDocumentNameForOverwrite && Redline.Core.Documents[existingDocument.RemoteFilePath] != null)
                        {
                            Redline.Core.DoErrorMessage(string.Format(Resources.StrErrorFileIsCurrentlyOpened,
                                Path.GetFileName(existingName)));
                            return DialogResult.Cancel;
                        }
                        if (!pDMS.CheckOutDocument(existingDocument, true, false, false))
                        {
                            return DialogResult.Retry;
                        }
                        pDMSDocument = existingDocument;
                        return DialogResult.OK;
                    }

                    // For an existing remote file the new document carries the server's checkout
                    // state. If nobody has it checked out, it is checked out now and flagged
                    // CheckedOutOnSave, and failure cancels the save. A file already checked out
                    // to this user needs no call.
                    if (fileExists)
                    {
                        pDMSDocument = new DMSSharePointDocument(pDMS, checkoutState, localFilePath, libraryFolder, true);
                        if (checkoutState == ADMSCheckoutState.None)
                        {
                            if (pDMS.CheckOutDocument((DMSSharePointDocument)pDMSDocument, true, false, false))
                            {
                                ((DMSSharePointDocument)pDMSDocument).CheckedOutOnSave = true;
                            }
                            else
                            {
                                return DialogResult.Cancel;
                            }
                        }
                    }

                    // A new, never-saved document is first written to a uniquely named temp file
                    // through SaveAsTempFile.
                    if (pDocument != null && pDocument.IsNew)
                    {
                        string tempFile = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
                        pDocument.SaveAsTempFile(tempFile, (Document.SaveTypeEnum)1);
                    }

                    // The local draft folder is created so a later write to localFilePath can
                    // succeed.
                    if (!Directory.Exists(localFolder))
                    {
                        Directory.CreateDirectory(localFolder);
                    }

                    // Reached only when the remote file does not exist yet, so the document starts
                    // with no checkout.
                    if (pDMSDocument == null)
                    {
                        pDMSDocument = new DMSSharePointDocument(pDMS, ADMSCheckoutState.None, localFilePath, libraryFolder, true);
                    }
                    return DialogResult.OK;
                }

                // Retry from the dialog is passed through so the caller can repeat the save; every
                // other result becomes Cancel.
                if (result == DialogResult.Retry)
                {
                    return DialogResult.Retry;
                }
                return DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                // Any exception is reported and the method falls through to Cancel, with both
                // outputs possibly still null.
                PDFUtil.Report.Err(ex);
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Instance entry point: always interactive (pSilent false) and starts from this DMS as the
        /// active server.
        /// </summary>
        public override System.Windows.Forms.DialogResult SaveAsDlg(IDMSSaveable pDocument, String pNewFileName,
                                                                     Boolean pPromptOverwrite,
                                                                     Boolean pUseDocumentNameForOverwrite,
                                                                     Boolean pUseActive,
                                                                     DMSFileFilterType pDMSFileFilter,
                                                                     out ADMSDocument pDMSDocument,
                                                                     out ADMSConfig pDMSConfig,
                                                                     String pCustomExtension = "")
        {
            return SaveAsDlg(this, pDocument, pNewFileName, pPromptOverwrite, 
                pUseDocumentNameForOverwrite, pDMSFileFilter, out pDMSDocument, out pDMSConfig, false);
        }

        /// <summary>
        /// Downloads or reuses the file and opens it in the viewer; returns null when login,
        /// download, check-out or opening fails.
        /// </summary>
        public override DradeZa.Document OpenFile(String pFilePath, Boolean pCheckOut, 
            out Documents.DocumentOpenResultEnu dore, Documents pOverrideDocuments = null, bool pActivateDocument = true)
        {
            DradeZa.Document doc;
            DMSSharePointDocument spdoc;
            OpenFile(pFilePath, pCheckOut, out dore, out doc, out spdoc, true);
            return doc;
        }

        /// <summary>
        /// Same lookup, download and optional check-out as the opening path, but the file is not
        /// opened in the viewer and only the DMS document is returned.
        /// </summary>
        public override ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut)
        {
            DradeZa.Document doc;
            DMSSharePointDocument spDocument;
            Documents.DocumentOpenResultEnu dore;
            OpenFile(pFilePath, pCheckOut, out dore, out doc, out spDocument, false);
            return spDocument;
        }

        /// <summary>
        /// Groups the paths by directory and asks CacheFolderRows for each folder in batches,
        /// collecting the returned DMS documents. Returns null when the user cancels or when
        /// nothing was found, never an empty list.
        /// </summary>
        public override List<ADMSDocument> OpenFileDMSMultipleDocuments(List<string> pFilePaths, out bool pUserCancelled)
        {
            pUserCancelled = false;
            List<ADMSDocument> retList = new List<ADMSDocument>();
            Dictionary<string, List<string>> foldersToQuery = new Dictionary<string,List<string>>();
            // The batch size is capped by the preference and by the total number of paths across
            // all folders, not per folder.
            int nListSize = Math.Min(APreferences.Keg.DMSSharePointMaxQueryFiles, pFilePaths.Count);
            foreach (string strFilePath in pFilePaths)
            {
                // Files are keyed by directory so each folder is queried once per batch with bare
                // file names.
                string strDir = Redline.Core.DMSManager.GetDirectory(strFilePath);
                if (!foldersToQuery.ContainsKey(strDir))
                {
                    foldersToQuery.Add(strDir, new List<string>());
                }
                foldersToQuery[strDir].Add(Path.GetFileName(strFilePath));
            }

            foreach (string strDir in foldersToQuery.Keys)
            {
                DMSSharePointFolder spFolderDMSDoc = new DMSSharePointFolder(this, strDir);
                List<string> arrFilesInFolder = foldersToQuery[strDir];
                int nSubArrayStart = 0;
                // Batching example: with a cap of 100 and 250 files in one folder, the batches
                // cover 0–99, 100–199 and 200–249, and the loop stops when the start reaches 300.
                do
                {
                    List<string> subArrayOfFilePaths = new List<string>();
                    for (int i = nSubArrayStart; i < (nSubArrayStart + nListSize); i++)
                    {
                        if (i >= arrFilesInFolder.Count)
                        {
                            break;
                        }
                        subArrayOfFilePaths.Add(arrFilesInFolder[i]);
                    }


                    // A cancel in any batch aborts the whole call and discards documents gathered
                    // from earlier batches or folders.
                    List<ADMSDocument> retDocs = CacheFolderRows(
                        spFolderDMSDoc, subArrayOfFilePaths, out pUserCancelled);
                    if (pUserCancelled)
                    {
                        return null;
                    }

                    if (retDocs != null && retDocs.Count > 0)
                    {
                        retList.AddRange(retDocs);
                    }

                    nSubArrayStart = (nSubArrayStart + nListSize);
                } while (nSubArrayStart < arrFilesInFolder.Count);

            }
            if (retList.Count > 0)
            {
                return retList;
            }
            return null;
        }

        /// <summary>
        /// Dropping the cached rows makes OpenFile ask the server again for checkout state and
        /// modified time, and the factory's CacheListsFlag is reset as well.
        /// </summary>
        public override void ClearFileInformationCache()
        {
            this.m_asDocLibraryCurrentContents.Clear();
            this.m_oDocLibraryCurrentContentsXmlNodeList = null;
            this.m_oDMSConfig.DMSFactory.CacheListsFlag = false;
        }
        #endregion

        #region File Procedures (Open, Save, Checkin, Checkout)

        /// <summary>
        /// Fetches the file, optionally checking it out, and hands the local copy to the shell,
        /// which starts the application registered for its type. Launch errors are only reported.
        /// </summary>
        public override void OpenNonPDFFile(string pFilePath, bool pCheckout)
        {
            ADMSDocument aDoc = this.OpenFileDMSDocument(pFilePath, pCheckout);
            if (aDoc != null)
            {
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(aDoc.LocalFileName);
                try
                {
                    System.Diagnostics.Process.Start(info);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>
        /// Fetch-only variant: the file is not opened in the viewer and pPromptReadOnly is false,
        /// so with pCheckOut set a file checked out by another user yields null.
        /// </summary>
        private void OpenFile(string pFilePath, bool pCheckOut, out DMSSharePointDocument pSharePointDocument)
        {
            DradeZa.Document doc;
            Documents.DocumentOpenResultEnu dore;
            OpenFile(pFilePath, pCheckOut, out dore, out doc, out pSharePointDocument, false, false);
        }

        /// <summary>
        /// On return pSharePointDocument is non-null only when a current local copy exists or was
        /// downloaded and the check-out rules passed. pDocument is set only when the file was
        /// already open or pOpenDocument is true.
        /// </summary>
        private void OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore,
            out Document pDocument, out DMSSharePointDocument pSharePointDocument, bool pOpenDocument,
            bool pPromptReadOnly = true)
        {
            // dore keeps this initial value unless the document is already open or Documents.Open
            // assigns it.
            dore = (Documents.DocumentOpenResultEnu)(-3);
            pDocument = null;
            pSharePointDocument = null;
            try
            {
                // The key always carries PREFIX_KEY and pFilePath never does: a path "X" gives key
                // PREFIX_KEY + "X", while a path already starting with the prefix has it stripped.
                // The check is made on the upper-cased path.
                string documentKey = pFilePath;
                if (pFilePath.ToUpper().StartsWith(PREFIX_KEY))
                {
                    pFilePath = pFilePath.Substring(PREFIX_KEY.Length);
                }
                else
                {
                    documentKey = PREFIX_KEY + pFilePath;
                }

                if (!Login())
                {
                    return;
                }

                DateTime onlineLastModifiedDateTime = DateTime.MinValue;
                string libraryFolder = GetLibraryFolder(pFilePath);
                ADMSCheckoutState checkoutState = ADMSCheckoutState.None;
                // A row cached by a folder query supplies the modified time without a server call;
                // in that case checkoutState stays None, so a requested check-out is attempted
                // below.
                if (m_asDocLibraryCurrentContents.ContainsKey(pFilePath))
                {
                    DataRow fileData = m_asDocLibraryCurrentContents[pFilePath];
                    string lastModified = (string)fileData[SP_DATA_LAST_MODIFIED];
                    DateTime.TryParse(lastModified, out onlineLastModifiedDateTime);
                }
                else
                {
                    bool fileExists;
                    checkoutState = GetCheckedOutState(pFilePath, libraryFolder, out onlineLastModifiedDateTime, out fileExists);
                }

                string strLocalFileName = GetLocalDraftPath(libraryFolder, Path.GetFileName(pFilePath));
                bool localFileIsCurrent = false;
                // The local draft counts as current when isOnlineFileStillOlder returns false for
                // the two times; a missing local file is never current.
                if (File.Exists(strLocalFileName))
                {
                    DateTime localLastModified = File.GetLastWriteTime(strLocalFileName);
                    localFileIsCurrent = !isOnlineFileStillOlder(localLastModified, onlineLastModifiedDateTime);
                }

                bool bOkToCheckout = false;
                string sErrorMessage = string.Empty;
                // A document already open under this key or local path is returned as is, with
                // dore set to its default value and no download or check-out.
                if (IsDocumentOpen(documentKey, strLocalFileName, out pDocument))
                {
                    pSharePointDocument = (DMSSharePointDocument)pDocument.DMSDocument;
                    dore = default(Documents.DocumentOpenResultEnu);
                    return;
                }

                // Three ways to get a usable local file: reuse a current draft, download silently,
                // or download under a progress dialog that can also capture an error message for
                // the user.
                if (localFileIsCurrent)
                {
                    bOkToCheckout = true;
                }
                else if (m_bDownloadFilesSilently)
                {
                    // A failed silent download leaves bOkToCheckout false, so the failure branch
                    // below logs it.
                    if (!DownloadFile(strLocalFileName, pFilePath, onlineLastModifiedDateTime))
                    {
                        pSharePointDocument = null;
                    }
                    else
                    {
                        bOkToCheckout = File.Exists(strLocalFileName);
                    }
                }
                else
                {
                    // The download goes to a fresh temp file first, so an interrupted transfer
                    // never overwrites the existing local draft.
                    DialogSharePointProgress.RunProgress(new Handler(delegate
                    {
                        try
                        {
                            string tempFile = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
                            bOkToCheckout = this.DownloadFile(strLocalFileName, pFilePath, onlineLastModifiedDateTime,
                                tempFile, out sErrorMessage);
                            if (bOkToCheckout)
                            {
                                try
                                {
                                    // Copy then delete replaces the draft only after a complete
                                    // download; if either step throws, the whole download is
                                    // treated as failed.
                                    File.Copy(tempFile, strLocalFileName, true);
                                    File.Delete(tempFile);
                                }
                                catch
                                {
                                    bOkToCheckout = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }
                    }), false);
                }

                if (bOkToCheckout)
                {
                    pSharePointDocument = new DMSSharePointDocument(this, checkoutState, strLocalFileName, libraryFolder, false);
                    if (pCheckOut)
                    {
                        // A file checked out by another user can still be opened read-only if the
                        // user agrees; without prompting it is dropped.
                        if (checkoutState == ADMSCheckoutState.NotMe)
                        {
                            if (pPromptReadOnly)
                            {
                                DialogQuestion question = new DialogQuestion();
                                string message = string.Format(Resources.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                                question.SetupQuestion(Resources.StrOpenFileReadOnly, message,
                                    DialogQuestion.DialogQuestionEnum.Yes_No);
                                if (question.ShowDialog(ParentForm) != DialogResult.Yes)
                                {
                                    pSharePointDocument = null;
                                    return;
                                }
                            }
                            else
                            {
                                pSharePointDocument = null;
                                return;
                            }
                        }
                        else if (checkoutState == ADMSCheckoutState.None)
                        {
                            // Check-out runs without error dialogs and with date syncing, which
                            // may refresh the local copy first when the server copy differs.
                            CheckOutDocument(pSharePointDocument, false, true, false);
                        }
                    }
                }
                else
                {
                    // The failure is always logged, but the user sees a message only when the
                    // progress download produced one; silent download failures stay in the log.
                    PDFUtil.Report.Err("Problem downloading file: " + pFilePath);
                    if (!string.IsNullOrEmpty(sErrorMessage))
                    {
                        Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrSharePointFormattedDownloadFailed, sErrorMessage));
                    }
                    return;
                }

                if (pOpenDocument)
                {
                    // The local draft is opened with the DMS document attached, so later saves and
                    // check-ins go back through SharePoint.
                    pDocument = Redline.Core.Documents.Open(strLocalFileName, false, ref dore, false, pSharePointDocument);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Downloads into a temp file and copies it over pLocalpath. Returns true once the download
        /// succeeded, even if the copy or delete then fails, so callers that need the file check
        /// File.Exists themselves, as OpenFile does.
        /// </summary>
        private bool DownloadFile(String pLocalpath, String pServerpath, DateTime pModifiedDate)
        {
            string tempFile = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
            string errorMessage;
            bool success = false;
            if (DownloadFile(pLocalpath, pServerpath, pModifiedDate, tempFile, out errorMessage))
            {
                success = true;
                try
                {
                    File.Copy(tempFile, pLocalpath, true);
                    File.Delete(tempFile);
                }
                catch
                {
                }
            }
            return success;
        }

        /// <summary>
        /// Runs the close-time dialog for a document that can be checked in. OK uploads and checks
        /// in, Retry uploads and then checks the file out again, and Ignore undoes the check-out
        /// and deletes the local draft. Returns true for any of these choices whatever the upload
        /// result, and false for anything else or on error.
        /// </summary>
        internal bool CheckInOnClose(DMSSharePointDocument pSharePointDocument)
        {
            try
            {
                // Documents that cannot be checked in return false without any dialog or login.
                if (!pSharePointDocument.CanCheckIn(false))
                {
                    return false;
                }
                if (!Login())
                {
                    return false;
                }

                DialogSharePointCloseDoc closeDialog = new DialogSharePointCloseDoc(pSharePointDocument.RemoteFileName);
                DialogResult result = closeDialog.ShowDialog(ParentForm);
                bool bCancelled;
                if (result == DialogResult.OK)
                {
                    UploadFile(pSharePointDocument, closeDialog.CheckInComments, true, out bCancelled, false, -1);
                }
                else if (result == DialogResult.Retry)
                {
                    if (UploadFile(pSharePointDocument, closeDialog.CheckInComments, true, out bCancelled, false, -1))
                    {
                        CheckOutDocument(pSharePointDocument, false, false, true);
                    }
                }
                else if (result == DialogResult.Ignore)
                {
                    // The local draft is deleted only after a successful undo; a failed delete is
                    // ignored.
                    if (UndoCheckOutFile(pSharePointDocument, false))
                    {
                        try
                        {
                            if (File.Exists(pSharePointDocument.LocalFileName))
                            {
                                File.Delete(pSharePointDocument.LocalFileName);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
        }

        /// <summary>
        /// Uploads and checks in the document, asking for comments when the preference is on and
        /// the document can be edited. Calls from a worker thread are re-run on the UI thread
        /// through the invoker.
        /// </summary>
        internal bool CheckInWithComments(DMSSharePointDocument pSharePointDocument, bool pKeepCheckedOut,
            bool pForceCheckout, out bool pUploaded, int pReserved)
        {
            pUploaded = false;
            // Dialogs must run on the UI thread, so this branch does the work directly and the
            // else branch marshals the same call over.
            if (!Redline.Core.GetInvoker().InvokeRequired)
            {
                try
                {
                    if (!Login())
                    {
                        return false;
                    }

                    bool canEdit = pSharePointDocument.CanEdit(true);
                    // Without the preference or edit rights, the upload runs with null comments
                    // and no dialog.
                    if (APreferences.Keg.DMSPromptForCheckinComments && canEdit)
                    {
                        DialogSharePointCheckInComments commentsDialog = new DialogSharePointCheckInComments();
                        // Forced check-out takes precedence over the caller's keep-checked-out
                        // request when the dialog is set up.
                        if (pForceCheckout)
                        {
                            commentsDialog.ForceCheckout();
                        }
                        else if (pKeepCheckedOut)
                        {
                            commentsDialog.KeepCheckedOut = pKeepCheckedOut;
                        }

                        // Cancelling the comments dialog returns false without uploading.
                        if (commentsDialog.ShowDialog(ParentForm) == DialogResult.OK)
                        {
                            if (UploadFile(pSharePointDocument, commentsDialog.CheckinComments, false, out pUploaded, false, -1))
                            {
                                // A successful check-in resets the flag so the validate-marks
                                // prompt can show again.
                                m_bDidShowValidateMarksPrompt = false;
                                // When the user asked to keep the file checked out, a failed
                                // re-check-out is only logged and the method still returns true
                                // because the check-in itself succeeded.
                                if (commentsDialog.KeepCheckedOut && !CheckOutDocument(pSharePointDocument, false, false, false))
                                {
                                    PDFUtil.Report.Err("Checkin succeeded, but subsequent Checkout failed for file: "
                                        + pSharePointDocument.RemoteFileName);
                                }
                                return true;
                            }
                            return false;
                        }
                        return false;
                    }

                    return UploadFile(pSharePointDocument, null, false, out pUploaded, false, -1);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
            }
            else
            {
                return (bool)Redline.Core.GetInvoker().Invoke(new HandlerCheckInComments(CheckInWithComments),
                    new object[] { pSharePointDocument, pKeepCheckedOut, pForceCheckout, pUploaded, pReserved });
            }
        }

        /// <summary>
        /// Opens the file with check-out but without opening it in the viewer; the flag decides
        /// whether a file checked out by another user may be returned read-only after asking.
        /// </summary>
        public override ADMSDocument CheckOut(string pFilePath, bool pSharePointReadonlyFlag = true)
        {
            Documents.DocumentOpenResultEnu dore;
            Document doc;
            DMSSharePointDocument spDoc;
            OpenFile(pFilePath, true, out dore, out doc, out spDoc, false, pSharePointReadonlyFlag);
            return spDoc;
        }

        /// <summary>
        /// Checks the document out to the current user and caches the ToMe state on success.
        /// Returns true at once when it is already checked out to this user; the call is made only
        /// for an existing file nobody has checked out. Errors are logged, and shown only for
        /// missing or foreign-locked files when pShowErrors is set.
        /// </summary>
        internal bool CheckOutDocument(DMSSharePointDocument pSharePointDocument, bool pShowErrors,
            bool pSyncModifiedDate, bool pAfterCheckIn)
        {
            // Only the value formatted from the server time reaches CheckOutFile; this initial
            // string is replaced before any call is made.
            string lastModified = "26 Sep 2009 00:01 GMT";
            bool bResult = false;
            bool fileExists = true;
            ADMSCheckoutState checkoutState = ADMSCheckoutState.None;
            if (!Login())
            {
                return false;
            }

            try
            {
                DateTime onlineLastModified;
                checkoutState = GetCheckedOutState(pSharePointDocument.RemoteFileName, pSharePointDocument.LibraryFolder,
                    out onlineLastModified, out fileExists);
                // Already checked out to this user counts as success, and the cached state is left
                // unchanged.
                if (checkoutState == ADMSCheckoutState.ToMe)
                {
                    return true;
                }

                if (fileExists && checkoutState == ADMSCheckoutState.None)
                {
                    if (pSyncModifiedDate && File.Exists(pSharePointDocument.LocalFileName))
                    {
                        DateTime localLastModified = File.GetLastWriteTime(pSharePointDocument.LocalFileName);
                        bool bRefreshLocal;
                        // With syncing on, a local copy that isDifferentFile says needs refreshing
                        // is updated from the server before the check-out request.
                        if (isDifferentFile(localLastModified, onlineLastModified, out bRefreshLocal) && bRefreshLocal)
                        {
                            CheckOutFromProgress(pSharePointDocument, onlineLastModified);
                        }
                    }

                    // The server time is converted to UTC and formatted as day, English month
                    // abbreviation, year and hour:minute GMT. Day, hour and minute are not
                    // zero-padded, so minute 7 is written as "7".
                    onlineLastModified = onlineLastModified.ToUniversalTime();
                    lastModified = string.Format("{0} {1} {2} {3}:{4} GMT", onlineLastModified.Day,
                        GetMonthAbbreviation(onlineLastModified.Month), onlineLastModified.Year,
                        onlineLastModified.Hour, onlineLastModified.Minute);
                    // The web service call runs under a progress dialog and its exceptions are
                    // reported inside the delegate, leaving bResult false.
                    DialogSharePointProgress.RunProgress(new Handler(delegate
                    {
                        try
                        {
                            bResult = m_oLockedRequestListsSvc.CheckOutFile(pSharePointDocument.RemoteFileName, "false", lastModified);
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }
                    }), false);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            if (bResult)
            {
                pSharePointDocument.SetCachedCheckedOutState(ADMSCheckoutState.ToMe);
            }
            else
            {
                string errorFormat = "Failed to checkout file: {0}.{1}";
                string errorReason = "";
                bool bShowReason = false;
                // The reasons are checked in order: missing file first, then a foreign lock; any
                // other failure is logged without a reason and never shown.
                if (!fileExists)
                {
                    errorReason = Resources.ErrStrSharePointFileNotLocated;
                    bShowReason = true;
                    PDFUtil.Report.Err(string.Format(errorFormat, pSharePointDocument.RemoteFileName, "  " + errorReason));
                }
                else if (checkoutState == ADMSCheckoutState.NotMe)
                {
                    errorReason = Resources.ErrStrSharePointFileLockedByAnotherUser;
                    bShowReason = true;
                    PDFUtil.Report.Err(string.Format(errorFormat, pSharePointDocument.RemoteFileName, "  " + errorReason));
                }
                else
                {
                    PDFUtil.Report.Err(string.Format(errorFormat, pSharePointDocument.RemoteFileName, ""));
                }

                if (pShowErrors && bShowReason)
                {
                    Redline.Core.DoErrorMessage(errorReason);
                }
            }
            return bResult;
        }

        /// <summary>
        /// Maps 1 to 12 to fixed English month abbreviations regardless of culture, for example 9
        /// to "Sep"; any other number comes back as its own digits, such as 13 to "13".
        /// </summary>
        private string GetMonthAbbreviation(int pMonth)
        {
            string[] monthNames = { "Jan", "Feb", "Mar", "Apr", "May", "Jun",
                                    "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            if (pMonth >= 1 && pMonth <= monthNames.Length)
            {
                return monthNames[pMonth - 1];
            }
            return pMonth.ToString();
        }

        /// <summary>
        /// Downloads a template to a randomly named file in the documents temp folder and returns
        /// that path, or an empty string when login or the download fails.
        /// </summary>
        public override String DownloadTemplate(string pFilePath)
        {
            if (!this.Login())
            {
                return String.Empty;
            }
            
            bool success = false; 
            String tempTemplatePath = Path.Combine(Redline.Core.Documents.TempPath, Path.GetRandomFileName() + ".pdf");
            DialogSharePointProgress.RunProgress(new Handler(delegate
            {
                try
                {
                    String sMessage;
                    // The current time becomes the file's write time, and an empty override path
                    // makes the download write straight to tempTemplatePath.
                    success = this.DownloadFile(tempTemplatePath, pFilePath, DateTime.Now, string.Empty, out sMessage);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }), false);

            if (success) 
            {
                return tempTemplatePath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Download the given file to the given path
        /// </summary>
        /// <param name="pLocalpath">local path to use as destination for DMS file</param>
        /// <param name="pServerpath">remote path to use as target for DMS file</param>
        /// <param name="pModifiedDate">used to set the last modified date for the new file to be downloaded</param>
        /// <param name="pOverrideDownloadPath">if a value is passed in this will override the default download path</param>
        /// <param name="pErrorMessage">message that describes the error that occured</param>
        /// <returns>wether or not the file was donwloaded as expected</returns>
        private bool DownloadFile(String pLocalpath, String pServerpath, DateTime pModifiedDate, string pOverrideDownloadPath, 
            out string pErrorMessage)
        {
            // Streams the server file to disk with the active credentials, then stamps the file
            // with pModifiedDate. Returns false and fills pErrorMessage on a web failure or
            // exception.
            pErrorMessage = String.Empty;
            string responseInfo = null;
            try 
            {
                // The folder of the original pLocalpath is created even when an override path then
                // receives the data.
                string path = Path.GetDirectoryName(pLocalpath);

                if (!Directory.Exists(path)) 
                {
                    Directory.CreateDirectory(path);
                }
                
                // With an override, the download and the timestamp go to the override file; the
                // caller is responsible for moving it into place.
                if (!string.IsNullOrEmpty(pOverrideDownloadPath))
                {
                    pLocalpath = pOverrideDownloadPath;
                }

                string errorMessage = string.Empty;
                bool webSuccess = false;
                // FileMode.Create truncates any existing file at the target before the transfer
                // starts.
                Stream fileStream = new FileStream(pLocalpath, FileMode.Create, FileAccess.Write);

                // The preference is in seconds and WebUtil takes milliseconds, so a setting of 30
                // becomes 30000.
                int iTimeout = APreferences.Keg.DMSWebTimeout * 1000;

                // The credential branches are tried in order, and the first match wins. The order
                // is: credentials with m_oClaimsCookieCollection, a certificate, default Windows credentials,
                // credentials with a domain, and finally a plain user name and password.
                if (m_bFormAuth && m_oClaimsCookieCollection != null)
                {
                    webSuccess = WebUtil.DownloadFile(pServerpath, null, -1, 
						out errorMessage, out responseInfo, fileStream, true, false, -1, iTimeout, 
                        new NetworkCredential(m_oUserName, m_oPassword), this.m_oClaimsCookieCollection, null,
                        m_bOpenConnectionDialog);
                }
                else if (m_bCertAuth && Certificates != null)
                {
                    webSuccess = WebUtil.DownloadFile(pServerpath, null, -1, 
						out errorMessage, out responseInfo, fileStream, true, false, -1, iTimeout, 
                        null, null, Certificates, m_bOpenConnectionDialog);
                }
                else if (b_oInitialIntegratedLogin)
                {
                    webSuccess = WebUtil.DownloadFile(pServerpath, null, -1, 
						out errorMessage, out responseInfo, fileStream, true, false, -1, iTimeout,
                        CredentialCache.DefaultCredentials, null, null,
                        m_bOpenConnectionDialog);
                }
                else if (!string.IsNullOrEmpty(m_oDomain))
                {
                    webSuccess = WebUtil.DownloadFile(pServerpath, null, -1, 
						out errorMessage, out responseInfo, fileStream, true, false, -1, iTimeout, 
                        new NetworkCredential(m_oUserName, m_oPassword, m_oDomain), 
                        null, null, m_bOpenConnectionDialog);
                }
                else
                {
                    webSuccess = WebUtil.DownloadFile(pServerpath, null, -1, 
						out errorMessage, out responseInfo, fileStream, true, false, -1, iTimeout, 
                        new NetworkCredential(m_oUserName, m_oPassword), null, null, 
                        m_bOpenConnectionDialog);
                }
				// The stream is closed before checking the file and setting its time, so the write
				// handle is released first.
				if (fileStream != null)
				{
					fileStream.Close();
				}

                if (webSuccess && File.Exists(pLocalpath))
                {
                    try
                    {
						// Matching the local write time to the server's modified time is what the
						// later freshness checks in OpenFile and CheckOutDocument compare against;
						// a failure here is ignored and the download still counts as successful.
						File.SetLastWriteTime(pLocalpath, pModifiedDate);
                    }
                    catch (Exception)
                    {
                    }
                    return true;
                }
				// The values "empty" and "success" are not passed to the caller as errors, leaving
				// pErrorMessage empty.
				if (errorMessage != "empty" && errorMessage != "success")
				{
					pErrorMessage = errorMessage;	// delibarately set the message
				}

				return false;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                // An exception's message becomes the error text, so OpenFile can show it to the
                // user after a progress download.
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    pErrorMessage = ex.Message;		// delibarately set the message
                }
                return false;
            }
        }

        #endregion

    }
}
