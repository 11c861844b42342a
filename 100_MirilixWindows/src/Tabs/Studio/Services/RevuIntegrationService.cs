/*
 * Gathers calls into the program core and Revu.Application behind IRevuIntegrationService. It maps
 * server statuses to cached DMS check-out states, refreshes, closes and activates documents, opens
 * .bex page sets in the Sets tab, saves documents, and drives the cursor and error messages. The
 * cache region finds thumbnail cache files by rebuilding their names from a file's directory and
 * base name, with a page-count wildcard. It deletes these files for a project copy and a working
 * copy together. Several matches for one file are all removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using static DradeZa.APreferences;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.View;
using Mirilix.Core.SharedUtilities;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Dispatch = System.Windows.Threading.Dispatcher;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    using Redline = Mirilix.Framework.Redline;
    using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;
    using ProjectFileState = Mirilix.Studio.Client.SDK.Projects.ProjectFileState;

    /// <summary>
    /// Service to abstract away code dependent on Redline or Revu.
    /// </summary>
    public class RevuIntegrationService : IRevuIntegrationService
    {
        private const string CACHE_IMAGE_EXT = ".bic";
        
        /// <summary>
        /// Same mapping as StateMapper, except that an unlisted status leaves the cached state as
        /// it was instead of setting None.
        /// </summary>
        public void RefreshCheckedOutFlag(DMSStudioProjectDocument dmsDocument)
        {
            switch (dmsDocument.ProjectFile.ProjectFile.Info.Status)
            {
                case ProjectFileState.Available:
                    {
                        dmsDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);
                        break;
                    }
                case ProjectFileState.CheckedOutByMe:
                    {
                        dmsDocument.SetCachedCheckedOutState(ADMSCheckoutState.ToMe);
                        break;
                    }
                case ProjectFileState.CheckedOut:
                case ProjectFileState.CheckedOutByOfflineUser:
                    {
                        dmsDocument.SetCachedCheckedOutState(ADMSCheckoutState.NotMe);
                        break;
                    }
            }
        }

        public void RefreshDMSStatus(ADMSDocument dmsDocument)
        {
            if (dmsDocument != null && dmsDocument.Document != null)
            {
                // Revu.Application is refreshed only for a document that is still open and not
                // closing, while the File Manager tab is refreshed whenever a document is
                // attached.
                if (!dmsDocument.Document.IsClosed && !dmsDocument.Document.IsClosing)
                {
                    Revu.Application.RefreshDMSStatus(dmsDocument.Document);
                }
                Redline.Core.DockTabs["File Manager"].Refresh();
            }
        }

        public void CloseDMSDocument(ADMSDocument dmsDocument)
        {
            if (dmsDocument != null && dmsDocument.Document != null)
            {
                // BeginInvoke queues the close on the core's invoker and returns at once, so the
                // document may still be open when this method returns.
                Redline.Core.GetInvoker().BeginInvoke(
                                new Action<DradeZa.Document, bool, bool, bool>(dmsDocument.Document.Documents.Close),
                                dmsDocument.Document, false, false, false );
            }
        }

        public void ActivateDocument(ADMSDocument dmsDocument)
        {
            if (dmsDocument != null && dmsDocument.Document != null)
            {
                ActivateDocument(dmsDocument.Document);
            }
        }

        public void ActivateDocument(DradeZa.Document document)
        {
            var docs = document.Documents;
            // An inactive document goes through ActivateNewDocument; any other document is
            // activated through the core.
            if (docs.IsInactive(document))
            {
                docs.ActivateNewDocument(document, true);
            }
            else
            {
                Redline.Core.ActivateDocument(document);
            }
        }

        public void SetDefaultInteraction()
        {
            Redline.Core.InputManager.SetDefaultInteraction();
        }

        #region Cache

        public static void ClearThumbnailCache(string pProjectCopyPath, string pWorkingCopyPath)
        {
            // The working copy's entry is cleared before the project copy's. GetCacheFileName
            // returns null unless exactly one match exists, and File.Exists(null) is false. So a
            // missing entry is skipped, and so is a duplicated one, whose files GetCacheFileName
            // has already tried to delete.
            var wc = GetCacheFileName(pWorkingCopyPath);
            if (File.Exists(wc))
            {
                // Attributes are reset first because File.Delete throws on a read-only file.
                File.SetAttributes(wc, FileAttributes.Normal);
                File.Delete(wc);
            }

            var pc = GetCacheFileName(pProjectCopyPath);
            if (File.Exists(pc))
            {
                File.SetAttributes(pc, FileAttributes.Normal);
                File.Delete(pc);
            }
        }

        void IRevuIntegrationService.ClearThumbnailCache(string pProjectCopyPath, string pWorkingCopyPath)
        {
            // The interface member forwards to the static method, so code with or without an
            // instance reaches the same logic.
            ClearThumbnailCache(pProjectCopyPath, pWorkingCopyPath);
        }

        private static string CachePath
        {
            get
            {
                // The folder sits under the user's temp directory, in a subfolder keyed by the
                // brand's product year. It is created on each read if missing, so every lookup has
                // a directory to search.
                var cd = Path.Combine(
                    Path.GetTempPath(), 
                    $@"Mirilix Software\Revu\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Cache"
                        );

                if (!Directory.Exists(cd))
                {
                    Directory.CreateDirectory(cd);
                }

                return cd;
            }
        }

        private static string GetCacheFileName(string pFileName)
        {
            // Could have the file missing or even multiple because the page count is
            // the post cached file.  CachedImage crashes if there are duplicates.
            var filter = BuildCacheFileName(false, -1, pFileName);

            var filteredFileNames = Mirilix.Core.Utilities.IO.BBDirectory.GetFilesSafe(
                CachePath, filter);

            if (filteredFileNames != null)
            {
                // Only a single match is returned; zero matches fall through to null, and so do
                // duplicates after the deletion attempt.
                if (filteredFileNames.Length == 1)
                {
                    return filteredFileNames[0];
                }

                // If we find more than one, then remove them all.
                foreach (var fileName in filteredFileNames)
                {
                    // Failures are swallowed, so the cleanup is best-effort and some duplicates
                    // can remain.
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                        // Users or other processes might already own some,
                        // and we can't delete the file.
                    }
                }
            }

            return null;
        }

        private static string BuildCacheFileName(bool pIncludePath, int pPageCount,
            string pFileName)
        {
            // Take "C:\Work\plan.pdf" with page count 3: the directory "C:\Work" has length 7,
            // giving "<hash1>-7-<hash2>.3.bic", and a length of 26 would appear as "1A". A page
            // count of zero or less, such as the -1 that GetCacheFileName passes, becomes "*",
            // which turns the name into a search pattern.
            var fileDirectory = Path.GetDirectoryName(pFileName);
            var fileNamePrefix = Path.GetFileNameWithoutExtension(pFileName);
            var cachePath = CachePath;
            
            var fileName = new StringBuilder();
            // Without the path the result is a bare name, which is what the directory search in
            // GetCacheFileName needs.
            if (pIncludePath)
            {
                fileName.Append(cachePath);
                fileName.Append('\\');
            }

            // CachedImage.cs stores thumbnail cache as "hash1-strlen-hash2.pagecount.bic"
            fileName.Append(StringUtil.GetHashCode(fileDirectory).ToString("X")); // hash1
            fileName.Append('-'); // -
            fileName.Append(fileDirectory.Length.ToString("X")); // strlen
            fileName.Append('-'); // -
            fileName.Append(StringUtil.GetHashCode(fileNamePrefix).ToString("X")); // hash2
            fileName.Append('.'); // .
            if (pPageCount <= 0) // Only if there is a pageCount should there be a 'pagecount' here, otherwise use '*' for wildcard
            {
                fileName.Append('*');
            }
            else
            {
                fileName.Append(pPageCount);
            }
            fileName.Append(CACHE_IMAGE_EXT); // .bic

            return fileName.ToString();
        }
        #endregion

        public bool OpenBexFile(ADMSDocument pDmsDocument)
        {
            // Without a local file name there is nothing to open, so false is returned before any
            // tab is touched.
            if (String.IsNullOrEmpty(pDmsDocument.LocalFileName))
            {
                return false;
            }

            if (Path.GetExtension(pDmsDocument.LocalFileName).ToLower() == ".bex")
            {
                // False is also returned when the Sets tab is missing or is not a page-set tab.
                var pps = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (pps == null)
                {
                    return false;
                }

                // If the Sets tab already holds this page set, compared case-insensitively by its
                // remote name against the document's local name, the tab is only shown and the
                // call reports success without reopening the set.
                if (pps.PageSetBEXFile != null && pps.PageSetBEXFile.DMSRemoteFileName.Equals(pDmsDocument.LocalFileName, StringComparison.OrdinalIgnoreCase))
                {
                    pps.ShowTab(DockSideEnu.Left, true);
                    return true;
                }

                var ret = pps.PageSetOpen(pDmsDocument.LocalFileName, pDmsDocument);

                // Show tab if opened successfully, and the tab is hidden
                if (ret && !pps.IsShown) 
                {
                    pps.ShowTab(DockSideEnu.Left, true);
                }

                return ret;
            }

            return false;
        }

        public int GetProgressIDFor(DradeZa.Document pDocument)
        {
            var documentContext = Revu.Application.FindDocumentContext(pDocument);
            // The result stays -1 when the document has no context or no canvas.
            var progressID = -1;

            if (documentContext != null && documentContext.DocumentCanvas != null)
            {
                progressID = documentContext.DocumentCanvas.ProgressID;
            }

            return progressID;
            
        }        

        public bool AutoSave(IEnumerable<DradeZa.Document> documents)
        {
            var ret = true;
            foreach (var doc in documents)
            {
                var progressID = GetProgressIDFor(doc);
                // Every document is saved even after an earlier save fails.
                ret = doc.Save(Keg.DocumentSaveMode, progressID) && ret;
            }
            // Because Save is the left operand, && never skips a save; ret ends true only when
            // every save succeeded, and it stays true for an empty sequence.
            return ret;
        }

        public void AddWebTabPost(string pUrl, Byte[] pPostData)
        {
            Revu.Application.ActiveWorkspaceControl.AddWebTabWithPost(pUrl, pPostData, null);
        }

        public void DisplayWaitCursor()
        {
            // Both cursor methods do nothing while Revu.Application is null.
            if (Revu.Application != null)
            {
                Revu.Application.RevuControl.WaitCursor();
            }
        }

        public void DisplayDefaultCursor()
        {
            if (Revu.Application != null)
            {
                Revu.Application.RevuControl.ResetCursorToDefault();
            }
        }

        public void DisplayError(Exception exception)
        {
            // Only the exception's message is shown; its stack trace and inner exceptions are not.
            Redline.Core.DoErrorMessage(exception.Message);
        }
    }
}
