using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A project item that is cut or copied, with the folder it stands in.
    /// </summary>
    public class PasteArgs
    {
        public PasteArgs(ProjectFolderNode pParent, IProjectItemNode pItem)
        {
            Parent = pParent;
            Item = pItem;
        }

        public ProjectFolderNode Parent { get; }

        public IProjectItemNode Item { get; }
    }
}
