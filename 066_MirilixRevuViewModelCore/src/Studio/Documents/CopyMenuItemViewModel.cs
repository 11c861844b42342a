/*
 * Menu entry that copies the selected document items through the project view model and shows a
 * keyboard shortcut beside its label.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class CopyMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public CopyMenuItemViewModel(IStudioProjectViewModel pProject,
            IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrCopy;
        public override string Icon => CoreLoc.Const.StrCopyImage;
        /// <summary>
        /// No tooltip is supplied; the property returns null instead of a translated text.
        /// </summary>
        public override string ToolTip => null;
        /// <summary>
        /// The shortcut text is a fixed literal and is not localized like the label.
        /// </summary>
        public override string InputGesture => "Ctrl+C";

        protected override bool OnCanExecute(object obj)
        {
            // Whether the entry is enabled depends only on the project's CanCopy for the current
            // selection.
            return Project.CanCopy(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            Project.Copy(GetSelectedProjectItems());
        }
    }
}
