extern alias revu100;
using System;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using Mirilix.Utilities.GUI.TreeListView;
using revu100::Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using revu100::Mirilix.Windows.Tabs.Studio.Views;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The project tab's tree: its nodes are found by the ids of the project items they show.
    /// </summary>
    public class StudioProjectTreeNodesTests
    {
        private sealed class Item : IProjectItem
        {
            public Item(int id) { ID = id; }
            public int ID { get; }
            public Guid GUID => Guid.Empty;
            public SyncState SyncState => SyncState.Passive;
            public bool HasIncludedItems() => false;
            public int ParentFolderID => 0;
            public string Name => "item" + ID;
            public DateTime Created => DateTime.MinValue;
            public string Path => Name;
            public void ClearIncludedItemsCache() { }
            public SyncState ComputeSyncState(IProjectItemRepository search) => SyncState;
            public SyncState ToggleSyncState(IProjectItemRepository search) => SyncState;
            public SyncState ClearSyncState(IProjectItemRepository search) => SyncState;
        }

        private static TLNode Node(ProjectItemTLNodeRepository repository, int id, TLNode parent = null)
        {
            var node = new TLNode { Tag = new Item(id) };
            parent?.AddChild(node);
            repository.Add(id, node);
            return node;
        }

        [Fact]
        public void Removing_a_folder_drops_its_node_and_every_node_below_it()
        {
            var repository = new ProjectItemTLNodeRepository();
            var root = Node(repository, 1);
            var folder = Node(repository, 2, root);
            Node(repository, 3, folder);
            var sibling = Node(repository, 4, root);

            repository.Remove(2);

            Assert.Null(repository.Find(2));
            Assert.Null(repository.Find(3));
            Assert.Same(root, repository.Find(1));
            Assert.Equal(new[] { sibling }, repository.Find(2, 3, 4).ToArray());
            Assert.Equal(new[] { folder, sibling }, repository.GetChildrenFor(1).ToArray());
        }

        [Fact]
        public void Children_of_an_unknown_item_are_refused_and_an_id_is_registered_once()
        {
            var repository = new ProjectItemTLNodeRepository();
            Node(repository, 1);

            Assert.Throws<InvalidOperationException>(() => repository.GetChildrenFor(9));
            Assert.Throws<ArgumentException>(() => repository.Add(1, new TLNode()));
        }
    }
}
