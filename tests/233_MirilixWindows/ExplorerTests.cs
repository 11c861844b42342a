using System;
using System.Collections;
using System.IO;
using System.Linq;
using Mirilix.Windows;
using Xunit;
using Shell32 = Interop.Shell32;

namespace Mirilix.Tests.Explorer
{
    // The explorer control's tree nodes and list rows (233/239, Mirilix.Windows) over a folder made
    // for the test. The Windows shell (Shell32's FolderItem/Folder) is not here, so a small shell
    // item over the real disk plays its part; the explorer classes do the listing, navigation,
    // columns and sorting.
    public class ExplorerTests : IDisposable
    {
        class DiskItem : Shell32.FolderItem
        {
            readonly FileSystemInfo info;
            public DiskItem(FileSystemInfo info) { this.info = info; }
            public string Name { get { return info.Name; } set { throw new NotSupportedException(); } }
            public string Path => info.FullName;
            public object GetFolder => new DiskFolder((DirectoryInfo)info);
            public bool IsFolder => info is DirectoryInfo;
            public bool IsFileSystem => true;
            public bool IsBrowsable => false;
            public DateTime ModifyDate { get { return info.LastWriteTime; } set { info.LastWriteTime = value; } }
            public int Size => info is FileInfo f ? (int)f.Length : 0;
            public string Type => IsFolder ? "File folder" : info.Extension.TrimStart('.').ToUpperInvariant() + " File";
        }

        class DiskFolder : Shell32.Folder, Shell32.FolderItems
        {
            readonly DirectoryInfo dir;
            public DiskFolder(DirectoryInfo dir) { this.dir = dir; }
            public string Title => dir.Name;
            public Shell32.Folder ParentFolder => new DiskFolder(dir.Parent);
            public Shell32.FolderItems Items() => this;
            public IEnumerator GetEnumerator() =>
                dir.GetFileSystemInfos().OrderBy(i => i.Name).Select(i => (Shell32.FolderItem)new DiskItem(i)).GetEnumerator();
        }

        readonly DirectoryInfo root;

        public ExplorerTests()
        {
            if (Iconinator.Icons == null)
                Iconinator.InitializeIconinator();
            root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "explorer-" + Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(Path.Combine(root.FullName, "Drawings", "Old"));
            File.WriteAllBytes(Path.Combine(root.FullName, "Drawings", "plan.pdf"), new byte[3000]);
            File.WriteAllBytes(Path.Combine(root.FullName, "notes.txt"), new byte[5000]);
            File.WriteAllBytes(Path.Combine(root.FullName, "b.pdf"), new byte[10]);
        }

        public void Dispose() => root.Delete(true);

        static string[] Names(IEnumerable items) => items.Cast<Shell32.FolderItem>().Select(i => i.Name).ToArray();

        [Fact]
        public void ListsAFolderAndNavigatesIntoASubfolder()
        {
            var node = new TreeNodeExplorer(new DiskItem(root));
            node.BrowseChildren();

            // Subfolders become tree nodes, files go to the node's file list.
            Assert.Equal(new[] { "Drawings" }, node.Nodes.Cast<TreeNodeExplorer>().Select(n => n.Text).ToArray());
            Assert.Equal(new[] { "b.pdf", "notes.txt" }, Names(node.FileList));

            // The list shows the subfolders and files as rows: name, size, type, date.
            var rows = node.Nodes.Cast<TreeNodeExplorer>().Select(n => new ListViewItemExplorer(n.ShellFolderItem, node.ESpecialFolder))
                .Concat(node.FileList.Cast<Shell32.FolderItem>().Select(f => new ListViewItemExplorer(f, node.ESpecialFolder)))
                .ToList();
            var folderRow = rows[0];
            Assert.Equal(ExplorerItemType.FOLDER, folderRow.ItemType);
            Assert.Equal(new[] { "Drawings", "", "File folder" }, new[] { folderRow.Text, folderRow.SubItems[1].Text, folderRow.SubItems[2].Text });
            var notes = rows.Single(r => r.Text == "notes.txt");
            Assert.Equal(ExplorerItemType.FILE, notes.ItemType);
            Assert.Equal(new[] { "4 KB", "TXT File" }, new[] { notes.SubItems[1].Text, notes.SubItems[2].Text });
            Assert.Equal(Path.Combine(root.FullName, "notes.txt"), notes.Path);

            // Into the subfolder: found by name (any case), then its own folders and files.
            var drawings = node.GetChildByName("DRAWINGS");
            Assert.NotNull(drawings);
            Assert.Equal(Path.Combine(root.FullName, "Drawings"), drawings.FolderPath);
            var old = drawings.GetChildByPath(Path.Combine(root.FullName, "Drawings", "Old"));
            Assert.Equal("Old", old.Text);
            Assert.Equal(new[] { "plan.pdf" }, Names(drawings.FileList));
        }

