/*
 * Prompts to save a set of project files, then reports a cancel through its ThrowIf method.
 */
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IProjectDialogPromptService
    {
        void PromptToSave(IEnumerable<IProjectFile> targets);
        void ThrowIfPromptToSaveCanceled();
    }
}
