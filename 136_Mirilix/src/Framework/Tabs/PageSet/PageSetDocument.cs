/*
 * Wraps one file of a page set and tracks the Document opened for it. That document may be the
 * file itself, a DMS download or a local temp copy of a network file. The static Create methods
 * reuse a document already open under the same name or open one, reject packages, and then build
 * the wrapper. For non-DMS network paths the constructor drops any open document and points
 * TempFileName into the set's TempPath, so GetDocument opens the copy instead. GetDocument, Close
 * and the temp-file checks share m_Document under m_Lock, mostly taken with Monitor.TryEnter, so a
 * busy wrapper returns null or skips rather than waiting.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.ServiceModel;
using System.Threading;

using DradeZa.Util;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dependencies;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;

namespace Mirilix.Framework.Tabs.PageSet
{
    public class PageSetDocument
    {
        /// <summary>
        /// Owning set; it supplies TempPath, temp-file building, the batch check-in lists and the
        /// page list.
        /// </summary>
        PageSetBEXFile m_PageSetFile;
        /// <summary>
        /// Currently held document. It may be null, closed, the original file, a DMS local copy or
        /// the temp copy, and GetDocument, Close, OnDocumentClosed and RebuildTempFile replace or
        /// clear it.
        /// </summary>
        Document m_Document;
        /// <summary>
        /// Name the set knows the file by: a local or network path, or a path for which
        /// DMSManager.IsADMS is true.
        /// </summary>
        string m_FileName;
        string m_Category;
        /// <summary>
        /// Equals m_FileName unless the constructor chose a temp copy for a non-DMS network path;
        /// many checks compare the two ignoring case to tell whether a temp copy is in use.
        /// </summary>
        string m_TempFileName;
        int m_CategoryIndex;
        /// <summary>
        /// Source last-write time in UTC at the last copy made by RebuildTempFile; MinValue when
        /// the file itself is used.
        /// </summary>
        DateTime m_TempFileTimeStamp;
        /// <summary>
        /// Guards m_Document. Most members take it with TryEnter and give up instead of blocking;
        /// OnDocumentClosed and RebuildTempFile wait for it.
        /// </summary>
        object m_Lock;
        /// <summary>
        /// When false, GetDocument returns null without opening anything.
        /// </summary>
        bool m_bCanOpen = true;
        /// <summary>
        /// When false, Close does nothing.
        /// </summary>
        bool m_bCanClose = true;
        /// <summary>
        /// Set by GetDocument from the result of the DMS open.
        /// </summary>
        bool m_bIsFileNotFound;
        /// <summary>
        /// When true, GetDocument returns null unless pIgnoreCacheFlag is passed.
        /// </summary>
        public bool m_bIsCached = false;
        /// <summary>
        /// One-shot flag: HasFileBeenUpdated reports an update once and resets it.
        /// </summary>
        bool m_bIsDirty;

        /// <summary>
        /// Builds a wrapper for a DMS document. A document opened here that turns out to be a
        /// package or package attachment is closed again. One that was already open is left open.
        /// Either way null is returned after the error message, and a failed open also returns
        /// null. The category is taken from the set's Category property.
        /// </summary>
        internal static PageSetDocument Create(PageSetBEXFile pPageSetBEXFile, ADMSDocument pDMSDocument)
        {
            DocumentOpenResultEnu oResult = default(DocumentOpenResultEnu);

            // Looks up an already open document by the remote path, not by the local file name.
            Document oDocument = Redline.Core.Documents[pDMSDocument.RemoteFilePath];

            if (oDocument == null)
            {
                oDocument = Redline.Core.Documents.Open(pDMSDocument.LocalFileName, true, ref oResult, false, pDMSDocument);

                if (oResult == DocumentOpenResultEnu.Success)
                {
                    // B#41146
                    if (oDocument.IsPackage || oDocument.IsPackageAttachment)
                    {
                        Redline.Core.DoErrorMessage(Properties.Resources.StrCanNotAddPackageFilesToSet);
                        // Closed only because this call opened it; the already-open case below
                        // leaves the document alone.
                        Redline.Core.Documents.Close(oDocument);
                        return null;
                    }
                    return new PageSetDocument(pPageSetBEXFile, oDocument, oDocument.DMSDocument.RemoteFilePath, pPageSetBEXFile.Category);
                }
            }
            else
            {
                if (oDocument.IsPackage || oDocument.IsPackageAttachment)
                {
                    Redline.Core.DoErrorMessage(Properties.Resources.StrCanNotAddPackageFilesToSet);
                    return null;
                }
                (oDocument.DMSDocument as ADMSDocument).UpdateCheckOut(pDMSDocument);
                return new PageSetDocument(pPageSetBEXFile, oDocument, oDocument.DMSDocument.RemoteFilePath, pPageSetBEXFile.Category);
            }
            return null;
        }

        /// <summary>
        /// Builds a wrapper for a path, taking the DMS route when DMSManager.IsADMS recognises it
        /// and the file route otherwise. It returns null for a missing local file, a failed open or
        /// a package, and shows an error message only for packages.
        /// </summary>
        internal static PageSetDocument Create(PageSetBEXFile pPageSetBEXFile, String pFileName, bool pOpenReadOnly, string pCategory = "")
        {
            DocumentOpenResultEnu oResult = default(DocumentOpenResultEnu);
            if (Redline.Core.DMSManager.IsADMS(pFileName))
            {
                Document oDocument = Redline.Core.Documents[pFileName];

                if (oDocument == null)
                {
                    // Opens a read-only DMS copy by prefixing the path with /dmsreadonly:, passing
                    // pOpenReadOnly and the flag value shown unchanged.
                    ADMSDocument oDMSDocument = Redline.Core.DMSManager.OpenDMSDocument("/dmsreadonly:" + pFileName, false, false,
                                                                                        true, out oResult, pOpenReadOnly, false,
                                                                                        0x7FFFFFFB);
                    if (oDMSDocument != null)
                    {
                        oDocument = Redline.Core.Documents.Open(oDMSDocument.LocalFileName, true, ref oResult, false, oDMSDocument);

                        if (oResult == DocumentOpenResultEnu.Success)
                        {
                            // B#41146
                            if (oDocument.IsPackage || oDocument.IsPackageAttachment)
                            {
                                Redline.Core.DoErrorMessage(Properties.Resources.StrCanNotAddPackageFilesToSet);
                                Redline.Core.Documents.Close(oDocument);
                                return null;
                            }
                            return new PageSetDocument(pPageSetBEXFile, oDocument, oDocument.DMSDocument.RemoteFilePath, pCategory);
                        }
                    }
                }
                else
                {
                    // B#41146
                    if (oDocument.IsPackage || oDocument.IsPackageAttachment)
                    {
                        Redline.Core.DoErrorMessage(Properties.Resources.StrCanNotAddPackageFilesToSet);
                        return null;
                    }
                    ADMSDocument oDMSDocument = oDocument.DMSDocument as ADMSDocument;
                    // Refreshes the check-out state from the document's own DMS object.
                    oDMSDocument.UpdateCheckOut(oDMSDocument);
                    return new PageSetDocument(pPageSetBEXFile, oDocument, oDMSDocument.RemoteFilePath, pCategory);
                }
            }
            else
            {
                Document oDocument = Redline.Core.Documents[pFileName];

                if (oDocument == null)
                {
                    // Fix B#38627
                    if (!File.Exists(pFileName))
                        return null;

                    // For network paths the wrapper is built first with no document, so the
                    // constructor sets up the temp name and GetDocument(true) builds and opens the
                    // temp copy. If that yields nothing, the wrapper is closed and the method ends
                    // with null.
                    if (IsFileOpeningOverNetwork(pFileName))
                    {
                        var oPageSetDocument = new PageSetDocument(pPageSetBEXFile, oDocument, pFileName, pCategory);
                        oDocument = oPageSetDocument.GetDocument(true, false);
                        if (oDocument != null)
                        {
                            if (oDocument.IsPackage || oDocument.IsPackageAttachment)
                            {
                                Redline.Core.DoErrorMessage(Properties.Resources.StrCanNotAddPackageFilesToSet);
                                // Close(true) releases the document the wrapper opened, under the
                                // conditions Close checks.
                                oPageSetDocument.Close(true);
                                return null;
                            }
                            return oPageSetDocument;
                        }
                        oPageSetDocument.Close(true);
                    }
                    else
                    {
                        oDocument = Redline.Core.Documents.Open(pFileName, true, out oResult);
                        if (oResult == DocumentOpenResultEnu.Success)
                        {
                            // B#41146
                            if (oDocument.IsPackage || oDocument.IsPackageAttachment)
                            {
                                Redline.Core.DoErrorMessage(Properties.Resources.StrCanNotAddPackageFilesToSet);
                                Redline.Core.Documents.Close(oDocument);
                                return null;
                            }
                            return new PageSetDocument(pPageSetBEXFile, oDocument, pFileName, pCategory);
                        }
                    }
                }
                else
                {
                    // B#41146
                    if (oDocument.IsPackage || oDocument.IsPackageAttachment)
                    {
                        Redline.Core.DoErrorMessage(Properties.Resources.StrCanNotAddPackageFilesToSet);
                        return null;
                    }
                    // An already-open document is wrapped as is; for a network path the
                    // constructor still drops the reference and closes it when no document context
                    // uses it.
                    return new PageSetDocument(pPageSetBEXFile, oDocument, pFileName, pCategory);
                }
            }
            return null;
        }

        /// <summary>
        /// Decides whether a path is handled through a temp copy. Null or empty gives false, and a
        /// path starting with four forward slashes or a backslash gives true without querying the
        /// drive. Otherwise the drive type of the path root decides: a drive reported as
        /// DriveType.Network gives true and a fixed local drive gives false. If getting the root or
        /// the DriveInfo throws, the error is reported and the result is true.
        /// </summary>
        private static bool IsFileOpeningOverNetwork(String pFileName)
        {
            if (String.IsNullOrEmpty(pFileName))
                return false;

            if (pFileName.StartsWith("////") || pFileName.StartsWith(@"\"))
                return true;

            try
            {
                String root = Path.GetPathRoot(pFileName);
                DriveInfo oDriveInfo = new DriveInfo(root);
                return oDriveInfo.DriveType == DriveType.Network;
            }
            catch (Exception e) { PDFUtil.Report.Err(e); }

            // assume for now all drives which don't have drive letters are NW
            return true;
        }

        /// <summary>
        /// Stores the file and document and sets the category only for sets whose category type is
        /// not None. For a non-DMS network path, any given document is dropped, and closed when
        /// FindDocumentContext finds no context for it. TempFileName then becomes TempPath combined
        /// with the name from PageSetUtilities.TempFileName. Otherwise TempFileName is the file
        /// itself, and GetDocument later opens whichever file TempFileName names.
        /// </summary>
        public PageSetDocument(PageSetBEXFile pPageSetBEXFile, Document pDocument, String pFileName, String pCategory = "")
        {
            m_PageSetFile = pPageSetBEXFile;
            m_Document = pDocument;
            m_FileName = pFileName;

            if (pPageSetBEXFile.GetCategoryType() != PageSetBEXFile.CategoryType.None)
                UpdateCategory(pCategory);

            // check other flavors of network paths.
            if (!Redline.Core.DMSManager.IsADMS(pFileName) && IsFileOpeningOverNetwork(pFileName))
            {
                // always close... there will already be a temp copy if needbe no point
                // in having it open as well...
                if (m_Document != null)
                {
                    // Without Redline.Core the document is not closed, but the reference is still
                    // cleared below.
                    if (Redline.Core != null)
                    {
                        if (Redline.Core.FindDocumentContext(m_Document) == null)
                            Redline.Core.Documents.Close(m_Document);
                    }
                    m_Document = null;
                }

                // let's build a temp name for this doc...
                String tempName = PageSetUtilities.TempFileName(m_FileName);
                m_TempFileName = Path.Combine(m_PageSetFile.TempPath, tempName);

            }
            else
            {
                m_TempFileName = pFileName;
                m_TempFileTimeStamp = DateTime.MinValue;
            }
            // Created last, so no member that locks may be called from earlier in the constructor.
            m_Lock = new object();
        }

        public String FileName
        {
            get { return m_FileName; }
        }

        /// <summary>
        /// The local copy the set opens in place of FileName.
        /// </summary>
        public String TempFileName
        {
            get { return m_TempFileName; }
            set { m_TempFileName = value; }
        }

        public String Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        public int CategoryIndex
        {
            get { return m_CategoryIndex; }
            set { m_CategoryIndex = value; }
        }

        public bool CanOpen
        {
            set { m_bCanOpen = value; }
        }

        public bool CanClose
        {
            get { return m_bCanClose; }
            set { m_bCanClose = value; }
        }

        public bool IsFileNotFound
        {
            get { return m_bIsFileNotFound; }
        }

        public bool IsDirty
        {
            set { m_bIsDirty = value; }
        }

        /// <summary>
        /// Recomputes the index through PageSetUtilities.GetCategoryIndex and stores the name. It
        /// returns true when either the index or the ordinal string value changed: a new name with
        /// the same index still returns true, while repeating a call with the same name returns
        /// false unless the lookup gives a different index.
        /// </summary>
        public bool UpdateCategory(String pCategory)
        {
            int oldCategoryIndex = m_CategoryIndex;
            m_CategoryIndex = PageSetUtilities.GetCategoryIndex(pCategory, m_PageSetFile);

            bool changed = m_CategoryIndex != oldCategoryIndex;

            if (m_Category != pCategory)
            {
                m_Category = pCategory;
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Looks up the document under FileName among active and inactive documents without opening
        /// anything. It returns null when the lock is busy, Redline.Core is null, nothing is found,
        /// or the found document is closed or closing; the early return inside try still releases
        /// the lock through finally.
        /// </summary>
        public Document GetDocumentIfOpened()
        {
            Document oRetVal = null;

            if (Monitor.TryEnter(m_Lock))
            {
                try
                {
                    if (Redline.Core != null)
                    {
                        oRetVal = Redline.Core.Documents.GetActiveAndInactiveDocument(m_FileName);

                        if (oRetVal != null)
                        {
                            if (oRetVal.IsClosed || oRetVal.IsClosing)
                                return null;
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_Lock);
                }
            }
            return oRetVal;
        }

        /// <summary>
        /// Returns the document for this file, opening it when needed, or null. pAllowTemp lets it
        /// use or open the temp copy; without it the original name is opened, and pFlags reaches
        /// only the DMS open. On success m_Document holds the result so later calls reuse it, while
        /// cached state, CanOpen false or a busy lock give null.
        /// </summary>
        public Document GetDocument(bool pAllowTemp, bool pIgnoreCacheFlag = false, int pFlags = int.MaxValue)
        {
            if ((m_bIsCached && !pIgnoreCacheFlag) || !m_bCanOpen)
            {
                return null;
            }

            Document oDocument = null;

            // Non-blocking: another thread inside a locked member makes this call return null.
            // Monitor is re-entrant, so the call made through CheckDMSFileCheckin while Close
            // holds the lock on the same thread still enters.
            if (Monitor.TryEnter(m_Lock))
            {
                try
                {
                    if (Redline.Core != null)
                    {
                        DocumentOpenResultEnu oResult;

                        // A held document that was closed is reopened from the same source when
                        // temp use is allowed, and returned at once on success. Otherwise the
                        // stale reference is dropped, or the lookups below run with whatever the
                        // failed open left.
                        if (m_Document != null && m_Document.IsClosed)
                        {
                            if (pAllowTemp)
                            {
                                oResult = (DocumentOpenResultEnu)(-1);
                                if (m_Document.DMSDocument != null)
                                {
                                    m_Document = Redline.Core.Documents.Open(m_Document.DMSDocument.LocalFileName, true, ref oResult, false, m_Document.DMSDocument);
                                }
                                else if (!Redline.Core.DMSManager.IsADMS(m_TempFileName))
                                {
                                    // had to move this in here from below otherwise we were opening
                                    // the wrong (read-only) file below when otemppath diff from source path:

                                    if (m_PageSetFile.CanDownloadTempFiles)
                                        m_PageSetFile.BuildTempFile(m_FileName);

                                    m_Document = Redline.Core.Documents.Open(m_TempFileName, true, out oResult);
                                }

                                if (oResult == DocumentOpenResultEnu.Success)
                                    return m_Document;
                            }
                            else
                                m_Document = null;
                        }

                        // A document open under the original name takes priority over a held temp
                        // copy.
                        oDocument = Redline.Core.Documents[m_FileName];

                        if (oDocument == null)
                        {
                            // With temp allowed, the held document, possibly the temp copy, is
                            // used as is.
                            if (pAllowTemp)
                            {
                                // open the temp file instead
                                oDocument = m_Document;
                            }
                            else if (m_Document != null)
                            {
                                bool bMatchesFile = m_FileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase);
                                bool bMatchesDocDMS = (m_Document.DMSDocument != null ? m_Document.DMSDocument.RemoteFilePath : m_Document.FullFileName).Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase);

                                // The held document is kept only when both comparisons agree.
                                // FileName equals TempFileName and so does the document's DMS
                                // remote path or full name, or neither equals it. When exactly one
                                // matches, oDocument stays null and the file is opened below.
                                if ((bMatchesFile && bMatchesDocDMS) || (!bMatchesFile && !bMatchesDocDMS))
                                    oDocument = m_Document;   // checked out - but is actually a non-cached (so attempt to open)   
                            }
                        }
                        

                        // Nothing usable yet, so the document is opened through the DMS or from
                        // disk.
                        if (oDocument == null || oDocument.IsClosed)
                        {
                            if (Redline.Core.DMSManager.IsADMS(m_FileName))
                            {
                                // Without temp downloads, the set's own GetDocument supplies the
                                // document instead of a new DMS copy; oResult is set to 0 only
                                // when it returns one.
                                if (!m_PageSetFile.CanDownloadTempFiles && pAllowTemp == true)
                                {
                                    // at this point the user may have requested an open while outside of a batch
                                    // operation dispite us trying hard to prevent it. in this scenario we 
                                    // simply return a ref to the doc.
                                    oResult = (DocumentOpenResultEnu)(-1);
                                    oDocument = m_PageSetFile.GetDocument(m_FileName);
                                    if (oDocument != null) 
                                    {
                                        m_Document = oDocument;
                                        oResult = 0;
                                    }
                                }
                                else
                                {
                                    // The held document is closed before a fresh read-only DMS
                                    // copy replaces it.
                                    Redline.Core.Documents.Close(m_Document);

                                    bool bIsSP = DMSManager.IsSharePoint(m_FileName);

                                    ADMSDocument oDMSDocument = Redline.Core.DMSManager.OpenDMSDocument("/dmsreadonly:" + m_FileName, false, false,
                                                                                                        true, out oResult, bIsSP, false, pFlags);
                                    // Recorded for IsFileNotFound whatever the result is.
                                    m_bIsFileNotFound = (oResult == DocumentOpenResultEnu.FileNotFound);

                                    if (oDMSDocument != null)
                                    {
                                        oDocument = Redline.Core.Documents.Open(oDMSDocument.LocalFileName, true, ref oResult, false, oDMSDocument);
                                        m_Document = oDocument;
                                        // oResult is reset to 0 after the open, whatever
                                        // Documents.Open reported.
                                        oResult = 0;
                                    }
                                }
                            }
                            else
                            {

                                // A non-DMS file gets a fresh temp copy only when downloads are
                                // allowed and temp use was requested.
                                if (m_PageSetFile.CanDownloadTempFiles)
                                {
                                    if (pAllowTemp)
                                    {
                                        // Not cached to local temp folder but add a cache copy
                                        m_PageSetFile.BuildTempFile(m_FileName);
                                    }
                                }

                                oResult = (DocumentOpenResultEnu)(-1);
                                // The open is skipped when downloads are off and the set's copy
                                // destination is the temp file itself; oResult then keeps its
                                // initial value.
                                if (m_PageSetFile.CanDownloadTempFiles || m_PageSetFile.CopyDestFile != m_TempFileName)
                                {
                                    // The two names are the same unless a temp copy is in use.
                                    oDocument = Redline.Core.Documents.Open(pAllowTemp ? m_TempFileName : m_FileName, true, out oResult);
                                }
                            }

                            if (oResult == DocumentOpenResultEnu.Success)
                            {
                                // we always put the active doc in the set.
                                if (m_Document == null && !m_FileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase) && oDocument.FullFileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase))
                                {
                                    m_PageSetFile.EnableTempFileCheck();
                                }
                                // A different held document that is the temp copy is closed, so
                                // only one copy stays open.
                                if (m_Document != null && m_Document != oDocument && m_Document.FullFileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // opened a new doc, close the old copy
                                    Redline.Core.Documents.Close(m_Document);
                                    m_Document = null;
                                }
                                m_Document = oDocument;
                            }
                            else
                            {
                                // A failed open gives null and leaves m_Document as it is.
                                oDocument = null;
                            }
                        }
                        else
                        {
                            // hmm something reopened the original file at some point.
                            if (m_Document != null && m_Document != oDocument && m_Document.FullFileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase))
                            {
                                // opened a new doc, close the old copy
                                Redline.Core.Documents.Close(m_Document);
                                m_Document = null;
                            }
                            m_Document = oDocument;

                            // reset the check out flag
                            ADMSDocument oDMSDocument = oDocument.DMSDocument as ADMSDocument;

                            // Only DMS documents get their check-out state refreshed.
                            if (oDMSDocument != null)
                                oDMSDocument.UpdateCheckOut(oDMSDocument);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_Lock);
                }
            }

            
            return oDocument;
        }

        /// <summary>
        /// Returns the document when it may go into a batch check-in. It must be inactive or closed
        /// and have a DMS object for which CanCheckIn is true with both false and true; otherwise
        /// null. It goes through GetDocument(true), so it may open the document and returns null in
        /// every case where GetDocument does.
        /// </summary>
        public Document CheckDMSFileCheckin()
        {
            Document oDoc = GetDocument(true, false);

            if (oDoc != null)
            {
                if (oDoc.Documents.IsInactive(oDoc) || oDoc.IsClosed)
                {

                    if (oDoc.DMSDocument != null)
                    {
                        // B#41524, B#41528, B#41574, B#41578
                        // For any file that cannot first be checked out cannot be checked in either
                        if (oDoc.DMSDocument.CanCheckIn(false) && oDoc.DMSDocument.CanCheckIn(true))
                        {
                            return oDoc;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Closes the held document when CanClose is set, the document is open and
        /// FindDocumentContext finds no context for it. With the batch check-in preference on, the
        /// file is first added to or removed from the set's batch list according to
        /// CheckDMSFileCheckin, and pCheckInBatch then runs the set's check-in pass. A busy lock
        /// skips the whole call, and m_Document is not cleared here.
        /// </summary>
        internal void Close(bool pCheckInBatch = true)
        {
            if (Monitor.TryEnter(m_Lock))
            {
                try
                {
                    // OK let's Close and Checkin
                    if (m_bCanClose && m_Document != null && !m_Document.IsClosed)
                    {
                        if (Redline.Core.FindDocumentContext(m_Document) == null)
                        {
                            if (WinPreferences.Keg.PageSetEnableBatchCheckin)
                            {
                                Document oDoc = CheckDMSFileCheckin();
                                if (oDoc != null)
                                    m_PageSetFile.AddBatchCheckinFile(FileName);
                                else
                                    m_PageSetFile.RemoveBatchCheckinFile(FileName);
                            }

                            Redline.Core.Documents.Close(m_Document);

                            if (pCheckInBatch)
                                m_PageSetFile.CheckDMSFilesCheckin();
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_Lock);
                }
            }
        }

        /// <summary>
        /// Unselects the set's pages of this document when it is the given document.
        /// </summary>
        internal void ClearSelection(Document pDocument)
        {
            if (m_Document == null || m_Document != pDocument || m_PageSetFile.PageSetList == null)
                return;
            foreach (PageSetItem item in m_PageSetFile.PageSetList)
            {
                if (!item.IsCategoryItem() && string.Equals(item.DocumentFileName, m_FileName, StringComparison.OrdinalIgnoreCase))
                    item.Selected = false;
            }
        }

        /// <summary>
        /// Clears the held document and runs the set's check-in pass when the closed document is
        /// the one held and reports IsClosed. Unlike most locked members, this one waits for the
        /// lock, so the notification is not dropped while GetDocument or Close is running.
        /// </summary>
        internal void OnDocumentClosed(Document pDocument)
        {
            lock (m_Lock)
            {
                if (m_Document == pDocument && pDocument.IsClosed)
                {
                    m_Document = null;
                    m_PageSetFile.CheckDMSFilesCheckin();
                }
            }
        }

        /// <summary>
        /// Replaces the temp copy from the source when PageSetUtilities.ShouldBuildTempFile says
        /// so. The source time is read before copying, so the stored time matches the version
        /// copied. The held document is closed and cleared under the lock before File.Copy
        /// overwrites it, and the set is asked to rebuild its page list afterwards, outside the
        /// lock. A failing copy throws to the caller with m_Document already cleared.
        /// </summary>
        void RebuildTempFile()
        {
            // Fix B#37241, if the file hasn't changed, don't keep needlessly copying it.
            DateTime sourceLastWrite = File.GetLastWriteTimeUtc(m_FileName);
            if (PageSetUtilities.ShouldBuildTempFile(m_FileName, m_TempFileName))
            {
                // close this document!
                lock (m_Lock)
                {
                    Redline.Core.Documents.Close(m_Document);
                    m_Document = null;

                    // copy!
                    File.Copy(m_FileName, m_TempFileName, true);
                    m_TempFileTimeStamp = sourceLastWrite;
                }

                // and rebuild it!
                m_PageSetFile.ShouldRebuildPageSetList(m_FileName);
            }
        }

        public void DoCheckTempFile()
        {
            try
            {
                // Rebuilds only while the held document is the temp copy: FileName differs from
                // TempFileName and the document's full name equals TempFileName. Errors are
                // reported and swallowed.
                if (m_Document != null && !m_FileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase) && !String.IsNullOrEmpty(m_Document.FullFileName) && m_Document.FullFileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase))
                {
                    RebuildTempFile();
                }
            }
            catch (Exception e) { PDFUtil.Report.Err(e); }
        }

        /// <summary>
        /// Uses the same check as DoCheckTempFile, but returns true whenever the temp copy was open
        /// and RebuildTempFile ran, even if ShouldBuildTempFile decided no copy was needed. It
        /// returns false when the check fails or an exception was reported.
        /// </summary>
        public bool CheckTempFile()
        {
            try
            {
                if (m_Document != null && !m_FileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!String.IsNullOrEmpty(m_Document.FullFileName) && m_Document.FullFileName.Equals(m_TempFileName, StringComparison.OrdinalIgnoreCase))
                    {
                        RebuildTempFile();
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e) { PDFUtil.Report.Err(e); }

            return false;
        }

        internal bool IsStudioProject()
        {
            return DMSManager.IsStudioProject(m_FileName);
        }

        internal bool IsOpen()
        {
            return m_Document != null && !m_Document.IsClosed;
        }

        /// <summary>
        /// True when the open document's DMS copy is checked out to the current user.
        /// </summary>
        internal bool IsCheckedOut()
        {
            return m_Document != null && m_Document.DMSDocument is ADMSDocument oDMSDocument && oDMSDocument.CanCheckIn();
        }

        /// <summary>
        /// Reports whether another thread holds the lock; a thread that holds it itself gets false,
        /// because Monitor is re-entrant.
        /// </summary>
        internal bool IsBusy()
        {
            if (!Monitor.TryEnter(m_Lock))
                return true;
            else
                Monitor.Exit(m_Lock);
            return false;
        }

        /// <summary>
        /// Decides whether the file changed since pTimeStamp. A pending dirty flag gives true once,
        /// and a file no longer in the set gives true. For a DMS file, BlockUserOnDownload gives
        /// false; otherwise the set's IsDocumentUpdated decides when the set has the document, and
        /// true is kept when it has none.
        /// </summary>
        internal bool HasFileBeenUpdated(DateTime pTimeStamp)
        {
            // we may have just saved this file
            if (m_bIsDirty)
            {
                m_bIsDirty = false;
                return true;
            }

            // it's no longer in the set (otherwise SetData would be active)
            // not only that but any returned PDF-X file always has a newer
            // timestamp which forces a "return true" since lastwritetime > X @ end...
            if (!m_PageSetFile.HasPageSetItem(m_FileName))
            {
                return true;
            }

            bool bFileHasBeenUpdated = true;

            if (!Redline.Core.DMSManager.IsADMS(m_FileName))
            {
                // IF the file exists
                string sFileName = m_TempFileName;
                // A missing or empty temp name leaves the result true.
                if (!String.IsNullOrEmpty(sFileName))
                {
                    if (File.Exists(sFileName))
                    {
                        // Zero Tolerance B#39353
                        DateTime sFileTimeStamp = File.GetLastWriteTimeUtc(sFileName);
                        // Strictly later is required: a temp file written at exactly pTimeStamp
                        // gives false, one written a tick later gives true.
                        bFileHasBeenUpdated = (sFileTimeStamp > pTimeStamp);
                    }
                }
            }
            else
            {
                if (m_PageSetFile.BlockUserOnDownload)
                {
                    bFileHasBeenUpdated = false;
                }
                else
                {
                    Document oDoc = m_PageSetFile.GetDocument(m_FileName);

                    if (oDoc != null)
                    {
                        // if we already have a temp file then it's checked out - thus
                        // up to date... right? wrong... we might have downloaded but
                        // not checked out - we need this timestamp and canCheckin

                        // downloaded
                        bFileHasBeenUpdated = m_PageSetFile.IsDocumentUpdated(m_FileName);
                    }
                }
            }
            return bFileHasBeenUpdated;
        }
    }
}