        [Fact]
        public void RefreshShowsChangesOnDiskAndBrowsingTwiceAddsNothing()
        {
            var node = new TreeNodeExplorer(new DiskItem(root));
            node.BrowseChildren();

            File.Move(Path.Combine(root.FullName, "b.pdf"), Path.Combine(root.FullName, "c.pdf"));
            Directory.CreateDirectory(Path.Combine(root.FullName, "Specs"));

            // A node already read is not read again (no repeated rows) until it is refreshed.
            node.BrowseChildren();
            Assert.Equal(new[] { "b.pdf", "notes.txt" }, Names(node.FileList));
            Assert.Single(node.Nodes);

            node.RefreshNode();
            Assert.Equal(new[] { "c.pdf", "notes.txt" }, Names(node.FileList));
            Assert.Equal(new[] { "Drawings", "Specs" }, node.Nodes.Cast<TreeNodeExplorer>().Select(n => n.Text).ToArray());
            Assert.Null(node.GetChildByName("Missing"));
        }

        [Fact]
        public void SizesRoundDownToKilobytesAndFoldersSortFirst()
        {
            File.WriteAllBytes(Path.Combine(root.FullName, "empty.dat"), new byte[0]);
            File.WriteAllBytes(Path.Combine(root.FullName, "kilo.dat"), new byte[1024]);
            File.WriteAllBytes(Path.Combine(root.FullName, "mid.dat"), new byte[2047]);
            var items = root.GetFileSystemInfos()
                .Select(i => new ListViewItemExplorer(new DiskItem(i), SpecialFolderEnum.Normal)).ToArray();
            string Size(string name) => items.Single(i => i.Text == name).SubItems[1].Text;
            Assert.Equal(new[] { "0 KB", "1 KB", "1 KB", "1 KB" }, new[] { Size("empty.dat"), Size("kilo.dat"), Size("mid.dat"), Size("b.pdf") });

            string[] Sorted(IComparer comparer) { var list = new ArrayList(items); list.Sort(comparer); return list.Cast<ListViewItemExplorer>().Select(i => i.Text).ToArray(); }
            // By name, folders first; by size (column 1) the files in byte order; inverted, all reversed.
            Assert.Equal(new[] { "Drawings", "b.pdf", "empty.dat", "kilo.dat", "mid.dat", "notes.txt" }, Sorted(new ListViewItemExplorerComparer(false)));
            Assert.Equal(new[] { "Drawings", "empty.dat", "b.pdf", "kilo.dat", "mid.dat", "notes.txt" }, Sorted(new ListViewItemExplorerComparer(1, false)));
            Assert.Equal(new[] { "notes.txt", "mid.dat", "kilo.dat", "empty.dat", "b.pdf", "Drawings" }, Sorted(new ListViewItemExplorerComparer(true)));
        }

        [Fact]
        public void TheControlBuildsItsPanesWithoutTheShell()
        {
            // Not shown. Without the Windows shell its Desktop tree stays empty; its panes and
            // the Go button's image (from the control's resources) must still be built.
            using (var control = new GalviTroplorer())
            {
                Assert.Equal(2, control.Controls.Count);
                Assert.Equal(System.Windows.Forms.View.Details, control.View);
            }
        }
    }
}
