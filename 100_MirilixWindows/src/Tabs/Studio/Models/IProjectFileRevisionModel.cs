using Mirilix.Studio.Client;
using System;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public interface IProjectFileRevisionModel : IModel
    {
        IProjectContext ProjectContext { get; }

        event EventHandler<RevisionRefreshEventArgs> RevisionRefreshEvent;
        
        /// <summary>
        /// Returns nothing; RevisionRefreshEvent is the only output shown for this call.
        /// </summary>
        void UpdateRevisions();

        /// <summary>
        /// Download if necessary and Open the specified revision.
        /// </summary>
        void OpenRevision(IProjectFileRevision target);

        /// <summary>
        /// Download if necessary and overwrite the specified revision as the new head revision.
        /// </summary>
        void RestoreRevision(IProjectFileRevision target);
    }
}
