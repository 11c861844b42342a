/*
 * Decides, for each context-menu action on project tree nodes, whether that action is enabled.
 * Each method combines up to five kinds of checks: flags on the selected nodes, the project's
 * permission object, a folder permission level check, entitlement features looked up by string
 * key, and a server-support check on the StudioManager singleton. The class keeps no state between
 * calls, so answers reflect node state at the moment of asking. Most multi-select methods copy the
 * selection into a list once and return false for an empty selection. UpdateServerCopy reuses
 * CheckIn, so both sets of rules apply to it.
 */
namespace Mirilix.Windows.Tabs.Studio.Policies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Mirilix.Core.Entitlement;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Studio.API.Client.Model;
    using Mirilix.Studio.API.Model;
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Specifications;
    using Mirilix.Windows.Tabs.Studio.Specifications;
    using StudioManager = Mirilix.Windows.Tabs.Studio.StudioManager;

    public class ProjectItemContextMenuPolicy : IProjectItemContextMenuPolicy
    {
        /// <summary>
        /// Resolved through the utilities factory on every access, so each entitlement lookup asks
        /// the factory again rather than holding a cached service.
        /// </summary>
        private IEntitlementService EntitlementService
        {
            get
            {
                return UtilitiesFactory.Worker.GetEntitlementService();
            }
        }

        public Boolean UploadFiles(IProjectFolderNode targetFolder)
        {
            Boolean isAllowed = EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles");
            // The && chain short-circuits: when the entitlement is off, the folder's flags and
            // project permissions are never read.
            isAllowed = isAllowed && targetFolder.CanWrite && targetFolder.CanUpload && targetFolder.ViewModel.Project.Permissions.CanAddItem();
            isAllowed = isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(targetFolder, RESTProjectFolderPermissionLevel.WRITE);
            isAllowed = isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.UploadProjectFile);

            return isAllowed;
        }

        public Boolean UploadFolder(IProjectFolderNode targetFolder)
        {
            Boolean isAllowed = EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles");
            isAllowed = isAllowed && targetFolder.CanWrite && targetFolder.CanUpload && targetFolder.ViewModel.Project.Permissions.CanAddItem();
            isAllowed = isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(targetFolder, RESTProjectFolderPermissionLevel.WRITE);
            // Needs folder creation as well as file upload support, since a folder upload needs
            // both operations; UploadFiles checks only the upload feature.
            isAllowed = isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.CreateProjectFolder);
            isAllowed = isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.UploadProjectFile);

            return isAllowed;
        }

        public Boolean AddToExistingSession(IEnumerable<IProjectFileNode> targetFiles)
        {
            // Materialising once keeps a lazy sequence from being enumerated again by each All
            // call below.
            List<IProjectFileNode> selected = targetFiles.ToList();

            if (!selected.Any())
            {
                return false;
            }

            // Unlike the && chains, each &= evaluates its right side even when isAllowed is
            // already false, so every All pass runs over the selection.
            Boolean isAllowed = selected.All(f => f.IsPDF && f.CanCreateSession);
            isAllowed &= selected.All(f => f.IsAvailable);
            isAllowed &= selected.All(f => !f.IsRogueEdit);
            // Write access is read from the first selected file only; the other files are checked
            // through the folder permission call below.
            isAllowed &= selected.First().CanWrite;

            // Both the entitlement and the WRITE folder level must hold, and the WRITE level is
            // checked across the whole selection.
            isAllowed = EntitlementService.IsFeatureEnabled("Collaboration.AddSessionFiles") && isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(selected, RESTProjectFolderPermissionLevel.WRITE);
            isAllowed = isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.SendProjectFileToExistingSession);

            return isAllowed;
        }

        public Boolean AddToNewSession(IEnumerable<IProjectFileNode> targetFiles)
        {
            List<IProjectFileNode> selected = targetFiles.ToList();

            if (!selected.Any())
            {
                return false;
            }

            // A rogue-edited file blocks a new session just as it blocks an existing one; here the
            // rule is folded into the first predicate.
            Boolean isAllowed = selected.All(f => f.IsPDF && !f.IsRogueEdit && f.CanCreateSession);
            isAllowed &= selected.All(f => f.IsAvailable);
            isAllowed &= selected.First().CanWrite;

            // Two entitlements are required here, one to create the session and one to add files
            // to it, whereas AddToExistingSession needs only the second.
            isAllowed = EntitlementService.IsFeatureEnabled("Collaboration.CreateProjectsSessions") && EntitlementService.IsFeatureEnabled("Collaboration.AddSessionFiles") && isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(selected, RESTProjectFolderPermissionLevel.WRITE);
            isAllowed = isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.SendProjectFileToNewSession);

            return isAllowed;
        }

        public Boolean CheckIn(IEnumerable<IProjectFileNode> targetFiles)
        {
            List<IProjectFileNode> selected = targetFiles.ToList();

            if (!selected.Any())
            {
                return false;
            }

            Boolean isAllowed = selected.All(f => f.IsCheckedOutByMe);
            // Blocks on the asynchronous working-copy lookup for each file until it completes; a
            // file with no working copy path makes check-in unavailable.
            isAllowed &= selected.All(f => f.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult() != null);
            isAllowed &= selected.All(f => !f.IsInConflict);

            // The entitlement and server-support checks come after the per-file checks, so the
            // file predicates run even when the feature is switched off.
            return EntitlementService.IsFeatureEnabled("Collaboration.CheckInCheckOut") && isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.CheckinProjectFile);
        }

        public Boolean CheckOut(IEnumerable<IProjectFileNode> targetFiles)
        {
            List<IProjectFileNode> selected = targetFiles.ToList();

            if (!selected.Any())
            {
                return false;
            }

            // The list is known to be non-empty here, so FirstOrDefault returns the first entry;
            // the null test only catches a null element at the head of the selection.
            IProjectFileNode selectedFirst = selected.FirstOrDefault();

            if (selectedFirst == null)
            {
                return false;
            }

            Boolean isAllowed = selected.All(f => f.IsAvailable);
            isAllowed &= selected.All(f => !f.IsInConflict);
            // Project-level revise permission is taken from the first file's view model, on the
            // assumption that all files belong to that project.
            isAllowed &= selectedFirst.ViewModel.Project.Permissions.CanReviseFiles();
            isAllowed &= selected.All(f => f.CanWrite);
            isAllowed &= Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(selected, RESTProjectFolderPermissionLevel.WRITE);

            return EntitlementService.IsFeatureEnabled("Collaboration.CheckInCheckOut") && isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.CheckoutProjectFile);
        }

        public Boolean Copy(IEnumerable<IProjectItemNode> targetItems)
        {
            List<IProjectItemNode> selected = targetItems.ToList();

            if (!selected.Any())
            {
                return false;
            }

            // Only files get the open and conflict test below; folders in a mixed selection are
            // checked only for a non-zero Id and add permission.
            List<IProjectFileNode> selectedFiles = selected.OfType<IProjectFileNode>().ToList();

            // An item whose Id equals the Int32 default of zero fails this test and disables the
            // action for the whole selection.
            Boolean isAllowed = selected.All(p => p.Id != default(Int32));
            // Add permission, not rename or delete, is required because the copy creates new
            // items; Cut and Delete instead need MANAGE on the folders.
            isAllowed &= selected.First().ViewModel.Project.Permissions.CanAddItem();
            isAllowed &= selectedFiles.All(p => !p.IsOpen && !p.IsInConflict);

            return EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles") && isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.CopyProjectItem);
        }

        public Boolean Cut(IEnumerable<IProjectItemNode> targetItems)
        {
            List<IProjectItemNode> selected = targetItems.ToList();

            if (!selected.Any())
            {
                return false;
            }

            List<IProjectFileNode> selectedFiles = selected.OfType<IProjectFileNode>().ToList();

            Boolean isAllowed = selected.All(p => p.Id != default(Int32));
            isAllowed &= selected.All(p => p.CanRename && p.CanDelete);
            isAllowed &= selectedFiles.All(p => !p.IsOpen && p.IsAvailable);
            // A file listed in its view model's pending changes cannot be cut; for example, a
            // selection of two files where one has pending changes gives false.
            isAllowed &= selectedFiles.All(p => !p.ViewModel.PendingChanges.Contains(p));
            isAllowed &= selected.First().ViewModel.Project.Permissions.CanRenameItems();

            // Cut needs the MANAGE folder level, stricter than the WRITE level used for copy,
            // upload and check-out.
            return EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles") && isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(selected, RESTProjectFolderPermissionLevel.MANAGE) && StudioManager.Instance.IsFeatureSupported(Feature.CutProjectItem);
        }

        public Boolean Delete(IEnumerable<IProjectItemNode> targetItems)
        {
            List<IProjectItemNode> selected = targetItems.ToList();

            if (!selected.Any())
            {
                return false;
            }

            List<IProjectFileNode> selectedFiles = selected.OfType<IProjectFileNode>().ToList();

            // Zero Id and the delete flag are tested together in one predicate, and both apply to
            // folders and files alike.
            Boolean isAllowed = selected.All(p => p.Id != default(Int32) && p.CanDelete);
            // For files, being open, unavailable or listed in pending changes each blocks
            // deletion.
            isAllowed &= selectedFiles.All(p => !p.IsOpen && p.IsAvailable && !p.ViewModel.PendingChanges.Contains(p));
            isAllowed &= selected.First().ViewModel.Project.Permissions.CanDeleteItems();

            return EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles") && isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(selected, RESTProjectFolderPermissionLevel.MANAGE) && StudioManager.Instance.IsFeatureSupported(Feature.DeleteProjectItem);
        }

        public Boolean DownloadCopy(IProjectFolderNode targetFolder)
        {
            // Only server support is checked; the folder argument is not read.
            return StudioManager.Instance.IsFeatureSupported(Feature.DownloadProjectFile);
        }

        public Boolean DownloadCopy(IProjectFileNode targetFile)
        {
            return StudioManager.Instance.IsFeatureSupported(Feature.DownloadProjectFile);
        }

        public Boolean JoinSession(IProjectFileNode targetFile)
        {
            // Requires the file to be in a session already; no entitlement is consulted.
            return targetFile.InSession && StudioManager.Instance.IsFeatureSupported(Feature.JoinSession);
        }

        public Boolean NewFolder(IProjectFolderNode targetFolder)
        {
            Boolean isAllowed = EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles");
            isAllowed = isAllowed && targetFolder.CanWrite && targetFolder.CanUpload && targetFolder.ViewModel.Project.Permissions.CanAddItem();
            isAllowed = isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(targetFolder, RESTProjectFolderPermissionLevel.WRITE);
            isAllowed = isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.CreateProjectFolder);
            // The same add permission as the chain above is read again from the target folder's
            // project.
            isAllowed = isAllowed && targetFolder.ViewModel.Project.Permissions.CanAddItem();

            return isAllowed;
        }

        public Boolean Open(IEnumerable<IProjectFileNode> targetFiles)
        {
            // Only an empty selection is rejected; node state does not affect opening.
            if (!targetFiles.ToList().Any())
            {
                return false;
            }

            return StudioManager.Instance.IsFeatureSupported(Feature.OpenProjectFile);
        }

        public Boolean Rename(IProjectItemNode targetItem)
        {
            Boolean isAllowed = targetItem.Id != default(Int32);
            isAllowed &= targetItem.CanRename;
            isAllowed &= targetItem.CanDelete;
            isAllowed &= targetItem.ViewModel.Project.Permissions.CanRenameItems();

            // Returning here skips the file-only checks and the folder permission call once the
            // basic rename rules fail.
            if (!isAllowed)
            {
                return false;
            }

            // The file checks apply only to file nodes; for a folder, isAllowed passes through
            // unchanged to the final conditions.
            if (targetItem is IProjectFileNode)
            {
                IProjectFileNode file = targetItem as IProjectFileNode;

                isAllowed &= !file.IsOpen && file.IsAvailable;
                isAllowed &= !file.ViewModel.PendingChanges.Contains(file);
            }

            return EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles") && isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(targetItem, RESTProjectFolderPermissionLevel.MANAGE) && StudioManager.Instance.IsFeatureSupported(Feature.RenameProjectItem);
        }

        public Boolean ReplaceFile(IProjectFileNode targetFile)
        {
            Boolean isAllowed = targetFile.IsCheckedOutByMe;
            isAllowed &= targetFile.ViewModel.Project.Permissions.CanReviseFiles();
            // The file must be in pending changes here, the reverse of Cut, Delete and Rename,
            // which reject files that are.
            isAllowed &= targetFile.CanWrite && targetFile.ViewModel.PendingChanges.Contains(targetFile);

            return EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles") && isAllowed && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(targetFile, RESTProjectFolderPermissionLevel.WRITE) && StudioManager.Instance.IsFeatureSupported(Feature.ReplaceFile);
        }

        public Boolean RevokeCheckOut(IProjectFileNode targetFile)
        {
            // Either a check-out (through IsCheckedOut(), not limited to the current user as
            // IsCheckedOutByMe is) or session membership qualifies, but the node must also allow
            // revoking.
            Boolean isAllowed = targetFile.IsCheckedOut() || targetFile.InSession;
            isAllowed &= !targetFile.IsInConflict && targetFile.CanRevokeCheckout;

            return EntitlementService.IsFeatureEnabled("Collaboration.RevokeCheckOut") && isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.RevokeCheckoutOnProjectFile);
        }

        public Boolean ShowCheckOutReview(IProjectFolderNode targetFolder)
        {
            // Relies on project permission and server support only, with no entitlement key.
            return targetFolder.ViewModel.Project.Permissions.CanRevokeCheckout() && StudioManager.Instance.IsFeatureSupported(Feature.RevokeCheckoutOnProjectFile);
        }

        public Boolean ShowHistory(IProjectFileNode targetFile)
        {
            // Availability depends only on server support; the file argument is not read.
            return StudioManager.Instance.IsFeatureSupported(Feature.ViewProjectFileVersionHistory);
        }

        public Boolean ShareLink(IProjectFileNode targetFile)
        {
            // A file whose IsSet is true is never offered a share link, whatever the permissions.
            return !targetFile.IsSet && targetFile.ViewModel.Project.Permissions.CanShareItems() && StudioManager.Instance.IsFeatureSupported(Feature.ShareLink);
        }

        public Boolean ShowProperties(IProjectItemNode targetItem)
        {
            // Only server support is checked; the item argument is not read.
            return StudioManager.Instance.IsFeatureSupported(Feature.ViewProjectItemProperties);
        }

        public Boolean UndoCheckOut(IEnumerable<IProjectFileNode> targetFiles)
        {
            List<IProjectFileNode> selected = targetFiles.ToList();

            if (!selected.Any())
            {
                return false;
            }

            // Each file must be checked out by the current user and not in conflict; one failing
            // file disables the action.
            Boolean isAllowed = selected.All(p => p.IsCheckedOutByMe && !p.IsInConflict);

            // Server support is checked against the check-out feature key; no entitlement is
            // consulted here.
            return isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.CheckoutProjectFile);
        }

        public Boolean UpdateServerCopy(IEnumerable<IProjectFileNode> targetFiles)
        {
            List<IProjectFileNode> selected = targetFiles.ToList();

            if (!selected.Any())
            {
                return false;
            }

            // The conflict test is repeated inside CheckIn, which also requires the
            // CheckInCheckOut entitlement, so this action needs both that entitlement and
            // UpdateServerCopy.
            Boolean isAllowed = selected.All(p => !p.IsInConflict);

            // The list is passed to CheckIn, which copies it again and runs its own checks,
            // including the blocking working-copy lookup.
            isAllowed &= this.CheckIn(selected);

            return EntitlementService.IsFeatureEnabled("Collaboration.UpdateServerCopy") && isAllowed && StudioManager.Instance.IsFeatureSupported(Feature.CheckoutProjectFile);
        }

        public Boolean Refresh(IProjectFolderNode targetFolder)
        {
            // Enabled only for a folder whose Id is the Int32 default of zero.
            return targetFolder.Id == default(Int32) && StudioManager.Instance.IsFeatureSupported(Feature.RefreshProject);
        }

        public Boolean ShowSessions(IProjectFolderNode targetFolder)
        {
            // Reads the folder's Info Id through Value and compares it to zero, so the result
            // depends on that nullable holding a value.
            return targetFolder.ProjectFolder.Info.Id.Value == 0 && StudioManager.Instance.IsFeatureSupported(Feature.JoinSession);
        }

        public Boolean EditOffline(IProjectFileNode targetFile)
        {
            // The view model must be offline; while online this result is always false, whatever
            // the file's state.
            Boolean isAllowed =
                targetFile.IsAvailable && !StudioManager.Instance.StudioViewModel.Online &&
                targetFile.CanWrite && targetFile.ViewModel.Project.Permissions.CanReviseFiles() &&
                !targetFile.ViewModel.PendingChanges.Contains(targetFile);

            ProjectCopyFileOpenReadySpecification projectCopyFileOpenReadySpecification = new ProjectCopyFileOpenReadySpecification();

            // Either the local copy satisfies the open-ready specification or the server can
            // supply a download; WRITE level and EditOffline support are required in both cases.
            return isAllowed && (projectCopyFileOpenReadySpecification.IsSpecifiedBy(targetFile) || StudioManager.Instance.IsFeatureSupported(Feature.DownloadProjectFile)) && Mirilix.Revu.ViewModel.Core.Studio.Documents.CheckFolderPermissions.Check(targetFile, RESTProjectFolderPermissionLevel.WRITE) && StudioManager.Instance.IsFeatureSupported(Feature.EditOffline);
        }

        public Boolean OpenProjectCopy(IEnumerable<IProjectFileNode> targetFiles)
        {
            List<IProjectFileNode> selected = targetFiles.ToList();

            if (!selected.Any())
            {
                return false;
            }

            // Each file must be in pending changes and be checked out by the current user,
            // rogue-edited or in conflict; for example, a checked-out file with no pending change
            // fails the whole selection.
            return selected.All(
                p =>
                (p.IsCheckedOutByMe || p.IsRogueEdit || p.IsInConflict) &&
                p.ViewModel.PendingChanges.Contains(p))
                   && StudioManager.Instance.IsFeatureSupported(Feature.OpenProjectFile);
        }

        public Boolean RevertChanges(IEnumerable<IProjectFileNode> targetFiles)
        {
            // An empty selection never enables revert, even though All would return true for it.
            List<IProjectFileNode> selected = targetFiles.ToList();

            // Per file this is the complement of DiscardChanges: revert needs a pending change
            // with neither rogue edit nor conflict, while discard needs one of those two, so no
            // file qualifies for both.
            return selected.Any() && selected.All(p => p.ViewModel.PendingChanges.Contains(p) && !p.IsRogueEdit && !p.IsInConflict);
        }

        public Boolean DiscardChanges(IEnumerable<IProjectFileNode> targetFiles)
        {
            List<IProjectFileNode> selected = targetFiles.ToList();

            if (!selected.Any())
            {
                return false;
            }

            // No entitlement, permission or server-support check applies; only rogue edit or
            // conflict on every file decides.
            return selected.All(p => p.IsRogueEdit || p.IsInConflict);
        }
    }
}
