/*
 * Turns a server item response into a local file state, checking session first, then this user's
 * lock, then any lock, and defaulting to Available.
 */
namespace Mirilix.Studio.Client.SDK.Projects
{
    using Mirilix.Studio.API.Model;

    public class ProjectFileStateCalculator
    {
        public virtual ProjectFileState ComputeFileState(ProjectItemResponseDto responseDto, StudioUserId userId)
        {
            var result = ProjectFileState.Available;
            if (responseDto.InSession)
            {
                result = ProjectFileState.InSession;
            }
            else if (responseDto.IsLocked && userId.Value.Equals(responseDto.LockOwnerEmail))
            {
                // Ownership holds only when the user id's Value equals the lock owner email; any
                // other owner gives CheckedOut.
                result = ProjectFileState.CheckedOutByMe;
            }
            else if (responseDto.IsLocked)
            {
                result = ProjectFileState.CheckedOut;
            }
            return result;
        }
    }
}
