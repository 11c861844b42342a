using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Projects.PendingChanges
{
    /// <summary>
    /// Both overloads return true when a conflict is found for the file.
    /// </summary>
    public interface IConflictDetector
    {
        bool DetectConflictFor(IStudioProjectFile pProjectFile);
        /// <summary>
        /// Compares the provided file to the projectFile found in the cache if it exists, to determine if it has changed.
        /// No persistence is affected by this.
        /// </summary>
        bool DetectConflictFor(ProjectFile pFileResponseObject);
    }
}
