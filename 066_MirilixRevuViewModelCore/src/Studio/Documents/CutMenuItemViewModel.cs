/*
 * Menu entry that cuts the selected document items. It is built like the copy entry but calls the
 * project's cut operations.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class CutMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public CutMenuItemViewModel(IStudioProjectViewModel pProject,
            IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrCut;
        public override string Icon => CoreLoc.Const.StrCutImage;
        /// <summary>
        /// Returns null, so this entry supplies no tooltip text.
        /// </summary>
        public override string ToolTip => null;
        /// <summary>
        /// A fixed, untranslated shortcut label shown with the menu text.
        /// </summary>
        public override string InputGesture => "Ctrl+X";

        protected override bool OnCanExecute(object obj)
        {
            // The entry is enabled only when the project reports that the current selection can be
            // cut.
            return Project.CanCut(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            // The project view model performs the cut on a freshly read selection.
            Project.Cut(GetSelectedProjectItems());
        }
    }
}
