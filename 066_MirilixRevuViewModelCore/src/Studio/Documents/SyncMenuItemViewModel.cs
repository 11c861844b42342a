/*
 * Wraps the project's SyncProjectFilesCommand, delegating both CanExecute and Execute with a null
 * parameter. It adds only a label and an icon.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class SyncMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public SyncMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrSync;

        public override string Icon => CoreLoc.Const.StrStudioSyncImage;

        protected override bool OnCanExecute(object obj)
        {
            return Project.SyncProjectFilesCommand.CanExecute(null);
        }

        protected override void OnExecute(object obj)
        {
            // Whatever the menu passes as obj is dropped; the inner command gets null.
            Project.SyncProjectFilesCommand.Execute(null);
        }
    }
}
