/*
 * Exposes a menu command that discards unsaved changes on the selected documents. The project both
 * validates the selection and performs the discard, with the same selection passed to each call.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    /// <summary>
    /// Discards the changes to the documents.
    /// </summary>
    /// <seealso cref="Mirilix.Revu.ViewModel.Core.Studio.Documents.ADocumentMenuItemViewModel" />
    public class DiscardChangesMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public DiscardChangesMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        /// <summary>
        /// The translated label gets the regional ellipsis appended.
        /// </summary>
        public override string Text => CoreLoc.Translated.StrDiscardChanges + CoreLoc.Regional.StrEllipsis;

        /// <summary>
        /// This reuses the delete image rather than having its own icon.
        /// </summary>
        public override string Icon => Mirilix.Core.Localization.CoreLoc.Const.StrDeleteImage;

        public override string ToolTip => null;

        protected override bool OnCanExecute(object obj)
        {
            // The whole selection goes to the project, which decides whether anything in it can be
            // discarded.
            return Project.CanDiscardChanges(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            Project.DiscardChanges(GetSelectedProjectItems());
        }
    }
}
