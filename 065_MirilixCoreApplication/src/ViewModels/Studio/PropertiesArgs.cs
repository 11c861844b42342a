using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// The project item whose properties dialog opens (StudioProjectViewModel.ShowProperties,
    /// ProjectDocumentPropertiesViewModel) and the labels the dialog shows.
    /// </summary>
    public class PropertiesArgs {
        public PropertiesArgs(IProjectItemNode pNode) {
            Node = pNode;
            Labels = new List<string>();
        }

        public IProjectItemNode Node { get; }

        public List<string> Labels { get; set; }
    }

    /// <summary>
    /// The properties of a project file.
    /// </summary>
    public class FilePropertiesArgs : PropertiesArgs {
        public FilePropertiesArgs(IProjectItemNode pNode) : base(pNode) {
        }
    }

    /// <summary>
    /// The properties of a project folder.
    /// </summary>
    public class FolderPropertiesArgs : PropertiesArgs {
        public FolderPropertiesArgs(IProjectItemNode pNode) : base(pNode) {
        }
    }
}
