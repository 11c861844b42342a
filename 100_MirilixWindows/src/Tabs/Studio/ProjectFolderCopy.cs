using System;
using System.Linq;

using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Extensions;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Handles the logic for copying an existing Studio Project folder
    /// into another existing Studio Project folder
    /// </summary>
    public class ProjectFolderCopy
    {
        public event Action<string>  UpdateMessageEvent;
        public event Action<double>  UpdateProgressEvent;
        public bool CancelImport { get; set; }
        public ProjectContext ProjectContext { get; private set; }

        public ProjectFolderCopy(ProjectContext pProjectContext)
        {
            ProjectContext = pProjectContext;
        }

        /// <summary>
        /// Copies the contents of one folder into another
        /// </summary>
        /// <param name="pFromFolder">Source folder to be copied</param>
        /// <param name="pToFolder">Destination folder</param>
        /// <param name="pCurrent">Progress already completed by calling function</param>
        /// <param name="pWeight">Progress weight as determined by calling function</param>
        public void Copy(Models.ProjectFolder pFromFolder, Models.ProjectFolder pToFolder, double pCurrent, double pWeight)
        {
            // Both folders are looked up again in the project's own tree, so the work happens on
            // the instances the context holds rather than on the ones passed in. An ID of 0 stands
            // for the project root.
            Models.ProjectFolder fromFolder = null;
            Models.ProjectFolder toFolder = null;

            //Locate and refresh the from folder
            if (pFromFolder.ID == 0)
            {
                fromFolder = ProjectContext.Project.Root;
            }
            else
            {
                fromFolder = ProjectContext.Project.Root.FindFolderByID(pFromFolder.ID);
            }

            //Locate and refresh the to folder
            if (pToFolder.ID == 0)
            {
                toFolder = ProjectContext.Project.Root;
            }
            else
            {
                toFolder = ProjectContext.Project.Root.FindFolderByID(pToFolder.ID);
            }

            //Get all items recursive from the server
            var response = ProjectContext.ProjectService().GetAllProjectItems(
                        ProjectContext.Project.PublicID, 
                        fromFolder.ID);

            //Check for an existing folder in destination folder
            var destinationFolder = toFolder.Folders.Find(p => p.Name.ToLower() == fromFolder.Name.ToLower());

            //We need to add if there is not an existing folder
            if (destinationFolder == null)
            {
                RaiseUpdateMessageEvent(string.Format(Resources.FolderCreate, fromFolder.Name));

                //Add the folder
                destinationFolder = ProjectContext.AddFolderToFolder(fromFolder.Name, toFolder);
            }
            else
            {
                RaiseUpdateMessageEvent(string.Format(Resources.FolderProcess, destinationFolder.Name));
            }

            //Cancel function if the user cancels the controlling dialog
            if (CancelImport)
                 return;

            //Copy the received folder into destination folder
            CopyFolderIntoFolder(destinationFolder, response, pCurrent, pWeight);
        }

        /// <summary>
        /// Manages the copy of the items in the passed in server response into the passed in
        /// project folder
        /// </summary>
        /// <param name="pParentFolder">Project folder to hold the results</param>
        /// <param name="pResponse">Server response holding the folders and files to copy</param>
        /// <param name="pCurrent">Progress already completed by calling function</param>
        /// <param name="pWeight">Progress weight as determined by calling function</param>
        private void CopyFolderIntoFolder(Models.ProjectFolder pParentFolder, MirilixCollaborationResponse pResponse, double pCurrent, double pWeight)
        {
            // Each subfolder is one operation, and all files together count as one more. For
            // example, 3 subfolders plus 4 files gives 4 operations. With a weight of 1.0, each
            // subfolder gets 0.25, and each file gets 0.25 / 4 = 0.0625.
            double numberOfOperations = pResponse.ProjectFolders.Count() + 
                (pResponse.ProjectFiles.Any() ? 1 : 0);  //at most there will only be two operation types - files and folders
            double folderMetric = pResponse.ProjectFiles.Count();

            double folderWeight = pWeight / numberOfOperations;
            // When there are no files, this divides by zero and the result is infinity. That value
            // is never used, because the file loop does not run. When the folder is completely
            // empty, folderWeight is also infinite, but no loop uses it.
            double fileWeight = folderWeight / folderMetric;

            double current = pCurrent;

            //Update the UI
            ProjectContext.RefreshFolderContents(pParentFolder);

            //Loop through the folders
            foreach (ProjectFolder folder in pResponse.ProjectFolders)
            {
                //Abort if cancel was pressed
                if (CancelImport)
                    break;

                //Locate the subfolder
                var subfolder = pParentFolder.Folders.Find(p => p.Name.ToLower() == folder.Name.ToLower());

                //Check to see if the subfolder already exists, if not create
                if (subfolder == null)
                {
                    RaiseUpdateMessageEvent(string.Format(Resources.FolderCreate, folder.Name));
                    subfolder = ProjectContext.AddFolderToFolder(folder.Name, pParentFolder);
                }
                else
                {
                    RaiseUpdateMessageEvent(string.Format(Resources.FolderProcess, subfolder.Name));
                }

                //Copy the folder into the folder
                CopyFolderIntoFolder(subfolder, folder, current, folderWeight);
                // Progress advances by the full slice whether or not the child finished or was
                // cancelled.
                current += folderWeight;

                //Update progress
                RaiseUpdateProgressEvent(current);
            }

            //Loop thourhg the files
            foreach (ProjectFile file in pResponse.ProjectFiles)
            {
                //Abort if canceled
                if (CancelImport)
                    break;

                //Determine what the filename will be
                string fileName = pParentFolder.GetUniqueFileName(file.Name);
                RaiseUpdateMessageEvent(string.Format(Resources.FileCopy, fileName));

                //Copy the file
                bool result = ProjectContext.CopyFileToFolder(fileName, file.ID, pParentFolder.ID);

                //Check for errors
                CancelImport = !result;

                //Update progress
                current += fileWeight;

                //Update progress
                RaiseUpdateProgressEvent(current);
            }
        }

        /// <summary>
        /// Manages the copy of the passed in server folder into the passed in
        /// project folder
        /// </summary>
        /// <param name="pParentFolder">Project folder to hold the results</param>
        /// <param name="pSourceFolder">Server folder whose subfolders and files are copied</param>
        /// <param name="pCurrent">Progress already completed by calling function</param>
        /// <param name="pWeight">Progress weight as determined by calling function</param>
        private void CopyFolderIntoFolder(Models.ProjectFolder pParentFolder, ProjectFolder pSourceFolder, double pCurrent, double pWeight)
        {
            //at most there will only be two operation types - files and folders
            double numberOfOperations = pSourceFolder.ProjectFolders.Count() + 
                (pSourceFolder.ProjectFiles.Any() ? 1 : 0);
            double folderMetric = pSourceFolder.ProjectFiles.Count();

            double folderWeight = pWeight / numberOfOperations;
            // A folder with no files divides by zero here. The result is harmless, since the file
            // loop is then skipped.
            double fileWeight = folderWeight / folderMetric;

            double current = pCurrent;

            //Refresh the destination in the UI
            ProjectContext.RefreshFolderContents(pParentFolder);

            //Process each subfolder of the source
            foreach (ProjectFolder folder in pSourceFolder.ProjectFolders)
            {
                //Stop when cancel was requested
                if (CancelImport)
                    break;

                //Look for a subfolder of the same name
                var subfolder = pParentFolder.Folders.Find(p => p.Name.ToLower() == folder.Name.ToLower());

                //Create the subfolder when it is missing
                if (subfolder == null)
                {
                    RaiseUpdateMessageEvent(string.Format(Resources.FolderCreate, folder.Name));
                    subfolder = ProjectContext.AddFolderToFolder(folder.Name, pParentFolder);
                }
                else
                {
                    RaiseUpdateMessageEvent(string.Format(Resources.FolderProcess, subfolder.Name));
                }

                //Copy the subfolder contents
                CopyFolderIntoFolder(subfolder, folder, current, folderWeight);
                current += folderWeight;

                //Report progress
                RaiseUpdateProgressEvent(current);
            }

            //Process each file of the source
            foreach (ProjectFile file in pSourceFolder.ProjectFiles)
            {
                //Stop when cancel was requested
                if (CancelImport)
                    break;

                //Pick a name not yet used in the destination
                string fileName = pParentFolder.GetUniqueFileName(file.Name);
                RaiseUpdateMessageEvent(string.Format(Resources.FileCopy, fileName));

                //Copy the file on the server
                bool result = ProjectContext.CopyFileToFolder(fileName, file.ID, pParentFolder.ID);

                //Stop on failure
                CancelImport = !result;

                current += fileWeight;

                //Report progress
                RaiseUpdateProgressEvent(current);
            }
        }

        /// <summary>
        /// Raises the update message event.
        /// </summary>
        /// <param name="pMessage">The message.</param>
        protected void RaiseUpdateMessageEvent(string pMessage)
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // check and the call cannot cause a null invoke.
            var tmp = UpdateMessageEvent;
            if (tmp != null)
                tmp(pMessage);
        }

        /// <summary>
        /// Raises the update progress event.
        /// </summary>
        /// <param name="pProgress">The progress.</param>
        protected void RaiseUpdateProgressEvent(double pProgress)
        {
            var tmp = UpdateProgressEvent;
            if (tmp != null)
                tmp(pProgress);
        }
    }
}
