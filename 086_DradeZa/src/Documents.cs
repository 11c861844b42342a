using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DradeZa.Annotations;
using DradeZa.JavaScript;
using DradeZa.Measurement;
using DradeZa.Remote;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace DradeZa
{
    /// <summary>
    /// The engine's collection of open documents. A document opened to be shown is "active" (it is
    /// in the enumerated list); one opened in the background (pNoSetActive, temporary documents) is
    /// "inactive": it belongs to this collection, is found by GetActiveAndInactiveDocument and
    /// closed by CloseAll, but is not enumerated. Opening reads the file through the Document
    /// class's own constructor/Open/OpenShared, asks for a password through OnPromptPassword and
    /// initialises the document.
    /// </summary>
    public partial class Documents : IEnumerable<Document>
    {
        /// <summary>
        /// The (lower-case) extension of the documents the engine opens and saves.
        /// </summary>
        public const string DefaultExtension = ".pdf";

        public enum DocumentOpenResultEnu
        {
            Success,
            FileNotFound,
            PasswordFailure,
            FileLocked,
            FileNotAccessible,
            Exception,
            l_Unknown,
            Failed,
            ProjectIDMismatch,
            UserCanceled,
            TemporaryWritingProtectionFailed,
            // the document stores' results: a retrieval that failed before opening, a document already open
            Error,
            AlreadyOpen,
            pdfNotOpened
        }

        public enum SelectFileFilter
        {
            AllFiles,
            GraphicFiles
        }

        /// <summary>Subscribers set ClearDigitalSignatures to allow clearing the signatures.</summary>
        public class ShouldClearDigitalSignaturesEventArgs : EventArgs
        {
            public bool ClearDigitalSignatures { get; set; }
        }

        /// <summary>The handler authenticates the document itself; CancelLoad stops the load.</summary>
        public class PromptPasswordEventArgs : EventArgs
        {
            public bool CancelLoad { get; set; } = true;
            public string Password { get; set; }
        }

        private readonly object m_oSyncRoot = new object();
        private readonly List<Document> m_oActiveDocuments = new List<Document>();
        private readonly List<Document> m_oInactiveDocuments = new List<Document>();
        private readonly GlobalPDFRes m_oGlobalPDFRes;
        private string m_sTempPath;

        public event HandlerDocumentBool OnDocOpen;
        public event HandlerDocument OnDocOpened;
        public event HandlerDocumentBool OnDocUnactivatedOpen;
        public event HandlerDocument OnDocClose;
        public event HandlerDocumentBool OnDocClosed;
        public event HandlerDocument OnDocUnactivatedClose;
        public event HandlerDocumentBool OnDocUnactivatedClosed;
        public event HandlerDocumentPassword OnPromptPassword;
        public event HandlerStringRetDialogResult OnFileLockedContinue;
        public event HandlerDocumentString OnDocError;
        public event HandlerDocumentStringBoolRetDialogResult OnDocErrorRetry;
        public event HandlerFileAttachmentPDFOpen OnFileAttachmentPDFOpen;
        public event HandlerGetTempPageScale OnGetTempPageScale;
        public event HandlerGetTempViewportScale OnGetTempViewportScale;
        public event HandlerStringRetBool OnImportFDFJSWarning;
        public event HandlerStringRetBool OnOpenActionWarning;
        public event HandlerStringRetBool OnOpenActionWarningUrl;
        public event HandlerDocumentProgress OnProgressReset;
        public event HandlerSelectFile OnSelectFile;
        public event HandlerDocumentString OnRemoteDocumentAnnotationsRebuild;
        public event Handler OnMarkupTabRebuildSuspend;
        public event Handler OnMarkupTabRebuildResume;

        public static event HandlerConstructJSExtender OnConstructJSExtender;
        public static event HandlerGetThridPartySecurityHandler GetThirdPartyExtendedSecurityHandlers;

        public Documents() : this((GlobalPDFRes)null)
        {
        }

        /// <param name="pGlobalPDFRes">the global resource store to share; null gives this collection its own</param>
        public Documents(GlobalPDFRes pGlobalPDFRes)
        {
            m_oGlobalPDFRes = pGlobalPDFRes ?? new GlobalPDFRes();
        }

        public GlobalPDFRes GlobalPDFRes
        {
            get { return m_oGlobalPDFRes; }
        }

        public bool IsPreviewDocs { get; set; }

        /// <summary>The folder for the documents' temporary files (created on first use).</summary>
        public string TempPath
        {
            get
            {
                if (m_sTempPath == null)
                {
                    m_sTempPath = Path.Combine(Path.GetTempPath(), "Mirilix Software");
                }
                if (!Directory.Exists(m_sTempPath))
                {
                    Directory.CreateDirectory(m_sTempPath);
                }
                return m_sTempPath;
            }
        }

        public int Count
        {
            get
            {
                lock (m_oSyncRoot)
                {
                    return m_oActiveDocuments.Count;
                }
            }
        }

        /// <summary>The number of documents opened in the background (not enumerated).</summary>
        public int CountInactive
        {
            get
            {
                lock (m_oSyncRoot)
                {
                    return m_oInactiveDocuments.Count;
                }
            }
        }

        /// <summary>The active document open from the file pFileName, or null.</summary>
        public Document this[string pFileName]
        {
            get
            {
                lock (m_oSyncRoot)
                {
                    return FindByFileName(m_oActiveDocuments, pFileName);
                }
            }
        }

        /// <summary>The active document at pIndex, in the order the documents became active.</summary>
        public Document this[int pIndex]
        {
            get
            {
                lock (m_oSyncRoot)
                {
                    return m_oActiveDocuments[pIndex];
                }
            }
        }

        public IEnumerator<Document> GetEnumerator()
        {
            lock (m_oSyncRoot)
            {
                return m_oActiveDocuments.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool IsInactive(Document pDocument)
        {
            lock (m_oSyncRoot)
            {
                return pDocument != null && m_oInactiveDocuments.Contains(pDocument);
            }
        }

        public bool ContainsInactive(Document pDocument)
        {
            return IsInactive(pDocument);
        }

        public bool ContainsActiveOrInactive(Document pDocument)
        {
            lock (m_oSyncRoot)
            {
                return pDocument != null && (m_oActiveDocuments.Contains(pDocument) || m_oInactiveDocuments.Contains(pDocument));
            }
        }

        /// <summary>Every document of this collection, active ones first.</summary>
        public List<Document> GetActiveAndInactiveDocuments()
        {
            lock (m_oSyncRoot)
            {
                return m_oActiveDocuments.Concat(m_oInactiveDocuments).ToList();
            }
        }

        /// <summary>The document (active or inactive) open from the file pFileName, or null.</summary>
        public Document GetActiveAndInactiveDocument(string pFileName)
        {
            lock (m_oSyncRoot)
            {
                return FindByFileName(m_oActiveDocuments, pFileName) ?? FindByFileName(m_oInactiveDocuments, pFileName);
            }
        }

        private static Document FindByFileName(List<Document> pList, string pFileName)
        {
            if (string.IsNullOrEmpty(pFileName))
            {
                return null;
            }
            foreach (Document oDoc in pList)
            {
                if (string.Equals(oDoc.FullFileName, pFileName, StringComparison.OrdinalIgnoreCase) ||
                    (oDoc.FileSource != null && string.Equals(oDoc.FileSource.FilePath, pFileName, StringComparison.OrdinalIgnoreCase)))
                {
                    return oDoc;
                }
            }
            return null;
        }

        #region Open

        public Document Open(string pFileName, out DocumentOpenResultEnu pResult, CancellationToken pCancellationToken = default)
        {
            return Open(pFileName, false, out pResult, pCancellationToken);
        }

        /// <param name="pNoSetActive">open in the background (inactive), without the open events for a shown document</param>
        public Document Open(string pFileName, bool pNoSetActive, out DocumentOpenResultEnu pResult, CancellationToken pCancellationToken = default)
        {
            return OpenFile(pFileName, null, pNoSetActive, out pResult, pCancellationToken);
        }

        /// <summary>
        /// Opens the file trying pPassword first (e.g. the password of the document that embeds it);
        /// the user is asked only when that one does not open it. pFlag6 / pFlag7: two more flags
        /// the caller passes whose meaning it does not show; they are accepted and not acted upon.
        /// </summary>
        public Document Open(string pFileName, bool pNoSetActive, out DocumentOpenResultEnu pResult, string pPassword, CancellationToken pCancellationToken, bool pFlag6, bool pFlag7 = false)
        {
            return OpenFile(pFileName, null, pNoSetActive, out pResult, pCancellationToken, pPassword);
        }

        /// <summary>
        /// Opens the local copy of a document that a document manager holds (pDMSDocument) and binds
        /// the opened document to it, so saving and check-in reach the server copy. pOpenOverridePrompt,
        /// pFlag6 and pFlag7 are passed on by the callers; the open itself does not prompt.
        /// The open is synchronous, so a caller's syncAsync (the document wanted on return) is always met.
        /// </summary>
        public Document Open(string pFileName, bool pNoSetActive, out DocumentOpenResultEnu pResult, bool pOpenOverridePrompt, DradeZa.Dependencies.IDocumentSource pDMSDocument, string pPassword = null, CancellationToken pCancellationToken = default, bool pFlag6 = false, bool pFlag7 = false, bool syncAsync = true)
        {
            Document oDocument = OpenFile(pFileName, null, pNoSetActive, out pResult, pCancellationToken, pPassword);
            if (oDocument != null && pDMSDocument != null)
            {
                oDocument.SetDMSDocument(pDMSDocument);
            }
            return oDocument;
        }

        /// <summary>The form above for the document stores, which name only the document manager's document.</summary>
        public Document Open(string pFileName, bool pNoSetActive, out DocumentOpenResultEnu pResult, DradeZa.Dependencies.IDocumentSource dmsDocument)
        {
            return Open(pFileName, pNoSetActive, out pResult, false, dmsDocument);
        }

        /// <summary>Opens the file with the shared-open ID pID (Document.OpenShared).</summary>
        public Document OpenShared(string pID, string pFileName, bool pNoSetActive, out DocumentOpenResultEnu pResult)
        {
            return OpenFile(pFileName, pID, pNoSetActive, out pResult, default);
        }

        private Document OpenFile(string pFileName, string pSharedID, bool pNoSetActive, out DocumentOpenResultEnu pResult, CancellationToken pCancellationToken, string pPassword = null)
        {
            IFileSource oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
            if (!oFileSource.FileExists())
            {
                pResult = DocumentOpenResultEnu.FileNotFound;
                return null;
            }

            Document oDoc;
            try
            {
                if (pSharedID == null)
                {
                    oDoc = new Document(this, oFileSource, true);
                }
                else
                {
                    oDoc = new Document(this, oFileSource, false);
                    oDoc.OpenShared(pSharedID, oFileSource.FilePath);
                }
            }
            catch (FileNotFoundException)
            {
                pResult = DocumentOpenResultEnu.FileNotFound;
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                pResult = DocumentOpenResultEnu.FileNotFound;
                return null;
            }
            catch (UnauthorizedAccessException e)
            {
                // the file exists but this user may not read it
                PDFUtil.Report.Err(e);
                pResult = DocumentOpenResultEnu.FileNotAccessible;
                return null;
            }
            catch (IOException e)
            {
                // the file exists but could not be read: held by another process
                PDFUtil.Report.Err(e);
                pResult = DocumentOpenResultEnu.FileLocked;
                return null;
            }

            bool bKnownPassword = !string.IsNullOrEmpty(pPassword) && oDoc.PromptForPassword && oDoc.Authenticate(pPassword);
            if (bKnownPassword)
            {
                oDoc.Password = pPassword;
            }
            if (!bKnownPassword && !DoPromptForpassword(oDoc))
            {
                oDoc.Close(false);
                pResult = DocumentOpenResultEnu.PasswordFailure;
                return null;
            }

            try
            {
                oDoc.Initialize(pCancellationToken);
            }
            catch
            {
                oDoc.Close(false);
                throw;
            }

            AddDocument(oDoc, pNoSetActive, !pNoSetActive);
            pResult = DocumentOpenResultEnu.Success;
            return oDoc;
        }

        /// <summary>
        /// Asks the subscribers of OnPromptPassword for the password of a protected document.
        /// True when the document needs no password (its security handler opened it with the empty
        /// one) or the handler authenticated it.
        /// </summary>
        public bool DoPromptForpassword(Document pDocument)
        {
            if (!pDocument.PromptForPassword)
            {
                return true;
            }
            var oHandler = OnPromptPassword;
            if (oHandler == null)
            {
                return false;
            }
            PromptPasswordEventArgs e = new PromptPasswordEventArgs();
            oHandler(pDocument, e);
            if (!e.CancelLoad && !string.IsNullOrEmpty(e.Password))
            {
                pDocument.Password = e.Password;
            }
            return !e.CancelLoad;
        }

        /// <summary>Adds an already opened remote document's Document to this collection.</summary>
        public DocumentOpenResultEnu ActivateRemoteDocument(ARemoteDocument pRemoteDocument, bool noSetActive, bool pProcessOpenActions)
        {
            return ActivateRemoteDocument(pRemoteDocument?.Document, noSetActive, pProcessOpenActions);
        }

        /// <summary>As ActivateRemoteDocument, run on the main thread when called from another one (the open events reach the UI).</summary>
        public DocumentOpenResultEnu ActivateRemoteDocument(IMainThreadInvoker pInvokeControl, ARemoteDocument pRemoteDocument, bool noSetActive, bool pProcessOpenActions)
        {
            if (pInvokeControl != null && pInvokeControl.InvokeRequired && pInvokeControl.CanInvoke)
            {
                return pInvokeControl.Invoke(() => ActivateRemoteDocument(pRemoteDocument, noSetActive, pProcessOpenActions));
            }
            return ActivateRemoteDocument(pRemoteDocument, noSetActive, pProcessOpenActions);
        }

        /// <summary>Authenticates, initialises and adds a document whose data was read by Document.Open.</summary>
        public DocumentOpenResultEnu ActivateRemoteDocument(Document pDocument, bool noSetActive, bool pProcessOpenActions)
        {
            if (pDocument == null || pDocument.IsClosed)
            {
                return DocumentOpenResultEnu.FileNotFound;
            }
            if (!DoPromptForpassword(pDocument))
            {
                pDocument.Close(false);
                return DocumentOpenResultEnu.PasswordFailure;
            }
            pDocument.Initialize();
            AddDocument(pDocument, noSetActive, pProcessOpenActions);
            return DocumentOpenResultEnu.Success;
        }

        /// <summary>Makes pDocument an active document of this collection (moving it from another collection).</summary>
        public void ActivateNewDocument(Document pDocument)
        {
            ActivateNewDocument(pDocument, false);
        }

        /// <summary>
        /// Makes pDocument an active document of this collection; with reload, a document unloaded
        /// while inactive is read again (Document.Reload) before it is made active.
        /// </summary>
        public void ActivateNewDocument(Document pDocument, bool reload)
        {
            if (pDocument.Documents != this)
            {
                pDocument.UpdateDocuments(this);
            }
            if (reload)
            {
                pDocument.Reload();
            }
            AddDocument(pDocument, false, false);
        }

        private void AddDocument(Document pDocument, bool pNoSetActive, bool pProcessOpenActions)
        {
            lock (m_oSyncRoot)
            {
                m_oActiveDocuments.Remove(pDocument);
                m_oInactiveDocuments.Remove(pDocument);
                (pNoSetActive ? m_oInactiveDocuments : m_oActiveDocuments).Add(pDocument);
            }

            if (pNoSetActive)
            {
                if (!pDocument.IsTemp)
                {
                    OnDocUnactivatedOpen?.Invoke(pDocument, false);
                }
            }
            else
            {
                OnDocOpen?.Invoke(pDocument, true);
            }

            if (pProcessOpenActions && pDocument.DocCatalog != null && pDocument.DocCatalog.TriggerDocument != null)
            {
                pDocument.DocCatalog.TriggerDocument.ProcessOpen(true);
            }

            if (!pNoSetActive)
            {
                OnDocOpened?.Invoke(pDocument);
            }
        }

        #endregion Open

        #region Create

        /// <summary>A new, empty (no page) document with a file name of its own in TempPath.</summary>
        public Document CreateNewDocument()
        {
            return CreateNewDocument(GenerateNewDocumentName());
        }

        /// <summary>A file name of its own in TempPath for a new document.</summary>
        public string GenerateNewDocumentName()
        {
            return Path.Combine(TempPath, Guid.NewGuid().ToString("N") + ".pdf");
        }

        /// <summary>A new, empty (no page) document that will be saved as pFileName.</summary>
        public Document CreateNewDocument(string pFileName, bool pNoSetActive = false)
        {
            Document oDoc = new Document(this, pFileName, true, false, false, false);
            AddDocument(oDoc, pNoSetActive, false);
            return oDoc;
        }

        /// <summary>
        /// A new document (as CreateNewDocument above) holding the markups of a markup file (.bax, .xml, .pdf):
        /// each page the file names is created at its size with its markups. Null, the new document closed again,
        /// when the file cannot be imported.
        /// </summary>
        public Document CreateNewDocumentFromMarkups(string pFileName, HandlerDocumentPassword pOnRequiresPassword)
        {
            Document oDoc = CreateNewDocument();
            if (!oDoc.Annotations.ImportComments(pFileName, true, false, pOnRequiresPassword))
            {
                Close(oDoc);
                return null;
            }
            return oDoc;
        }

        /// <summary>A new, empty PDF package (a portfolio, no page) with a file name of its own in TempPath.</summary>
        public Document CreateNewPackage()
        {
            Document oDoc = new Document(this, Path.Combine(TempPath, Guid.NewGuid().ToString("N") + ".pdf"), true, false, false, true);
            AddDocument(oDoc, false, false);
            return oDoc;
        }

        /// <summary>A new temporary document named pFileName in TempPath, kept inactive, with one blank page (its callers
        /// paste onto page 0, or insert after it and delete it).</summary>
        public Document CreateTempDocument(string pFileName)
        {
            Document oDoc = new Document(this, Path.Combine(TempPath, pFileName), true, true, true, false);
            AddDocument(oDoc, true, false);
            return oDoc;
        }

        /// <summary>Copies the file to a new file in TempPath and returns the copy (used to open a locked file).</summary>
        public IFileSource CreateTempFilePath(IFileSource pFileSource)
        {
            IFileSource oTemp = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(
                Path.Combine(TempPath, Guid.NewGuid().ToString("N") + "_" + pFileSource.GetFileName()));
            pFileSource.CopyFile(oTemp, true);
            oTemp.SetAttributes(BBFileAttributes.Normal);
            return oTemp;
        }

        #endregion Create

        #region Close

        /// <summary>
        /// Closes the document and removes it from this collection, raising OnDocClose before and
        /// OnDocClosed after (OnDocUnactivatedClose / OnDocUnactivatedClosed for an inactive one).
        /// pFlag3 / pFlag4: the callers pass two more flags whose meaning the callers do not show;
        /// they are accepted and not acted upon.
        /// </summary>
        public void Close(Document pDocument, bool pExiting = false, bool pFlag3 = false, bool pFlag4 = false)
        {
            if (pDocument == null || pDocument.IsClosing)
            {
                return;
            }
            bool bInactive = IsInactive(pDocument);
            bool bAnnounce = !pDocument.IsTemp;

            pDocument.IsClosing = true;
            try
            {
                if (bAnnounce)
                {
                    if (bInactive)
                    {
                        OnDocUnactivatedClose?.Invoke(pDocument);
                    }
                    else
                    {
                        OnDocClose?.Invoke(pDocument);
                    }
                }

                lock (m_oSyncRoot)
                {
                    m_oActiveDocuments.Remove(pDocument);
                    m_oInactiveDocuments.Remove(pDocument);
                }
                pDocument.Close(pExiting);
            }
            finally
            {
                pDocument.IsClosing = false;
            }

            if (bAnnounce)
            {
                if (bInactive)
                {
                    OnDocUnactivatedClosed?.Invoke(pDocument, pExiting);
                }
                else
                {
                    OnDocClosed?.Invoke(pDocument, pExiting);
                }
            }
        }

        /// <summary>Closes every document of this collection, active and inactive.</summary>
        public void CloseAll(bool pExiting = false, bool pFlag3 = false)
        {
            CloseAll(pExiting, pFlag3, false);
        }

        /// <summary>Closes every document of this collection, active and inactive, handing Close all three flags.</summary>
        public void CloseAll(bool pExiting, bool pFlag3, bool pFlag4)
        {
            List<Document> aDocs = GetActiveAndInactiveDocuments();
            foreach (Document oDoc in aDocs)
            {
                Close(oDoc, pExiting, pFlag3, pFlag4);
            }
        }

        /// <summary>Drops a document that failed to open: removed without the close events, its file released.</summary>
        public void CloseOnError(Document pDocument)
        {
            lock (m_oSyncRoot)
            {
                m_oActiveDocuments.Remove(pDocument);
                m_oInactiveDocuments.Remove(pDocument);
            }
            try
            {
                pDocument.Close(false);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>Removes the document from this collection without closing it (it moves to another collection).</summary>
        public void Release(Document pDocument)
        {
            lock (m_oSyncRoot)
            {
                m_oActiveDocuments.Remove(pDocument);
                m_oInactiveDocuments.Remove(pDocument);
            }
        }

        #endregion Close

        #region Events with an answer

        /// <summary>
        /// The stream to read the document from, decrypted when the file is an information-protected
        /// (MIP) wrapper. Decrypting needs the information-protection SDK and the user's rights,
        /// which this build has not: the stream comes back as it is and pDocument.MIProtectionDetails
        /// stays unset, so the callers see "nothing to decrypt" and a protected file opens as its
        /// wrapper document (the page that says the file is protected).
        /// </summary>
        public Stream DoDecryptIfMipEncrypted(Document pDocument, Stream pStream)
        {
            return pStream;
        }

        public void DoDocError(Document pDocument, string pMessage)
        {
            OnDocError?.Invoke(pDocument, pMessage);
        }

        public void DoDocError(Document pDocument, string pMessage, Exception e)
        {
            PDFUtil.Report.Err(e);
            DoDocError(pDocument, string.IsNullOrEmpty(e?.Message) ? pMessage : pMessage + Environment.NewLine + e.Message);
        }

        /// <summary>Asks whether to retry; Cancel when nobody answers.</summary>
        public BBDialogResult DoDocErrorRetryClose(Document pDocument, string pMessage, bool pRetry)
        {
            var oHandler = OnDocErrorRetry;
            return oHandler != null ? oHandler(pDocument, pMessage, pRetry) : BBDialogResult.Cancel;
        }

        /// <summary>Asks what to do with a locked file; null when nobody answers.</summary>
        public BBDialogResult? DoFileLockedContinue(string pFilePath)
        {
            var oHandler = OnFileLockedContinue;
            return oHandler != null ? oHandler(pFilePath) : (BBDialogResult?)null;
        }

        public Document DoFileAttachmentPDFOpen(FileAttachment pFileAttachment)
        {
            var oHandler = OnFileAttachmentPDFOpen;
            return oHandler != null ? oHandler(pFileAttachment) : null;
        }

        public Measure DoGetTempPageScale(Page pPage)
        {
            var oHandler = OnGetTempPageScale;
            return oHandler != null ? oHandler(pPage) : null;
        }

        public Measure DoGetTempViewportScale(ViewPort pViewPort)
        {
            var oHandler = OnGetTempViewportScale;
            return oHandler != null ? oHandler(pViewPort) : null;
        }

        /// <summary>Asks whether to run the JavaScript of an FDF from an untrusted host; no when nobody answers.</summary>
        public bool DoImportFDFJSWarning(string pHostName)
        {
            var oHandler = OnImportFDFJSWarning;
            return oHandler != null && oHandler(pHostName);
        }

        /// <summary>Asks whether a launch action may run the command; no when nobody answers.</summary>
        public bool DoOpenActionWarning(string pCommand)
        {
            var oHandler = OnOpenActionWarning;
            return oHandler != null && oHandler(pCommand);
        }

        /// <summary>Asks whether the URL may be opened; no when nobody answers.</summary>
        public bool DoOpenActionWarningUrl(string pUrl)
        {
            var oHandler = OnOpenActionWarningUrl;
            return oHandler != null && oHandler(pUrl);
        }

        public void DoProgressReset(Document pDocument, int pProgressID)
        {
            OnProgressReset?.Invoke(pDocument, 0f, pProgressID);
        }

        /// <summary>Asks the user for a file; null when nobody answers.</summary>
        public string DoSelectFile(SelectFileFilter pFilter)
        {
            var oHandler = OnSelectFile;
            return oHandler != null ? oHandler(pFilter) : null;
        }

        public void DoRemoteDocumentAnnotationsRebuild(Document pDocument, bool pIsUndoRedo, string pText)
        {
            OnRemoteDocumentAnnotationsRebuild?.Invoke(pDocument, pText);
        }

        public void SuspendMarkupTabRebuild()
        {
            OnMarkupTabRebuildSuspend?.Invoke();
        }

        public void ResumeMarkupTabRebuild()
        {
            OnMarkupTabRebuildResume?.Invoke();
        }

        /// <summary>The application's extender for a JavaScript object; null when none is registered.</summary>
        public static IJSExtender DoConstructJSExtender(JSObject pObject)
        {
            var oHandler = OnConstructJSExtender;
            return oHandler != null ? oHandler(pObject) : null;
        }

        /// <summary>The first third-party security handler that a subscriber gives for pFilter, or null.</summary>
        public static ISecurityHandler GetExtendedSecurityHandlers(DocSecurityManager pDocSecurityManager, string pFilter)
        {
            var oHandler = GetThirdPartyExtendedSecurityHandlers;
            if (oHandler == null)
            {
                return null;
            }
            foreach (HandlerGetThridPartySecurityHandler oOne in oHandler.GetInvocationList())
            {
                ISecurityHandler oResult = oOne(pDocSecurityManager, pFilter);
                if (oResult != null)
                {
                    return oResult;
                }
            }
            return null;
        }

        #endregion Events with an answer

        /// <summary>Closes the active document open under the file name, if there is one.</summary>
        public void Close(string pFileName, bool pExiting = false)
        {
            Close(this[pFileName], pExiting);
        }
    }
}
