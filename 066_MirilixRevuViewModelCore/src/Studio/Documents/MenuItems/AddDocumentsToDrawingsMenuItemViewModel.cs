/*
 * Provides the document menu item that adds the selected project items to drawings, asking the
 * project view model both whether it is available and to perform the operation.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents.MenuItems
{
    public class AddDocumentsToDrawingsMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public AddDocumentsToDrawingsMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext) : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrAddToDrawings;

        public override string Icon => "Resources/Studio/studio_drawings<theme>.svg";

        /// <summary>
        /// Stays visible while disabled only when the documents-to-drawings feature is enabled and
        /// the selection is neither null nor empty.
        /// </summary>
        public override bool IsVisibleWhenDisabled => Project.IsDocumentsToDrawingsEnabled && !GetSelectedProjectItems().IsNullOrEmpty();

        protected override bool OnCanExecute(object obj)
        {
            // Running also requires the project to accept the current selection; when the feature
            // is off, the check short-circuits before CanAddDocumentsToDrawings is called.
            return Project.IsDocumentsToDrawingsEnabled && Project.CanAddDocumentsToDrawings(GetSelectedProjectItems());
        }

        protected override async void OnExecute(object obj)
        {
            await Project.AddDocumentsToDrawings(GetSelectedProjectItems());
        }
    }
}
