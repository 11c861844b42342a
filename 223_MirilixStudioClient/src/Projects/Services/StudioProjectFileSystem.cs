using System;
using System.IO;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Studio.Client.Projects.Services
{
    /// <summary>
    /// The StudioProjectFileSystem for actually working with the file system on
    /// the local disk for whichever machine the Studio Client is running on.
    /// </summary>
    public class StudioProjectFileSystem : IStudioProjectFileSystem
    {
        #region Private Member Variables

        private readonly IProjectPathProvider m_oProjectPathProvider;

        #endregion Private Member Variables

        #region Constructors

        public StudioProjectFileSystem(IProjectPathProvider pProjectPathProvider)
        {
            m_oProjectPathProvider = pProjectPathProvider;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Determines if the pProjectFile's working copy is ready.
        /// </summary>
        /// <param name="pProjectFile">The project file to check the location for.</param>
        /// <returns>True if the working copy exists, else false.</returns>
        public bool IsWorkingCopyReady(IStudioProjectFile pProjectFile)
        {
            var path = GetWorkingCopyPathFor(pProjectFile);

            return File.Exists(path);
        }

        /// <summary>
        /// Determines if the pProjectFile's project copy is ready.
        /// </summary>
        /// <param name="pProjectFile">The project file to check the location for.</param>
        /// <returns>True if the project copy exists, else false.</returns>
        public bool IsProjectCopyReady(IStudioProjectFile pProjectFile)
        {
            var path = GetProjectCopyPathFor(pProjectFile);

            return File.Exists(path);
        }

        /// <summary>
        /// Replaces a pProjectFile's project copy file with the working copy file.
        /// </summary>
        /// <param name="pProjectFile">The project file being operated on.</param>
        public void ReplaceProjectCopyWithWorkingCopy(IStudioProjectFile pProjectFile)
        {
            DeleteProjectCopy(pProjectFile);

            var projectCopyPath = GetProjectCopyPathFor(pProjectFile);
            var workingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            File.Copy(workingCopyPath, projectCopyPath);

            // The project copy is left read-only; any later delete or overwrite must clear the
            // attribute first.
            ApplyProjectCopyFileAttributesTo(projectCopyPath);
        }

        /// <summary>
        /// Replaces a pProjectFile's working copy file with the project copy file.
        /// </summary>
        /// <param name="pProjectFile">The item being operated on.</param>
        public void ReplaceWorkingCopyWithProjectCopy(IStudioProjectFile pProjectFile)
        {
            // DeleteWorkingCopy does not reset attributes, so a read-only working copy makes this
            // delete throw.
            DeleteWorkingCopy(pProjectFile);

            var projectCopyPath = GetProjectCopyPathFor(pProjectFile);
            var workingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            File.Copy(projectCopyPath, workingCopyPath);

            ApplyWorkingCopyFileAttributesTo(workingCopyPath);
        }

        /// <summary>
        /// Replaces a pProjectFile's project copy file with the file at the
        /// specified path.
        /// </summary>
        /// <param name="pProjectFile">The project file being operated on.</param>
        /// <param name="pPath">
        /// The path of the file to move into place as the source for the operation.
        /// </param>
        public void ReplaceProjectCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
        {
            DeleteProjectCopy(pProjectFile);

            var projectCopyPath = GetProjectCopyPathFor(pProjectFile);

            File.Copy(pPath, projectCopyPath);

            ApplyProjectCopyFileAttributesTo(projectCopyPath);
        }

        /// <summary>
        /// Replaces a pProjectFile's working copy file with the file at the
        /// specified path.
        /// </summary>
        /// <param name="pProjectFile">The project file being operated on.</param>
        /// <param name="pPath">
        /// The path of the file to move into place as the source for the operation.
        /// </param>
        public void ReplaceWorkingCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
        {
            DeleteWorkingCopy(pProjectFile);

            var workingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            File.Copy(pPath, workingCopyPath);

            ApplyWorkingCopyFileAttributesTo(workingCopyPath);
        }

        /// <summary>
        /// Extracts the project copy of the project file to the specified path.
        /// </summary>
        /// <param name="pProjectFile">The project file being operated on.</param>
        /// <param name="pPath">
        /// The path the file is to be extracted to.
        /// </param>
        public void ExtractProjectCopyToSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
        {
            if (File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.Normal);
                File.Delete(pPath);
            }

            var projectCopyPath = GetProjectCopyPathFor(pProjectFile);

            File.Copy(projectCopyPath, pPath);

            // The extracted file gets working copy attributes, so it is writable even though its
            // source is the read-only project copy.
            ApplyWorkingCopyFileAttributesTo(pPath);
        }

        /// <summary>
        /// Extracts the working copy of the project file to the specified path.
        /// </summary>
        /// <param name="pProjectFile">The project file being operated on.</param>
        /// <param name="pPath">
        /// The path the file is to be extracted to.
        /// </param>
        public void ExtractWorkingCopyToSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
        {
            if (File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.Normal);
                File.Delete(pPath);
            }

            var workingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            File.Copy(workingCopyPath, pPath);

            ApplyWorkingCopyFileAttributesTo(pPath);
        }

        /// <summary>
        /// Deletes a pProjectFile's project copy.
        /// </summary>
        /// <param name="pProjectFile">The project file being operated on.</param>
        public void DeleteProjectCopy(IStudioProjectFile pProjectFile)
        {
            var path = GetProjectCopyPathFor(pProjectFile);

            // Missing files are skipped, so deleting an absent copy is a no-op.
            if (File.Exists(path))
            {
                // Attributes are cleared first because the project copy is kept read-only and
                // File.Delete throws on read-only files.
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes a pProjectFile's working copy.
        /// </summary>
        /// <param name="pProjectFile">The project file being operated on.</param>
        public void DeleteWorkingCopy(IStudioProjectFile pProjectFile)
        {
            var path = GetWorkingCopyPathFor(pProjectFile);

            if (File.Exists(path))
            {
                // Unlike DeleteProjectCopy, no attributes are cleared here, so this throws if the
                // working copy is read-only.
                File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes both the project copy and the working copy for the
        /// specified project file.
        /// </summary>
        /// <param name="pProjectFile">The project file being operated on.</param>
        public void DeleteProjectFile(IStudioProjectFile pProjectFile)
        {
            DeleteProjectCopy(pProjectFile);
            DeleteWorkingCopy(pProjectFile);
        }

        /// <summary>
        /// Applies Project Copy file attributes at the specified path.
        /// </summary>
        /// <param name="pPath">
        /// The path the file to apply project copy attributes to is located at.
        /// </param>
        public void ApplyProjectCopyFileAttributesTo(string pPath)
        {
            // A missing file is ignored rather than raising an error.
            if (File.Exists(pPath))
            {
                // Setting ReadOnly alone replaces every other attribute on the file.
                File.SetAttributes(pPath, FileAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// Applies Working Copy file attributes at the specified path.
        /// </summary>
        /// <param name="pPath">
        /// The path the file to apply working copy attributes to is located at.
        /// </param>
        public void ApplyWorkingCopyFileAttributesTo(string pPath)
        {
            if (File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.Normal);
            }
        }

        public string GetActiveCopyPathFor(IStudioProjectFile targetFile)
        {
            return m_oProjectPathProvider.GetActiveCopyPathFor(targetFile);
        }

        /// <summary>
        /// Determines a Project File's working copy path.
        /// </summary>
        /// <param name="targetFile">The Project File to locate the working copy for.</param>
        /// <returns>The path to the targetFile's working copy.</returns>
        public string GetWorkingCopyPathFor(IStudioProjectFile targetFile)
        {
            return m_oProjectPathProvider.GetWorkingCopyPathFor(targetFile);
        }

        /// <summary>
        /// Determines a Project File's project copy path.
        /// </summary>
        /// <param name="targetFile">The Project File to locate the project copy for.</param>
        /// <returns>The path to the targetFile's project copy.</returns>
        public string GetProjectCopyPathFor(IStudioProjectFile targetFile)
        {
            return m_oProjectPathProvider.GetProjectCopyPathFor(targetFile);
        }

        public void ApplyProjectCopyFileAttributesTo(IStudioProjectFile pProjectFile)
        {
            var projectCopyPath = GetProjectCopyPathFor(pProjectFile);

            ApplyProjectCopyFileAttributesTo(projectCopyPath);
        }

        public void ApplyWorkingCopyFileAttributesTo(IStudioProjectFile pProjectFile)
        {
            var workingCopyPath = GetWorkingCopyPathFor(pProjectFile);

            ApplyWorkingCopyFileAttributesTo(workingCopyPath);
        }

        /// <summary>
        /// Renames a file at the pPreviousPath to the pDesiredPath.
        /// </summary>
        /// <param name="pPreviousPath">The current path of the file.</param>
        /// <param name="pDesiredPath">The desired path for the file after the rename.</param>
        public void RenameFile(string pPreviousPath, string pDesiredPath)
        {
            // Any other file at the destination is removed first because File.Move throws when the
            // target exists.
            if (File.Exists(pDesiredPath)
                && !string.Equals(Path.GetFullPath(pPreviousPath), Path.GetFullPath(pDesiredPath), StringComparison.OrdinalIgnoreCase))
            {
                File.SetAttributes(pDesiredPath, FileAttributes.Normal);
                File.Delete(pDesiredPath);
            }

            // The source must exist; SetAttributes throws before the move if it does not.
            File.SetAttributes(pPreviousPath, FileAttributes.Normal);
            File.Move(pPreviousPath, pDesiredPath);
        }

        #endregion Public Methods

        #region IProjectFileCommandDispatch Methods

        /// <summary>
        /// These dispatch members are empty, so calling them through this class does nothing.
        /// </summary>
        public void CheckIn(IProjectFileToken pProjectFileToken)
        {
        }

        public void DiscardChanges(IProjectFileToken pProjectFileToken)
        {
        }

        public void EditOffline(IProjectFileToken pProjectFileToken)
        {
        }

        public void ReplaceFile(IProjectFileToken pProjectFileToken, String pPath)
        {
        }

        public void CheckOut(IProjectFileToken pProjectFileToken, bool pPrepareWorkingCopy)
        {
        }

        public void OpenWorkingCopy(IProjectFileToken pProjectFileToken, bool pPrepareWorkingCopy)
        {
        }

        public void OpenProjectCopy(IProjectFileToken pProjectFileToken)
        {
        }

        public void RevertChanges(IProjectFileToken pProjectFileToken)
        {
        }

        public void Sync(IProjectFileToken pProjectFileToken)
        {
        }

        public void UndoCheckOut(IProjectFileToken pProjectFileToken)
        {
        }

        #endregion IProjectFileCommandDispatch Methods

        #region IProjectFolderCommandDispatch Methods

        public string GetWorkingCopyPathFor(IStudioProjectFolder targetFolder)
        {
            // Folder working copy paths always throw here.
            throw new NotSupportedException();
        }

        public string BeginRenameFolder(string pFolderPath)
        {
            return string.Empty;
        }

        public void EndRenameFolder(string pFolderKey, string pDesiredName)
        {
        }

        #endregion IProjectFolderCommandDispatch Methods
    }
}
