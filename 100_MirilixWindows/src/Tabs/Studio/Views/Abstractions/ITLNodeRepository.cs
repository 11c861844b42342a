/*
 * Declares a keyed store of tree-list nodes that are added and removed by key, looked up one or
 * several at a time, and whose children are fetched by parent key.
 */
using System.Collections.Generic;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Windows.Tabs.Studio.Views.Abstractions
{
    public interface ITLNodeRepository<TKey, TNode> where TNode : TLNode
    {
        void Add(TKey pId, TNode pNode);

        void Remove(TKey pId);

        /// <summary>
        /// The single-key Find returns the base TLNode, not TNode, so callers must cast to reach
        /// the specific node type.
        /// </summary>
        TLNode Find(TKey pId);

        IEnumerable<TNode> Find(params TKey[] pIds);

        IEnumerable<TNode> GetChildrenFor(TKey pId);
    }
}
