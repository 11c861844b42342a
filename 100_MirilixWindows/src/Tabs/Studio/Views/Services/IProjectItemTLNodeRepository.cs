/*
 * Extends the int-keyed TLNode repository contract with Reset and a depth-first traversal starting
 * from a given root.
 */
using System.Collections.Generic;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;

namespace Mirilix.Windows.Tabs.Studio.Views.Services {
  public interface IProjectItemTLNodeRepository : ITLNodeRepository<int, TLNode>
  {
    void Reset();

    IEnumerable<TLNode> DepthFirstTraversal( TLNode root );
  }
}
