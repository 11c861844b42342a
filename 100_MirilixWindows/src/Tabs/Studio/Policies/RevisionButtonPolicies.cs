/*
 * Two revision-history button policies decide whether the Open and Restore buttons are shown and
 * whether they can be used for a given revision. Each one keeps the project context it was built
 * with. Visible uses only the global revisioning switch and support for the version-history
 * feature. Enabled adds checks on the revision itself, and Restore adds more than Open. Each
 * result is built as a chain of short-circuiting && steps, so a later check runs only while every
 * earlier one has passed.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using ProjectFolderPermissionLevel = Mirilix.Studio.Client.SDK.Data.ProjectFolderPermissionLevel;

namespace Mirilix.Windows.Tabs.Studio.Policies
{
    using StudioClientUtil = Mirilix.Studio.Client.StudioClientUtil;
    //####################################################################################################################################################
    /// <summary>
    /// The policies used to determine whether buttons are available and visible for the Revision History.
    /// </summary>
    public class OpenRevisionButtonPolicy : IRevisionButtonPolicy
    {
        //########################################################
        private readonly IProjectContext mProjectContext;

        //########################################################
        public OpenRevisionButtonPolicy(IProjectContext pProjectContext)
        {
            // The context answers the feature-support query in both Visible and Enabled.
            mProjectContext = pProjectContext;
        }

        //########################################################
        public bool Enabled(IProjectFileRevision revision)
        {
            // The chain starts at true and each && step can only turn it false. Once a step fails,
            // the later ones, including property reads on the revision, are not evaluated.
            bool available = true;
            available = available && StudioClientUtil.RevisioningEnabled;
            available = available && revision.RevisionAvailable;
            available = available && mProjectContext.IsFeatureSupported(Feature.ViewProjectFileVersionHistory);

            return available;
        }

        //########################################################
        public bool Visible()
        {
            // Visible takes no revision, so the button can be shown while Enabled still rejects a
            // particular revision, for example one whose RevisionAvailable is false.
            bool available = true;
            available = available && StudioClientUtil.RevisioningEnabled;
            available = available && mProjectContext.IsFeatureSupported(Feature.ViewProjectFileVersionHistory);

            return available;
        }
    }

    //####################################################################################################################################################
    /// <summary>
    /// The policies used to determine whether buttons are available and visible for the Revision History.
    /// </summary>
    public class RestoreRevisionButtonPolicy : IRevisionButtonPolicy
    {
        //########################################################
        private readonly IProjectContext mProjectContext;

        //########################################################
        public RestoreRevisionButtonPolicy(IProjectContext pProjectContext)
        {
            mProjectContext = pProjectContext;
        }

        //########################################################
        public bool Enabled(IProjectFileRevision revision)
        {
            // Restore needs everything Open needs, plus the conditions below on the file's state,
            // pending changes and folder permission.
            bool available = true;
            available = available && StudioClientUtil.RevisioningEnabled;
            available = available && revision.RevisionAvailable;
            available = available && revision.RevisionRestorable;
            // The revision must also be an IStudioProjectFile and, two lines down, an
            // IStudioProjectItem, or the cast throws. The casts are reached only after the earlier
            // checks pass.
            available = available && ((IStudioProjectFile)revision).State == ProjectFileState.Available;
            // A file with a pending change in this project context cannot be restored.
            available = available && !mProjectContext.HasPendingChange((IStudioProjectFile)revision);
            available = available && mProjectContext.IsFeatureSupported(Feature.ViewProjectFileVersionHistory);
            // Restore also requires at least ReadWrite permission on the item's folder, as judged
            // by CheckFolderPermission.Check.
            available = available && CheckFolderPermission.Check((IStudioProjectItem)revision, ProjectFolderPermissionLevel.ReadWrite);

            return available;
        }

        //########################################################
        public bool Visible()
        {
            bool available = true;
            available = available && StudioClientUtil.RevisioningEnabled;
            available = available && mProjectContext.IsFeatureSupported(Feature.ViewProjectFileVersionHistory);

            return available;
        }
    }
}
