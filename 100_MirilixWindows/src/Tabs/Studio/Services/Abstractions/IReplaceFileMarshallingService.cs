/*
 * Replaces a project file using a source given as a string; returns nothing.
 */
using Mirilix.Windows.Tabs.Studio.Models;
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IReplaceFileMarshallingService
    {
        void ReplaceFile(string source, ProjectFile targetFile);
    }
}
