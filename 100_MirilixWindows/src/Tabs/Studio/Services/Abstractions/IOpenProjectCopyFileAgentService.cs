using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    /// <summary>
    /// Opens the project copy by pointing its file reference at the target file.
    /// </summary>
    public interface IOpenProjectCopyFileAgentService
    {
        /// <summary>
        ///   Connecting ProjectCopy file reference to the given targetFile.
        /// </summary>
        void PerformOpenProjectCopy();
    }
}
