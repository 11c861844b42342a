using System.Collections.Generic;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;

namespace Mirilix.Windows.Tabs.Studio.Views.Services
{
  /// <summary>
  /// Keyed store of tree-list nodes, where TNode must derive from TLNode.
  /// </summary>
  public interface ITLNodeRepository<TKey, TNode> where TNode : TLNode
  {
    #region Public Methods

    /// <summary>
    ///   Adds a new item.
    /// </summary>
    /// <param name="pId">The key (id).</param>
    /// <param name="pNode">The value (item).</param>
    void Add( TKey pId, TNode pNode );

    /// <summary>
    ///   Removes an item.
    /// </summary>
    /// <param name="pId">The key (id).</param>
    void Remove( TKey pId );

    /// <summary>
    ///   Find a single item.
    /// </summary>
    /// <param name="pId">The key (id) to lookup.</param>
    /// <returns>The item if found, null otherwise</returns>
    TLNode Find( TKey pId );

    /// <summary>
    ///   Find multiple items.
    /// </summary>
    /// <param name="pIds">The ids to lookup.</param>
    /// <returns>The items found.</returns>
    IEnumerable<TNode> Find( params TKey[] pIds );

    /// <summary>
    /// Returns the nodes that sit directly under the node stored for the key.
    /// </summary>
    IEnumerable<TNode> GetChildrenFor(TKey pId);
    #endregion
  }
}
