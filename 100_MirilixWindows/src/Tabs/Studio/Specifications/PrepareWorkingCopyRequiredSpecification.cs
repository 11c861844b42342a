/*
 * Decides whether a project file's working copy must be prepared before it is opened. It first
 * refreshes the file's info through the project context and then judges by its state: a file
 * checked out by the current user needs preparing unless it has a pending change and a ready
 * working copy; an available file needs it only when checkout-on-open is on and there is no
 * pending change; every other state yields false. A StudioException with code 22002 on a file with
 * a pending change also yields false, and any other exception is rethrown.
 */
namespace Mirilix.Windows.Tabs.Studio.Specifications
{
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Windows.Tabs.Studio.Projects;
    using Mirilix.Windows.Tabs.Studio.Projects.Services;
    using Mirilix.Studio.Client;

    public class PrepareWorkingCopyRequiredSpecification : ISpecification<IStudioProjectFile>
    {
        /// <summary>
        /// Only this error code is treated specially in the catch block.
        /// </summary>
        private const int FileOpenByOtherErrorCode = 22002;

        private readonly IProjectContext _Context;
        private readonly bool _IsCheckOutOnOpen;

        public PrepareWorkingCopyRequiredSpecification(IProjectContext pProjectContext, bool pCheckOutOnOpen)
        {
            this._Context = pProjectContext;
            this._IsCheckOutOnOpen = pCheckOutOnOpen;
        }

        #region public methods
        public bool IsSpecifiedBy(IStudioProjectFile target)
        {
            try
            {
                bool result = false;
                // The refresh must come before State is read, or the decision would rest on stale
                // state.
                _Context.UpdateProjectFileInfo(target);
                IStudioProjectFileSystem fs = _Context.GetFileSystem();

                if (target.State == ProjectFileState.CheckedOutByMe)
                {
                    // For example, a pending change with a ready working copy gives false, while
                    // no pending change gives true whatever the working copy's readiness.
                    result = !_Context.HasPendingChange(target) || !fs.IsWorkingCopyReady(target);
                }
                else
                    if (target.State == ProjectFileState.Available)
                    {
                        result = _IsCheckOutOnOpen && !_Context.HasPendingChange(target);
                    }

                return result;
            }
            catch (StudioException ex)
            {
                if (ex.ErrorCode == FileOpenByOtherErrorCode && _Context.HasPendingChange(target))
                {
                    return false;
                }
                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
        }
        #endregion
    }
}
