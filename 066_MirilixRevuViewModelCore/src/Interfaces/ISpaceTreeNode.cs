/*
 * A titled tree node whose read-only children are themselves nodes, with property-change
 * notification.
 */
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public interface ISpaceTreeNode : System.ComponentModel.INotifyPropertyChanged
    {
        string Title { get; }

        IReadOnlyList<ISpaceTreeNode> Children { get; }
    }
}
