/*
 * Adds files and whole folder trees from disk as file attachments in a PDF document's package
 * folders, with a modal progress window open while it works. A caller passes either a folder path
 * to DoAddExistingFolder, which first counts the files beneath it to size the progress bar, or a
 * list of paths to AddFileAttachments_Loop. StartProgress parks the pending work in fields and
 * opens the window, and the adding itself runs from the subscribed process handler, which picks
 * the mode by whether _progressFiles is set. Each batch runs inside one document transaction that
 * is ended only on success; on cancellation or an exception the attachments and folders created so
 * far are deleted. The cancel and close handlers share _progressCanceled with the loops, which
 * check it before each file and subfolder.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Plugin.Localization;
using PDF = DradeZa.Util.PDFUtil;
using WG = Mirilix.Core.Utilities.UI.Framework;
using WF = System.Windows.Forms;

using PbPDF = DradeZa;
using ProgressWindow = Mirilix.Core.Utilities.UI.Framework.DialogProgressWinforms;

namespace Mirilix.CalsaNia
{
    public class PackageCreator
    {
        /// <summary>
        /// Set while a progress run is open; every entry point checks it so a second run cannot
        /// start during one, and the process handler clears it when the work finishes.
        /// </summary>
        bool _progressStart;
        /// <summary>
        /// Shared between the dialog's cancel and close handlers and the adding loops, which poll
        /// it before each file and subfolder and roll back their work when it is set.
        /// </summary>
        bool _progressCanceled;
        /// <summary>
        /// Denominator of the progress fraction; for folder imports it comes from
        /// CountFilesInFolders, so files that are later skipped still count toward it.
        /// </summary>
        int _progressTotalFiles;
        int _progressCurrentFile;
        /// <summary>
        /// File list for the list mode; when null, the process handler imports _progressPath into
        /// _progressPackageFolder instead.
        /// </summary>
        string[] _progressFiles;
        string _progressPath;
        PbPDF.Document _document;
        /// <summary>
        /// Target for added files and for DoAddExistingFolder.
        /// </summary>
        PbPDF.PackageFolder _currentPackageFolder;
        ProgressWindow _dialogProgress;
        PbPDF.PackageFolder _progressPackageFolder;

        public PackageCreator(PbPDF.Document document)
        {
            _document = document;
            // New attachments and folders go under the catalog's root package folder until
            // _currentPackageFolder is changed.
            _currentPackageFolder = _document.DocCatalog.PackageFolderRoot;
        }

        #region Folder
        /// <summary>
        /// Counts files recursively, including ones later skipped such as thumbs.db, so the bar
        /// advances once per file seen. An exception at one level is reported and makes that level
        /// count 0, while a failing subfolder loses only its own subtree because its recursive call
        /// catches for itself.
        /// </summary>
        int CountFilesInFolders(string path, bool includeSubFolders)
        {
            try
            {
                int ret = 0;
                if (includeSubFolders)
                {
                    string[] subPaths = Directory.GetDirectories(path);
                    foreach (string subPath in subPaths)
                    {
                        ret += CountFilesInFolders(subPath, includeSubFolders);
                    }
                }
                string[] files = Directory.GetFiles(path);
                ret += files.Length;
                return ret;
            }
            catch (Exception exception)
            {
                PDF.Report.Err(exception);
            }
            return 0;
        }

        /// <summary>
        /// Does nothing when there is no current package folder.
        /// </summary>
        public void DoAddExistingFolder(string selectedPath)
        {
            if (_currentPackageFolder != null)
            {
                AddExistingFolder(_currentPackageFolder, selectedPath);
            }
        }

        void AddExistingFolder(PbPDF.PackageFolder packageFolder, string path)
        {
            if (!_progressStart)
            {
                // The whole tree is counted before the dialog opens so the progress fraction has a
                // fixed total.
                StartProgress(CountFilesInFolders(path, true), packageFolder, path);
            }
        }

        /// <summary>
        /// The folder and path go into fields because the process handler receives only the dialog;
        /// they stay set for the whole ShowDialog call and are cleared after it returns.
        /// </summary>
        void StartProgress(int count, PbPDF.PackageFolder packageFolder, string path)
        {
            if (!_progressStart)
            {
                // Clearing the file list selects folder mode in DialogProgress_OnProgressProcess.
                _progressFiles = null;
                _progressPackageFolder = packageFolder;
                _progressPath = path;
                StartProgress(count);
                _progressPackageFolder = null;
                _progressPath = null;
            }
        }

        /// <summary>
        /// Resets the counters and opens a modal progress window with the three handlers
        /// subscribed; the adding is done in the process handler, not in this method.
        /// </summary>
        void StartProgress(int count)
        {
            if (!_progressStart)
            {
                _progressCanceled = false;
                _progressStart = true;
                _progressCurrentFile = 0;
                _progressTotalFiles = count;
                _dialogProgress = new ProgressWindow();
                // With the window's own abort off, cancellation reaches the loops only through the
                // cancel and close handlers setting _progressCanceled.
                _dialogProgress.Abortable = false;
                _dialogProgress.Message = CoreLoc.Translated.StrAddingFiles;
                _dialogProgress.OnProgressProcess += DialogProgress_OnProgressProcess;
                _dialogProgress.OnProgressCancel += DialogProgress_OnProgressCancel;
                _dialogProgress.OnProgressClose += DialogProgress_OnProgressClose;
                _dialogProgress.ShowDialog();
            }
        }

        /// <summary>
        /// Imports one folder tree as a single transaction: on success the transaction is ended,
        /// and on cancel or exception the new top folder is deleted instead.
        /// </summary>
        void AddExistingFolder_loop(PbPDF.PackageFolder packageFolder, string path)
        {
            PbPDF.PackageFolder newFolder = null;
            List<PbPDF.FileAttachment> fileAttachmentList = new List<PbPDF.FileAttachment>();
            try
            {
                _document.TransactionStart(CoreLoc.Translated.StrAddFileAttachment, PbPDF.DocTransRebuildEnum.doc, null);
                newFolder = AddExistingFolder_loopInner(packageFolder, path, fileAttachmentList);
                if (_progressCanceled)
                {
                    // The partial tree returned after a cancel is removed and the transaction is
                    // not ended.
                    newFolder.DeleteFolder();
                }
                else
                {
                    _document.TransactionEnd();
                }
            }
            catch (Exception exception)
            {
                // Marking the run canceled lets later checks of the flag see that the batch
                // failed.
                _progressCanceled = true;
                PDF.Report.Err(exception);
                // newFolder is set only when AddExistingFolder_loopInner returns; if that call
                // throws, it has already deleted its own folder.
                if (newFolder != null)
                {
                    newFolder.DeleteFolder();
                }
            }
        }

        /// <summary>
        /// Creates a package folder named after the last path segment, attaches its files, then
        /// recurses into subfolders, appending each attachment to fileAttachmentList. Files are
        /// handled before subfolders, and a cancel stops at the next check and returns the partial
        /// folder.
        /// </summary>
        PbPDF.PackageFolder AddExistingFolder_loopInner(PbPDF.PackageFolder packageFolder, string path, List<PbPDF.FileAttachment> fileAttachmentList)
        {
            // A path ending in a directory separator yields an empty name here.
            string folderName = System.IO.Path.GetFileName(path);
            PbPDF.PackageFolder newPackageFolder = packageFolder.AddSubFolder(folderName);
            // Marks where this call's attachments begin so the catch can drop just them from the
            // shared list.
            int firstAttachment = fileAttachmentList.Count;
            try
            {
                string[] files = Directory.GetFiles(path);
                foreach (string file in files)
                {
                    if (_progressCanceled)
                    {
                        break;
                    }
                    // ToLower makes the match case-insensitive, so Thumbs.db is skipped too, yet
                    // progress still advances for it.
                    if (System.IO.Path.GetFileName(file).ToLower() != "thumbs.db")
                    {
                        PbPDF.FileAttachment fa = newPackageFolder.AddFileAtachment(file);
                        if (fa != null)
                        {
                            fileAttachmentList.Add(fa);
                        }
                    }
                    if (_dialogProgress != null)
                    {
                        // Float division gives a fraction; for example the 3rd of 12 files sets
                        // 0.25.
                        _dialogProgress.Progress = (float)++_progressCurrentFile / (float)_progressTotalFiles;
                    }
                }
                // Subfolders are skipped entirely once a cancel arrives while the files are being
                // added.
                if (!_progressCanceled)
                {
                    string[] paths = Directory.GetDirectories(path);
                    foreach (string p in paths)
                    {
                        if (_progressCanceled)
                        {
                            break;
                        }
                        AddExistingFolder_loopInner(newPackageFolder, p, fileAttachmentList);
                    }
                }
            }
            catch
            {
                // Deleting the folder drops the attachments added beneath it.
                fileAttachmentList.RemoveRange(firstAttachment, fileAttachmentList.Count - firstAttachment);
                newPackageFolder.DeleteFolder();
                // Rethrowing lets each enclosing level delete its own folder too, up to
                // AddExistingFolder_loop, which reports the error.
                throw;
            }
            return newPackageFolder;
        }

        #endregion

        #region Dragbox + Folders
        /// <summary>
        /// A non-null _progressFiles means a file list, otherwise a folder import. The finally
        /// clears _progressStart even when the work throws, so a new run can start.
        /// </summary>
        private void DialogProgress_OnProgressProcess(ProgressWindow dialogProgress)
        {
            try
            {
                if (_progressFiles != null)
                {
                    AddFileAttachments_Loop(_progressFiles);
                }
                else
                {
                    AddExistingFolder_loop(_progressPackageFolder, _progressPath);
                }
            }
            finally
            {
                _progressStart = false;
            }
        }

        /// <summary>
        /// Detaches all three handlers so later events from this window no longer reach them. Total
        /// is set to 1 so any further progress update divides by a non-zero value, and the cancel
        /// flag stops a loop that is still running.
        /// </summary>
        private void DialogProgress_OnProgressClose(ProgressWindow dialogProgress)
        {
            if (dialogProgress != null)
            {
                dialogProgress.OnProgressProcess -= DialogProgress_OnProgressProcess;
                dialogProgress.OnProgressCancel -= DialogProgress_OnProgressCancel;
                dialogProgress.OnProgressClose -= DialogProgress_OnProgressClose;
            }
            _progressCurrentFile = 0;
            _progressTotalFiles = 1;
            _progressCanceled = true;
        }

        /// <summary>
        /// Same reset as on close, but the handlers stay attached.
        /// </summary>
        private void DialogProgress_OnProgressCancel(ProgressWindow dialogProgress)
        {
            _progressCurrentFile = 0;
            _progressTotalFiles = 1;
            _progressCanceled = true;
        }

        /// <summary>
        /// Adds a mixed list of file and folder paths as one transaction. Both lists record what
        /// was created so a cancel or exception can delete it; attachments inside imported folders
        /// are in fileAttachmentList as well as going with their folder.
        /// </summary>
        internal void AddFileAttachments_Loop(string[] files)
        {
            if (files != null && (files.Length > 0))
            {
                List<PbPDF.FileAttachment> fileAttachmentList = new List<PbPDF.FileAttachment>();
                List<PbPDF.PackageFolder> packageFolders = new List<PbPDF.PackageFolder>();
                try
                {
                    _document.TransactionStart(CoreLoc.Translated.StrAddFileAttachment, PbPDF.DocTransRebuildEnum.doc, null);

                    AddFileAttachments_LoopInner(files, fileAttachmentList, packageFolders);
                    // On cancel the transaction is not ended and the added items are deleted one
                    // by one.
                    if (_progressCanceled)
                    {
                        foreach (PbPDF.FileAttachment fa in fileAttachmentList)
                        {
                            _document.DocCatalog.DeleteFileAttachment(fa);
                        }
                        foreach (PbPDF.PackageFolder packageFolder in packageFolders)
                        {
                            packageFolder.DeleteFolder();
                        }
                    }
                    else
                    {
                        _document.TransactionEnd();
                    }
                }
                catch (Exception exception)
                {
                    _progressCanceled = true;
                    PDF.Report.Err(exception);
                    foreach (PbPDF.FileAttachment fa in fileAttachmentList)
                    {
                        _document.DocCatalog.DeleteFileAttachment(fa);
                    }
                    foreach (PbPDF.PackageFolder packageFolder in packageFolders)
                    {
                        packageFolder.DeleteFolder();
                    }
                }
            }
        }

        /// <summary>
        /// Each existing file becomes an attachment in _currentPackageFolder, or directly in the
        /// catalog when there is no current folder; each existing directory is imported as a
        /// subtree. Paths that are neither are skipped but still advance the progress count.
        /// </summary>
        internal void AddFileAttachments_LoopInner(string[] files, List<PbPDF.FileAttachment> fileAttachmentList, List<PbPDF.PackageFolder> packageFolders)
        {
            if (files != null && (files.Length > 0))
            {
                foreach (string file in files)
                {
                    PbPDF.FileAttachment FA = null;
                    if (_progressCanceled) { break; }
                    if (System.IO.File.Exists(file))
                    {
                        if (_currentPackageFolder != null)
                        {
                            FA = _currentPackageFolder.AddFileAtachment(file);
                        }
                        else
                        {
                            FA = _document.DocCatalog.AddFileAttachment(file);
                        }
                    }
                    else
                        if (Directory.Exists(file))
                        {
                            // The folder is recorded only after the call returns; if it throws, it
                            // has already removed itself.
                            packageFolders.Add(AddExistingFolder_loopInner(_currentPackageFolder, file, fileAttachmentList));
                        }
                    if (FA != null)
                    {
                        fileAttachmentList.Add(FA);
                    }

                    // Progress advances once per top-level entry, so a folder counts as one step
                    // here on top of the per-file steps made inside AddExistingFolder_loopInner.
                    if (_dialogProgress != null)
                    {
                        _dialogProgress.Progress = (float)++_progressCurrentFile / (float)_progressTotalFiles;
                    }
                }
            }
        }
        #endregion
    }
}
