/*
 * Discards the working copy of the given project file; returns nothing.
 */
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IDiscardChangesFileMarshallingService
    {
        void DiscardWorkingCopy(ProjectFile pTargetFile);
    }
}
