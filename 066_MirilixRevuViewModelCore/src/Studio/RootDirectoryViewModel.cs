/*
 * Root node of the project tree. It starts expanded, shows the project's name with a fixed icon,
 * and raises a Name change whenever the project view model reports a rename or a refresh.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio {
    using EventArgs = System.EventArgs;
    public class RootDirectoryViewModel : DirectoryViewModel, Interfaces.IRootDirectoryViewModel {
        private static readonly INotifyTask<string> _icon = NotifyTask.FromResult("StudioProjectImage");

        public RootDirectoryViewModel(IProjectFolderNode pFolderNode) : base(pFolderNode) {
            IsExpanded = true;
            // Without a project view model, no events are subscribed and Name stays empty.
            if (FolderNode.ViewModel != null) {
                FolderNode.ViewModel.NameChanged += OnProjectNameChanged;
                FolderNode.ViewModel.RefreshExecuted += OnProjectRefreshExecuted;
            }
        }

        public override string Name {
            // Any missing link in the chain yields an empty string instead of null.
            get { return FolderNode.ViewModel?.Project?.Info?.Name ?? string.Empty; }
        }

        public override INotifyTask<string> Icon {
            get { return _icon; }
        }

        private void OnProjectNameChanged(object sender, EventArgs e) {
            RaisePropertyChanged("Name");
        }

        private void OnProjectRefreshExecuted(object sender, EventArgs e) {
            RaisePropertyChanged("Name");
        }
    }
}
