/*
 * Node repository keyed by int, adding a reset and a depth-first walk from a given root node.
 */
using System.Collections.Generic;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Windows.Tabs.Studio.Views.Abstractions
{
    public interface IProjectItemTLNodeRepository : ITLNodeRepository<int, TLNode>
    {
        void Reset();
        IEnumerable<TLNode> DepthFirstTraversal(TLNode root);
    }
}
