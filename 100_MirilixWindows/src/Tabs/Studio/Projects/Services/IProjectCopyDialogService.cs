/*
 * Declares two services: one converts a DMS project document into a project copy, and the other
 * prompts to save project files, with PromptToSave paired with ThrowIfPromptToSaveCanceled.
 */
using Mirilix.Windows.Tabs.Studio.ContextMenus;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Studio.Client;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    public interface IProjectCopyConversionService
    {
        void ConvertToProjectCopy(DMSStudioProjectDocument dmsDocument);
    }

    public interface IProjectDialogPromptService
    {
        void PromptToSave(IEnumerable<IStudioProjectFile> targets);

        void ThrowIfPromptToSaveCanceled();
    }
}
