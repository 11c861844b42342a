/*
 * Exposes page-level space tree nodes with one selected node and a set of selected nodes, and
 * SelectSpaceNodes takes a new set of selected nodes.
 */
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public interface ISpacesViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        ISpaceTreeNode SelectedSpaceNode { get; set; }
        HashSet<ISpaceTreeNode> SelectedSpaceNodes { get; }

        IEnumerable<ISpaceTreeNode> Pages { get;  }

        void SelectSpaceNodes(HashSet<ISpaceTreeNode> pNewSelectedSpaces);
    }
}
