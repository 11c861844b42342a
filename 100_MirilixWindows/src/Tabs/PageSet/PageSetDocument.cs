/*
 * Wraps one member file of a page set and finds or opens its Document. The source can be a local
 * file, a network file read through a local temp copy, or a DMS file opened read-only. FromFile
 * and FromDMS build instances, and neither returns one for a package or package attachment, which
 * they report through the message manager. The current Document is kept in m_oDocument.
 * CloseIfNotActivated drops it when no view shows it, and DocumentClosed drops it when it closes
 * elsewhere. m_oTempFileSyncRoot guards opening, closing and temp copying. Most of these methods
 * use TryEnter and simply give up when the lock is busy, while DocumentClosed waits for it.
 */
using Mirilix.Core.Entitlement;
using Mirilix.Core.Entitlement.Model;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.ColorManagement.Profiles;
using DradeZa.Content;
using DradeZa.Dependencies;
using DradeZa.Documents;
using DradeZa.Measure.Scale;
using DradeZa.MultiMediaPlacements;
using DradeZa.Pages;
using DradeZa.PDFS;
using DradeZa.Util;
using Mirilix.Scripting;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.StampPreviewer.Core;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading;
using System.Windows;

namespace Mirilix.Windows.Tabs.PageSet
{
    public class PageSetDocument
    {
        public enum CheckInPageSetTagsType
        {
            ThisOnly,
            LowerOnly,
            LowerOnlyAndNonTagDocuments
        }

        /// <summary>
        /// The owning set, which supplies the temp path, category data, download rules and view
        /// invalidation.
        /// </summary>
        private PageSetBEXFile m_oPageSetBEXFile;

        /// <summary>
        /// The currently held document, which may be the temp copy rather than the original file.
        /// It is null when nothing is held.
        /// </summary>
        private Document m_oDocument;

        /// <summary>
        /// The original path or DMS remote path. This is the member's identity in every lookup.
        /// </summary>
        private string m_sFileName;

        /// <summary>
        /// Equal to m_sFileName except for non-DMS files on network drives, where it points into
        /// the set's TempPath. Comparing the two names tells whether the member works through a
        /// temp copy.
        /// </summary>
        private string m_sTempFileName;

        private string m_sCategory;

        private int m_iCategoryIndex;

        /// <summary>
        /// The source's last-write time when the temp copy was last made. It is DateTime.MinValue
        /// when no temp copy is used.
        /// </summary>
        private DateTime m_oCachedTime;

        private object m_oTempFileSyncRoot;

        /// <summary>
        /// When false, GetDocument returns null. It is turned off and back on around an undo of a
        /// DMS checkout.
        /// </summary>
        private bool m_bCanOpen;

        private bool m_bCanClose;

        /// <summary>
        /// When set, GetDocument returns null unless the caller passes pIgnoreCacheFlag.
        /// </summary>
        public bool m_bIsCached;

        private bool m_bFileNotFound;

        /// <summary>
        /// A one-shot request that the next ShouldRebuildPageSetList call consumes.
        /// </summary>
        private bool m_bIsDirty;

        /// <summary>
        /// Copied from each opened document and reused when reopening, so protected files open
        /// again without a prompt.
        /// </summary>
        private string m_sPassword;

        private readonly Mirilix.Windows.DMS.IWinDMSManager _dmsManager;

