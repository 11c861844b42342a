/*
 * Exposes a menu command for joining a file's session. Its label is built on each read from the
 * first selected item, while the enable check and the join pass the whole selection to the
 * project. The label and the enable state can therefore depend on different parts of the
 * selection.
 */
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    /// <summary>
    /// Joins the session.
    /// </summary>
    /// <seealso cref="Mirilix.Revu.ViewModel.Core.Studio.Documents.ADocumentMenuItemViewModel" />
    public class JoinSessionMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public JoinSessionMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        /// <summary>
        /// The label is recomputed on every read, so it follows selection changes without any
        /// cached state.
        /// </summary>
        public override string Text
        {
            get
            {
                var items = GetSelectedProjectItems();
                // Only the first item counts here. A null selection, an empty one or a first item
                // that is not a ProjectFileNode all give a null session name.
                var fileNode = (items?.FirstOrDefault() as ProjectFileNode);
                var sessionName = fileNode?.SessionName;
                // With no session name the label is an empty string, not just the bare join text.
                if (string.IsNullOrEmpty(sessionName))
                    return string.Empty;

                // For example, a session named Alpha produces the translated join word, a space,
                // then Alpha.
                return string.Format("{0} {1}", CoreLoc.Translated.StrJoin, sessionName);
            }
        }

        public override string Icon => Mirilix.Core.Localization.CoreLoc.Const.StrStudioSessionImage;

        public override string ToolTip => null;

        protected override bool OnCanExecute(object obj)
        {
            return Project.CanJoinSession(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            // The project receives every selected item, not only the first one used for the label.
            Project.JoinFileSession(GetSelectedProjectItems());
        }
    }
}
