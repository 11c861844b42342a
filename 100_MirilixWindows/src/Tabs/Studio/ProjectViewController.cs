/*
 * Passes project edits from the view to the IProjectContext given at construction, and adds
 * bookkeeping around deletes. Each delete method first looks up the parent folders of the items,
 * then deletes through the model, then refreshes each distinct parent so the view shows the
 * change. A StudioException with code ResourceIsCheckedOut becomes an exception with a localized
 * message naming a folder; other errors pass through unchanged. Renames, folder creation and info
 * updates go straight to the model.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Studio
{
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;
    public class ProjectViewController : IProjectViewController
    {
        private readonly IProjectContext mModel;

        public ProjectViewController(IProjectContext pModel)
        {
            mModel = pModel;
        }

        public IProjectContext Model => mModel;

        public void AddFolderToFolder(string newFolderName, IProjectFolder parent)
        {
            Model.AddFolderToFolder(newFolderName, parent);
        }

        public void UpdateProjectInfo()
        {
            Model.UpdateProjectInfo();
        }

        public void RenameFolder(IProjectFolder folder, string newFolderName)
        {
            Model.RenameFolder(folder, newFolderName);
        }

        public void DeleteFolder(IProjectFolder folder)
        {
            // The parent is found before the delete, while the folder is still in the tree.
            var parentFolder = mModel.FindParentOf(folder.ID);
            try
            {
                Model.DeleteFolder(folder);
            }
            catch (StudioException se)
            {
                // The checked-out case becomes an InvalidOperationException whose message names
                // the parent folder, not the folder being deleted.
                if (se.ErrorCode == (int) StudioErrorCode.ResourceIsCheckedOut)
                {
                    throw new System.InvalidOperationException(string.Format(CoreLoc.Translated.ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder, parentFolder.Name));
                }
                else
                {
                    throw;
                }
            }

            // The refresh runs only when the delete succeeds, because a thrown exception skips it.
            Model.RefreshFolderContents(parentFolder, true, false);
        }

        public void DeleteFolders(IEnumerable<IProjectFolder> folders)
        {
            // ToList runs every parent lookup now, before any folder is removed. Distinct merges
            // shared parents, so three folders under one parent give one refresh.
            var parentFolders = folders.Select((f) => mModel.FindParentOf(f.ID)).Distinct().ToList();
            try
            {
                // The first failure stops the loop, so later folders are not deleted.
                foreach (var folder in folders)
                {
                    try
                    {
                        Model.DeleteFolder(folder);
                    }
                    catch (StudioException se)
                    {
                        if (se.ErrorCode == (int) StudioErrorCode.ResourceIsCheckedOut)
                        {
                            throw new System.NotSupportedException(string.Format(CoreLoc.Translated.ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder, folder.Name));
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            finally
            {
                // Because this is in finally, the refresh runs even when a delete threw, so
                // folders removed before the failure still leave the view.
                foreach (var parentFolder in parentFolders)
                {
                    Model.RefreshFolderContents(parentFolder, true, false);
                }
            }
        }

        /// <summary>
        /// Delete folders and/or files
        /// </summary>
        public void DeleteProjectItems(IEnumerable<IProjectItem> items)
        {
            var parentFolders = items.Select((i) => mModel.FindParentOf(i.ID)).Distinct().ToList();
            var filesList = items.OfType<IProjectFile>().ToList();
            // All files are deleted before any folder. Reversing gives nested-first order only
            // when the input lists parents before children.
            var foldersList = items.OfType<IProjectFolder>().ToList();
            try
            {
                filesList.Reverse(); //Delete the most nested items first
                foreach (var file in filesList)
                {
                    // A StudioException from a file delete is not translated. It ends the whole
                    // call, and the finally block still refreshes.
                    Model.DeleteFile(file);
                }

                foldersList.Reverse(); //Delete the most nested items first
                foreach (var folder in foldersList)
                {
                    try
                    {
                        Model.DeleteFolder(folder);
                    }
                    catch (StudioException se)
                    {
                        if (se.ErrorCode == (int) StudioErrorCode.ResourceIsCheckedOut)
                        {
                            // This is the same translation as in DeleteFolders: a
                            // NotSupportedException naming the folder that could not be deleted.
                            throw new System.NotSupportedException(string.Format(CoreLoc.Translated.ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder, folder.Name));
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            finally
            {
                foreach (var parentFolder in parentFolders)
                {
                    Model.RefreshFolderContents(parentFolder, true, false);
                }
            }
        }

        public void DeleteFile(IProjectFile file)
        {
            var parentFolder = mModel.FindParentOf(file.ID);
            Model.DeleteFile(file);
            Model.RefreshFolderContents(parentFolder, true, false);
        }

        public void DeleteFiles(IEnumerable<IProjectFile> files)
        {
            var parentFolders = files.Select((f) => mModel.FindParentOf(f.ID)).Distinct().ToList();
            foreach (var file in files)
            {
                Model.DeleteFile(file);
            }

            // There is no try/finally here, so if any DeleteFile throws, no parent is refreshed.
            foreach (var parentFolder in parentFolders)
            {
                Model.RefreshFolderContents(parentFolder, true, false);
            }
        }

        public void RenameFile(IProjectFile file, string newFileName)
        {
            Model.RenameFile(file, newFileName);
        }

        public void UpdateProjectFileInfo(IProjectFile targetFile)
        {
            // Only CheckedOut and InSession files are re-queried from the model. CheckedOutByMe
            // and every other state leave the file untouched.
            switch (targetFile.State)
            {
                case ProjectFileState.CheckedOut:
                case ProjectFileState.InSession:
                    {
                        Model.UpdateProjectFileInfo(targetFile);
                        break;
                    }
                case ProjectFileState.CheckedOutByMe:
                    {
                        break;
                    }
                default:
                    return;
            }
        }

        public void UpdateProjectFolderInfo(IProjectFolder targetFolder)
        {
            Model.UpdateProjectFolderInfo(targetFolder);
        }

        public void RefreshFolder(IProjectFolder targetFolder)
        {
            Model.RefreshFolderContents(targetFolder, true, false);
        }
    }
}
