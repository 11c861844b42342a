using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    /// <summary>
    /// Extracts the working copy and points the ProjectCopy reference at it.
    /// </summary>
    public interface IOpenProjectCopyFileMarshallingService
    {
        /// <summary>
        ///   Extract the working copy of ProjectFile and set the reference to ProjectCopy
        /// </summary>
        void PrepareProjectCopy(ProjectFile target);
    }
}
