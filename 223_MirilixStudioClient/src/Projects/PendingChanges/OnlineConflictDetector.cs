using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Core.Application.ViewModels.Studio.Utils;

namespace Mirilix.Studio.Client.Projects.PendingChanges
{
    /// <summary>
    /// Decides whether a recorded pending change still conflicts with the server's current state of
    /// the file.
    /// </summary>
    public class OnlineConflictDetector : IConflictDetector
    {
        private const int WritePermissionLevel = 3;

        private readonly PendingChangeItemMetadata m_oPendingChange;
        private readonly IProjectFileStateCalculator m_oCalculator;

        #region Constructors

        public OnlineConflictDetector(PendingChangeItemMetadata pPendingChange, IProjectFileStateCalculator pCalculator)
        {
            m_oPendingChange = pPendingChange;
            m_oCalculator = pCalculator;
        }

        #endregion Constructors

        /// <summary>
        /// A conflict is reported when write permission is gone, when the file's project path has
        /// moved, or when its state or CRC shows another user got there first.
        /// </summary>
        private bool DetectConflict(ProjectFileState state, string projectPath, int currentCRC, int? permission)
        {
            //If there is not enough permission, this is a conflict...the user can no longer modify the file
            if (permission < WritePermissionLevel)
            {
                return true;
            }

            //Verify the pending change is still referring to the current project path
            StudioPathString currentURI = StudioPathString.FromString(m_oPendingChange.CurrentURI);

            //Check if the path has changed between the batch request and the actual commit (they did not refresh the project)
            if (currentURI.ProjectPartialPath != projectPath)
            {
                return true;
            }

            //Check for conflicts (a conflict exists if another Studio user makes a change prior to this one)
            switch (m_oPendingChange.State)
            {
                // For a plain edit, a changed CRC means the file was modified since the edit
                // began; a checkout or session by someone else is always a conflict.
                case PendingChangeState.RogueEdit:

                    if (state == ProjectFileState.Available || state == ProjectFileState.CheckedOutByMe)
                    {
                        if (m_oPendingChange.OriginalCRC != currentCRC)
                        {
                            return true;  //A different Studio user modified this file
                        }
                    }
                    else if (state == ProjectFileState.CheckedOut || state == ProjectFileState.InSession)
                    {
                        return true;  //A different Studio user checked out or subscribed to this file
                    }

                    break;

                // A compliant edit needs the file still checked out by this user; otherwise it
                // conflicts, as it does on a CRC change.
                case PendingChangeState.CompliantEdit:

                    if (state == ProjectFileState.Available || state == ProjectFileState.CheckedOut || state == ProjectFileState.InSession)
                    {
                        return true;  //The file is no longer checked out by this user
                    }
                    else if (state == ProjectFileState.CheckedOutByMe)
                    {
                        if (m_oPendingChange.OriginalCRC != currentCRC) //A different Studio user modified this file
                        {
                            return true;
                        }
                    }

                    break;
            }

            return false;
        }

        public bool DetectConflictFor(ProjectFile pFileResponseObject)
        {
            ProjectFileState state = m_oCalculator.Calculate(pFileResponseObject);

            return DetectConflict(state, pFileResponseObject.Path, pFileResponseObject.CRC, pFileResponseObject.Permission);
        }

        public bool DetectConflictFor(IStudioProjectFile pProjectFile)
        {
            return DetectConflict(pProjectFile.State, pProjectFile.Path, pProjectFile.CRC, pProjectFile.Permission);
        }
    }
}
