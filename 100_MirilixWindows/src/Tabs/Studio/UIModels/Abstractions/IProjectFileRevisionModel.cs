/*
 * Revision model tied to a project context: it declares a refresh event, a parameterless revision
 * update, and open and restore calls taking a revision.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.UIModels.Abstractions
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    public interface IProjectFileRevisionModel : IModel
    {
        IProjectContext ProjectContext { get; }
        event Action<RevisionRefreshEventArgs> RevisionRefreshEvent;
        void UpdateRevisions();
        void OpenRevision(IProjectFileRevision target);
        void RestoreRevision(IProjectFileRevision target);

    }
}
