/*
 * Exposes a document-tree menu command that deletes the selected project items. It forwards the
 * current selection to the project, which both decides whether deletion is allowed and carries it
 * out, so this class holds no state of its own.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    /// <summary>
    /// Deletes the documents.
    /// </summary>
    /// <seealso cref="Mirilix.Revu.ViewModel.Core.Studio.Documents.ADocumentMenuItemViewModel" />
    public class DeleteItemMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public DeleteItemMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        /// <summary>
        /// The label is the translated delete text with the regional ellipsis appended.
        /// </summary>
        public override string Text => CoreLoc.Translated.StrDelete + CoreLoc.Regional.StrEllipsis;

        public override string Icon => Mirilix.Core.Localization.CoreLoc.Const.StrDeleteImage;

        public override string ToolTip => null;

        /// <summary>
        /// Of the menu items here, only this one supplies an input gesture string.
        /// </summary>
        public override string InputGesture => "Del";

        protected override bool OnCanExecute(object obj)
        {
            // The project rules on the whole selection at once, so the command is enabled or
            // disabled for the full set of items rather than item by item.
            return Project.CanDelete(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            Project.Delete(GetSelectedProjectItems());
        }
    }
}
