using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Windows.Properties;
using Mirilix.Framework;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    using StudioErrors = Mirilix.Studio.Client.SDK.StudioErrors;
    /// <summary>
    /// Represents a Project View controller.
    /// </summary>
    public class ProjectViewController : IProjectViewController
    {
        #region Private Fields

        private readonly IProjectViewModel m_model;

        #endregion

        #region Properties

        /// <summary>
        /// Specifies the Project View model.
        /// </summary>
        public IProjectViewModel Model
        {
            get { return m_model; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default Project View controller constructor.
        /// </summary>
        /// <param name="pModel">The Project View model.</param>
        public ProjectViewController(IProjectViewModel pModel)
        {
            m_model = pModel;
        }

        #endregion

        #region IProjectViewController Members

        /// <summary>
        /// Creates a new folder with a specific name in a specific parent folder.
        /// </summary>
        /// <param name="newFolderName">The name of the new folder.</param>
        /// <param name="parent">The parent folder.</param>
        public void AddFolderToFolder(string newFolderName, IStudioProjectFolder parent)
        {
            Model.AddFolderToFolder(newFolderName, parent);
        }

        /// <summary>
        /// Updates the information for the whole project.
        /// </summary>
        public void UpdateProjectInfo()
        {
            Model.UpdateProjectInfo();
        }

        /// <summary>
        /// Renames a folder with a new name.
        /// </summary>
        /// <param name="folder">The folder which will be renamed.</param>
        /// <param name="newFolderName">The new name of the folder.</param>
        public void RenameFolder(IStudioProjectFolder folder, string newFolderName)
        {
            Model.RenameFolder(folder, newFolderName);
        }

        /// <summary>
        /// Deletes a folder.
        /// </summary>
        /// <param name="folder">The folder which will be deleted.</param>
        public void DeleteFolder(IStudioProjectFolder folder)
        {
            // The parent is looked up before deleting, because the folder's ID may no longer
            // resolve afterwards.
            IStudioProjectFolder parent = Model.FindParentOf(folder.ID);
            
            try
            {
                Model.DeleteFolder(folder);
            }
            catch (StudioException e)
            {
                // Only the checkout error becomes a readable message naming the folder; every
                // other failure is rethrown with its stack intact.
                if (e.ErrorCode == StudioErrors.FileShouldBeCheckedOut)
                {
                    throw new InvalidOperationException(string.Format(Resources.ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder, folder.Name));
                }
                else
                {
                    throw;
                }
            }

            // Skipped when the delete throws, so a failed single delete leaves the parent listing
            // unrefreshed.
            Model.RefreshFolderContents(parent);
        }

        /// <summary>
        /// Deletes multiple folders.
        /// </summary>
        /// <param name="folders">The folders which will be deleted.</param>
        public void DeleteFolders(IEnumerable<IStudioProjectFolder> folders)
        {
            // Distinct means sibling folders trigger one refresh of their shared parent, not one
            // per folder.
            List<IStudioProjectFolder> parents = folders.Select(a => Model.FindParentOf(a.ID)).Distinct().ToList();

            try
            {
                foreach (var folder in folders)
                    try
                    {
                        Model.DeleteFolder(folder);
                    }
                    catch (StudioException e)
                    {
                        if (e.ErrorCode == StudioErrors.FileShouldBeCheckedOut)
                        {
                            // The single-folder path throws InvalidOperationException for this
                            // same error, so callers must catch both types.
                            throw new NotSupportedException(string.Format(Resources.ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder, folder.Name));
                        }
                        else
                        {
                            throw;
                        }
                    }
            }
            finally
            {
                // Runs even when a delete fails partway, so folders already removed disappear from
                // the view before the error propagates.
                foreach (var parent in parents)
                    Model.RefreshFolderContents(parent);
            }
        }

        /// <summary>
        /// Delete multiple project items
        /// </summary>
        /// <param name="items">The items which will be deleted.</param>
        public void DeleteProjectItems(IEnumerable<IStudioProjectItem> items)
        {
            // Parents are gathered before anything is deleted, while every item can still be
            // located.
            List<IStudioProjectFolder> parents = items.Select(a => Model.FindParentOf(a.ID)).Distinct().ToList();
            List<IStudioProjectFile> files = items.OfType<IStudioProjectFile>().ToList();
            List<IStudioProjectFolder> folders = items.OfType<IStudioProjectFolder>().ToList();

            try
            {
                // Files go before folders, so a folder is empty of the selected files by the time
                // it is deleted. Each list runs in reverse of the given order.
                files.Reverse();
                foreach (var file in files)
                    Model.DeleteFile(file);

                folders.Reverse();
                foreach (var folder in folders)
                    try
                    {
                        // An exception stops the loop, so later folders in the list are left in
                        // place.
                        Model.DeleteFolder(folder);
                    }
                    catch (StudioException e)
                    {
                        if (e.ErrorCode == StudioErrors.FileShouldBeCheckedOut)
                        {
                            throw new NotSupportedException(string.Format(Resources.ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder, folder.Name));
                        }
                        else
                        {
                            throw;
                        }
                    }
            }
            finally
            {
                foreach (var parent in parents)
                    Model.RefreshFolderContents(parent);
            }
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="file">The file which will be deleted.</param>
        public void DeleteFile(IStudioProjectFile file)
        {
            // Any open document showing this file is closed first, so no viewer stays bound to a
            // server file that no longer exists.
            List<DradeZa.Document> openDocs = Framework.Redline.Core.GetDocuments();
            foreach (var doc in openDocs)
            {
                // Stays null for documents that are not project documents, because the cast or
                // chain below throws for them and that throw is swallowed.
                int? docId = null;
                try
                {
                    DMSStudioProjectDocument revuDocDMSDoc = (DMSStudioProjectDocument)doc.DMSDocument.Document.DMSDocument;
                    docId = revuDocDMSDoc.ProjectFile.Id;
                }
                catch
                {
                }

                // A null docId never matches, so local documents are never closed here.
                if (docId != null && file.ID == docId)
                {
                    Revu.Application.MainWorkspaceContainerControl.Close(doc);
                }
            }

            
            {
                // The parent is found before the delete, because it cannot be resolved once the
                // file is gone.
                var parent = Model.FindParentOf(file.ID);
                Model.DeleteFile(file);
                Model.RefreshFolderContents(parent);
            }
        }

        /// <summary>
        /// Deletes multiple files.
        /// </summary>
        /// <param name="files">The files which will be deleted.</param>
        public void DeleteFiles(IEnumerable<IStudioProjectFile> files)
        {
            // Unlike DeleteFile, this neither closes open documents nor refreshes when a delete
            // fails, since there is no finally block.
            List<IStudioProjectFolder> parents = files.Select(a => Model.FindParentOf(a.ID)).Distinct().ToList();

            foreach (var file in files)
                Model.DeleteFile(file);

            foreach (var parent in parents)
                Model.RefreshFolderContents(parent);
        }

        /// <summary>
        /// Renames a file with a new name.
        /// </summary>
        /// <param name="file">The file which will be renamed.</param>
        /// <param name="newFileName">The new name of the file with the extension.</param>
        public void RenameFile(IStudioProjectFile file, string newFileName)
        {
            Model.RenameFile( file, newFileName );
        }

        /// <summary>
        /// Updates the file information.
        /// </summary>
        /// <param name="targetFile">The file whereby the update will be performed.</param>
        public void UpdateProjectFileInfo(IStudioProjectFile targetFile)
        {
            // Files in any other state are skipped without error.
            switch (targetFile.State)
            {
                case ProjectFileState.Current:
                case ProjectFileState.Unavailable:
                    Model.UpdateProjectFileInfo(targetFile);
                    break;
                default: break;//do nothing
            }
        }

        /// <summary>
        /// Updates the folder information.
        /// </summary>
        /// <param name="targetFolder">The folder whereby the update will be performed.</param>
        public void UpdateProjectFolderInfo(IStudioProjectFolder targetFolder)
        {
            Model.UpdateProjectFolderInfo(targetFolder);
        }

        /// <summary>
        /// Refreshes the items for a folder.
        /// </summary>
        /// <param name="targetFolder">The folder whereby the refresh will be performed.</param>
        public void RefreshFolder(IStudioProjectFolder targetFolder)
        {
            Model.RefreshFolderContents(targetFolder, true, false);
        }

        /// <summary>
        /// Refreshes the items for the root folder.
        /// </summary>
        public void RefreshRoot()
        {
            // ID 0 is the root folder, the same lookup the root node constructor uses.
            IStudioProjectFolder root = Model.FindFolderByID(0);

            // A null root means nothing has loaded yet, so the refresh is skipped instead of
            // passing null on.
            if (root != null)
            {
                Model.RefreshFolderContents(root, true, false);
            }
        }

        #endregion
    }
}