        /// <summary>
        /// Looks the document up by remote path. If it is already open, only its checkout state is
        /// refreshed. Otherwise the local copy is opened together with the DMS document, and a
        /// failed open returns null. A package is closed again only if this call opened it.
        /// </summary>
        internal static PageSetDocument FromDMS(PageSetBEXFile pPageSetBEXFile, Mirilix.Windows.DMS.ADMSDocument pDMSDoc, IShowMessage messageManager, Mirilix.Windows.DMS.IWinDMSManager dmsManager)
        {
            DocumentOpenResultEnu pResult;
            Document pDocument = Redline.Core.Documents[pDMSDoc.RemoteFilePath];
            if (pDocument == null)
            {
                pDocument = Redline.Core.Documents.Open(pDMSDoc.LocalFileName, true, out pResult, false, pDMSDoc, null, default(CancellationToken), true, false);
                if (pResult == DocumentOpenResultEnu.Success)
                {
                    if (pDocument.IsPackage || pDocument.IsPackageAttachment)
                    {
                        messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.StrCanNotAddPackageFilesToSet);
                        Redline.Core.Documents.Close(pDocument, false, false, false);
                        return null;
                    }
                    return new PageSetDocument(pPageSetBEXFile, pDocument, pDocument.DMSDocument.RemoteFilePath, dmsManager, pPageSetBEXFile.Category);
                }
            }
            else
            {
                if (pDocument.IsPackage || pDocument.IsPackageAttachment)
                {
                    messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.StrCanNotAddPackageFilesToSet);
                    return null;
                }
                (pDocument.DMSDocument as ADMSDocument).UpdateCheckOut(pDMSDoc);
                return new PageSetDocument(pPageSetBEXFile, pDocument, pDocument.DMSDocument.RemoteFilePath, dmsManager, pPageSetBEXFile.Category);
            }
            return null;
        }

        /// <summary>
        /// Takes one of three routes: DMS, network file or local file. A DMS file not yet open is
        /// opened read-only through the "/dmsreadonly:" prefix. An already open DMS document
        /// refreshes its checkout from itself. A missing non-DMS file returns null.
        /// </summary>
        internal static PageSetDocument FromFile(PageSetBEXFile pPageSetBEXFile, string pFile, bool pSkipFileCheck, IShowMessage messageManager, Mirilix.Windows.DMS.IWinDMSManager dmsManager, string pCategory = "")
        {
            DocumentOpenResultEnu result;
            if (dmsManager.IsADMS(pFile))
            {
                Document pDocument = Redline.Core.Documents[pFile];
                if (pDocument == null)
                {
                    ADMSDocument oDMSDocument = dmsManager.OpenDMSDocument("/dmsreadonly:" + pFile, false, false, true, out result, pSkipFileCheck, false, 2147483643);
                    if (oDMSDocument != null)
                    {
                        pDocument = Redline.Core.Documents.Open(oDMSDocument.LocalFileName, true, out result, false, oDMSDocument, null, default(CancellationToken), false, false);
                        if (result == DocumentOpenResultEnu.Success)
                        {
                            if (pDocument.IsPackage || pDocument.IsPackageAttachment)
                            {
                                messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.StrCanNotAddPackageFilesToSet);
                                Redline.Core.Documents.Close(pDocument, false, false, false);
                                return null;
                            }
                            return new PageSetDocument(pPageSetBEXFile, pDocument, pDocument.DMSDocument.RemoteFilePath, dmsManager, pCategory);
                        }
                    }
                }
                else
                {
                    if (pDocument.IsPackage || pDocument.IsPackageAttachment)
                    {
                        messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.StrCanNotAddPackageFilesToSet);
                        return null;
                    }
                    ADMSDocument dmsDocument = pDocument.DMSDocument as ADMSDocument;
                    dmsDocument.UpdateCheckOut(dmsDocument);
                    return new PageSetDocument(pPageSetBEXFile, pDocument, dmsDocument.RemoteFilePath, dmsManager, pCategory);
                }
            }
            else
            {
                Document pDocument = Redline.Core.Documents[pFile];
                if (pDocument == null)
                {
                    if (!File.Exists(pFile))
                    {
                        return null;
                    }
                    if (IsNetworkDrive(pFile))
                    {
                        // The constructor sets a network member up to use a temp copy. GetDocument
                        // then opens that copy, ignoring the cached flag.
                        PageSetDocument pageSetDocument = new PageSetDocument(pPageSetBEXFile, pDocument, pFile, dmsManager, pCategory);
                        if ((pDocument = pageSetDocument.GetDocument(true, false, int.MaxValue, true)) != null)
                        {
                            if (pDocument.IsPackage || pDocument.IsPackageAttachment)
                            {
                                messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.StrCanNotAddPackageFilesToSet);
                                pageSetDocument.CloseIfNotActivated();
                                return null;
                            }
                            return pageSetDocument;
                        }
                        pageSetDocument.CloseIfNotActivated();
                    }
                    else
                    {
                        pDocument = Redline.Core.Documents.Open(pFile, true, out result, null, default(CancellationToken), false, false);
                        if (result == DocumentOpenResultEnu.Success)
                        {
                            if (pDocument.IsPackage || pDocument.IsPackageAttachment)
                            {
                                messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.StrCanNotAddPackageFilesToSet);
                                Redline.Core.Documents.Close(pDocument, false, false, false);
                                return null;
                            }
                            return new PageSetDocument(pPageSetBEXFile, pDocument, pFile, dmsManager, pCategory);
                        }
                    }
                }
                else
                {
                    if (pDocument.IsPackage || pDocument.IsPackageAttachment)
                    {
                        messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.StrCanNotAddPackageFilesToSet);
                        return null;
                    }
                    return new PageSetDocument(pPageSetBEXFile, pDocument, pFile, dmsManager, pCategory);
                }
            }
            return null;
        }

        /// <summary>
        /// "\\" in C# is a single backslash, so any path starting with a backslash counts, such as
        /// "\\srv\share\a.pdf". A relative path like "a.pdf" gives an empty root, the DriveInfo
        /// constructor throws, and the catch treats the path as a network path.
        /// </summary>
        private static bool IsNetworkDrive(string pFileName)
        {
            if (string.IsNullOrEmpty(pFileName))
            {
                return false;
            }
            if (pFileName.StartsWith("////") || pFileName.StartsWith("\\"))
            {
                return true;
            }
            try
            {
                DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(pFileName));
                return driveInfo.DriveType == DriveType.Network;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return true;
            }
        }

        /// <summary>
        /// The category is applied only when the set uses categories. A network non-DMS file drops
        /// the passed document unless a view shows it, and switches to a temp path. Any other file
        /// uses itself as its "temp" file.
        /// </summary>
        public PageSetDocument(PageSetBEXFile pPageSetBEXFile, Document pDocument, string pFileName, Mirilix.Windows.DMS.IWinDMSManager dmsManager, string pCategory = "")
        {
            _dmsManager = dmsManager;
            m_bIsCached = false;
            m_bCanOpen = true;
            m_bCanClose = true;
            m_bFileNotFound = false;
            m_bIsDirty = false;
            m_oTempFileSyncRoot = new object();
            m_oPageSetBEXFile = pPageSetBEXFile;
            m_oDocument = pDocument;
            m_sFileName = pFileName;
            if (pDocument != null)
            {
                m_sPassword = pDocument.Password;
            }
            if (pPageSetBEXFile.CatType != PageSetBEXFile.CategoryType.None)
            {
                UpdateCategory(pCategory);
            }
            if (!_dmsManager.IsADMS(pFileName) && IsNetworkDrive(pFileName))
            {
                if (m_oDocument != null)
                {
                    if (Redline.Core != null && Redline.Core.FindDocumentContext(m_oDocument) == null)
                    {
                        Redline.Core.Documents.Close(m_oDocument, false, false, false);
                    }
                    m_oDocument = null;
                }
                // The temp name is derived from the original path and placed under the owning
                // set's temp folder.
                string fileName = PageSetUtilities.TempFileName(m_sFileName);
                m_sTempFileName = Path.Combine(m_oPageSetBEXFile.TempPath, fileName);
            }
            else
            {
                m_sTempFileName = pFileName;
                m_oCachedTime = DateTime.MinValue;
            }
        }

        public string FileName => m_sFileName;

        public string TempFileName
        {
            set => m_sTempFileName = value;
        }

        public string Category
        {
            get => m_sCategory;
            set => m_sCategory = value;
        }

        public int CategoryIndex
        {
            get => m_iCategoryIndex;
            set => m_iCategoryIndex = value;
        }

        public bool CanOpen
        {
            set => m_bCanOpen = value;
        }

        public bool CanClose
        {
            get => m_bCanClose;
            set => m_bCanClose = value;
        }

        public bool IsFileNotFound => m_bFileNotFound;

        public bool IsDirty
        {
            set => m_bIsDirty = value;
        }

        /// <summary>
        /// Returns true if either the derived index or the name changed. For example, the same name
        /// now mapping to a different template index still returns true.
        /// </summary>
        public bool UpdateCategory(string pCategory)
        {
            int iCategoryIndex = m_iCategoryIndex;
            m_iCategoryIndex = PageSetUtilities.GetCategoryIndex(pCategory, m_oPageSetBEXFile);
            bool result = m_iCategoryIndex != iCategoryIndex;
            if (m_sCategory != pCategory)
            {
                m_sCategory = pCategory;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns null without looking when another thread holds the lock. Returns null for a
        /// document that is closed or closing. The finally block releases the lock even on the
        /// early return.
        /// </summary>
        public Document GetDocumentIfOpened()
        {
            Document pDocument = null;
            if (Monitor.TryEnter(m_oTempFileSyncRoot))
            {
                try
                {
                    if (Redline.Core != null)
                    {
                        pDocument = Redline.Core.Documents.GetActiveAndInactiveDocument(m_sFileName);
                        if (pDocument != null && (pDocument.IsClosed || pDocument.IsClosing))
                        {
                            return null;
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_oTempFileSyncRoot);
                }
            }
            return pDocument;
        }

        public Document GetDocument(bool pAllowTemp, bool pIgnoreCacheFlag = false, int pFlags = 2147483647, bool pProcessJavaScript = true)
        {
            // Returns null when the member is marked cached (unless told to ignore that), when
            // opening is blocked, or when the lock is busy.
            if ((m_bIsCached && !pIgnoreCacheFlag) || !m_bCanOpen)
            {
                return null;
            }
            Document pDocument = null;
            if (Monitor.TryEnter(m_oTempFileSyncRoot))
            {
                try
                {
                    if (Redline.Core != null)
                    {
                        // The held document was closed elsewhere. With temp allowed, it is
                        // reopened from the DMS local copy or from the temp file, rebuilt first if
                        // downloads are allowed, and returned at once on success. Without temp, it
                        // is forgotten.
                        if (m_oDocument != null && m_oDocument.IsClosed)
                        {
                            if (pAllowTemp)
                            {
                                DocumentOpenResultEnu pResult = DocumentOpenResultEnu.FileNotFound;
                                if (m_oDocument.DMSDocument != null)
                                {
                                    m_oDocument = Redline.Core.Documents.Open(m_oDocument.DMSDocument.LocalFileName, true, out pResult, false, m_oDocument.DMSDocument, m_sPassword, default(CancellationToken), pProcessJavaScript, false);
                                }
                                else if (!_dmsManager.IsADMS(m_sTempFileName))
                                {
                                    if (m_oPageSetBEXFile.CanDownloadTempFiles)
                                    {
                                        m_oPageSetBEXFile.BuildTempFile(m_sFileName);
                                    }
                                    m_oDocument = Redline.Core.Documents.Open(m_sTempFileName, true, out pResult, m_sPassword, default(CancellationToken), pProcessJavaScript, false);
                                }
                                if (pResult == DocumentOpenResultEnu.Success)
                                {
                                    if (m_oDocument != null)
                                    {
                                        m_sPassword = m_oDocument.Password;
                                    }
                                    return m_oDocument;
                                }
                            }
                            else
                            {
                                m_oDocument = null;
                            }
                        }
                        // A document open under the original name is preferred. Otherwise the held
                        // document is reused, and when temp is not allowed only if its "temp-ness"
                        // matches the member's.
                        pDocument = Redline.Core.Documents[m_sFileName];
                        if (pDocument == null)
                        {
                            if (pAllowTemp)
                            {
                                pDocument = m_oDocument;
                            }
                            else if (m_oDocument != null)
                            {
                                bool fileIsTemp = m_sFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase);
                                bool documentIsTemp = (m_oDocument.DMSDocument != null ? m_oDocument.DMSDocument.RemoteFilePath : m_oDocument.FullFileName).Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase);
                                // Example: original \\srv\a.pdf with temp copy C:\tmp\x.pdf, and
                                // the held document is C:\tmp\x.pdf. fileIsTemp is false and
                                // documentIsTemp is true, so the temp copy is not handed out as
                                // the original.
                                if ((fileIsTemp && documentIsTemp) || (!fileIsTemp && !documentIsTemp))
                                {
                                    pDocument = m_oDocument;
                                }
                            }
                        }
                        if (pDocument == null || pDocument.IsClosed)
                        {
                            DocumentOpenResultEnu pResult2;
                            if (_dmsManager.IsADMS(m_sFileName))
                            {
                                // When downloads are disabled, the document is borrowed from the
                                // owning set instead of being fetched from the DMS again.
                                if (!m_oPageSetBEXFile.CanDownloadTempFiles && pAllowTemp)
                                {
                                    pResult2 = DocumentOpenResultEnu.FileNotFound;
                                    pDocument = m_oPageSetBEXFile.GetDocument(m_sFileName);
                                    if (pDocument != null)
                                    {
                                        m_oDocument = pDocument;
                                        pResult2 = DocumentOpenResultEnu.Success;
                                    }
                                }
                                else
                                {
                                    // The old document is closed before the read-only DMS open.
                                    // m_bFileNotFound records whether that open reported a missing
                                    // file.
                                    Redline.Core.Documents.Close(m_oDocument, false, false, false);
                                    bool pSkipFileCheck = DMSManager.IsSharePoint(m_sFileName);
                                    ADMSDocument aDMSDocument = _dmsManager.OpenDMSDocument("/dmsreadonly:" + m_sFileName, false, false, true, out pResult2, pSkipFileCheck, false, pFlags);
                                    m_bFileNotFound = pResult2 == DocumentOpenResultEnu.FileNotFound;
                                    if (aDMSDocument != null)
                                    {
                                        pDocument = Redline.Core.Documents.Open(aDMSDocument.LocalFileName, true, out pResult2, false, aDMSDocument, m_sPassword, default(CancellationToken), pProcessJavaScript, false);
                                        m_oDocument = pDocument;
                                        pResult2 = DocumentOpenResultEnu.Success;
                                        aDMSDocument.SilentOpenedDMSDocument();
                                    }
                                }
                            }
                            else
                            {
                                if (m_oPageSetBEXFile.CanDownloadTempFiles && pAllowTemp)
                                {
                                    m_oPageSetBEXFile.BuildTempFile(m_sFileName);
                                }
                                pResult2 = DocumentOpenResultEnu.FileNotFound;
                                // When downloads are disabled and the set's copy destination
                                // equals this temp name, nothing is opened and the result stays
                                // FileNotFound.
                                if (m_oPageSetBEXFile.CanDownloadTempFiles || m_oPageSetBEXFile.CopyDestFile != m_sTempFileName)
                                {
                                    pDocument = Redline.Core.Documents.Open(pAllowTemp ? m_sTempFileName : m_sFileName, true, out pResult2, m_sPassword, default(CancellationToken), pProcessJavaScript, false);
                                }
                            }
                            if (pResult2 == DocumentOpenResultEnu.Success)
                            {
                                // The member's first document is a temp copy of a different
                                // original, so the set is asked to start checking temp files.
                                if (m_oDocument == null && !m_sFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase) && pDocument.FullFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase))
                                {
                                    m_oPageSetBEXFile.TempFilesCheckEnable();
                                }
                                // A temp copy replaced by a different document is closed so it
                                // does not stay open.
                                if (m_oDocument != null && m_oDocument != pDocument && m_oDocument.FullFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase))
                                {
                                    Redline.Core.Documents.Close(m_oDocument, false, false, false);
                                    m_oDocument = null;
                                }
                                m_oDocument = pDocument;
                            }
                            else
                            {
                                pDocument = null;
                            }
                        }
                        else
                        {
                            if (m_oDocument != null && m_oDocument != pDocument && m_oDocument.FullFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase))
                            {
                                Redline.Core.Documents.Close(m_oDocument, false, false, false);
                                m_oDocument = null;
                            }
                            m_oDocument = pDocument;
                            // A DMS document found already open has its silent-open and checkout
                            // state synced.
                            ADMSDocument aDMSDocument2 = pDocument.DMSDocument as ADMSDocument;
                            if (aDMSDocument2 != null)
                            {
                                aDMSDocument2.SilentOpenedDMSDocument();
                                aDMSDocument2.UpdateCheckOut(aDMSDocument2);
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_oTempFileSyncRoot);
                }
            }
            // Runs even when the lock was busy, so the password always mirrors any held document.
            if (m_oDocument != null)
            {
                m_sPassword = m_oDocument.Password;
            }
            return pDocument;
        }

        /// <summary>
        /// Opens through GetDocument with temp allowed. It returns the document only when it is
        /// inactive or closed, has a DMS document, and CanCheckIn passes for both argument values.
        /// </summary>
        public Document CheckDMSFileCheckin()
        {
            Document document = GetDocument(true, false, 2147483647, true);
            if (document != null && (document.Documents.IsInactive(document) || document.IsClosed) && document.DMSDocument != null && document.DMSDocument.CanCheckIn(false) && document.DMSDocument.CanCheckIn(true))
            {
                return document;
            }
            return null;
        }

        /// <summary>
        /// Skips when the lock is busy. It closes only a closable, open document that no view
        /// shows. The nested GetDocument call inside CheckDMSFileCheckin can take the same lock
        /// because Monitor is reentrant on one thread.
        /// </summary>
        internal void CloseIfNotActivated(bool pInvalidateView = true)
        {
            if (!Monitor.TryEnter(m_oTempFileSyncRoot))
            {
                return;
            }
            try
            {
                if (m_bCanClose && m_oDocument != null && !m_oDocument.IsClosed && Redline.Core.FindDocumentContext(m_oDocument) == null)
                {
                    // With batch check-in enabled, the file is added to or removed from the set's
                    // check-in list before closing, depending on whether it qualifies.
                    if (WinPreferences.Keg.PageSetEnableBatchCheckin)
                    {
                        if (CheckDMSFileCheckin() != null)
                        {
                            m_oPageSetBEXFile.AddBatchCheckinFile(FileName);
                        }
                        else
                        {
                            m_oPageSetBEXFile.RemoveBatchCheckinFile(FileName);
                        }
                    }
                    Redline.Core.Documents.Close(m_oDocument, false, false, false);
                    if (m_oDocument != null && m_oDocument.DMSDocument is ADMSDocument)
                    {
                        ((ADMSDocument)m_oDocument.DMSDocument).CloseDMSDocument();
                    }
                    if (pInvalidateView)
                    {
                        m_oPageSetBEXFile.InvalidateView();
                    }
                }
            }
            finally
            {
                Monitor.Exit(m_oTempFileSyncRoot);
            }
        }

        /// <summary>
        /// Unlike its siblings, this waits for the lock. It clears the reference only if this exact
        /// document is the one held and it is really closed.
        /// </summary>
        internal void DocumentClosed(Document pDocument)
        {
            lock (m_oTempFileSyncRoot)
            {
                if (m_oDocument == pDocument && pDocument.IsClosed)
                {
                    m_oDocument = null;
                    m_oPageSetBEXFile.InvalidateView();
                }
            }
        }

        /// <summary>
        /// Returns true when no rebuild is needed. It returns false only when creating the folder
        /// or copying fails.
        /// </summary>
        private bool BuildTempFile()
        {
            // Read before copying, so m_oCachedTime records the source version that the copy
            // started from.
            DateTime lastWriteTimeUtc = File.GetLastWriteTimeUtc(m_sFileName);
            if (PageSetUtilities.ShouldBuildTempFile(m_sFileName, m_sTempFileName))
            {
                lock (m_oTempFileSyncRoot)
                {
                    // The held document is this temp file, so it is closed before File.Copy
                    // overwrites it.
                    Redline.Core.Documents.Close(m_oDocument, false, false, false);
                    m_oDocument = null;
                    try
                    {
                        string directoryName = Path.GetDirectoryName(m_sTempFileName);
                        if (directoryName != null && !Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        File.Copy(m_sFileName, m_sTempFileName, true);
                        m_oCachedTime = lastWriteTimeUtc;
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        return false;
                    }
                }
                // Called outside the lock and only after a successful copy.
                m_oPageSetBEXFile.TempFilesUpdated(m_sFileName);
            }
            return true;
        }

        /// <summary>
        /// Acts only when the held document is the temp copy of a different original file. Errors
        /// are reported and swallowed.
        /// </summary>
        public void DoCheckTempFile()
        {
            try
            {
                if (m_oDocument != null && !m_sFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(m_oDocument.FullFileName) && m_oDocument.FullFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase))
                {
                    BuildTempFile();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Same test as DoCheckTempFile. It returns false when the test fails or an exception
        /// occurs, and otherwise returns BuildTempFile's result.
        /// </summary>
        public bool CheckTempFile()
        {
            try
            {
                if (m_oDocument != null && !m_sFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(m_oDocument.FullFileName) && m_oDocument.FullFileName.Equals(m_sTempFileName, StringComparison.OrdinalIgnoreCase))
                {
                    return BuildTempFile();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        internal bool IsStudioProjectDocument()
        {
            return DMSManager.IsStudioProject(m_sFileName);
        }

        internal bool IsDocumentOpened()
        {
            return m_oDocument != null && !m_oDocument.IsClosed;
        }

        /// <summary>
        /// True when another thread holds the lock. A thread that already owns it gets false,
        /// because TryEnter re-enters.
        /// </summary>
        internal bool IsLocked()
        {
            if (!Monitor.TryEnter(m_oTempFileSyncRoot))
            {
                return true;
            }
            Monitor.Exit(m_oTempFileSyncRoot);
            return false;
        }

        /// <summary>
        /// The dirty flag is consumed: the first call returns true and resets it. A file without a
        /// set item also returns true.
        /// </summary>
        internal bool ShouldRebuildPageSetList(DateTime pDateTime)
        {
            if (m_bIsDirty)
            {
                m_bIsDirty = false;
                return true;
            }
            if (!m_oPageSetBEXFile.HasPageSetItem(m_sFileName))
            {
                return true;
            }
            bool result = true;
            bool isDMS = _dmsManager.IsADMS(m_sFileName);
            string text = string.Empty;
            if (!isDMS)
            {
                // Non-DMS files compare the temp file's write time with pDateTime. For example,
                // written at 10:05 against 10:00 gives true. A missing temp file keeps the result
                // true.
                text = m_sTempFileName;
                if (!string.IsNullOrEmpty(text) && File.Exists(text))
                {
                    result = File.GetLastWriteTimeUtc(text) > pDateTime;
                }
            }
            else if (m_oPageSetBEXFile.BlockUserOnDownload)
            {
                // For DMS files, a blocking download answers false. Otherwise the owning set
                // decides whenever it holds the document, and the result defaults to true.
                result = false;
            }
            else if (m_oPageSetBEXFile.GetDocument(m_sFileName) != null)
            {
                result = m_oPageSetBEXFile.IsDocumentUpdated(m_sFileName);
            }
            return result;
        }
    }
}
