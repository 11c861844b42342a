/*
 * Maps item IDs to tree-list nodes in a concurrent dictionary so nodes can be looked up, and
 * removed along with their subtrees. Remove walks the node's subtree with DepthFirstTraversal and
 * drops each descendant's entry. Find silently skips unknown IDs, while GetChildrenFor throws when
 * the ID is absent.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Views.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Views {
    public class ProjectItemTLNodeRepository : IProjectItemTLNodeRepository, Services.IProjectItemTLNodeRepository {
        readonly IDictionary<int, TLNode> _dict;

        public ProjectItemTLNodeRepository() {
            _dict = new ConcurrentDictionary<int, TLNode>();
        }

        public void Add(int pId, TLNode pNode) {
            // Called through IDictionary, a duplicate ID throws instead of replacing the stored
            // node.
            _dict.Add(pId, pNode);
        }

        public void Remove(int pId) {
            var node = Find(pId);
            if (node != null) {
                // Each entry is removed by the item ID in that node's Tag, so the whole subtree
                // leaves the lookup, not only pId.
                foreach (var n in DepthFirstTraversal(node)) {
                    var project = n.Tag as IProjectItem;
                    _dict.Remove(project.ID);
                }
            }
        }

        public TLNode Find(int pId) {
            return Find(new[] { pId }).FirstOrDefault();
        }

        public IEnumerable<TLNode> Find(params int[] pIds) {
            var list = new List<TLNode>();
            foreach (var id in pIds)
                if (_dict.ContainsKey(id))
                    list.Add(_dict[id]);
            return list;
        }

        public IEnumerable<TLNode> GetChildrenFor(int pId) {
            var node = Find(pId);
            if (node != null) {
                return node.Children.ToList();
            } else throw new System.InvalidOperationException();
        }

        public void Reset() {
            _dict.Clear();
        }

        /// <summary>
        /// Nodes are yielded lazily in pre-order. Children are pushed in order, so siblings come
        /// out last first: children A, B, C yield C before A.
        /// </summary>
        public IEnumerable<TLNode> DepthFirstTraversal(TLNode root) {
            var stack = new Stack<TLNode>();
            stack.Push(root);
            while (stack.Any()) {
                var current = stack.Pop();
                yield return current;
                foreach (var child in current.Children) {
                    stack.Push(child);
                }
            }
        }
    }
}
