/*
 * Pastes into a folder taken from the selection or, failing that, from the selection context's
 * current folder. With exactly one selected item that is a project folder node, that folder is the
 * target. With no selection, or one non-folder item, the current folder is used if it is a
 * DirectoryViewModel. Any selection of two or more items disables the command and makes it do
 * nothing.
 */
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class PasteMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public PasteMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrPaste;

        public override string Icon => CoreLoc.Const.StrPasteImage;

        public override string ToolTip => null;

        public override string InputGesture => "Ctrl+V";

        protected override bool OnCanExecute(object obj)
        {
            var selectedItems = GetSelectedProjectItems();
            // More than one selected item leaves no single paste target, so the command is
            // disabled.
            if (selectedItems.Count > 1)
            {
                return false;
            }

            // SingleOrDefault cannot throw here because the count is now 0 or 1. An empty
            // selection, or a single file node, yields null and falls through to the current
            // folder.
            var folderNode = selectedItems.SingleOrDefault() as IProjectFolderNode;
            if (folderNode != null)
            {
                return Project.CanPaste(folderNode);
            }

            var directoryViewModel = SelectionContext.CurrentFolder as DirectoryViewModel;
            return directoryViewModel != null && Project.CanPaste(directoryViewModel.FolderNode);
        }

        protected override void OnExecute(object obj)
        {
            var selectedItems = GetSelectedProjectItems();
            if (selectedItems.Count > 1)
            {
                return;
            }

            var folderNode = selectedItems.SingleOrDefault() as IProjectFolderNode;

            if (folderNode != null)
            {
                Project.Paste(folderNode);
            }
            else
            {
                var directoryViewModel = SelectionContext.CurrentFolder as DirectoryViewModel;
                if (directoryViewModel == null)
                {
                    return;
                }

                Project.Paste(directoryViewModel.FolderNode);
            }
        }
    }
}
