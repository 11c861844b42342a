using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Class to import folders and subfolders into a project folder
    /// </summary>
    ///<remarks>
    /// Currently a hierarchel structure in the file system will be imported
    /// exactly into the Studio Project
    /// </remarks>
    public class ProjectFolderImport : ADualProgress
    {
        /// <summary>
        /// The project context to add folders to
        /// </summary>
        public ProjectContext ProjectContext { get; private set; }

        /// <summary>
        /// The local system folder path to search recursively for files to upload
        /// </summary>
        public string FileSystemRootFolderPath { get; private set; }

        /// <summary>
        /// The destination folder for the import
        /// </summary>
        public ProjectFolder ExistingFolder { get; private set; }

        #region ADualProgress Implementation

        /// <summary>
        /// Gets the cancel dialog question.
        /// </summary>
        /// <value>
        /// The cancel dialog question.
        /// </value>
        public override string CancelDialogQuestion
        {
            get { return Resources.ImportCancelStatement; }
        }

        /// <summary>
        /// Gets the cancel dialog title.
        /// </summary>
        /// <value>
        /// The cancel dialog title.
        /// </value>
        public override string CancelDialogTitle
        {
            get { return Resources.ImportTitle; }
        }

        /// <summary>
        /// Operations this instance.
        /// </summary>
        public override bool Operation()
        {
            try
            {
                // The import starts with 0 progress and the full weight of 1.0. Overall progress
                // is therefore reported as a fraction from 0 to 1.
                PrepareFolders(FileSystemRootFolderPath, ExistingFolder, 0, 1);
                return true;
            }
            catch (Exception e)
            {
                // Exceptions are reported and turned into a false result rather than propagated to
                // the dialog.
                PDFUtil.Report.Err(e.ToString());
                return false;
            }
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFolderImport"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context.</param>
        /// <param name="pFileSystemRootFolderPath">The local folder path to import.</param>
        /// <param name="pExistingFolder">The existing folder in the project.</param>
        public ProjectFolderImport(ProjectContext pProjectContext, string pFileSystemRootFolderPath, ProjectFolder pExistingFolder)
        {
            ProjectContext = pProjectContext;
            FileSystemRootFolderPath = pFileSystemRootFolderPath;
            ExistingFolder = pExistingFolder;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Manages the copy of the passed in local file system folder into the passed in
        /// project folder
        /// </summary>
        /// <param name="pRootPath">Local file system folder to import</param>
        /// <param name="pFolder">Project folder to hold the results</param>
        /// <param name="pCurrent">Progress already completed by calling function</param>
        /// <param name="pWeight">Progress weight as determined by calling function</param>
        private void PrepareFolders(string pRootPath, ProjectFolder pFolder, double pCurrent, double pWeight)
        {
            // Errors inside one folder, such as access denied on a directory, are swallowed here.
            // That folder's remaining work is skipped silently, and processing continues with its
            // siblings in the caller.
            try
            {
                //Abort if cancel is pressed
                if (CancelOperation)
                    return;

                //Get the root folder
                string[] folders = Directory.GetDirectories(pRootPath, "*", SearchOption.TopDirectoryOnly);

                //Get all of the files in the folder
                string[] files = Directory.GetFiles(pRootPath, "*.*", SearchOption.TopDirectoryOnly);

                // Each subdirectory is one operation, and all files together are one more. For
                // example, 2 subdirectories plus 5 files with a weight of 0.5 gives 0.5 / 3 ≈
                // 0.167 per folder and 0.0333 per file.
                double numberOfOperations = folders.Count() + (files.Any() ? 1 : 0);  //at most there will only be two operation types - files and folders
                double folderMetric = files.Count();

                double folderWeight = pWeight / numberOfOperations;
                // With no files this is infinity, but it is unused because the file loop does not
                // run.
                double fileWeight = folderWeight / folderMetric;

                double current = pCurrent;

                //Update the UI first
                ProjectContext.RefreshFolderContents(pFolder);

                RaiseOverallTextUpdateEvent(string.Format(Resources.FolderProcess, pFolder.Name));
                RaiseOverallPercentageUpdateEvent(current);

                //Loop through the folders, need to process them first
                foreach (string currentPath in folders)
                {
                    //Abort if we press cancel
                    if (CancelOperation)
                        break;

                    string folderName = Path.GetFileName(currentPath);

                    //Check for an exact match for the folder in the destination folder
                    if (pFolder.Folders.Any(p => p.Name.ToLower() == folderName.ToLower()))
                    {
                        ProjectFolder subfolder = pFolder.Folders.Find(p => p.Name.ToLower() == folderName.ToLower());

                        RaiseOperationTextUpdateEvent(string.Format(Resources.FolderProcess, subfolder.Name));
                        // For an existing folder there is nothing to do, so the operation bar is
                        // jumped from 0 to 1.
                        RaiseOperationPercentageUpdateEvent(0);
                        RaiseOperationMessageUpdateEvent(string.Empty);
                        RaiseOperationPercentageUpdateEvent(1.0);
                        RaiseOperationMessageUpdateEvent(string.Empty);

                        PrepareFolders(currentPath, subfolder, current, folderWeight);
                        current += folderWeight;
                    }
                    //If no matching folder then we need to create a new folder
                    else
                    {
                        RaiseOperationTextUpdateEvent(string.Format(Resources.FolderCreate, folderName));
                        RaiseOperationPercentageUpdateEvent(0.0);
                        RaiseOperationMessageUpdateEvent(string.Empty);

                        //Generate a new folder
                        var result = ProjectContext.AddFolderToFolder(folderName, pFolder);

                        RaiseOperationPercentageUpdateEvent(1.0);
                        RaiseOperationMessageUpdateEvent(string.Empty);

                        //Check for error before processing new folder
                        if (result != null)
                            PrepareFolders(currentPath, result, current, folderWeight);
                        //If error then we should abort
                        else
                           CancelOperation = true;

                        current += folderWeight;
                    }
                }

                RaiseOverallTextUpdateEvent(string.Format(Resources.FolderProcess, pFolder.Name));
                RaiseOverallPercentageUpdateEvent(current);

                //Process the files next
                foreach (string file in files)
                {
                    //Abort if cancel pressed
                    if (CancelOperation)
                        break;

                    //Check for a match
                    string filename = Path.GetFileName(file);

                    // Operating-system metadata files are skipped. Their share of progress is
                    // never added, so the overall bar may stop short of the slice end.
                    if (IgnoreUploadFile(filename))
                        continue;

                    // File names are matched case-sensitively, unlike folder names.
                    ProjectFile projectFile = pFolder.Files.Find(p => p.Name == filename);

                    if (projectFile != null)
                    {
                        RaiseOperationTextUpdateEvent(string.Format(Resources.FileProcess, filename));

                        //If the match contains the same CRC then we don't need to do anything
                        //as it is the same file as was already on the server
                        int crc = CRC32.CalculateCRC(file);
                        if (projectFile.CRC == crc)
                        {
                            current += fileWeight;
                            RaiseOverallPercentageUpdateEvent(current);
                            continue;
                        }
                    }

                    //Overwrite new file case or if the file
                    //needs to be newly uploaded
                    filename = pFolder.GetUniqueFileName(filename);

                    RaiseOperationTextUpdateEvent(string.Format(Resources.FileUpload, filename));
                    RaiseOperationPercentageUpdateEvent(0);
                    RaiseOperationMessageUpdateEvent(string.Empty);

                    //Create the file on the server
                    var result = ProjectContext.AddFileToFolder(file, filename, pFolder, UploadEventHandler);

                    current += fileWeight;

                    //Check for error
                    if (result == null)
                        CancelOperation = true;

                    RaiseOverallPercentageUpdateEvent(current);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handler for AWS S3 Uploading callback events
        /// </summary>
        /// <param name="pArgs">The upload progress arguments.</param>
        protected void UploadEventHandler(UploadEventArgs pArgs)
        {
            //Calculate the pgoress and byte string
            var progress = ((double)pArgs.TotalBytesUploaded)/Math.Max(1, pArgs.TotalBytesToUpload);
            String bytesText = String.Format(Resources.UploadProgress, pArgs.TotalBytesUploaded.ToByteString(),
                                             pArgs.TotalBytesToUpload.ToByteString());

            //Set the percentage of the current file uploading
            RaiseOperationPercentageUpdateEvent(progress);
            RaiseOperationMessageUpdateEvent(bytesText);

            //Cancel if the caller requested
            pArgs.Cancel = CancelOperation;
        }

        /// <summary>
        /// The comparison ignores case, so names like "Thumbs.db" and "DESKTOP.INI" are also
        /// skipped. The set is rebuilt on every call.
        /// </summary>
        internal static bool IgnoreUploadFile(String filename)
        {
            // These files have no meaning in Studio
            var ignoreDefs = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "thumbs.db",
                "desktop.ini",
                ".ds_store"
            };
            return ignoreDefs.Contains(filename);
        }

        #endregion
    }
}
